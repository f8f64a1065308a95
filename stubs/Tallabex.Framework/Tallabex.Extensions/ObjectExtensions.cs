// Stand-in for the maker's object helpers (Tallabex.Extensions).
namespace Tallabex.Extensions;

public static class ObjectExtensions
{
    public static bool IsNotNull(this object? value) => value is not null;
}
