/*
 * Supplies the state and handlers behind the header's render methods. OnInitAsync reads the site,
 * menu, logo and search setting from ContentStore and SettingProvider, subscribes to location and
 * menu changes, and prepares the toolbar fragments. OnFirstAfterRenderAsync tracks window scroll
 * for the affixed header when the theme asks for it, then loads the user menu. The handlers toggle
 * the sidebar, open the sign-in dialog and sign out, and AuthenticationChanged reloads the user
 * menu. Every subscription is tied to the component with DisposeWith.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.AspNetCore.WebAssembly.Theming.Toolbars;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Pages.Auth;
using Tallabex.GuestPortal.Shared.Pages.Profile.Messages;
using Tallabex.GuestPortal.Shared.Pages.Search;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.AspNetCore.WebAssembly;
using Microsoft.AspNetCore.SignalR.Client;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.AspNetCore.WebAssembly.Theming;

namespace Tallabex.GuestPortal.Shared.Layout
{
    public partial class MainHeader : BaseAuthenticationStateChangedComponent
    {
        [Inject]
        protected IContentStore ContentStore { get; set; } = default!;

        [Inject]
        protected IMenuManager MenuManager { get; set; } = default!;

        [Inject]
        protected UrlHelper UrlHelper { get; set; } = default!;

        [Inject]
        private IToolbarManager ToolbarManager { get; set; } = default!;

        private IDialogService? _modalService;

        [Inject]
        protected IAuthService AuthService { get; set; } = default!;

        /// <summary>
        /// Resolved on first use through the base helper, which gets _modalService by reference to
        /// hold the resolved service.
        /// </summary>
        protected IDialogService ModalService => LazyGetNonScopedRequiredService(ref _modalService);


        protected HospitalitySiteDto? Site { get; set; }

        /// <summary>
        /// Starts as an empty DTO, so the template can render before OnInitAsync assigns the
        /// store's value.
        /// </summary>
        protected NavigationDto ContentMenu { get; set; } = new();

        protected ApplicationMenu? UserMenu { get; set; }

        protected bool ShowSearchButton { get; set; } = true;

        private List<RenderFragment> ToolbarItemRenders { get; set; } = new();

        private bool sidebarIsOpen;

        private string? Logo;

        protected override async Task OnInitAsync()
        {
            // Search shows only when a SearchProvider setting exists and the site is not in
            // preview mode. Site.Value is dereferenced directly here and below, so it must be
            // non-null by initialisation.
            ShowSearchButton = await SettingProvider.HasValueAsync("SearchProvider") &&
                               !ContentStore.Site.Value.PreviewModeIsEnabled;

            ContentMenu = ContentStore.Menu.Value;
            Site = ContentStore.Site.Value;
            // Without a site logo, the SuiteTransactionPrintLogo setting is used as returned,
            // without ToImageUrl, so Logo can stay null.
            if (Site.Logo.HasValue)
            {
                Logo = UrlHelper.ToImageUrl(Site.Logo.Media.PublicUrl);
            }
            else
            {
                string? suiteLogo = await SettingProvider.GetOrNullAsync("SuiteTransactionPrintLogo");
                Logo = suiteLogo;
            }

            // Any navigation closes the sidebar, whichever page it leads to.
            Navigation.Location.Subscribe(x =>
            {
                sidebarIsOpen = false;
                InvokeStateHasChanged();
            }).DisposeWith(this);

            // Each later menu pushed by the store replaces ContentMenu and triggers a re-render.
            ContentStore.Menu.Subscribe(x =>
            {
                ContentMenu = x;
                InvokeStateHasChanged();
            }).DisposeWith(this);

            await LoadToolbarAsync();

            await base.OnInitAsync();
        }

        /// <summary>
        /// Holds one of three states: null when the header is neither affixed nor releasing, true
        /// while affixed, and false after release until AffixAnimationEnd resets it.
        /// </summary>
        private bool? _affixed;

        protected override async Task OnFirstAfterRenderAsync()
        {
            if (ThemingManager.CurrentTheme.Header.Affix)
            {
                var scroll = ScrollManager.OnScroll("window", new ScrollOptions
                {
                    ReportRate = 33
                });

                // Negating the first child's top gives the distance scrolled, so a top of -120
                // becomes 120. Distances above 100 affix the header, and distances below 45
                // release it only when it is currently affixed. Anything from 45 to 100 keeps the
                // current state, so small scrolls near one threshold do not toggle it.
                scroll.Select(s => (int)s.FirstChildBoundingClientRect.Top * -1)
                    .DistinctUntilChanged()
                    .Subscribe(x =>
                    {
                        if (x < 45 && (_affixed ?? false))
                        {
                            _affixed = false;
                            // InvokeAsync runs StateHasChanged on the component's dispatcher,
                            // because this callback comes from the scroll observable.
                            InvokeAsync(StateHasChanged);
                        }
                        else if (x > 100 && _affixed != true)
                        {
                            _affixed = true;
                            InvokeAsync(StateHasChanged);
                        }
                    }).DisposeWith(this);
            }

            await LoadUserMenuAsync();

            await base.OnFirstAfterRenderAsync();
        }

        protected void AffixAnimationEnd()
        {
            // Only a releasing header (false) goes back to null. An affixed header keeps true.
            if (_affixed == false)
            {
                _affixed = null;
            }
        }

        protected virtual async Task DropdownOpened()
        {
            await LoadUserMenuAsync();
        }

        protected virtual async Task LoadUserMenuAsync()
        {
            UserMenu = await MenuManager.GetAsync("User");
        }

        /// <summary>
        /// Rebuilds ToolbarItemRenders from the Main toolbar. Type items (T1) become fragments that
        /// open that component, and ready fragments (T0) are added as they are. The list is cleared
        /// first, so a repeated call does not duplicate entries.
        /// </summary>
        private async Task LoadToolbarAsync()
        {
            var toolbar = await ToolbarManager.GetAsync("Main");
            ToolbarItemRenders.Clear();
            var sequence = 0;
            foreach (var item in toolbar.Items)
            {
                if (item.Component.IsT1)
                {
                    var itemSequence = sequence++;
                    ToolbarItemRenders.Add(builder =>
                    {
                        // The sequence number is taken once per item, so it stays fixed across
                        // re-renders.
                        builder.OpenComponent(itemSequence, item.Component.AsT1);
                        builder.CloseComponent();
                    });
                }
                else
                {
                    ToolbarItemRenders.Add(item.Component.AsT0);
                }
            }
        }


        private void ToggleNavMenu()
        {
            sidebarIsOpen = !sidebarIsOpen;
        }

        /// <summary>
        /// Navigates home and re-renders only when the dialog closes without being cancelled. A
        /// cancelled dialog changes nothing.
        /// </summary>
        private async Task OpenSignInModal()
        {
            var modalRef = await ModalService.ShowAsync<SignInDialog>("Login");
            var dialogResult = await modalRef.Result;
            if (!dialogResult.Cancelled)
            {
                Navigation.NavigateToHome();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Any exception from sign-out or navigation is caught and dropped. If SignOutAsync throws,
        /// navigation is skipped and the user stays on the current page with no message.
        /// </summary>
        private async Task LogoutAsync()
        {
            try
            {
                await AuthService.SignOutAsync();
                Navigation.NavigateToHome();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the user menu for the new identity before re-rendering through the dispatcher.
        /// </summary>
        protected override async Task AuthenticationChanged()
        {
            await LoadUserMenuAsync();
            await InvokeAsync(StateHasChanged);
        }
    }
}
