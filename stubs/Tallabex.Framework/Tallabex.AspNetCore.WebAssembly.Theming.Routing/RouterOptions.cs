// Stand-in for the maker's router options (Tallabex.AspNetCore.WebAssembly.Theming.Routing): the
// assemblies the application's router searches for pages.
using System.Reflection;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Routing;

public class RouterOptions
{
    public Assembly AppAssembly { get; set; } = default!;

    public IList<Assembly> AdditionalAssemblies { get; } = new List<Assembly>();
}
