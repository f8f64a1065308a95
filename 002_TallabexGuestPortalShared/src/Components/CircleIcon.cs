/*
 * Renders a Font Awesome stacked icon: a faded circle behind the given icon class, sized by Size
 * and coloured by Selected.
 */
using Microsoft.AspNetCore.Components;

namespace Tallabex.GuestPortal.Shared.Components;

public class CircleIcon : ComponentBase
{
	[Parameter] public string Icon { get; set; }

	[Parameter] public IconSize Size { get; set; }

	[Parameter] public bool Selected { get; set; }

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "span");
		// The size class comes from the lowercased enum name, so Lg gives fa-lg; XXl is the
		// exception and maps to fa-2x.
		__builder.AddAttribute(1, "class", "fa-stack fa-" + (Size == CircleIcon.IconSize.XXl ? "2x" : Size.ToString().ToLowerInvariant()));
		__builder.AddMarkupContent(2, "<i class=\"fas fa-circle fa-stack-2x text-appbar-text/20\"></i>\r\n    ");
		__builder.OpenElement(3, "i");
		__builder.AddAttribute(4, "class", Icon + " fa-stack-1x " + (Selected ? "text-secondary" : "text-appbar-text"));
		__builder.CloseElement();
		__builder.CloseElement();
	}

	public enum IconSize
	{
		Xs,
		Sm,
		Md,
		Lg,
		Xl,
		XXl
    }
}
