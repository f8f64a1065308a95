// Stand-in for the maker's popup components (Tallabex.AspNetCore.WebAssembly.Theming.Components): a
// tooltip, a dropdown menu and a class-switching enter/leave transition.
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>Shows Text (or TooltipContent) above ChildContent while the pointer is over it, after Delay milliseconds.</summary>
public class Tooltip : ThemedComponent
{
    private bool _hover;
    private bool _shown;

    [Parameter] public string? Text { get; set; }
    [Parameter] public RenderFragment? TooltipContent { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? Color { get; set; }
    [Parameter] public double Delay { get; set; }
    [Parameter] public int? MaxWidth { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;

    private async Task Enter()
    {
        _hover = true;
        if (Delay > 0)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(Delay));
        }
        _shown = _hover;
    }

    private void Leave()
    {
        _hover = false;
        _shown = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "tooltip-root");
        builder.AddAttribute(2, "style", "position: relative; display: inline-block");
        builder.AddAttribute(3, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, Enter));
        builder.AddAttribute(4, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, Leave));
        builder.AddAttribute(5, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, Enter));
        builder.AddAttribute(6, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, Leave));
        builder.AddContent(7, ChildContent);
        if (_shown && IsEnabled && (Text is not null || TooltipContent is not null))
        {
            var background = CssColor(Color) ?? "#333";
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "role", "tooltip");
            AddRootAttributes(builder, "tooltip",
                "position: absolute; bottom: calc(100% + 6px); left: 50%; transform: translateX(-50%); z-index: 60; "
                + $"background: {background}; color: #fff; padding: 4px 8px; border-radius: 4px; font-size: .75rem; width: max-content; "
                + (MaxWidth is { } width ? $"max-width: {width}px; white-space: normal" : "white-space: nowrap"));
            builder.AddContent(10, Text);
            builder.AddContent(11, TooltipContent);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>A trigger (Title and Trigger) that opens a menu (ChildContent) below it; a click outside or on the menu closes it.</summary>
public class Dropdown : ThemedComponent
{
    private bool _open;

    [Parameter] public RenderFragment? Title { get; set; }
    [Parameter] public RenderFragment<bool>? Trigger { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? PopoverClass { get; set; }

    /// <summary>The gap between trigger and menu in pixels.</summary>
    [Parameter] public int? OffsetYSpace { get; set; }

    [Parameter] public EventCallback OnOpen { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }

    public bool IsOpen => _open;

    public async Task ToggleAsync()
    {
        _open = !_open;
        await (_open ? OnOpen : OnClose).InvokeAsync();
    }

    public async Task CloseAsync()
    {
        if (_open)
        {
            _open = false;
            await OnClose.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("dropdown", _open ? "open" : null), "position: relative");
        builder.OpenElement(1, "button");
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", "dropdown-trigger flex items-center gap-2");
        builder.AddAttribute(4, "aria-haspopup", "menu");
        builder.AddAttribute(5, "aria-expanded", _open ? "true" : "false");
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, ToggleAsync));
        builder.AddContent(7, Title);
        builder.AddContent(8, Trigger?.Invoke(_open));
        builder.CloseElement();
        if (_open)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "dropdown-backdrop");
            builder.AddAttribute(11, "style", "position: fixed; inset: 0; z-index: 40");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, CloseAsync));
            builder.CloseElement();
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", Join("dropdown-popover bg-white text-black", PopoverClass));
            builder.AddAttribute(15, "role", "menu");
            builder.AddAttribute(16, "style", $"position: absolute; right: 0; top: 100%; margin-top: {OffsetYSpace ?? 0}px; z-index: 50; min-width: 12rem; background: #fff");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create(this, CloseAsync));
            builder.AddContent(18, ChildContent);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

public enum AnimationRenderMode
{
    /// <summary>The content is rendered only while shown or leaving.</summary>
    Default,

    /// <summary>The content stays rendered while hidden, with CanEnterClass.</summary>
    KeepRendered,
}

/// <summary>A component that renders its ChildContent; the default container of a Transition.</summary>
public sealed class Render : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>
/// Shows and hides its content with enter/leave classes (Tailwind-style): when Show turns on, CssClass is
/// Enter + EnterFrom, then Enter + EnterTo, then EnterTo; when it turns off, Leave + LeaveFrom, then
/// Leave + LeaveTo, then the content goes. The durations come from "duration-N" in Enter/Leave.
/// </summary>
public class Transition : ComponentBase, IDisposable
{
    private enum Phase { Hidden, Entering, Shown, Leaving }

    private Phase _phase;
    private bool _to;
    private bool? _show;
    private int _version;

    [Parameter] public bool Show { get; set; }
    [Parameter] public Type? AsComponent { get; set; }
    [Parameter] public AnimationRenderMode RenderMode { get; set; }
    [Parameter] public string? CanEnterClass { get; set; }
    [Parameter] public string? Enter { get; set; }
    [Parameter] public string? EnterFrom { get; set; }
    [Parameter] public string? EnterTo { get; set; }
    [Parameter] public string? Leave { get; set; }
    [Parameter] public string? LeaveFrom { get; set; }
    [Parameter] public string? LeaveTo { get; set; }
    [Parameter] public RenderFragment<Transition>? ChildContent { get; set; }

    /// <summary>The classes for the content's element in the current phase.</summary>
    public string CssClass => string.Join(' ', (_phase switch
    {
        Phase.Entering => new[] { Enter, _to ? EnterTo : EnterFrom },
        Phase.Shown => new[] { EnterTo },
        Phase.Leaving => new[] { Leave, _to ? LeaveTo : LeaveFrom },
        _ => new[] { CanEnterClass },
    }).Where(c => !string.IsNullOrWhiteSpace(c)));

    protected override void OnParametersSet()
    {
        if (_show is null)
        {
            _phase = Show ? Phase.Shown : Phase.Hidden;
        }
        else if (Show != _show)
        {
            _ = RunAsync(Show ? Phase.Entering : Phase.Leaving, Show ? Phase.Shown : Phase.Hidden, Show ? Enter : Leave);
        }
        _show = Show;
    }

    private async Task RunAsync(Phase running, Phase done, string? classes)
    {
        var version = ++_version;
        _phase = running;
        _to = false;
        StateHasChanged();
        await Task.Delay(20);
        if (version != _version)
        {
            return;
        }
        _to = true;
        StateHasChanged();
        var duration = Regex.Match(classes ?? string.Empty, @"duration-(\d+)") is { Success: true } m ? int.Parse(m.Groups[1].Value) : 150;
        await Task.Delay(duration);
        if (version != _version)
        {
            return;
        }
        _phase = done;
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_phase == Phase.Hidden && RenderMode != AnimationRenderMode.KeepRendered || ChildContent is null)
        {
            return;
        }
        builder.OpenComponent(0, AsComponent ?? typeof(Render));
        builder.AddComponentParameter(1, "ChildContent", ChildContent(this));
        builder.CloseComponent();
    }

    public void Dispose() => _version++;
}
