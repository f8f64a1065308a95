/*
 * Base Blazor pages that load CMS content by slug and keep it in a shared content store.
 * ContentPage supplies injected and lazily resolved services, reads the currency sign setting, and
 * forwards authentication changes to an overridable hook. ContentPage<T> loads a page by Slug, and
 * ContentPost<T> loads a post by PageSlug plus Slug. Both do the first load during OnInitAsync,
 * then after the first render watch Permalink and reload whenever it changes to a non-empty value.
 * A load that finds nothing throws NotFoundException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Security.Claims;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.Extensibility.EntityActions;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Modularity;

namespace Tallabex.GuestPortal.Shared.Pages;

public abstract class ContentPage : BaseDomComponent
{
    [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

    protected virtual Task AuthenticationChanged()
    {
        return Task.CompletedTask;
    }


    [Inject] protected IContentStore ContentStore { get; set; } = null!;
    [Inject] protected IContentLoader PageLoader { get; set; } = null!;
    [Inject] protected UrlHelper UrlHelper { get; set; } = null!;

    /// <summary>
    /// Backing field for ModuleEngine; the getter fills it on first access and reuses it after
    /// that.
    /// </summary>
    private IModuleEngine? _moduleEngine;

    protected IModuleEngine ModuleEngine
    {
        get { return LazyGetNonScopedRequiredService<IModuleEngine>(ref _moduleEngine); }
    }

    /// <summary>
    /// Compares the assembly name of the startup module's type with a fixed name, so the answer
    /// depends on which host module started the app.
    /// </summary>
    public bool IsHospitality()
    {
        return ModuleEngine.StartupModuleType.Assembly.GetName().Name == "Tallabex.Hospitality.Blazor";
    }

    private Tallabex.AspNetCore.Components.Web.Navigation.Urls.IAppUrlProvider? _appUrlProvider;

    protected Tallabex.AspNetCore.Components.Web.Navigation.Urls.IAppUrlProvider AppUrlProvider
    {
        get { return LazyGetNonScopedRequiredService<Tallabex.AspNetCore.Components.Web.Navigation.Urls.IAppUrlProvider>(ref _appUrlProvider)!; }
    }

    private IDialogService? _modalService;

    protected IDialogService ModalService
    {
        get { return LazyGetNonScopedRequiredService<IDialogService>(ref _modalService)!; }
    }

    private DrawerService? _drawerService;

    protected DrawerService DrawerService
    {
        get { return LazyGetNonScopedRequiredService<DrawerService>(ref _drawerService)!; }
    }


    /// <summary>
    /// Stays null until OnInitializedAsync has read the "CurrencySign" setting.
    /// </summary>
    protected string? CurrencySign;

    /// <summary>
    /// Hook for derived pages to fill EntityActions; OnInitializedAsync awaits it before base
    /// initialization.
    /// </summary>
    protected virtual ValueTask SetEntityActionsAsync()
    {
        return ValueTask.CompletedTask;
    }

    protected EntityActionDictionary EntityActions { get; set; } = new();

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // Subscribing only on the first render attaches one handler per component; Dispose
        // detaches it.
        if (firstRender)
        { 
            AuthenticationStateProvider.AuthenticationStateChanged += AuthenticationStateChanged;
        }
    }

    /// <summary>
    /// Event handlers must return void, so this awaits the new state itself before calling the
    /// overridable AuthenticationChanged hook.
    /// </summary>
    private async void AuthenticationStateChanged(Task<AuthenticationState> task)
    {
        await task;
        await AuthenticationChanged();
    }

    protected override async Task OnInitializedAsync()
    {
        CurrencySign = await SettingProvider.GetOrNullAsync("CurrencySign");
        await SetEntityActionsAsync();
        await base.OnInitializedAsync();
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Removing a handler that was never attached does nothing, so this is harmless if the
            // component was disposed before its first render.
            AuthenticationStateProvider.AuthenticationStateChanged -= AuthenticationStateChanged;
        }

        base.Dispose(disposing);
    }
}


public abstract class ContentPage<T> : ContentPage where T : PageBaseDto, new()
{
    [Parameter] public virtual string? Slug { get; set; }

    protected override async Task OnInitAsync()
    {
        // If the page is missing, LoadPageAsync throws, and the state refresh and base
        // initialization below are skipped.
        await LoadPageAsync();
        await base.InvokeStateHasChanged();
        await base.OnInitAsync();
    }

    protected override Task OnFirstAfterRenderAsync()
    {
        // Skip(1) drops the first emitted value because OnInitAsync has already loaded the page;
        // empty permalinks are ignored after that.
        ObserveParameter(() => Permalink)
            .Skip(1)
            .Where(w => !string.IsNullOrEmpty(w))
            .SubscribeAsync(async _ =>
            {
                try
                {
                    IsLoading.TurnOn();
                    await LoadPageAsync();
                }
                catch (Exception e)
                {
                    // must pass null for the caller for this to be properly attributed with the outer most UI component.
                    await this.AlertErrorAsync(e);
                    // Replacing Page with a new T gives the view an object to render after a
                    // failed load instead of the previous page.
                    Page = new T();
                }
                finally
                {
                    IsLoading.TurnOff();
                }

                await base.InvokeStateHasChanged();
            }).DisposeWith(this);

        // Writes each value the content store publishes to the log.
        ContentStore.CurrentPage.Subscribe(route => { Logger.LogInformation(route?.ToString()); }).DisposeWith(this);
        ;
        return base.OnFirstAfterRenderAsync();
    }


    protected T Page { get; set; }

    protected virtual string? Permalink => Slug;

    /// <summary>
    /// The page is put in ContentStore before the check, so the store also receives a null or
    /// empty-Id result just before the throw.
    /// </summary>
    protected virtual async Task LoadPageAsync()
    {
        Page = await PageLoader.LoadPageAsync<T>(Slug, this.TokenSource.Token);

        ContentStore.SetPage(Page);

        if (Page == null || Page.Id == Guid.Empty)
        {
            Logger.LogWarning("Page not found: " + Slug);
            throw new NotFoundException();
        }
    }
}

public abstract class ContentPost<T> : ContentPage where T : PostBaseDto, new()
{
    [Parameter] public virtual string? PageSlug { get; set; }

    [Parameter] public virtual string? Slug { get; set; }

    /// <summary>
    /// Unlike ContentPage&lt;T&gt;, this does not call InvokeStateHasChanged after the initial
    /// load.
    /// </summary>
    protected override async Task OnInitAsync()
    {
        await LoadPostAsync();
        await base.OnInitAsync();
    }

    protected override Task OnFirstAfterRenderAsync()
    {
        ObserveParameter(() => Permalink)
            .Skip(1)
            .Where(w => !string.IsNullOrEmpty(w))
            .SubscribeAsync(
                async _ =>
                {
                    try
                    {
                        IsLoading.TurnOn();
                        await LoadPostAsync();
                    }
                    catch (Exception e)
                    {
                        // Failures here go through HandleErrorAsync, while ContentPage<T> uses
                        // AlertErrorAsync.
                        await this.HandleErrorAsync(e);
                        Page = new T();
                    }
                    finally
                    {
                        IsLoading.TurnOff();
                    }

                    await base.InvokeStateHasChanged();
                }).DisposeWith(this);

        ContentStore.CurrentPage.Subscribe(route => { Logger.LogInformation(route?.ToString()); }).DisposeWith(this);

        return base.OnFirstAfterRenderAsync();
    }

    protected T Page { get; set; }

    /// <summary>
    /// Plain concatenation with no separator, so a change to either slug changes the permalink and
    /// triggers a reload. For example, PageSlug "news" and Slug "launch" give "newslaunch".
    /// </summary>
    protected virtual string? Permalink => PageSlug + Slug;

    protected virtual async Task LoadPostAsync()
    {
        // Both slugs are needed to ask the loader. Otherwise Page becomes a new T, and the check
        // below throws unless that object already has a non-empty Id.
        if (!string.IsNullOrEmpty(Slug) && !string.IsNullOrEmpty(PageSlug))
        {
            Page = await PageLoader.LoadPostAsync<T>(PageSlug, Slug, this.TokenSource.Token);

            ContentStore.SetPage(Page);
        }
        else
        {
            Page = new T();
        }

        if (Page == null || Page.Id == Guid.Empty)
        {
            Logger.LogWarning("Page not found: " + PageSlug + "/" + Slug);
            throw new NotFoundException();
        }
    }
}
