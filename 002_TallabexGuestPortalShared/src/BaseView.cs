/*
 * Base for view components that are not pages. It supplies an injected URL helper, a lazily
 * resolved content store and dialog service, and it loads the currency sign setting during
 * initialization.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared
{
    public abstract class BaseView : BaseDomComponent
    {
        private IContentStore _contentStore;
        private IDialogService _modalService;
        protected string CurrencySign;

        [Inject]
        protected UrlHelper UrlHelper { get; set; }

        protected IContentStore ContentStore =>
            LazyGetNonScopedRequiredService(ref _contentStore);

        protected IDialogService ModalService =>
            LazyGetNonScopedRequiredService(ref _modalService);

        protected override async Task OnInitializedAsync()
        {
            // Awaited before base initialization, so CurrencySign holds the value the setting
            // provider returned by the time this method completes.
            CurrencySign =
                await SettingProvider.GetOrNullAsync("CurrencySign");
            await base.OnInitializedAsync();
        }
    }
}
