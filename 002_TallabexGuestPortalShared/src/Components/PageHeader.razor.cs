/*
 * Renders the page header block with a breadcrumb trail and prepares toolbar items for the current
 * page. Breadcrumbs come from the shared PageLayout when it has any; otherwise they are built from
 * the Page parameter (blog and post title for posts, navigation title for pages). Observers set up
 * in OnInitialized rebuild the trail when Page or the layout's breadcrumbs change, and they are
 * tied to the component's lifetime through DisposeWith. Toolbar items are fetched on each
 * parameter set and either handed to PageLayout or turned into render fragments, depending on the
 * RenderToolbar option.
 */
using System.Extensions;
using System.Extensions.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Toolbars;
using Tallabex.Cms.Models;

namespace Tallabex.GuestPortal.Shared.Components
{
    public class PageHeader : BaseView
    {
        /// <summary>
        /// Shared layout state: its breadcrumb collection takes priority over crumbs built from
        /// Page, and it receives the toolbar items when RenderToolbar is off.
        /// </summary>
        [Inject] private PageLayout PageLayout { get; set; }

        [Parameter] public RoutedContentBaseDto Page { get; set; }


        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public PageToolbar Toolbar { get; set; }

        private List<RenderFragment> ToolbarItemRenders { get; set; }

        public PageHeader() => ToolbarItemRenders = new List<RenderFragment>();


        [Parameter] public bool BreadcrumbShowHome { get; set; } = true;


        [Parameter] public bool BreadcrumbShowCurrent { get; set; } = true;

        /// <summary>
        /// Local trail that gets rendered; it is filled with a ToList copy rather than the layout's
        /// own collection, so clearing it never empties PageLayout.BreadcrumbItems.
        /// </summary>
        private List<BreadcrumbItem> BreadcrumbItems { get; set; } = new();

        [Inject] public IPageToolbarManager PageToolbarManager { get; set; }

        [Inject] private IOptions<PageHeaderOptions> Options { get; set; }

        protected override void OnInitialized()
        {
            // Seeds the trail from the layout before any observer fires, so a trail supplied by
            // the layout shows on the first render.
            BreadcrumbItems = PageLayout.BreadcrumbItems.ToList();
            // Listen to child page title changes
            this
                .ObserveParameter(() => Page)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // Clearing first means a Page that is neither a post nor a page, with no
                    // layout trail, leaves the trail empty, which hides the breadcrumb list.
                    BreadcrumbItems.Clear();

                    if (PageLayout.BreadcrumbItems.Any())
                    {
                        BreadcrumbItems = PageLayout.BreadcrumbItems.ToList();
                        return;
                    }

                    if (x is PostBaseDto post)
                    {
                        // A post gets a linked blog crumb only when BlogTitle is set, then an
                        // unlinked crumb for its own title; for example, blog "News" and post
                        // "Launch" give News (linked) / Launch.
                        BreadcrumbItems.AddIf(!post.BlogTitle.IIsNullOrEmpty(),
                            new BreadcrumbItem(post.BlogTitle, post.BlogPermalink));
                        BreadcrumbItems.Add(new BreadcrumbItem(post.Title));
                        StateHasChanged();
                    }

                    else if (x is PageBaseDto page)
                    {
                        // Pages fall back to Title when NavigationTitle is null.
                        BreadcrumbItems.Add(new BreadcrumbItem(page.NavigationTitle ?? page.Title));
                        StateHasChanged();
                    }
                })
                .DisposeWith(this);

            PageLayout.BreadcrumbItems
                .ObserveCollectionChanged()
                .Subscribe(x =>
                {
                    // Only a non-empty layout collection replaces the trail; when the layout is
                    // emptied, the trail built from Page stays in place.
                    if (PageLayout.BreadcrumbItems.Count > 0)
                    {
                        BreadcrumbItems.Clear();
                        BreadcrumbItems = PageLayout.BreadcrumbItems.ToList();
                        InvokeStateHasChanged();
                    }
                })
                .DisposeWith(this);

            // Listen to Title changes
            PageLayout.Title.Subscribe(x => { StateHasChanged(); }).DisposeWith(this);

            base.OnInitialized();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (Toolbar != null)
            {
                var items = await PageToolbarManager.GetItemsAsync(Toolbar);
                // Items are fetched again on every parameter set and the old fragments are cleared
                // first, so repeated sets don't pile up entries.
                ToolbarItemRenders.Clear();

                // if layout overriden then use improved, less markup render
                if (!Options.Value.RenderToolbar)
                {
                    // With RenderToolbar off, the layout's toolbar collection is cleared and
                    // refilled with the fetched items so the layout shows them.
                    PageLayout.ToolbarItems.Clear();
                    foreach (var item in items)
                        PageLayout.ToolbarItems.Add(item);
                } // else render from toolbar itself
                else
                    foreach (var item in items)
                    {
                        var sequence = 0;
                        ToolbarItemRenders.Add(builder =>
                        {
                            // Each item's component type is opened and its Arguments are passed as
                            // attributes; a null Arguments renders the component with no
                            // attributes.
                            builder.OpenComponent(sequence, item.ComponentType);

                            if (item.Arguments != null)
                                foreach (var argument in item.Arguments)
                                    builder.AddAttribute(++sequence, argument.Key, argument.Value);

                            builder.CloseComponent();
                        });
                    }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "id", Id);
            __builder.AddAttribute(2, "class", "container grid grid-flow-col items-center gap-y-2 gap-x-4 mt-6 lg:mt-9 mb-9 auto-cols-auto min-h-[10px] " + ClassNames);
            __builder.AddMultipleAttributes(3, Attributes);
            // The list appears only when the option allows it and the trail has at least one
            // entry; the Home link does not depend on what the trail holds.
            if (Options.Value.RenderBreadcrumbs && BreadcrumbItems.Any())
            {
                __builder.OpenElement(4, "ol");
                __builder.AddAttribute(5, "class", "inline-flex flex-wrap gap-y-2 items-center mt-0 p-0");
                if (BreadcrumbShowHome)
                {
                    __builder.AddMarkupContent(6, "<li class=\"inline-flex items-center shrink-0\"><a href class=\"inline-flex text-xs font-h4 text-grey uppercase\">                        Home\r\n                    </a></li>");
                }
                foreach (var item in BreadcrumbItems)
                {
                    __builder.OpenElement(7, "li");
                    __builder.OpenElement(8, "div");
                    // A crumb with no Url renders as plain text, while the others become links
                    // resolved through UrlHelper.Url with an optional icon.
                    if (string.IsNullOrEmpty(item.Url))
                    {
                        __builder.OpenElement(9, "span");
                        __builder.AddAttribute(10, "class", "text-xs font-h4 uppercase shrink-0");
                        __builder.AddMarkupContent(11, "<span class=\"mx-1\">/</span>\r\n                                ");
                        __builder.AddContent(12, item.Text);
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(13, "a");
                        __builder.AddAttribute(14, "href", UrlHelper.Url(item.Url));
                        __builder.AddAttribute(15, "class", "text-xs font-h4 text-grey uppercase shrink-0");
                        __builder.AddMarkupContent(16, "<span class=\"mx-1\">/</span>");
                        if (item.Icon != null)
                        {
                            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Icon>(17);
                            __builder.AddAttribute(18, "Name", item.Icon);
                            __builder.CloseComponent();
                        }
                        __builder.AddContent(19, item.Text);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
    }
}
