// Stand-in for the maker's user exception informer (Tallabex.AspNetCore.Components.ExceptionHandling):
// tells the user about an exception through a page alert.
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.ExceptionHandling;

namespace Tallabex.AspNetCore.Components.ExceptionHandling;

public sealed record UserExceptionInformerContext(Exception Exception);

public interface IUserExceptionInformer
{
    Task InformAsync(UserExceptionInformerContext context);
}

internal sealed class UserExceptionInformer(IAlertManager alerts) : IUserExceptionInformer
{
    public Task InformAsync(UserExceptionInformerContext context)
    {
        alerts.Alerts.Danger(context.Exception.UserMessage());
        return Task.CompletedTask;
    }
}
