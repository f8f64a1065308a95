/*
 * Registers the guest portal's shared client services and sets the options used by its grid,
 * expansion panel, drawer, notification, dialog, router, JSON and authentication pieces.
 * ConfigureServices does this setup through private helpers that either add services to the
 * container or queue Configure delegates. After the app starts, OnApplicationInitialization maps
 * dialog, paginator, CMS block and content names to Blazor components.
 * OnPostApplicationInitializationAsync then reads analytics settings and writes them onto the
 * resolved analytics options objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Tallabex.Analytics.FacebookAnalytics;
using Tallabex.Analytics.GoogleAnalytics;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.AspNetCore.WebAssembly.Json;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Routing;
using Tallabex.Cms.AttributeBuilder;
using Tallabex.Grid.Blazor;
using Tallabex.Grid.Json;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Auth;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;
using Tallabex.GuestPortal.Shared.ContentManagement.Contents;
using Tallabex.GuestPortal.Shared.Dialogs;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Hubs;
using Tallabex.GuestPortal.Shared.Http;
using Tallabex.GuestPortal.Shared.Pages.Search;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.GuestPortal.Users.Validators;
using Tallabex.Hospitality.Blazor.Stores;
using Tallabex.Modularity;
using Tallabex.Validators;

namespace Tallabex.GuestPortal.Shared
{
    /// <summary>
    /// The modules listed here are this module's dependencies: theming components, analytics and
    /// the Stripe, Paystack, FreedomPay and Worldpay payment clients.
    /// </summary>
    [DependsOn(typeof(Tallabex.AspNetCore.WebAssembly.Theming.Components.AspNetCoreWebAssemblyThemingComponentsModule),
        typeof(Tallabex.Payment.Stripe.StripePaymentClientModule),
         typeof(Tallabex.Payment.Paystack.PaystackPaymentClientModule),
         typeof(Tallabex.Payment.FreedomPay.Blazor.FreedomPayPaymentClientModule),
         typeof(Tallabex.Payment.Worldpay.Blazor.WorldpayPaymentClientModule),
         typeof(Tallabex.Analytics.AnalyticsModule)
    )]
    public sealed class SharedModule : Module
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            // The content loader is transient, so each resolve gets a new instance, while the
            // helpers and the hub below are scoped.
            context.Services.AddTransient<IContentLoader, ContentLoader>();
            context.Services.AddScoped<MediaHelper>();
            context.Services.AddScoped<UrlHelper>();
            context.Services.AddScoped<MainHub>();
            context.Services.AddScoped<SearchRequestHelper>();

            // Each helper only registers services or queues option delegates, and none reads
            // another's result.
            ConfigureRouter(context);
            ConfigureAuthentication(context);
            ConfigureState(context);
            ConfigureValidators(context);
            ConfigureThemes(context);
            ConfigureCms();
            ConfigureGoogle(context);

            Configure<SystemTextJsonSerializerOptions>(options =>
            {
                // Inserting at index 0 puts the grid converter factory ahead of every converter
                // already in the list, because System.Text.Json uses the first converter whose
                // CanConvert accepts the type.
                options.JsonSerializerOptions.Converters.Insert(0, new HtmlGridTypedJsonConverterFactory());
            });

            Configure<HtmlGridOptions>(o =>
            {
                // The template maps the sort direction to a fragment: true renders the down arrow
                // and false renders the up arrow.
                o.SortIconTemplate = descending => builder =>
                {
                    // The region gives the fragment its own sequence-number scope, so its numbers
                    // 0 and 1 cannot collide with those of the component that renders it.
                    builder.OpenRegion(0);
                    builder.AddMarkupContent(1, descending
                        ? "<i class='fa-solid fa-arrow-down-long'></i>"
                        : "<i class='fa-solid fa-arrow-up-long'></i>");
                    builder.CloseRegion();
                };
                o.ResizableColumns = false;
            });

            Configure<ExpansionPanelOptions>(o =>
            {
                // Two SVGs are stacked at the same absolute position. When the panel is expanded,
                // the first one plays the faster rotate-in class and the second plays the faster
                // fade-out class. When it is collapsed, the classes swap, so the visible glyph
                // changes with an animation.
                RenderFragment<bool> icon = expanded => b =>
                {
                    var rotateIn = AnimateBook.Build(AnimateBook.Faster(AnimateBook.RotatingEntrances.RotateIn));
                    var fadeOut = AnimateBook.Build(AnimateBook.Faster(AnimateBook.FadingExits.FadeOut));

                    b.OpenElement(0, "span");
                    b.AddAttribute(1, "class", "relative shrink-0 flex items-center text-5xl w-6");
                    b.AddMarkupContent(2, $"<svg viewBox=\"0 0 24 24\" stroke-width=\"0.5\" stroke=\"currentColor\" class=\"absolute {(expanded ? rotateIn : fadeOut)}\" width=\"24\" height=\"24\"><path d=\"M0 12v1h23v-1h-23z\" /></svg>");
                    b.AddMarkupContent(2, $"<svg viewBox=\"0 0 24 24\" stroke-width=\"0.5\" stroke=\"currentColor\" class=\"absolute {(expanded ? fadeOut : rotateIn)}\" width=\"24\" height=\"24\"><path d=\"M11 11v-11h1v11h11v1h-11v11h-1v-11h-11v-1h11z\" /></svg>");
                    b.CloseElement();
                };
                o.Icon = icon;
            });
        }

        private void ConfigureCms()
        {
            // Hands the content-type builder the assembly that defines ContentTypeBuilderDto.
            Configure<ContentTypeBuilderDto>(builder =>
            {
                builder.AddAssembly(typeof(ContentTypeBuilderDto).Assembly);
            });
        }

        private void ConfigureRouter(ServiceConfigurationContext context)
        {
            Configure<RouterOptions>(
                options =>
                    {
                        ((List<System.Reflection.Assembly>)options.AdditionalAssemblies).Add(typeof(SharedModule).Assembly);
                    }
            );
        }

        private void ConfigureAuthentication(ServiceConfigurationContext context)
        {
            context.Services.AddAuthorizationCore();
            context.Services.AddScoped<IHostAuthenticationStateProvider, HostAuthenticationStateProvider>();
            // Resolving AuthenticationStateProvider returns the same scoped
            // HostAuthenticationStateProvider instance, so both service types share one
            // authentication state. The cast fails if that implementation does not derive from
            // AuthenticationStateProvider.
            context.Services.AddScoped<AuthenticationStateProvider>(s => (AuthenticationStateProvider)s.GetRequiredService<IHostAuthenticationStateProvider>());
            context.Services.AddScoped<IAuthService, WasmAuthService>();
            context.Services.AddTransient<AuthErrorHandler>();

            Configure<HttpPipelineOptions>(options =>
            {
                // The handler is added to the HTTP error pipeline by type, and the transient
                // registration above lets it be resolved.
                options.ErrorCallPipelines.Add<AuthErrorHandler>();
            });
        }

        private void ConfigureState(ServiceConfigurationContext context)
        {
            context.Services.AddScoped<PreorderStore>();
            context.Services.AddScoped<IContentStore, ContentStore>();
            context.Services.AddScoped<IAppStore, AppStore>();
        }

        private void ConfigureValidators(ServiceConfigurationContext context)
        {
            // Validators are collected from this assembly and from the assembly containing
            // LoginDtoValidator.
            context.Services.AddValidators(typeof(SharedModule).Assembly,
                typeof(LoginDtoValidator).Assembly);
        }

        private void ConfigureThemes(ServiceConfigurationContext context)
        {
            Configure<GlobalDrawerOptions>(config =>
            {
                // The global drawer is set to width 30 and anchored at the End side.
                config.Width = 30;
                config.Placement = Anchor.End;
            });

            Configure<UiNotificationGlobalConfig>(config =>
            {
                config.Placement = UiNotificationPlacement.Top;
                // MaxCount is 1, and notifications are placed at the top.
                config.MaxCount = 1;
            });

            Configure<DialogOptions>(options =>
            {
                options.OverlayClass = "bg-black/50 backdrop-blur-xs";
                options.NoHeader = true;
                // Dialogs fade in downward over 250 and fade out over 200. They also get a blurred
                // dark overlay and no header.
                options.TransitionEnter = AnimateBook.Build(AnimateBook.FadingEntrances.FadeInDown);
                options.TransitionExit = AnimateBook.Build(AnimateBook.FadingExits.FadeOut);
                options.TransitionEnterDuration = 250;
                options.TransitionExitDuration = 200;
            });
        }

        private void ConfigureGoogle(ServiceConfigurationContext context)
        {
        }

        /// <summary>
        /// Calls the static overload with the built service provider, because component mapping
        /// needs resolved services, unlike the Configure-based overload used during service
        /// registration.
        /// </summary>
        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            ConfigureCms(context.ServiceProvider);
        }

        public override async Task OnPostApplicationInitializationAsync(ApplicationInitializationContext context)
        {
            // Configure delegates are synchronous, so values that need awaited setting reads are
            // written here onto the options instances resolved through the client scope provider.
            var scope = context.ServiceProvider.GetService<IClientScopeServiceProviderAccessor>();
            var settings = scope.ServiceProvider.GetService<ISettingProvider>();
            var gtag = scope.ServiceProvider.GetService<IOptions<GTagAnalyticsOptions>>().Value;
            var gtm = scope.ServiceProvider.GetService<IOptions<GMTAnalyticsOptions>>().Value;
            var facebook = scope.ServiceProvider.GetService<IOptions<FacebookMetaAnalyticsOptions>>().Value;

            gtag.IsEnabled = await settings.IsTrueAsync("GoogleAnalyticsEnabled");
            gtag.TrackingId = await settings.GetOrNullAsync("GoogleAnalyticsTrackingId");
            gtm.TrackingId = await settings.GetOrNullAsync("GoogleAnalyticsGTMTrackingId");
            // Tag Manager has no enable setting of its own; it follows GoogleAnalyticsEnabled. For
            // example, with that setting true and no GTM tracking id, gtm is enabled with a null
            // TrackingId.
            gtm.IsEnabled = gtag.IsEnabled;

            facebook.IsEnabled = await settings.IsTrueAsync("FacebookAnalyticsEnabled");
            // Facebook uses its own enable flag and tracking id, independent of the Google values.
            facebook.TrackingId = await settings.GetOrNullAsync("FacebookAnalyticsTrackingId");
        }

        public static void ConfigureCms(IServiceProvider serviceProvider)
        {
            // GetRequiredService throws if no IComponentMapper is registered, so mapping requires
            // the module that provides it.
            var mapper = serviceProvider.GetRequiredService<IComponentMapper>();

            // Each generic pair maps one component type to another, such as MessageBox to
            // MessageDialog.
            mapper.Register<MessageBox, MessageDialog>();
            mapper.Register<Paginator, TablePaginator>();
            mapper.Register<Dialog, ModalDialog>();
            mapper.Register<FormDialog, ModalForm>();

            // Blocks are registered under their class names as keys. nameof keeps each key equal
            // to the type name, so renaming a block class renames its key too.
            mapper.Register<FaqsBlock>(nameof(FaqsBlock));
            mapper.Register<BannerBlock>(nameof(BannerBlock));
            mapper.Register<BannerGalleryBlock>(nameof(BannerGalleryBlock));
            mapper.Register<ContentBlock>(nameof(ContentBlock));
            mapper.Register<HtmlBlock>(nameof(HtmlBlock));
            mapper.Register<ImageBlock>(nameof(ImageBlock));
            mapper.Register<ImageGalleryBlock>(nameof(ImageGalleryBlock));
            mapper.Register<ColumnBlock>(nameof(ColumnBlock));
            mapper.Register<AudioBlock>(nameof(AudioBlock));
            mapper.Register<QuoteBlock>(nameof(QuoteBlock));
            mapper.Register<SeparatorBlock>(nameof(SeparatorBlock));
            mapper.Register<TextBlock>(nameof(TextBlock));
            mapper.Register<VideoBlock>(nameof(VideoBlock));
            mapper.Register<PostBlock>(nameof(PostBlock));
            mapper.Register<PageBlock>(nameof(PageBlock));
            mapper.Register<MarkdownBlock>(nameof(MarkdownBlock));

            // Content components use the same name-keyed registration as the blocks above.
            mapper.Register<BannerContent>(nameof(BannerContent));
        }
    }
}
