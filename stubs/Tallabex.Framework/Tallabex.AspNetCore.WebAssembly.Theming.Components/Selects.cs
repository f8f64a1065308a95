// Stand-in for the maker's pickers (Tallabex.AspNetCore.WebAssembly.Theming.Components): a select with a
// popover list and optional search box, a text input with search suggestions, and a text highlighter.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>An item handed to an item template.</summary>
public sealed class ObjectAccessor<T>(T value)
{
    public T Value { get; } = value;
}

/// <summary>A list that a search box inside it (AutoCompleteSearch) can narrow.</summary>
public interface ISelectFilter<TItem>
{
    IEnumerable<TItem> AllItems { get; }

    void SetFilter(IEnumerable<TItem>? items);
}

/// <summary>
/// A select: a button showing the selected item (DisplayName) that opens a list of Items (PopoverContentItem);
/// choosing one sets Value to its ValueField and raises ValueChanged and OnValueChanged. ChildContent (e.g. an
/// AutoCompleteSearch) is shown above the list.
/// </summary>
[CascadingTypeParameter(nameof(TItem))]
public class Select<TItem, TValue> : ThemedComponent, ISelectFilter<TItem>
{
    private bool _open;
    private IEnumerable<TItem>? _filter;
    private EventCallback<TValue> _onValueChangedCallback;

    [CascadingParameter] private EditContext? EditContext { get; set; }

    [Parameter] public IEnumerable<TItem>? Items { get; set; }
    [Parameter] public Func<TItem, TValue>? ValueField { get; set; }

    /// <summary>The same as ValueField.</summary>
    [Parameter] public Func<TItem, TValue>? SelectedValue { get; set; }

    /// <summary>The same as ValueField.</summary>
    [Parameter] public Func<TItem, TValue>? ValueSelector { get; set; }

