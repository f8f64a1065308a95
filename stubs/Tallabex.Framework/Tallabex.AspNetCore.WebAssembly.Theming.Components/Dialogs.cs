// Stand-in for the maker's dialogs (Tallabex.AspNetCore.WebAssembly.Theming.Components): a service
// that opens a component as a modal, DialogProvider that renders the open ones, and the abstract
// Dialog/FormDialog/MessageBox components the application maps to its own.
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using OneOf;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components.Feedback;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public record DialogOptions
{
    public bool? NoHeader { get; set; }
    public bool? CloseButton { get; set; }
    public bool? CloseOnEscapeKey { get; set; }
    public bool? DisableBackdropClick { get; set; }
    public bool? FullWidth { get; set; }
    /// <summary>A size name ("sm", "lg", ...) or a width in pixels.</summary>
    public OneOf<string, int>? MaxWidth { get; set; }
    public string? Class { get; set; }
    public string? OverlayClass { get; set; }
    public string? TransitionEnter { get; set; }
    public string? TransitionExit { get; set; }
    public int? TransitionEnterDuration { get; set; }
    public int? TransitionExitDuration { get; set; }
    /// <summary>Called as the dialog closes, with its result.</summary>
    public Func<DialogResult, Task>? OnClosing { get; set; }
    /// <summary>Called as the dialog closes with a result that is not a cancel.</summary>
    public Func<DialogResult, Task>? OnSuccessClosing { get; set; }

    /// <summary>These options, with the unset ones taken from <paramref name="defaults"/>.</summary>
    public DialogOptions Over(DialogOptions defaults) => new()
    {
        NoHeader = NoHeader ?? defaults.NoHeader,
        CloseButton = CloseButton ?? defaults.CloseButton,
        CloseOnEscapeKey = CloseOnEscapeKey ?? defaults.CloseOnEscapeKey,
        DisableBackdropClick = DisableBackdropClick ?? defaults.DisableBackdropClick,
        FullWidth = FullWidth ?? defaults.FullWidth,
        MaxWidth = MaxWidth ?? defaults.MaxWidth,
        Class = Class ?? defaults.Class,
        OverlayClass = OverlayClass ?? defaults.OverlayClass,
        TransitionEnter = TransitionEnter ?? defaults.TransitionEnter,
        TransitionExit = TransitionExit ?? defaults.TransitionExit,
        TransitionEnterDuration = TransitionEnterDuration ?? defaults.TransitionEnterDuration,
        TransitionExitDuration = TransitionExitDuration ?? defaults.TransitionExitDuration,
        OnClosing = OnClosing ?? defaults.OnClosing,
        OnSuccessClosing = OnSuccessClosing ?? defaults.OnSuccessClosing,
    };
}

public class DialogParameters : Dictionary<string, object?>
{
}

public class DialogResult
{
    public object? Data { get; init; }

    public bool Cancelled { get; init; }

    public static DialogResult Ok(object? data = null) => new() { Data = data };

    public static DialogResult Cancel() => new() { Cancelled = true };
}

public sealed class DialogReference
{
    private readonly TaskCompletionSource<DialogResult> _result = new();

    internal DialogReference(Guid id) => Id = id;

    public Guid Id { get; }

    public Task<DialogResult> Result => _result.Task;

    internal void Complete(DialogResult result) => _result.TrySetResult(result);

    /// <summary>Lets a caller await the reference itself, which is already open.</summary>
    public TaskAwaiter<DialogReference> GetAwaiter() => Task.FromResult(this).GetAwaiter();
}

/// <summary>An open dialog; its content receives it as a cascading value.</summary>
public sealed class DialogInstance
{
    private readonly DialogService _service;

    internal DialogInstance(DialogService service, DialogReference reference, Type component, string? title, DialogParameters parameters, DialogOptions options)
    {
        _service = service;
        Reference = reference;
        Component = component;
        Title = title;
        Parameters = parameters;
        Options = options;
    }

