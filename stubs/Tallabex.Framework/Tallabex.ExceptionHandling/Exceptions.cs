// Stand-in for the maker's exception types (Tallabex.ExceptionHandling).
using Flurl.Http;

namespace Tallabex.ExceptionHandling;

public class TallabexException(string? message = null, Exception? innerException = null) : Exception(message, innerException);

/// <summary>What was asked for does not exist; shown as the not-found page.</summary>
public class NotFoundException(string? message = null) : TallabexException(message ?? "The page was not found.");

/// <summary>The user may not see what was asked for; shown as the unauthorized page.</summary>
public class AuthorizationException(string? message = null, string? code = null) : TallabexException(message ?? "You are not authorized.")
{
    public string? Code { get; } = code;
}

/// <summary>An error whose message is meant for the user.</summary>
public class UserFriendlyException(string message, string? code = null, string? details = null, Exception? innerException = null,
    Microsoft.Extensions.Logging.LogLevel logLevel = Microsoft.Extensions.Logging.LogLevel.Warning) : TallabexException(message, innerException)
{
    public string? Code { get; } = code;

    public string? Details { get; } = details;

    public Microsoft.Extensions.Logging.LogLevel LogLevel { get; } = logLevel;
}

public class BusinessException(string code, string message) : TallabexException(message)
{
    public string Code { get; } = code;
}

public static class ExceptionExtensions
{
    /// <summary>The message to show: that of the typed exception a failed call carries, else the exception's own.</summary>
    public static string UserMessage(this Exception exception)
        => exception is FlurlHttpException { InnerException: TallabexException inner } ? inner.Message : exception.Message;
}

/// <summary>Turns an exception into the message and details an error page shows.</summary>
public interface IExceptionToErrorInfoConverter
{
    (string Message, string? Details) Convert(Exception exception);
}

internal sealed class ExceptionToErrorInfoConverter : IExceptionToErrorInfoConverter
{
    public (string Message, string? Details) Convert(Exception exception)
        => (exception.UserMessage(), exception is TallabexException ? null : exception.GetBaseException().Message);
}
