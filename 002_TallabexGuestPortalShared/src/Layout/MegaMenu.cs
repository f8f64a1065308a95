/*
 * Renders a More link that, on hover or click, opens a dropdown panel of the menu's sub-pages that
 * have an image, each shown as a picture and title linking to its permalink. Opening reads the
 * link's position through JavaScript to place the panel below it, and adds a relative class to the
 * .app element. The panel closes when the pointer leaves the wrapper, focus leaves the panel, or
 * the location changes. The tree is written by hand, so each literal sequence number marks one
 * source position.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using System.Extensions;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Models;

namespace Tallabex.GuestPortal.Shared.Layout;

public class MegaMenu : BaseView
{
    [Parameter]
    public NavigationDto Menu { get; set; } = new();

    private bool IsOpen { get; set; }

    private double Top { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no sub-items, nothing is rendered at all, not even the More link.
        if (Menu.SubMenu.Length == 0)
        {
            return;
        }

        // Blazor diffs by these sequence numbers, so they must stay constant and unique per
        // position; new elements need new numbers rather than reused ones.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center group");
        // The handler sits on the wrapper that holds both the link and the panel, and mouseleave
        // does not fire when the pointer moves between descendants. The panel therefore stays open
        // while the pointer travels from the link into it.
        builder.AddAttribute(2, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, Leave));

        builder.OpenComponent<NavLink>(3);
        // SetPosition measures the element with this id, so the two must change together.
        builder.AddAttribute(4, "id", "morebtn");
        builder.AddAttribute(5, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, OpenModal));
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenModal));
        builder.AddAttribute(7, "class", "flex items-center gap-2 typography-action text-sm header-link");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(9, "\r\n            More\r\n            ");
            content.AddMarkupContent(10, "<svg class=\"w-3 h-3 fill-current\" xmlns=\"http://www.w3.org/2000/svg\" width=\"12\" height=\"12\"><path d=\"M10 2.586 11.414 4 6 9.414.586 4 2 2.586l4 4z\"></path></svg>");
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(11, "\r\n\r\n        ");

        builder.OpenComponent<Transition>(12);
        // The Transition shows or hides the panel from IsOpen, and its current CssClass is
        // appended to the panel's class list.
        builder.AddAttribute(13, "Show", IsOpen);
        builder.AddAttribute(14, "AsComponent", typeof(Render));
        builder.AddAttribute(15, "RenderMode", AnimationRenderMode.Default);
        builder.AddAttribute(16, "CanEnterClass", "hidden");
        builder.AddAttribute(17, "Enter", "transition ease-out duration-200 transform");
        builder.AddAttribute(18, "EnterFrom", "opacity-0 -translate-y-2");
        builder.AddAttribute(19, "EnterTo", "opacity-100 translate-y-0");
        builder.AddAttribute(20, "Leave", "transition ease-out duration-200");
        builder.AddAttribute(21, "LeaveFrom", "opacity-100");
        builder.AddAttribute(22, "LeaveTo", "opacity-0");
        builder.AddAttribute(23, "ChildContent", (RenderFragment<Transition>)(transition => panel =>
        {
            panel.OpenElement(24, "div");
            panel.AddAttribute(25, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () => { IsOpen = false; }));
            panel.AddAttribute(26, "class", "origin-top-right absolute left-0 right-0 w-full min-w-[240px] bg-transparent pt-8 " + transition.CssClass);
            panel.AddAttribute(27, "style", "top: " + Top.ToInvariantString() + "px");

            panel.OpenElement(28, "div");
            panel.AddAttribute(29, "class", "bg-white text-black py-8 shadow-xl border-b-3 border-secondary");

            panel.OpenElement(30, "ul");
            panel.AddAttribute(31, "class", "container grid grid-cols-[repeat(auto-fill,_minmax(min(100%,_140px),_1fr))] gap-4 gap-x-8");

            // Sub-items without an image are not listed, so a menu whose items all lack images
            // shows the More link over an empty panel.
            foreach (var item in Menu.SubMenu.Where(w => !w.ImageUrl.IIsNullOrEmpty()))
            {
                panel.OpenElement(32, "li");
                panel.OpenComponent<NavLink>(33);
                panel.AddAttribute(34, "href", UrlHelper.Url(item.Permalink));
                panel.AddAttribute(35, "class", "typography-action text-sm leading-5 w-auto flex flex-col gap-y-2 items-center h-full hover:text-secondary transition");
                // foreach gives each iteration its own item, so every link's lambda renders the
                // item it was built for.
                panel.AddAttribute(36, "ChildContent", (RenderFragment)(link => RenderMenuItem(link, item)));
                panel.CloseComponent();
                panel.CloseElement();
            }

            panel.CloseElement();
            panel.CloseElement();
            panel.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderMenuItem(RenderTreeBuilder builder, PageListDto item)
    {
        if (!item.ImageUrl.IIsNullOrEmpty())
        {
            // Flurl sets width to 440 on the image URL, replacing any width query already present.
            string imageSource = UrlHelper.ToImageUrl(item.ImageUrl).SetQueryParams(new { width = 440 }, NullValueHandling.Remove);

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "flex items-center justify-center rounded shadow-md shrink-0");
            builder.OpenComponent<Image>(39);
            builder.AddAttribute(40, "Class", "h-20");
            builder.AddAttribute(41, "ObjectFit", ObjectFit.Contain);
            builder.AddAttribute(42, "ObjectPosition", ObjectPosition.Center);
            builder.AddAttribute(43, "Src", imageSource);
            builder.AddAttribute(44, "Alt", item.Title);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(45, "<div class=\"flex items-center justify-center bg-white border border-slate-200 rounded shadow-sm h-7 w-7 shrink-0 mr-3\"><svg class=\"fill-secondary\" xmlns=\"http://www.w3.org/2000/svg\" width=\"11\" height=\"11\"><path d=\"M10.866.134a.458.458 0 0 0-.481-.106L.302 3.695a.458.458 0 0 0-.014.856l4.4 1.76 1.76 4.4c.07.175.24.29.427.29h.007a.458.458 0 0 0 .424-.302L10.973.615a.458.458 0 0 0-.107-.48Z\"></path></svg></div>");
        }

        builder.OpenElement(46, "span");
        builder.AddAttribute(47, "class", "text-base flex gap-2 w-full line-clamp-3");
        builder.AddMarkupContent(48, "<i class=\"fa-solid fa-angle-right text-secondary\"></i> ");
        builder.AddContent(49, item.Title);
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Any change of location closes the panel and asks for a re-render; DisposeWith ties the
        // end of the subscription to the component.
        Navigation.Location.Subscribe((Url x) =>
        {
            IsOpen = false;
            InvokeStateHasChanged();
        }).DisposeWith(this);

        base.OnInitialized();
    }

    private async Task OpenModal()
    {
        // IsOpen is set before SetPosition, so that its check adds the relative class instead of
        // removing it.
        IsOpen = true;

        await SetPosition();
    }

    private void Leave()
    {
        IsOpen = false;
    }

    private async Task SetPosition()
    {
        var navBarJsObject = await JSRunner.GetElementInfo("#morebtn");

        Top = navBarJsObject.BoundingClientRect.Bottom;

        // If the pointer left while the position was being read, Leave has already set IsOpen to
        // false, and the class is removed instead.
        if (IsOpen)
        {
            await JSRunner.AddClassAsync(".app", "relative");
        }
        else
        {
            await JSRunner.RemoveClassAsync(".app", "relative");
        }
    }
}
