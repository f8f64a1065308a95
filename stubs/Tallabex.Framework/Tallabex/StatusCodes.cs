// Stand-in for the HTTP status code names the portal compares with (in the Tallabex namespace).
namespace Tallabex;

public static class StatusCodes
{
    public const int Status404NotFound = 404;
}
