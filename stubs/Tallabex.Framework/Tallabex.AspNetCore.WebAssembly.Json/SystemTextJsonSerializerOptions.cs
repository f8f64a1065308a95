// Stand-in for the maker's JSON settings (Tallabex.AspNetCore.WebAssembly.Json): the serializer
// options every HTTP call uses.
using System.Text.Json;

namespace Tallabex.AspNetCore.WebAssembly.Json;

public class SystemTextJsonSerializerOptions
{
    public JsonSerializerOptions JsonSerializerOptions { get; } = new(JsonSerializerDefaults.Web);
}
