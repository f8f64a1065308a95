// Stand-in for the maker's feedback options (Tallabex.AspNetCore.Components.Feedback).
using Microsoft.AspNetCore.Components;
using OneOf;

namespace Tallabex.AspNetCore.Components.Feedback;

public class MessageBoxOptions
{
    public string? Title { get; set; }

    public OneOf<string, MarkupString> Message { get; set; }

    public string? YesText { get; set; } = "OK";

    public string? NoText { get; set; }

    public string? CancelText { get; set; }
}
