/*
 * Catches exceptions thrown while rendering its child content and replaces that content with an
 * error page chosen by exception type. When the boundary records an error, OnErrorAsync clears the
 * failed page's breadcrumbs and alerts, then logs and reports the exception. On every render,
 * BuildRenderTree reads CurrentException to choose the child content, a not-found page, an
 * unauthorized page or the generic Unhandled page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using Microsoft.Extensions.Logging;

using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.ExceptionHandling;
namespace Tallabex.GuestPortal.Shared.Errors
{
    public class AppErrorBoundary : ErrorBoundaryBase
    {
        [Inject] private ILogger<AppErrorBoundary>  Logger { get; set; }
        [Inject] private IExceptionNotifier         ExceptionInformer { get; set; }
        [Inject] private PageLayout                 PageLayout { get; set; }
        [Inject] private IAlertManager AlertManager { get; set; }

        protected override Task OnErrorAsync(Exception exception)
        {
            // Breadcrumbs and alerts left over from the failed page are cleared so they don't
            // appear over the error page.
            PageLayout.BreadcrumbItems.Clear();
            AlertManager.Alerts.Clear();

            Logger.LogingException(exception);
            ExceptionInformer.NotifyAsync(exception, notifyDeveloper: true);
            
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // With no recorded error, the wrapped content renders as usual.
            if (CurrentException == null)
            {
                __builder.AddContent(0, ChildContent);
            }
            else if (CurrentException is NotFoundException)
            {
                __builder.OpenComponent<PageNotFound>(1);
                __builder.CloseComponent();
            }
            else if (CurrentException is AuthorizationException)
            {
                __builder.OpenComponent<Unauthorized>(2);
                __builder.CloseComponent();
            }
            else if (ErrorContent == null)
            {
                // Without custom ErrorContent, Unhandled gets only the exception. In the branch
                // below, the output of ErrorContent is also passed as Unhandled's ChildContent.
                __builder.OpenComponent<Unhandled>(3);
                __builder.AddAttribute(4, "Exception", CurrentException);
                __builder.CloseComponent();
            }
            else
            {
                __builder.OpenComponent<Unhandled>(5);
                __builder.AddAttribute(6, "Exception", CurrentException);
                __builder.AddAttribute(7, "ChildContent", 
                    (RenderFragment) (__builder2 => 
                        __builder2.AddContent(8, ErrorContent(CurrentException))
                    )
                );
                __builder.CloseComponent();
            }
        }
    }
}
