/*
 * Shows an error page in place of its child content when an error is reported, and restores the
 * content after navigation. OnInitialized subscribes to location changes and to
 * ExceptionInformer.OnException, and ties both subscriptions to this component's lifetime. The
 * exception handler stores qualifying errors and re-renders, while ProcessError lets descendants
 * store an error directly. BuildRenderTree cascades this instance to its children and picks the
 * page from the stored Exception.
 */
using Flurl.Http;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using OneOf;

using System.Net.Http;

using Tallabex.AspNetCore.Components;
using Tallabex.ExceptionHandling;

namespace Tallabex.GuestPortal.Shared.Errors
{
    public class ErrorRenderer : BaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        
        private System.Exception Exception { get; set; }

        /// <summary>
        /// This method only stores the exception and doesn't call StateHasChanged, so the error
        /// shows at this component's next render.
        /// </summary>
        public void ProcessError(System.Exception ex)
        {
            Exception = ex;
        }

        protected override void OnInitialized()
        {
            Navigation.Location
                .SubscribeAsync(async _ =>
                {
                    // After any navigation, a shown error is cleared after 200 ms and the child
                    // content is rendered again. With no stored error, nothing happens.
                    if (Exception != null)
                    {
                        await Task.Delay(200);

                        Exception = null;
                        await InvokeAsync(StateHasChanged);
                    }
                })
                .DisposeWith(this);


            ExceptionInformer.OnException
                .SubscribeAsync(async x =>
                    {
                        System.Exception ex = x.Exception;

                        // Only TallabexException is handled, either thrown directly or wrapped by
                        // Flurl for a GET request; failures of other methods are left to the alert
                        // flow.
                        if (ex is TallabexException || 
                        (ex is FlurlHttpException && ex.InnerException is TallabexException && 
                        ((FlurlHttpException)ex).Call?.HttpRequestMessage.Method == HttpMethod.Get))
                        {                            

                            // The Flurl wrapper is unwrapped so the type checks below see the
                            // inner TallabexException.
                            if(ex is FlurlHttpException)
                            {
                                ex = ex.InnerException;
                            }

                            Exception = ex;
                            // InvokeAsync runs the re-render on the renderer's context, since this
                            // handler is called from the exception stream and not from a render
                            // event.
                            await InvokeAsync(StateHasChanged);
                            // Awaits giving the Exception a chance to be rendered before the alert finishes itself
                            await Task.Delay(200);
                            AlertManager.Alerts.Clear();
                        }
                    })
                .DisposeWith(this);

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CascadingValue<ErrorRenderer>>(0);
            __builder.AddAttribute(1, "Value", this);
            // IsFixed tells Blazor that the cascaded value never changes, so descendants receive
            // this instance without change tracking.
            __builder.AddAttribute(2, "IsFixed", true);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                // Each branch uses its own sequence numbers, so the render diff can tell the pages
                // apart when switching between them.
                if (Exception is null)
                {
                    __builder2.AddContent(4, ChildContent);
                }
                else if (Exception is NotFoundException)
                {
                    __builder2.OpenComponent<PageNotFound>(5);
                    __builder2.CloseComponent();
                }
                else if (Exception is AuthorizationException)
                {
                    __builder2.OpenComponent<Unauthorized>(6);
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.OpenComponent<Unhandled>(7);
                    __builder2.AddAttribute(8, "Exception", Exception);
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
    }
}
