/*
 * Renders an anchor styled as an underlined, uppercase action link, with a small chevron rotated
 * to point sideways ahead of the caller's child content. A click runs the OnClick callback, and
 * any attributes the caller sets that match no parameter are spread onto the anchor.
 */
using Microsoft.AspNetCore.Components;
using Tallabex.GuestPortal.Shared.Icons;

namespace Tallabex.GuestPortal.Shared.Components;

public class ButtonAction : ComponentBase
{
	[Parameter] public string Class { get; set; }

	/// <summary>
	/// Gathers every attribute the caller passes that isn't a declared parameter; because they are
	/// added after the class attribute, a class given here replaces the built-in class string.
	/// </summary>
	[Parameter(CaptureUnmatchedValues = true)]
	public Dictionary<string, object> Attributes { get; set; } = new();

	[Parameter] public EventCallback OnClick { get; set; }

	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "a");
		// The handler ignores the mouse event and awaits OnClick; an unset EventCallback completes
		// without doing anything.
		__builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(async () =>
        {
            await OnClick.InvokeAsync();
            return;
        })));
        // Class is appended after the fixed utility classes, so a null Class adds nothing but a
        // trailing space.
        __builder.AddAttribute(2, "class", "pb-0.5 border-b-2 flex items-center gap-2 font-button text-button uppercase h-6 border-black w-fit " + Class);
        __builder.AddMultipleAttributes(3, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>) this.Attributes));
        __builder.OpenElement(4, "svg");
        __builder.AddAttribute(5, "class", "w-3 h-3 rotate-90");
        __builder.OpenElement(6, "use");
        __builder.AddAttribute(7, "href", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Tallabex.GuestPortal.Shared.Icons.CustomIcons.ChevronDownTiny));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(8, "\r\n    ");
        __builder.AddContent(9, this.ChildContent);
        __builder.CloseElement();
	}
}
