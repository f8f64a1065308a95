/*
 * Base for pages that require authorization. On initialization it loads the currency sign setting
 * and then lets subclasses fill EntityActions. SetPage stores the current page both on the
 * component and in the content store.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Tallabex.AspNetCore.Components.Web.Extensibility.EntityActions;
using Tallabex.AspNetCore.Components.Web.Navigation.Urls;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Modularity;

namespace Tallabex.GuestPortal.Shared
{
    [Authorize]
    public abstract class BasePage : BaseDomComponent
    {
        private IModuleEngine _moduleEngine;
        private IAppUrlProvider _appUrlProvider;
        private IDialogService _modalService;
        private AuthenticationStateProvider _authenticationStateProvider;
        protected string CurrencySign;

        /// <summary>
        /// The framework injects this before OnInitializedAsync runs, unlike the services below,
        /// which are resolved on first access.
        /// </summary>
        [Inject]
        protected IContentStore ContentStore { get; set; }

        protected IModuleEngine ModuleEngine =>
            LazyGetNonScopedRequiredService(ref _moduleEngine);

        protected IAppUrlProvider AppUrlProvider =>
            LazyGetNonScopedRequiredService(ref _appUrlProvider);

        protected IDialogService ModalService =>
            LazyGetNonScopedRequiredService(ref _modalService);

        protected AuthenticationStateProvider AuthenticationStateProvider =>
            LazyGetNonScopedRequiredService(ref _authenticationStateProvider);

        protected virtual PageBaseDto Page { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on the simple name of the startup module's assembly:
        /// "Tallabex.Hospitality.Blazor" gives true, while "Tallabex.Hospitality.Blazor.Host" gives
        /// false.
        /// </summary>
        public bool IsHospitality()
        {
            var asssemblyName = ModuleEngine.StartupModuleType.Assembly.GetName().Name;
            return asssemblyName == "Tallabex.Hospitality.Blazor";
        }

        /// <summary>
        /// Sets both in one call, so the property and the content store refer to the same page.
        /// </summary>
        protected void SetPage(PageBaseDto page)
        {
            Page = page;

            ContentStore.SetPage(page);
        }

        /// <summary>
        /// Does nothing by default; an override can populate EntityActions.
        /// </summary>
        protected virtual ValueTask SetEntityActionsAsync()
        {
            return ValueTask.CompletedTask;
        }

        protected override async Task OnInitializedAsync()
        {
            CurrencySign =
                await SettingProvider.GetOrNullAsync("CurrencySign");
            // Runs after CurrencySign is loaded, so an override can read it. Base initialization
            // runs last.
            await this.SetEntityActionsAsync();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Starts as an empty dictionary, so it is not null when no override adds actions.
        /// </summary>
        protected EntityActionDictionary EntityActions { get; set; } = new EntityActionDictionary();
    }
}