    [Parameter] public TValue Value { get; set; } = default!;
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }

    /// <summary>The same as ValueExpression.</summary>
    [Parameter] public Expression<Func<TValue>>? For { get; set; }

    /// <summary>
    /// Called after a choice. A delegate, so that markup can pass an untyped lambda while TValue is inferred;
    /// code may also pass an EventCallback&lt;TValue&gt; (see SetParametersAsync).
    /// </summary>
    [Parameter] public Action<TValue>? OnValueChanged { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public bool Required { get; set; }
    [Parameter] public bool Clearable { get; set; }

    /// <summary>Hides the search box (ChildContent).</summary>
    [Parameter] public bool IsInputHidden { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>The selected item (default when none) on the button.</summary>
    [Parameter] public RenderFragment<TItem>? DisplayName { get; set; }

    /// <summary>The same as DisplayName.</summary>
    [Parameter] public RenderFragment<TItem>? SelectedItem { get; set; }

    /// <summary>The same as DisplayName.</summary>
    [Parameter] public RenderFragment<TItem>? ValueTemplate { get; set; }

    /// <summary>An item in the list.</summary>
    [Parameter] public RenderFragment<(Select<TItem, TValue>, ObjectAccessor<TItem>)>? PopoverContentItem { get; set; }

    /// <summary>The same as PopoverContentItem.</summary>
    [Parameter] public RenderFragment<(Select<TItem, TValue>, ObjectAccessor<TItem>)>? ItemTemplate { get; set; }

    public bool IsOpen => _open;

    public IEnumerable<TItem> AllItems => Items ?? Enumerable.Empty<TItem>();

    /// <summary>Takes an EventCallback&lt;TValue&gt; given for OnValueChanged aside; the rest is set as usual.</summary>
    public override Task SetParametersAsync(ParameterView parameters)
    {
        if (!parameters.TryGetValue<object>(nameof(OnValueChanged), out var callback) || callback is not EventCallback<TValue> eventCallback)
        {
            return base.SetParametersAsync(parameters);
        }
        _onValueChangedCallback = eventCallback;
        var values = new Dictionary<string, object?>();
        foreach (var parameter in parameters)
        {
            if (parameter.Cascading)
            {
                EditContext = parameter.Value as EditContext ?? EditContext;
            }
            else if (parameter.Name != nameof(OnValueChanged))
            {
                values[parameter.Name] = parameter.Value;
            }
        }
        return base.SetParametersAsync(ParameterView.FromDictionary(values));
    }

    private bool Disabled => !IsEnabled || !Enabled;

    public void SetFilter(IEnumerable<TItem>? items)
    {
        _filter = items?.ToList();
        StateHasChanged();
    }

    private TValue ValueOf(TItem item)
    {
        var field = ValueField ?? SelectedValue ?? ValueSelector;
        return field is not null ? field(item) : item is TValue value ? value : default!;
    }

    public TItem Selected => AllItems.FirstOrDefault(i => EqualityComparer<TValue>.Default.Equals(ValueOf(i), Value))!;

    public void Toggle()
    {
        if (!Disabled)
        {
            _open = !_open;
            _filter = null;
        }
    }

    public void Close()
    {
        _open = false;
        _filter = null;
    }

    public async Task SelectAsync(TValue value)
    {
        Close();
        Value = value;
        await ValueChanged.InvokeAsync(value);
        OnValueChanged?.Invoke(value);
        await _onValueChangedCallback.InvokeAsync(value);
        if (EditContext is not null && (ValueExpression ?? For) is { } expression)
        {
            EditContext.NotifyFieldChanged(FieldIdentifier.Create(expression));
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var display = DisplayName ?? SelectedItem ?? ValueTemplate;
        var itemTemplate = PopoverContentItem ?? ItemTemplate;
        var fieldClass = EditContext is not null && (ValueExpression ?? For) is { } expression
            ? EditContext.FieldCssClass(FieldIdentifier.Create(expression))
            : null;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Join("select relative", _open ? "open" : null));
        builder.AddAttribute(2, "style", "position: relative");
        builder.OpenElement(3, "button");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "aria-haspopup", "listbox");
        builder.AddAttribute(6, "aria-expanded", _open ? "true" : "false");
        builder.AddAttribute(7, "aria-required", Required ? "true" : null);
        builder.AddAttribute(8, "disabled", Disabled);
        AddRootAttributes(builder, Join("form-input select-button flex items-center justify-between w-full text-left", fieldClass),
            "display: flex; align-items: center; justify-content: space-between; width: 100%");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, Toggle));
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "truncate");
        if (display is not null)
        {
            builder.AddContent(12, display(Selected));
        }
        else
        {
            builder.AddContent(13, Selected?.ToString());
        }
        builder.CloseElement();
        builder.AddMarkupContent(14, "<i class=\"fa-solid fa-chevron-down ml-2\" aria-hidden=\"true\"></i>");
        builder.CloseElement();

        if (_open)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "select-backdrop");
            builder.AddAttribute(22, "style", "position: fixed; inset: 0; z-index: 40");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create(this, Close));
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "select-popover bg-white text-black shadow");
            builder.AddAttribute(26, "style", "position: absolute; left: 0; right: 0; top: 100%; z-index: 50; max-height: 18rem; overflow-y: auto; background: #fff");
            if (!IsInputHidden && ChildContent is not null)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "select-search p-2");
                builder.OpenComponent<CascadingValue<ISelectFilter<TItem>>>(29);
                builder.AddComponentParameter(30, "Value", this);
                builder.AddComponentParameter(31, "IsFixed", true);
                builder.AddComponentParameter(32, "ChildContent", ChildContent);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenElement(33, "ul");
            builder.AddAttribute(34, "role", "listbox");
            builder.AddAttribute(35, "style", "list-style: none; margin: 0; padding: 0");
            if (Clearable)
            {
                builder.OpenElement(36, "li");
                builder.AddAttribute(37, "role", "option");
                builder.AddAttribute(38, "class", "select-item cursor-pointer px-3 py-2 text-grey");
                builder.AddAttribute(39, "onclick", EventCallback.Factory.Create(this, () => SelectAsync(default!)));
                builder.AddContent(40, "—");
                builder.CloseElement();
            }
            foreach (var item in _filter ?? AllItems)
            {
                var value = ValueOf(item);
                var selected = EqualityComparer<TValue>.Default.Equals(value, Value);
                builder.OpenElement(41, "li");
                builder.AddAttribute(42, "role", "option");
                builder.AddAttribute(43, "aria-selected", selected ? "true" : "false");
                builder.AddAttribute(44, "class", Join("select-item cursor-pointer px-3 py-2", selected ? "selected font-bold" : null));
                builder.AddAttribute(45, "onclick", EventCallback.Factory.Create(this, () => SelectAsync(value)));
                if (itemTemplate is not null)
                {
                    builder.AddContent(46, itemTemplate((this, new ObjectAccessor<TItem>(item))));
                }
                else
                {
                    builder.AddContent(47, item?.ToString());
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>A search box: SearchFunc (or OnFilterChanged) narrows Items, or the enclosing select's items, as the user types.</summary>
public class AutoCompleteSearch<TItem> : ThemedComponent
{
    private string? _text;

    [CascadingParameter] public ISelectFilter<TItem>? Host { get; set; }
    [Parameter] public IEnumerable<TItem>? Items { get; set; }
    [Parameter] public Func<string, IEnumerable<TItem>, Task<IEnumerable<TItem>>>? SearchFunc { get; set; }

    /// <summary>The same as SearchFunc.</summary>
    [Parameter] public Func<string, IEnumerable<TItem>, Task<IEnumerable<TItem>>>? OnFilterChanged { get; set; }

    [Parameter] public string? Placeholder { get; set; }

    /// <summary>The items matching the current text.</summary>
    public IEnumerable<TItem>? Results { get; private set; }

    private async Task OnInput(ChangeEventArgs args)
    {
        _text = args.Value?.ToString() ?? string.Empty;
        var source = Items ?? Host?.AllItems ?? Enumerable.Empty<TItem>();
        var search = SearchFunc ?? OnFilterChanged;
        Results = search is null
            ? source.Where(i => i?.ToString()?.Contains(_text, StringComparison.OrdinalIgnoreCase) == true).ToList()
            : (await search(_text, source)).ToList();
        Host?.SetFilter(_text.Length == 0 ? null : Results);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "search");
        builder.AddAttribute(2, "autocomplete", "off");
        builder.AddAttribute(3, "placeholder", Placeholder);
        AddRootAttributes(builder);
        builder.AddAttribute(4, "value", _text);
        builder.AddAttribute(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.CloseElement();
    }
}

/// <summary>A text input bound to Value whose text is passed to SearchFunc; the results show below it (PopoverContentItem).</summary>
public class SearchInput<TItem> : ThemedComponent
{
    private List<TItem> _results = new();
    private bool _open;
    private int _version;

    [CascadingParameter] private EditContext? EditContext { get; set; }

    [Parameter] public string? Value { get; set; }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public Expression<Func<string>>? ValueExpression { get; set; }
    [Parameter] public Func<string, Task<IEnumerable<TItem>>>? SearchFunc { get; set; }
    [Parameter] public string? AriaLabel { get; set; }
    [Parameter] public RenderFragment<(SearchInput<TItem>, ObjectAccessor<TItem>)>? PopoverContentItem { get; set; }

    /// <summary>Sets the text (e.g. after a result was picked) and closes the results.</summary>
    public Task SetSelected(string? value)
    {
        Value = value;
        _open = false;
        _version++;
        return InvokeStateHasChanged();
    }

    private async Task SearchAsync(string text)
    {
        var version = ++_version;
        var results = SearchFunc is null ? Enumerable.Empty<TItem>() : await SearchFunc(text);
        if (version == _version)
        {
            _results = results.ToList();
            _open = true;
        }
    }

    private async Task OnInput(ChangeEventArgs args)
    {
        Value = args.Value?.ToString() ?? string.Empty;
        await ValueChanged.InvokeAsync(Value);
        if (EditContext is not null && ValueExpression is not null)
        {
            EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }
        await SearchAsync(Value);
    }

    private async Task OnBlur()
    {
        var version = _version;
        await Task.Delay(200);
        if (version == _version)
        {
            _open = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "search-input");
        builder.AddAttribute(2, "style", "position: relative");
        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "type", "text");
        builder.AddAttribute(5, "autocomplete", "off");
        builder.AddAttribute(6, "aria-label", AriaLabel);
        var fieldClass = EditContext is not null && ValueExpression is not null
            ? EditContext.FieldCssClass(FieldIdentifier.Create(ValueExpression))
            : null;
        AddRootAttributes(builder, fieldClass);
        builder.AddAttribute(7, "value", Value);
        builder.AddAttribute(8, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(9, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => SearchAsync(Value ?? string.Empty)));
        builder.AddAttribute(10, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));
        builder.CloseElement();
        if (_open && _results.Count > 0)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "search-input-results bg-white text-black shadow");
            builder.AddAttribute(13, "role", "listbox");
            builder.AddAttribute(14, "style", "position: absolute; left: 0; right: 0; top: 100%; z-index: 50; max-height: 18rem; overflow-y: auto; background: #fff; cursor: pointer");
            foreach (var item in _results)
            {
                if (PopoverContentItem is not null)
                {
                    builder.AddContent(15, PopoverContentItem((this, new ObjectAccessor<TItem>(item))));
                }
                else
                {
                    builder.OpenElement(16, "div");
                    builder.AddContent(17, item?.ToString());
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>The text with each occurrence of HighlightedText (to the end of its word when UntilNextBoundary) in &lt;mark&gt;.</summary>
public class Highlighter : ThemedComponent
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public string? HighlightedText { get; set; }
    [Parameter] public bool UntilNextBoundary { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var text = Text ?? string.Empty;
        var term = HighlightedText?.Trim();
        var position = 0;
        while (!string.IsNullOrEmpty(term) && position < text.Length)
        {
            var start = text.IndexOf(term, position, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                break;
            }
            var end = start + term.Length;
            while (UntilNextBoundary && end < text.Length && char.IsLetterOrDigit(text[end]))
            {
                end++;
            }
            builder.AddContent(0, text[position..start]);
            builder.OpenElement(1, "mark");
            AddRootAttributes(builder);
            builder.AddContent(2, text[start..end]);
            builder.CloseElement();
            position = end;
        }
        builder.AddContent(3, text[position..]);
    }
}
