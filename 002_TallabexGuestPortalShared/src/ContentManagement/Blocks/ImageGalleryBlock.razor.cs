/*
 * Shows the image blocks of a CMS gallery through the Banners component, three at a time.
 * OnInitAsync runs the base initialization, registers its subscriptions with DisposeWith(this),
 * and fills Items once from the model. BuildRenderTree then hands Items to Banners with a template
 * that renders each image through ImageField at 600 by 400.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Fields;
using Tallabex.GuestPortal.Shared.ContentManagement.Contents;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class ImageGalleryBlock : BaseDomComponent
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public ImageGalleryBlockDto Model { get; set; } = default!;

    /// <summary>
    /// Filled only in OnInitAsync, and only with image blocks whose body has a value, so Banners
    /// never receives an empty image.
    /// </summary>
    private List<ImageBlockDto> Items { get; set; } = new();

    private ReactiveProperty<int> SelectedSlide = new(0, ReactivePropertyMode.DistinctUntilChanged);

    private bool AlreadySlided { get; set; }

    private bool showBullets;

    protected override async Task OnInitAsync()
    {
        await base.OnInitAsync();

        SelectedSlide
            .Subscribe(
                x =>
                {
                    if (!AlreadySlided)
                    {
                        AlreadySlided = x > 0;
                    }
                }
            )
            .DisposeWith(this)
            ;

        // Other block types and empty images are dropped here. For example, a model holding two
        // images, one of them with no body, plus a video block leaves a single entry.
        Items.AddRange(Model.Items.OfType<ImageBlockDto>().Where(w => w.Body.HasValue));

        ResizeListener
            .OnResize()
            .Subscribe(
                x =>
                {
                    // Re-evaluates the media query on every resize event, then asks for a
                    // re-render.
                    showBullets = x.MatchMedia("(max-width: 767.98px)");

                    InvokeStateHasChanged();
                }
            )
            .DisposeWith(this)
            ;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid");
        builder.OpenComponent<Banners<ImageBlockDto>>(2);
        builder.AddAttribute(3, "Items", Items);
        builder.AddAttribute(4, "VisibleItemsCount", 3);
        // Banners applies this template per item, so sequence numbers 6 to 10 are local to each
        // image's fragment.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<ImageBlockDto>)(image => imageBuilder =>
        {
            imageBuilder.OpenComponent<ImageField>(6);
            imageBuilder.AddAttribute(7, "Model", image.Body);
            imageBuilder.AddAttribute(8, "Class", "w-full h-auto rounded-t");
            imageBuilder.AddAttribute(9, "Width", (int?)600);
            imageBuilder.AddAttribute(10, "Height", (int?)400);
            imageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
