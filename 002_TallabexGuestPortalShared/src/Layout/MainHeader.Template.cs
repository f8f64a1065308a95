/*
 * Builds the header's markup by hand with RenderTreeBuilder. RenderNavigation emits the top bar
 * and RenderSidebar the slide-out panel, and both read state that the other half of MainHeader
 * fills in: ContentMenu, UserMenu, Logo, Site, ShowSearchButton, ToolbarItemRenders and
 * CurrentUser. The top bar holds a menu toggle, a logo link and desktop content links with a mega
 * menu. It then shows either a sign-in button or a profile dropdown, depending on authentication,
 * followed by the search dialog or a placeholder and finally the toolbar fragments. Each numeric
 * literal marks one source position for Blazor's diff, and loops reuse theirs on every iteration.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Pages.Profile.Messages;
using Tallabex.GuestPortal.Shared.Pages.Search;

namespace Tallabex.GuestPortal.Shared.Layout
{
    public partial class MainHeader
    {
        /// <summary>
        /// Emits the whole nav element. Every branch below opens and closes its own frames, so the
        /// final CloseElement matches the nav opened first.
        /// </summary>
        private void RenderNavigation(RenderTreeBuilder builder)
        {
            builder.OpenElement(38, "nav");
            builder.AddAttribute(39, "class", "max-lg:px-5 container py-4.5 flex items-center gap-x-5 min-h-0 max-lg:scrollbar-none");

            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "type", "button");
            builder.AddAttribute(42, "class", "xl:hidden order-1");
            // Flips sidebarIsOpen. The close button in the sidebar header calls the same handler,
            // and any location change sets the flag back to false.
            builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.AddMarkupContent(44, "<i class=\"fas fa-bars text-2xl\"></i>");
            builder.CloseElement();

            builder.AddMarkupContent(45, "\r\n\r\n                    ");

            builder.OpenComponent<NavLink>(46);
            // An empty href makes NavLink resolve against the app's base address, so the logo
            // leads to the home page.
            builder.AddAttribute(47, "href", "");
            builder.AddAttribute(48, "class", "mx-auto lg:mx-0 order-3 logo-link");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(logoBuilder =>
            {
                logoBuilder.OpenComponent<Image>(50);
                logoBuilder.AddAttribute(51, "Src", Logo);
                logoBuilder.AddAttribute(52, "Alt", "");
                logoBuilder.AddAttribute(53, "class", "logo");
                logoBuilder.AddAttribute(54, "ObjectFit", ObjectFit.Fill);
                logoBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // When ContentMenu is null, the desktop links and the mega menu are left out of the
            // markup entirely, not just hidden by CSS.
            if (ContentMenu != null)
            {
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "hidden xl:flex items-center gap-x-4 xl:gap-x-8 2xl:gap-x-16 order-3 ml-5");

                foreach (var menuItem in ContentMenu.Main)
                {
                    // The resolved URL picks the target. A URL that UrlHelper reports as external
                    // opens in a new tab with _blank, and anything else stays in the same tab. The
                    // sidebar links below set no target at all.
                    var url = UrlHelper.Url(menuItem);
                    var target = UrlHelper.IsExternalLink(url) ? "_blank" : "_self";

                    builder.OpenComponent<NavLink>(57);
                    builder.AddAttribute(58, "class", "typography-action text-sm header-link");
                    builder.AddAttribute(59, "href", url);
                    builder.AddAttribute(60, "target", target);
                    builder.AddAttribute(61, "ChildContent", (RenderFragment)(linkBuilder =>
                    {
                        linkBuilder.AddContent(62, menuItem.Title);
                    }));
                    // Keys each link by the menu item's Id, so a menu pushed again by the store
                    // subscription reuses matching NavLinks. Blazor rejects two siblings with the
                    // same key, so Ids within Main must be distinct.
                    builder.SetKey(menuItem.Id);
                    builder.CloseComponent();
                }

                // The mega menu receives the whole navigation DTO, not only Main, and sits after
                // the links inside the same container that is hidden below xl.
                builder.OpenComponent<MegaMenu>(63);
                builder.AddAttribute(64, "Menu", ContentMenu);
                builder.CloseComponent();

                builder.CloseElement();
            }

            // Anonymous visitors get a contact-icon button that opens the sign-in dialog.
            // Signed-in users get the profile dropdown instead, so exactly one of the two fills
            // this order-3 slot.
            if (!CurrentUser.IsAuthenticated)
            {
                builder.OpenElement(65, "button");
                builder.AddAttribute(66, "type", "button");
                builder.AddAttribute(67, "class", "order-3 lg:ml-auto");
                builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSignInModal));
                builder.OpenElement(69, "svg");
                builder.AddAttribute(70, "class", "w-6 h-6");
                builder.OpenElement(71, "use");
                builder.AddAttribute(72, "href", CustomIcons.Contact);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "order-3 lg:ml-auto");

                builder.OpenComponent<Dropdown>(75);
                builder.AddAttribute(76, "PopoverClass", "profile-dropdown shadow max-lg:mt-4 max-lg:px-0 max-lg:w-full transform translate-y-2");
                builder.AddAttribute(77, "OffsetYSpace", (int?)null);
                // Each opening of the dropdown reloads the user menu from MenuManager, so its
                // items follow the latest menu rather than the one loaded after the first render.
                builder.AddAttribute(78, "OnOpen", EventCallback.Factory.Create(this, DropdownOpened));
                builder.AddAttribute(79, "Title", (RenderFragment)(titleBuilder =>
                {
                    titleBuilder.OpenElement(80, "span");
                    titleBuilder.AddAttribute(81, "class", "font-bold");
                    titleBuilder.AddContent(82, "Hello ");
                    titleBuilder.AddContent(83, CurrentUser.Name);
                    titleBuilder.CloseElement();
                }));
                // The trigger ignores its bool context and renders the message icon whether the
                // dropdown is open or closed.
                builder.AddAttribute(84, "Trigger", (RenderFragment<bool>)(context => triggerBuilder =>
                {
                    triggerBuilder.OpenComponent<MessageIcon>(85);
                    triggerBuilder.CloseComponent();
                }));
                builder.AddAttribute(86, "ChildContent", (RenderFragment)(menuBuilder =>
                {
                    // UserMenu stays null until LoadUserMenuAsync first completes, and until then
                    // the dropdown lists only the logout button.
                    if (UserMenu != null)
                    {
                        // Visible() is called on each render of the dropdown content, so an item
                        // can appear or disappear without the menu being reloaded.
                        foreach (var menuItem in UserMenu.Items.Where(w => w.Visible()))
                        {
                            menuBuilder.OpenComponent<NavLink>(87);
                            menuBuilder.AddAttribute(88, "class", "flex items-center gap-2 relative typography-action header-link text-sm hover:text-link-active");
                            // Here the item's Url property goes through UrlHelper.Url, while the
                            // content links pass the whole menu item.
                            menuBuilder.AddAttribute(89, "href", UrlHelper.Url(menuItem.Url));
                            menuBuilder.AddAttribute(90, "role", "menuitem");
                            menuBuilder.AddAttribute(91, "tabindex", "-1");
                            menuBuilder.AddAttribute(92, "ChildContent", (RenderFragment)(itemBuilder =>
                            {
                                itemBuilder.OpenElement(93, "span");
                                itemBuilder.AddAttribute(94, "class", "inline");
                                itemBuilder.AddContent(95, menuItem.DisplayName);
                                itemBuilder.CloseElement();

                                // Component holds either a ready RenderFragment (T0), which is
                                // added inline, or a component Type (T1), which is rendered
                                // through DynamicComponent with CustomData as its parameters. When
                                // it holds neither, only the name span is shown.
                                if (menuItem.Component.Value is not null)
                                {
                                    if (menuItem.Component.IsT0)
                                    {
                                        itemBuilder.AddContent(96, menuItem.Component.AsT0);
                                    }
                                    else
                                    {
                                        itemBuilder.OpenComponent<DynamicComponent>(97);
                                        itemBuilder.AddAttribute(98, "Type", menuItem.Component.AsT1);
                                        itemBuilder.AddAttribute(99, "Parameters", menuItem.CustomData);
                                        itemBuilder.CloseComponent();
                                    }
                                }
                            }));
                            // Keyed by Name, so visible items in the user menu must not share a
                            // name.
                            menuBuilder.SetKey(menuItem.Name);
                            menuBuilder.CloseComponent();
                        }
                    }

                    // Logout sits outside the UserMenu null check, so it is present in every
                    // render of the dropdown content and comes last.
                    menuBuilder.OpenElement(100, "button");
                    menuBuilder.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAsync));
                    menuBuilder.AddAttribute(102, "class", "typography-action header-link text-sm hover:text-link-active");
                    menuBuilder.AddMarkupContent(103, "\r\n                                        Logout\r\n                                    ");
                    menuBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }

            // When search is off, an empty w-6 h-6 box in flex order 2, hidden from lg up, takes
            // the slot the search dialog would otherwise fill.
            if (ShowSearchButton)
            {
                builder.OpenComponent<SearchDialog>(104);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(105, "<div class=\"order-2 w-6 h-6 lg:hidden\"></div>");
            }

            // Each fragment was built by LoadToolbarAsync. All of them are added under the same
            // sequence 106, the way Blazor expects loop content to be numbered.
            foreach (var item in ToolbarItemRenders)
            {
                builder.AddContent(106, item);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Only assigns the flag and starts no render, so a caller outside an event handler has to
        /// request rendering itself.
        /// </summary>
        private void SetSidebarOpen(bool value)
        {
            sidebarIsOpen = value;
        }

        /// <summary>
        /// Wraps the panel in CascadingAuthenticationState, so descendants can receive the
        /// authentication state as a cascading parameter. The panel is a column with three parts: a
        /// header holding the logo and a close button, a scrolling body of links, and a footer
        /// pushed to the bottom by mt-auto.
        /// </summary>
        private void RenderSidebar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingAuthenticationState>(118);
            builder.AddAttribute(119, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(120, "div");
                content.AddAttribute(121, "class", "h-full flex flex-col overflow-y-auto scroll-smooth max-lg:scrollbar-none");

                content.OpenElement(122, "div");
                content.AddAttribute(123, "class", "flex px-4 py-2 items-center justify-between sidebar-header");

                content.OpenComponent<NavLink>(124);
                content.AddAttribute(125, "class", "logo-link");
                content.AddAttribute(126, "href", "");
                content.AddAttribute(127, "ChildContent", (RenderFragment)(logoBuilder =>
                {
                    logoBuilder.OpenComponent<Image>(128);
                    logoBuilder.AddAttribute(129, "Src", Logo);
                    logoBuilder.AddAttribute(130, "Alt", "");
                    logoBuilder.AddAttribute(131, "class", "logo");
                    logoBuilder.AddAttribute(132, "ObjectFit", ObjectFit.Fill);
                    logoBuilder.CloseComponent();
                }));
                content.CloseComponent();

                content.AddMarkupContent(133, "\r\n\r\n                ");

                content.OpenElement(134, "div");
                content.AddAttribute(135, "class", "flex");
                content.OpenElement(136, "button");
                content.AddAttribute(137, "type", "button");
                // Uses the same toggle as the hamburger button, so pressing it while the sidebar
                // is open closes it.
                content.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
                content.AddAttribute(139, "class", "bg-white/20 flex items-center justify-center rounded-sm h-12 w-12 leading-none");
                content.AddMarkupContent(140, "<i class=\"fas fa-times block text-xl\" aria-label=\"Close\"></i>");
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();

                content.AddMarkupContent(141, "\r\n\r\n            ");

                content.OpenElement(142, "div");
                content.AddAttribute(143, "class", "sidebar-body space-y-6 pl-16 p-8");
                // A null ContentMenu leaves the body empty. Otherwise it shows two lists separated
                // by an hr.
                if (ContentMenu != null)
                {
                    content.OpenElement(144, "ul");
                    content.AddAttribute(145, "class", "space-y-4");
                    foreach (var menuItem in ContentMenu.Main)
                    {
                        content.OpenElement(146, "li");
                        content.AddAttribute(147, "class", "truncate block");
                        // Here the key goes on the li element, which is the repeated sibling,
                        // rather than on the NavLink inside it.
                        content.SetKey(menuItem.Id);
                        content.OpenComponent<NavLink>(148);
                        content.AddAttribute(149, "class", "typography-action text-sm header-link");
                        content.AddAttribute(150, "href", UrlHelper.Url(menuItem));
                        content.AddAttribute(151, "ChildContent", (RenderFragment)(linkBuilder =>
                        {
                            linkBuilder.OpenElement(152, "span");
                            linkBuilder.AddContent(153, menuItem.Title);
                            linkBuilder.CloseElement();
                        }));
                        content.CloseComponent();
                        content.CloseElement();
                    }
                    content.CloseElement();

                    content.AddMarkupContent(154, "<hr>");

                    content.OpenElement(155, "ul");
                    content.AddAttribute(156, "class", "space-y-4");
                    // Joins Abouts, Faqs and SubMenu in that order into one list. Because every li
                    // is keyed by Id, an Id present in more than one of these lists becomes a
                    // duplicate sibling key, which Blazor rejects.
                    foreach (var menuItem in ContentMenu.Abouts.Concat(ContentMenu.Faqs).Concat(ContentMenu.SubMenu))
                    {
                        content.OpenElement(157, "li");
                        content.AddAttribute(158, "class", "truncate block");
                        content.SetKey(menuItem.Id);
                        content.OpenComponent<NavLink>(159);
                        content.AddAttribute(160, "class", "typography-action text-sm header-link");
                        content.AddAttribute(161, "href", UrlHelper.Url(menuItem));
                        content.AddAttribute(162, "ChildContent", (RenderFragment)(linkBuilder =>
                        {
                            linkBuilder.OpenElement(163, "span");
                            linkBuilder.AddContent(164, menuItem.Title);
                            linkBuilder.CloseElement();
                        }));
                        content.CloseComponent();
                        content.CloseElement();
                    }
                    content.CloseElement();
                }
                content.CloseElement();

                content.AddMarkupContent(165, "\r\n\r\n            ");

                content.OpenElement(166, "div");
                content.AddAttribute(167, "class", "sidebar-footer grid px-6 py-1 mt-auto pb-5");
                content.AddMarkupContent(168, "<hr>");
                // The sponsor block needs a non-null, non-empty Sponsors list. Its wrapper and
                // trailing hr are emitted even when no sponsor passes the filter. For example, two
                // sponsors whose ShowOnRow is 0 or null give an empty row between two rules.
                if (Site?.Content?.Sponsors != null && Site.Content.Sponsors.Any())
                {
                    content.OpenElement(169, "div");
                    content.AddAttribute(170, "class", "sidebar-footer-sponsors flex gap-x-6 overflow-x-auto overflow-y-auto scrollbar-none");
                    // A null ShowOnRow compares as not equal to 1, so such sponsors are skipped.
                    foreach (var sponsor in Site.Content.Sponsors.Where(s => s.ShowOnRow?.Value == 1))
                    {
                        // A sponsor flagged for the row but without an image is skipped and leaves
                        // no trace in the markup.
                        if (sponsor.Image.HasValue)
                        {
                            content.OpenElement(171, "a");
                            content.AddAttribute(172, "class", "block shrink-0");
                            content.AddAttribute(173, "href", sponsor.Link?.Value);
                            content.AddAttribute(174, "target", "_blank");
                            // The media title and alt text each fall back to the sponsor's Title
                            // when null. If both are null, the value is null and Blazor leaves the
                            // attribute out.
                            content.AddAttribute(175, "title", sponsor.Image.Media.Title ?? sponsor.Title?.Value);
                            // Keyed by the sponsor object itself, so matching entries across
                            // renders depends on that type's equality.
                            content.SetKey(sponsor);

                            content.OpenComponent<Image>(176);
                            // PublicUrl goes through ToImageUrl, just as the site logo does in
                            // OnInitAsync.
                            content.AddAttribute(177, "Src", UrlHelper.ToImageUrl(sponsor.Image.Media.PublicUrl));
                            content.AddAttribute(178, "Alt", sponsor.Image.Media.AltText ?? sponsor.Title?.Value);
                            content.AddAttribute(179, "title", sponsor.Image.Media.Title ?? sponsor.Title?.Value);
                            content.AddAttribute(180, "Class", "h-8 w-auto transition");
                            content.CloseComponent();

                            content.CloseElement();
                        }
                    }
                    content.CloseElement();
                    content.AddMarkupContent(181, "\r\n                    <hr>");
                }

                // Social icons close the footer whether or not any sponsors were shown.
                content.OpenComponent<SocialIcons>(182);
                content.CloseComponent();

                content.CloseElement();

                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
