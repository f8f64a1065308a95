// Stand-in for the HTTP status code names the portal compares with (Tallabex.AspNetCore.Http).
namespace Tallabex.AspNetCore.Http;

public static class StatusCodes
{
    public const int Status404NotFound = 404;
}
