// Stand-in for the maker's themed components module (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// registers the framework's services for the application's modules.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.Components.ExceptionHandling;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.Components.Web.Http;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.AspNetCore.Components.Web.Security;
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;
using Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations;
using Tallabex.AspNetCore.WebAssembly.Authorization;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.AspNetCore.WebAssembly.RealTimeNotifier;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.States;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.AspNetCore.WebAssembly.Theming.Toolbars;
using Tallabex.AspNetCore.WebAssembly.Users;
using Tallabex.ExceptionHandling;
using Tallabex.Modularity;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public class AspNetCoreWebAssemblyThemingComponentsModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Scoped: the client has one scope (the host's), and scoped services may depend on each other.
        var services = context.Services;
        services.AddSingleton<IComponentMapper, ComponentMapper>();
        services.AddSingleton<IComponentActivator, MappedComponentActivator>();
        services.AddMemoryCache();
        services.AddScoped<IHttpClientProxy, HttpClientProxy>();
        services.AddScoped<ITokenProvider, LocalStorageTokenProvider>();
        services.AddScoped<WebAssemblyCachedApplicationConfigurationClient>();
        services.AddScoped<ICachedApplicationConfigurationClient>(s => s.GetRequiredService<WebAssemblyCachedApplicationConfigurationClient>());
        services.AddScoped<IUserExceptionInformer, UserExceptionInformer>();
        services.AddSingleton<IExceptionToErrorInfoConverter, ExceptionToErrorInfoConverter>();
        services.AddScoped<ComponentsClaimsCache>();
        services.AddScoped<ICurrentUser, CurrentUser>();
        services.AddScoped<ISettingProvider, SettingProvider>();
        services.AddScoped<IStateService, StateService>();
        services.AddScoped<INavigationState, NavigationState>();
        services.AddScoped<IAlertManager, AlertManager>();
        services.AddScoped<IUiNotificationService, UiNotificationService>();
        services.AddScoped<IDialogService, DialogService>();
        services.AddScoped<IJSRunner, JSRunner>();
        services.AddScoped<IScrollManager, ScrollManager>();
        services.AddScoped<IResizeListener, ResizeListener>();
        services.AddScoped<PageLayout>();
        services.AddScoped<IMenuManager, MenuManager>();
        services.AddScoped<IToolbarManager, ToolbarManager>();
        services.AddScoped<IPageToolbarManager, PageToolbarManager>();
        services.AddScoped<IConnectionManagerFactory, ConnectionManagerFactory>();
        services.AddScoped<ICookieService, CookieService>();
        services.AddScoped<DrawerService>();
        services.AddScoped<IScrollSpy, ScrollSpy>();
        services.AddScoped<ILayoutHookRegistry, LayoutHookRegistry>();
        services.AddTheming();
    }
}
