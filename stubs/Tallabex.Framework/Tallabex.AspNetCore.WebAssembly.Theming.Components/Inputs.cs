// Stand-in for the maker's form inputs (Tallabex.AspNetCore.WebAssembly.Theming.Components): a date
// input, a masked text input and an image upload with preview.
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>A date picker bound to a nullable date, limited to MinDate..MaxDate.</summary>
public class DateInput : InputBase<DateTime?>
{
    [Parameter] public string? Id { get; set; }
    [Parameter] public string? Class { get; set; }
    [Parameter] public string DateFormat { get; set; } = "yyyy-MM-dd";
    [Parameter] public DateTime? MinDate { get; set; }
    [Parameter] public DateTime? MaxDate { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;

    protected override string? FormatValueAsString(DateTime? value) => value?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    protected override bool TryParseValueFromString(string? value, out DateTime? result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        validationErrorMessage = null;
        result = null;
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }
        if (DateTime.TryParseExact(value, new[] { "yyyy-MM-dd", DateFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        {
            result = date;
            return true;
        }
        validationErrorMessage = $"The {DisplayName ?? FieldIdentifier.FieldName} field must be a date ({DateFormat}).";
        return false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        builder.AddAttribute(2, "type", "date");
        builder.AddAttribute(3, "id", Id);
        builder.AddAttribute(4, "class", string.Join(' ', new[] { Class, CssClass }.Where(c => !string.IsNullOrWhiteSpace(c))));
        builder.AddAttribute(5, "min", MinDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.AddAttribute(6, "max", MaxDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.AddAttribute(7, "disabled", !IsEnabled);
        builder.AddAttribute(8, "value", CurrentValueAsString);
        builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder<string?>(this, value => CurrentValueAsString = value, CurrentValueAsString));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }
}

/// <summary>
/// A text input that lays what is typed into Mask: each '0' takes the next character matching
/// CharacterPattern, the other mask characters are inserted as they are.
/// </summary>
public class InputMask : InputBase<string>
{
    [Parameter] public string? Class { get; set; }
    [Parameter] public string? Mask { get; set; }
    [Parameter] public string CharacterPattern { get; set; } = "[0-9]";
    [Parameter] public string? Placeholder { get; set; }
    [Parameter] public long? MaxLength { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;

    /// <summary>The input laid into the mask; without a mask, the input unchanged.</summary>
    public string Apply(string? input)
    {
        if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(input))
        {
            return input ?? string.Empty;
        }
        var pattern = new Regex("^" + CharacterPattern + "$");
        var characters = new Queue<char>(input.Where(c => pattern.IsMatch(c.ToString())));
        var result = new StringBuilder();
        foreach (var slot in Mask)
        {
            if (characters.Count == 0)
            {
                break;
            }
            result.Append(slot == '0' ? characters.Dequeue() : slot);
        }
        return result.ToString();
    }

    protected override bool TryParseValueFromString(string? value, out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        result = Apply(value);
        validationErrorMessage = null;
        return true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "text");
        builder.AddMultipleAttributes(2, AdditionalAttributes);
        builder.AddAttribute(3, "class", string.Join(' ', new[] { Class, CssClass }.Where(c => !string.IsNullOrWhiteSpace(c))));
        builder.AddAttribute(4, "placeholder", Placeholder);
        builder.AddAttribute(5, "maxlength", MaxLength);
        builder.AddAttribute(6, "disabled", !IsEnabled);
        builder.AddAttribute(7, "value", CurrentValueAsString);
        builder.AddAttribute(8, "oninput", EventCallback.Factory.CreateBinder<string?>(this, value => CurrentValueAsString = value, CurrentValueAsString));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }
}

/// <summary>A picture (Avatar, or a preview of the chosen file) with a file chooser and a remove button.</summary>
public class ImageUpload : ThemedComponent
{
    private string? _preview;
    private string? _error;
    private bool _cleared;

    [Parameter] public string? Avatar { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;
    [Parameter] public int MaxFileSize { get; set; } = 3 * 1024 * 1024;
    [Parameter] public string Accept { get; set; } = "image/*";
    [Parameter] public EventCallback<InputFileChangeEventArgs> OnFileChanged { get; set; }
    [Parameter] public EventCallback OnFileCleared { get; set; }

    private async Task OnChange(InputFileChangeEventArgs args)
    {
        var file = args.File;
        if (file.Size > MaxFileSize)
        {
            _error = $"The file is larger than {MaxFileSize / 1024 / 1024.0:0.#} MB.";
            return;
        }
        _error = null;
        _cleared = false;
        await OnFileChanged.InvokeAsync(args);
        try
        {
            var thumbnail = await file.RequestImageFileAsync(file.ContentType, 256, 256);
            await using var stream = thumbnail.OpenReadStream(MaxFileSize);
            using var memory = new MemoryStream();
            await stream.CopyToAsync(memory);
            _preview = $"data:{file.ContentType};base64,{Convert.ToBase64String(memory.ToArray())}";
        }
        catch (Exception ex) when (ex is IOException or InvalidOperationException or NotSupportedException)
        {
            _preview = null;
        }
    }

    private async Task Clear()
    {
        _preview = null;
        _error = null;
        _cleared = true;
        await OnFileCleared.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var source = _preview ?? (_cleared ? null : Avatar);
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, "image-upload flex flex-col gap-2");
        if (source is not null)
        {
            builder.OpenElement(1, "img");
            builder.AddAttribute(2, "src", source);
            builder.AddAttribute(3, "alt", "");
            builder.AddAttribute(4, "class", "image-upload-preview rounded-full");
            builder.AddAttribute(5, "style", "width: 6rem; height: 6rem; object-fit: cover");
            builder.CloseElement();
        }
        builder.OpenElement(6, "label");
        builder.AddAttribute(7, "class", "btn-action cursor-pointer");
        builder.OpenComponent<InputFile>(8);
        builder.AddComponentParameter(9, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnChange));
        builder.AddAttribute(10, "accept", Accept);
        builder.AddAttribute(11, "disabled", !IsEnabled);
        builder.AddAttribute(12, "style", "display: none");
        builder.CloseComponent();
        builder.AddContent(13, source is null ? "Upload" : "Change");
        builder.CloseElement();
        if (source is not null && IsEnabled)
        {
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "btn-action");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create(this, Clear));
            builder.AddContent(18, "Remove");
            builder.CloseElement();
        }
        if (_error is not null)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "validation-message");
            builder.AddContent(21, _error);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
