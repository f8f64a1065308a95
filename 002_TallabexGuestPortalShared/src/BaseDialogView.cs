/*
 * Base for components shown inside a dialog. It gives them the module engine, the content store
 * and the dialog service through lazily resolved properties, and it closes the dialog by
 * cancelling the cascaded DialogInstance.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Modularity;

namespace Tallabex.GuestPortal.Shared
{
    public class BaseDialogView : BaseDomComponent
    {
        private IModuleEngine _moduleEngine;
        private IContentStore _contentStore;
        private IDialogService _modalService;

        [CascadingParameter]
        public DialogInstance Dialog { get; set; }
        
        /// <summary>
        /// The backing field is passed by reference, so the helper can store the resolved service
        /// in it.
        /// </summary>
        protected IModuleEngine ModuleEngine =>
            LazyGetNonScopedRequiredService(ref _moduleEngine);

        protected IContentStore ContentStore =>
            LazyGetNonScopedRequiredService(ref _contentStore);

        protected IDialogService ModalService =>
            LazyGetNonScopedRequiredService(ref _modalService);

        public bool IsHospitality()
        {
            var asssemblyName = ModuleEngine.StartupModuleType.Assembly.GetName().Name;
            return asssemblyName == "Tallabex.Hospitality.Blazor";
        }

        /// <summary>
        /// The component must be rendered inside a dialog that cascades a DialogInstance; otherwise
        /// Dialog is null here.
        /// </summary>
        protected virtual async Task Close()
        {
            await Dialog.CancelAsync();
        }
    }
}