    public DialogReference Reference { get; }

    public Type Component { get; }

    public string? Title { get; set; }

    public DialogParameters Parameters { get; }

    public DialogOptions Options { get; private set; }

    public void SetOptions(DialogOptions options)
    {
        Options = options;
        _service.NotifyChanged();
    }

    public Task CloseAsync() => CloseAsync(DialogResult.Ok());

    public Task CloseAsync<T>(T data) => CloseAsync(data as DialogResult ?? DialogResult.Ok(data));

    public async Task CloseAsync(DialogResult result)
    {
        if (Options.OnClosing is { } onClosing)
        {
            await onClosing(result);
        }
        if (!result.Cancelled && Options.OnSuccessClosing is { } onSuccessClosing)
        {
            await onSuccessClosing(result);
        }
        _service.Close(this, result);
    }

    public Task CancelAsync() => CloseAsync(DialogResult.Cancel());
}

public interface IDialogService
{
    IReadOnlyList<DialogInstance> Dialogs { get; }

    event Action? Changed;

    DialogReference Show<TComponent>(string? title = null, DialogParameters? parameters = null, DialogOptions? options = null) where TComponent : IComponent;

    Task<DialogReference> ShowAsync<TComponent>(string? title = null, DialogParameters? parameters = null, DialogOptions? options = null) where TComponent : IComponent;

    /// <summary>A message box: true for yes, false for no, null when cancelled.</summary>
    Task<bool?> ShowMessageBox(string title, OneOf<string, MarkupString> message, string yesText = "OK", string? noText = null, string? cancelText = null, DialogOptions? options = null);
}

internal sealed class DialogService(IOptions<DialogOptions> defaults) : IDialogService
{
    private readonly List<DialogInstance> _dialogs = new();

    public IReadOnlyList<DialogInstance> Dialogs => _dialogs;

    public event Action? Changed;

    internal void NotifyChanged() => Changed?.Invoke();

    public DialogReference Show<TComponent>(string? title = null, DialogParameters? parameters = null, DialogOptions? options = null) where TComponent : IComponent
    {
        var reference = new DialogReference(Guid.NewGuid());
        _dialogs.Add(new DialogInstance(this, reference, typeof(TComponent), title, parameters ?? new(), (options ?? new()).Over(defaults.Value)));
        NotifyChanged();
        return reference;
    }

    public Task<DialogReference> ShowAsync<TComponent>(string? title = null, DialogParameters? parameters = null, DialogOptions? options = null) where TComponent : IComponent
        => Task.FromResult(Show<TComponent>(title, parameters, options));

    public async Task<bool?> ShowMessageBox(string title, OneOf<string, MarkupString> message, string yesText = "OK", string? noText = null, string? cancelText = null, DialogOptions? options = null)
    {
        var result = await Show<MessageBox>(title, new DialogParameters
        {
            ["Title"] = title,
            ["Message"] = message.IsT0 ? message.AsT0 : null,
            ["MarkupMessage"] = message.IsT1 ? message.AsT1 : null,
            ["YesText"] = yesText,
            ["NoText"] = noText,
            ["CancelText"] = cancelText,
        }, options).Result;
        return result.Cancelled ? null : result.Data as bool?;
    }

    internal void Close(DialogInstance dialog, DialogResult result)
    {
        if (_dialogs.Remove(dialog))
        {
            NotifyChanged();
        }
        dialog.Reference.Complete(result);
    }
}

/// <summary>Renders the open dialogs over the page; the application places it once.</summary>
public sealed class DialogProvider : ComponentBase, IDisposable
{
    [Inject] private IDialogService Service { get; set; } = default!;

    protected override void OnInitialized() => Service.Changed += Refresh;

