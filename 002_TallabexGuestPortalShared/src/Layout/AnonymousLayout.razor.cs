/*
 * Lays out the anonymous guest portal page. It loads the hospitality site and its navigation from
 * the CMS, caches each under a key in StateService, and stores them in ContentStore. After the
 * first render, it starts the hub connection and registers a handler that clears the breadcrumbs
 * and the current page before each navigation. BuildRenderTree draws the SEO block, the header,
 * the routed Body inside an error boundary, and the footer, but only once a site is stored. The
 * captured boundary is recovered on each parameter set, so an error on one page does not carry
 * over to the next.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Reactive.Bindings.Notifiers;
using System;
using System.ReactiveExtensions;
using System.Threading.Tasks;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.Navigation.Urls;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.Cms.Models;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Hubs;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.GuestPortal.Shared.ContentManagement;

namespace Tallabex.GuestPortal.Shared.Layout
{
    public class AnonymousLayout : BaseLayoutComponent, IAsyncDisposable
    {
        [Inject] IAppUrlProvider AppUrlProvider { get; set; }
        [Inject] IMenuManager MenuManager { get; set; }
        [Inject] IContentStore ContentStore { get; set; }
        [Inject] IContentLoader ContentLoader { get; set; }
        [Inject] IAppStore AppStore { get; set; }
        [Inject] PageLayout PageLayout { get; set; }
        [Inject] MainHub MainHub { get; set; }
        [Inject] public IMessageBroker MessageBroker { get; set; }

        /// <summary>
        /// Null until the render tree's reference capture assigns it, which is why OnParametersSet
        /// uses a null-conditional call.
        /// </summary>
        AppErrorBoundary errorBoundary;

        protected override void OnParametersSet()
        {
            errorBoundary?.Recover();
        }

        protected override async Task OnInitializedAsync()
        {
            //Reset the unread count when messages are refreshed
            MessageBroker.Subscribe<MessageRefreshed>(x =>
            {
                AppStore.UnreadMessagesCount.Value = 0;
                StateHasChanged();
            }).DisposeWith(this);

            // The lookup is keyed by name, so a value StateService already holds is reused instead
            // of being requested again.
            var hospitalitySite = await StateService.GetOrAddValue("HospitalitySiteDto", () => Http.Request("sites/hospitality", "cms").GetJsonAsync<HospitalitySiteDto>().Exceptional(Logger));
            ContentStore.SetSite(hospitalitySite);
            var navigation = await StateService.GetOrAddValue("NavigationDto", () => Http.Request("sites/hospitality/navigation", "cms").GetJsonAsync<Cms.Dtos.NavigationDto>().Exceptional(Logger));
            // Missing navigation falls back to an empty NavigationDto. The site gets no such
            // fallback, and BuildRenderTree draws nothing until one is stored.
            ContentStore.SetMenu(navigation ?? new Cms.Dtos.NavigationDto());

            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            await Task.Delay(100);

            await base.OnParametersSetAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Guarded so the hub connection and the navigation handler are set up once per
            // component instance, not on every render.
            if (firstRender)
            {
                // A signed-in guest's layout opens the real-time connection (it returns at once for
                // a guest who is signed out).
                _ = MainHub.ConnectWithRetryAsync(TokenSource.Token);

                Navigation.RegisterLocationChangingHandler(x =>
                {
                    PageLayout.BreadcrumbItems.Clear();
                    ContentStore.SetPage<RoutedContentBaseDto>(null);
                    // Returning a completed task lets every navigation go ahead. The handler only
                    // resets shared state, so the next page starts without stale breadcrumbs or
                    // content.
                    return ValueTask.CompletedTask;
                }).DisposeWith(this);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        public async ValueTask DisposeAsync()
        {
            await MainHub.Disconnect();
            Dispose();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ContentStore.Site.Value is null)
                return;

            // Sequence numbers 0 to 14 are fixed per source position so the diff can match frames
            // between renders. Keep them constant and unique when editing.
            builder.OpenComponent<CmsSeo>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "main-layout w-full overflow-hidden min-h-screen flex flex-col");

            builder.OpenComponent<MainHeader>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\r\n        ");

            builder.OpenElement(5, "main");
            builder.AddAttribute(6, "class", "flex-1 flex flex-col");
            builder.OpenComponent<AppErrorBoundary>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(boundaryBuilder =>
            {
                boundaryBuilder.OpenComponent<ErrorRenderer>(9);
                // Body sits inside ErrorRenderer, which sits inside AppErrorBoundary. An exception
                // in the routed page is caught here, while the header and footer outside the
                // boundary keep rendering.
                boundaryBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(rendererBuilder => rendererBuilder.AddContent(11, Body)));
                boundaryBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(12, value => errorBoundary = (AppErrorBoundary)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n\r\n        ");
            builder.OpenComponent<MainFooter>(14);
            builder.CloseComponent();

            builder.CloseElement();
        }

    }
}
