/*
 * Builds the header bar and an off-canvas sidebar, which share the sidebarIsOpen flag. The
 * header's classes follow the three-state _affixed flag, and the header calls AffixAnimationEnd
 * when its CSS animation finishes. RenderNavigation and RenderSidebar fill in the content.
 * SetSidebarOpen is wired to the backdrop, which only exists while the sidebar is open.
 */
using Tallabex.AspNetCore.WebAssembly.Animation;

namespace Tallabex.GuestPortal.Shared.Layout
{
    public partial class MainHeader
    {
        /// <summary>
        /// The header bar with the navigation (logo, links, account and search), sticking to the top
        /// while the theme affixes it, and the side panel that replaces the links on small screens.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            // While _affixed is null the header stays in normal flow with no animation. True pins
            // it to the top and fades it in downward. False plays a fade-out.
            builder.AddAttribute(1, "class", "main-header w-full z-30 " + _affixed switch
            {
                true => "sticky top-0 " + AnimateBook.Build(AnimateBook.FadingEntrances.FadeInDown),
                false => AnimateBook.Build(AnimateBook.FadingExits.FadeOut),
                null => "relative",
            });
            builder.AddAttribute(2, "onanimationend", EventCallback.Factory.Create(this, AffixAnimationEnd));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "second-bar bg-appbar text-appbar-text");
            RenderNavigation(builder);
            builder.CloseElement();
            builder.CloseElement();

            // The backdrop dims the page behind the open sidebar, and a click on it closes the
            // sidebar.
            if (sidebarIsOpen)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "fixed inset-0 z-40 bg-black/50");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => SetSidebarOpen(false)));
                builder.CloseElement();
            }
            // The aside is always rendered and only slid off screen when closed, so the transform
            // transition can run both ways. aria-hidden keeps it from screen readers while it is
            // closed.
            builder.OpenElement(8, "aside");
            builder.AddAttribute(9, "class", "sidebar fixed inset-y-0 left-0 z-50 w-80 max-w-full bg-surface transition-transform " + (sidebarIsOpen ? "translate-x-0" : "-translate-x-full"));
            builder.AddAttribute(10, "aria-hidden", !sidebarIsOpen);
            RenderSidebar(builder);
            builder.CloseElement();
        }
    }
}
