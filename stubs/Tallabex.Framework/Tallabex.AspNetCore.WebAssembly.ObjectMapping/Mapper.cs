// Stand-in for the maker's object mapping (Tallabex.AspNetCore.WebAssembly.ObjectMapping).
namespace Tallabex.AspNetCore.WebAssembly.ObjectMapping;

/// <summary>Copies the members of a <typeparamref name="TSource"/> onto a <typeparamref name="TDestination"/>.</summary>
public interface IMapper<in TSource, in TDestination>
{
    void Map(TSource source, TDestination destination);
}

public static class MapperExtensions
{
    /// <summary>A new <typeparamref name="TDestination"/> for each item, filled by <paramref name="mapper"/>.</summary>
    public static List<TDestination> MapList<TSource, TDestination>(this IEnumerable<TSource> source, IMapper<TSource, TDestination> mapper)
        where TDestination : new()
        => source.Select(item =>
        {
            var destination = new TDestination();
            mapper.Map(item, destination);
            return destination;
        }).ToList();
}
