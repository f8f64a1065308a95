/*
 * Renders a quote as a blockquote, with the body in a paragraph and an optional author footer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class QuoteBlock : ComponentBase
{
    [Parameter] public QuoteBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "blockquote");
        builder.AddAttribute(1, "class", "blockquote");
        builder.OpenElement(2, "p");
        // AddContent writes the text encoded, so any markup in the quote shows as literal
        // characters.
        builder.AddContent(3, Model.Body.Value);
        builder.CloseElement();

        // The footer is left out when the author is null, empty or whitespace.
        if (!string.IsNullOrWhiteSpace(Model.Author.Value))
        {
            builder.OpenElement(4, "footer");
            builder.AddAttribute(5, "class", "blockquote-footer");
            builder.AddContent(6, Model.Author.Value);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
