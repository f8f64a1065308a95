/*
 * Intercepts completed Flurl calls in a pipeline. A 404 response becomes a NotFoundException and a
 * 401 or 403 response becomes an AuthorizationException, each wrapped in a FlurlHttpException and
 * flagged as handled. For a 401 or 403 in a browser, it also clears the stored token. Calls with
 * no response, or with any other status, go on to the next handler.
 */
using Flurl.Http;
using Microsoft.Extensions.Logging;
using System.Net;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Shared.Auth;
using Tallabex.Pipelines;

namespace Tallabex.GuestPortal.Shared.Http
{
    public class AuthErrorHandler : IPipelineHandler<FlurlCall>
    {
        public AuthErrorHandler(
             ILoggerFactory loggerFactory,
             IHostAuthenticationStateProvider hostAuthenticationStateProvider)
        {
            Logger = loggerFactory.CreateLogger<AuthErrorHandler>();
            HostAuthenticationStateProvider = hostAuthenticationStateProvider;
        }

        public IHostAuthenticationStateProvider HostAuthenticationStateProvider { get; }

        protected ILogger<AuthErrorHandler> Logger { get; }

        public async Task<FlurlCall> HandleAsync(FlurlCall call, Func<FlurlCall, Task<FlurlCall>> next)
        {
            // A call that failed before any response arrived has no HttpResponseMessage and skips
            // both checks.
            if (call.HttpResponseMessage != null)
            {
                if (call.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    call.ExceptionHandled = true;

                    call.Exception = new FlurlHttpException(call, new NotFoundException());

                    // Returning here without invoking next keeps later handlers from seeing this
                    // call.
                    return call;
                }

                if (call.Response.StatusCode == (int)HttpStatusCode.Unauthorized ||
                    call.Response.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    call.ExceptionHandled = true;

                    call.Exception = new FlurlHttpException(call, new AuthorizationException(null, call.Response.StatusCode.ToString()));

                    if (OperatingSystem.IsBrowser())
                    {
                        await HostAuthenticationStateProvider.SetTokenAsync(null);
                    }

                    return call;
                }
            }

            return await next(call);
        }
    }
}
