// Stand-in for the maker's CMS content type registry (Tallabex.Cms.AttributeBuilder).
using System.Collections.Concurrent;
using System.Reflection;
using Tallabex.Cms.Models;

namespace Tallabex.Cms.AttributeBuilder;

/// <summary>
/// The assemblies whose routed content types (pages and posts) may be resolved by model name.
/// </summary>
public class ContentTypeBuilderDto
{
    private readonly List<Assembly> _assemblies = new();
    private readonly ConcurrentDictionary<string, Type?> _resolved = new();

    public ContentTypeBuilderDto AddAssembly(Assembly assembly)
    {
        if (!_assemblies.Contains(assembly))
        {
            _assemblies.Add(assembly);
            _resolved.Clear();
        }

        return this;
    }

    /// <summary>The concrete routed content type with this class name (e.g. "StandardPageDto"), or null.</summary>
    public Type? GetModelType(string name) =>
        _resolved.GetOrAdd(name, n => _assemblies
            .SelectMany(a => a.GetExportedTypes())
            .FirstOrDefault(t => t.Name == n
                                 && !t.IsAbstract
                                 && !t.ContainsGenericParameters
                                 && typeof(RoutedContentBaseDto).IsAssignableFrom(t)));
}
