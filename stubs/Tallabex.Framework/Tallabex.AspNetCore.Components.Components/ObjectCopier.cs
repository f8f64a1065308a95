// Stand-in for the maker's object copier (Tallabex.AspNetCore.Components.Components).
using System.Text.Json;

namespace Tallabex.AspNetCore.Components.Components;

public static class ObjectCopier
{
    /// <summary>A deep copy made through JSON, so the copy shares no object with the source.</summary>
    public static T CloneJson<T>(this T source)
        => source is null ? source : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source))!;
}
