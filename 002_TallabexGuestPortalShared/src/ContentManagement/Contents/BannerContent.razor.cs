/*
 * Loads one banner content item by the id in Model and renders it as a card. OnInitializedAsync
 * returns early for an empty id. Otherwise it gets the BannerContentDto through StateService,
 * under the lower-cased id as key, with an HTTP GET as the factory. BuildRenderTree draws nothing
 * while Content is null. Otherwise it shows the linked banner image, when one exists, and the
 * content title beneath it.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Contents;

public sealed class BannerContent : BaseComponent
{
    [Parameter] public ContentInfoDto Model { get; set; }
    private BannerContentDto Content { get; set; }
    [Inject] private UrlHelper UrlHelper { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // An empty id leaves Content null, so the component renders nothing;
        // base.OnInitializedAsync is also skipped on this path.
        if (Model.Id == Guid.Empty)
        {
            return;
        }

        // The factory builds and sends the GET to content/banner/{id} on the "cms" client only
        // when StateService invokes it; the resulting DTO is assigned to Content.
        Content = await StateService.GetOrAddValue(Model.Id.ToString().ToLowerInvariant(),
            async () => await Http
                .Request("content/banner", "cms")
                .AppendPathSegment(Model.Id)
                .GetJsonAsync<BannerContentDto>());

        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Covers both the empty-id case and the time before the request completes, since Blazor
        // can render before OnInitializedAsync finishes.
        if (Content is not null)
        {
            __builder.OpenElement(0, "article");
            __builder.AddAttribute(1, "class", "flex-1 flex flex-col bg-surface text-surface-text group shadow");

            __builder.OpenElement(2, "header");
            __builder.AddAttribute(3, "class", "flex flex-col flex-1");
            
            if (Content.Banner.Image.HasValue)
            {
                __builder.OpenElement(4, "a");
                __builder.AddAttribute(5, "class", "relative after:duration-500 after:transition-all after:absolute after:opacity-0 after:inset-0 after:bg-secondary/50 group-hover:after:opacity-100");
                // The link target comes from the banner's content post; the ?. passes null to
                // UrlHelper.Url when the banner has no content object.
                __builder.AddAttribute(6, "href", UrlHelper.Url(Content.Banner.Content?.Post));


                __builder.OpenComponent<Fields.ImageField>(7);
                __builder.AddAttribute(8, "Class", "w-full xl:max-h-80");
                __builder.AddAttribute(9, "Model", Content.Banner.Image);
                // The casts pass the values as nullable ints for ImageField's Width and Height;
                // the requested size is 1920 by 400.
                __builder.AddAttribute(10, "Width", (int?)1920);
                __builder.AddAttribute(11, "Height", (int?)400);
                __builder.CloseComponent();

                __builder.CloseElement();
            }
            
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "flex flex-1 flex-col p-4 gap-4");

            __builder.OpenElement(14, "h4");
            __builder.AddAttribute(15, "class", "text-lg lg:text-xl line-clamp-2 transition group-hover:text-secondary");
            // The title is null when the banner has no content object, which leaves the heading
            // empty.
            __builder.AddContent(16, Content.Banner.Content?.GetTitle());
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
