// Stand-in for the maker's logging helper (an extension in Microsoft.Extensions.Logging).
namespace Microsoft.Extensions.Logging;

public static class TallabexLoggerExtensions
{
    public static void LogingException(this ILogger logger, Exception exception)
        => logger.LogError(exception, "{Message}", exception.Message);
}
