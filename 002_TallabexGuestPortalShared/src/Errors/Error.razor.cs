/*
 * Renders a fixed error page for a given exception: PageNotFound for NotFoundException,
 * Unauthorized for AuthorizationException, and Unhandled, which receives the exception, for
 * anything else, including a null Exception.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using Tallabex.AspNetCore.Components;
using Tallabex.ExceptionHandling;

namespace Tallabex.GuestPortal.Shared.Errors;

public class Error : BaseComponent
{
    [Parameter]
    public Exception Exception { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Exception is NotFoundException)
        {
            __builder.OpenComponent<PageNotFound>(0);
            __builder.CloseComponent();
        }
        else if (Exception is AuthorizationException)
        {
            __builder.OpenComponent<Unauthorized>(1);
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenComponent<Unhandled>(2);
            __builder.AddAttribute(3, "Exception", Exception);
            __builder.CloseComponent();
        }
    }
}
