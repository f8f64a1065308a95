// Stand-in for the maker's collection helpers (System.Extensions.Collections.Generic).
namespace System.Extensions.Collections.Generic;

public static class CollectionExtensions
{
    public static string JoinAsString<T>(this IEnumerable<T> source, string separator) => string.Join(separator, source);
}

public static class EnumerableIndexExtensions
{
    public static IEnumerable<(T Item, int Index)> WithIndex<T>(this IEnumerable<T> source) => source.Select((item, index) => (item, index));
}