    private void Refresh() => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        foreach (var dialog in Service.Dialogs)
        {
            var options = dialog.Options;
            builder.OpenElement(0, "div");
            builder.SetKey(dialog);
            builder.AddAttribute(1, "class", $"dialog-overlay fixed inset-0 z-40 flex items-center justify-center {options.OverlayClass}");
            if (options.DisableBackdropClick != true)
            {
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, dialog.CancelAsync));
            }
            builder.OpenElement(3, "div");
            var width = options.MaxWidth ?? "md";
            builder.AddAttribute(4, "class", $"dialog bg-surface relative w-full {(width.IsT0 ? "max-w-" + width.AsT0 : "")} max-h-screen overflow-auto {options.TransitionEnter} {options.Class}");
            if (width.IsT1)
            {
                builder.AddAttribute(5, "style", $"max-width: {width.AsT1}px");
            }
            builder.AddAttribute(6, "role", "dialog");
            builder.AddAttribute(6, "aria-modal", "true");
            builder.AddEventStopPropagationAttribute(7, "onclick", true);
            if (options.NoHeader != true)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "dialog-header flex justify-between items-center p-4");
                builder.OpenElement(10, "h2");
                builder.AddContent(11, dialog.Title);
                builder.CloseElement();
                if (options.CloseButton != false)
                {
                    builder.OpenElement(12, "button");
                    builder.AddAttribute(13, "type", "button");
                    builder.AddAttribute(14, "aria-label", "Close");
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, dialog.CancelAsync));
                    builder.AddContent(16, "×");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.OpenComponent<CascadingValue<DialogInstance>>(17);
            builder.AddComponentParameter(18, "Value", dialog);
            builder.AddComponentParameter(19, "IsFixed", true);
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent(21, dialog.Component);
                foreach (var (name, value) in dialog.Parameters)
                {
                    content.AddComponentParameter(22, name, value);
                }
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public void Dispose() => Service.Changed -= Refresh;
}

/// <summary>The frame of a dialog's content; the application maps it to its own.</summary>
public class Dialog : BaseDomComponent
{
    [CascadingParameter] public DialogInstance? DialogInstance { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public RenderFragment? TitleContent { get; set; }

    [Parameter] public RenderFragment? DialogActions { get; set; }

    /// <summary>True when rendered outside an open dialog.</summary>
    protected bool IsInline => DialogInstance is null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ClassNames);
        builder.AddContent(2, ChildContent);
        builder.AddContent(3, DialogActions);
        builder.CloseElement();
    }
}

/// <summary>A dialog holding an edit form that runs Command with its EditContext on a valid submit.</summary>
public class FormDialog : Dialog
{
    [Parameter] public object? Model { get; set; }

    [Parameter] public AsyncReactiveCommand<EditContext>? Command { get; set; }

    protected bool Processing => Command is { } command && !command.CanExecute();

    protected async Task OnValid(EditContext context)
    {
        if (Command is { } command && command.CanExecute())
        {
            await command.ExecuteAsync(context);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model ?? new object());
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValid));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
        {
            form.AddContent(4, ChildContent);
            form.AddContent(5, DialogActions);
        }));
        builder.CloseComponent();
    }
}

/// <summary>A question with up to three answers; the application maps it to its own.</summary>
public class MessageBox : BaseDomComponent
{
    [CascadingParameter] public DialogInstance? DialogInstance { get; set; }

    [Parameter] public string? Title { get; set; }

    [Parameter] public string? Message { get; set; }

    [Parameter] public MarkupString? MarkupMessage { get; set; }

    [Parameter] public string? YesText { get; set; } = "OK";

    [Parameter] public string? NoText { get; set; }

    [Parameter] public string? CancelText { get; set; }

    protected Task OnYesClicked() => DialogInstance?.CloseAsync(DialogResult.Ok(true)) ?? Task.CompletedTask;

    protected Task OnCancelClicked() => DialogInstance?.CancelAsync() ?? Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, MarkupMessage);
        builder.AddContent(1, Message);
    }
}
