/*
 * Renders a button that runs the OnClick callback and shows the caller's content followed by a
 * download icon and a spinner. Loading swaps the two icons by toggling a hidden class on each.
 * Disabled both sets the disabled attribute and dims the button. HideIcon leaves out the download
 * icon, while the spinner is rendered every time.
 */
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Icons;

namespace Tallabex.GuestPortal.Shared.Components;

public class ButtonDownload : ComponentBase
{
	[Parameter] public string Class { get; set; }

	[Parameter] public bool Disabled { get; set; }

	[Parameter] public bool Loading { get; set; }

	[Parameter] public bool HideIcon { get; set; }

	[Parameter] public EventCallback OnClick { get; set; }

	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "button");
		// Given a bool, Blazor writes the disabled attribute when true and omits it when false.
		__builder.AddAttribute(1, "disabled", Disabled);
		__builder.AddAttribute(2, "type", "button");
		// Dimming follows Disabled here, so a false Disabled only leaves an empty trailing class
		// token.
		__builder.AddAttribute(3, "class", "btn-download w-fit inline-flex gap-1 items-center justify-center " + Class + " " + (Disabled ? "opacity-50" : ""));
        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(4, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(() =>
        {
            return this.OnClick.InvokeAsync();
        })));
        // The click's default action and its bubbling are both suppressed, so only OnClick reacts
        // and outer elements' handlers or default behaviour are not triggered.
        Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventPreventDefaultAttribute(__builder, 5, "onclick", true);
        Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 6, "onclick", true);
        __builder.AddContent(7, this.ChildContent);
        if (!HideIcon)
        {
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Icon>(8);
            __builder.AddAttribute(9, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Loading ? "hidden" : "w-4"));
            __builder.AddAttribute(10, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FontBootstrap.Download));
            __builder.CloseComponent();
        }
        __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Icon>(11);
        __builder.AddAttribute(12, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Tallabex.AspNetCore.WebAssembly.Theming.Icons.FontCustom.Spinner));
        __builder.AddAttribute(13, "ViewBox", "0 0 24 24");
        // The spinner is visible only while Loading, the opposite of the download icon's hidden
        // state above, so with HideIcon false exactly one of the two icons shows.
        __builder.AddAttribute(14, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((Loading ? "" : "hidden") + " animate-spin w-4 h-4"));        __builder.CloseComponent();
        __builder.CloseElement();
	}
}
