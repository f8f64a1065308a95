// Stand-in for the maker's component mapper (Tallabex.AspNetCore.Components): maps an abstract
// component to the application's implementation (the renderer creates the implementation wherever
// the abstract one is opened) and names to components (CMS blocks).
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;

namespace Tallabex.AspNetCore.Components;

public interface IComponentMapper
{
    void Register<TComponent, TImplementation>() where TImplementation : TComponent where TComponent : IComponent;

    void Register<TComponent>(string name) where TComponent : IComponent;

    /// <summary>The component registered under <paramref name="name"/>, or null.</summary>
    Type? GetImplementation(string name);

    /// <summary>The implementation registered for <paramref name="componentType"/>, or the type itself.</summary>
    Type GetImplementation(Type componentType);
}

internal sealed class ComponentMapper : IComponentMapper
{
    private readonly Dictionary<Type, Type> _implementations = new();
    private readonly Dictionary<string, Type> _names = new(StringComparer.Ordinal);

    public void Register<TComponent, TImplementation>() where TImplementation : TComponent where TComponent : IComponent
        => _implementations[typeof(TComponent)] = typeof(TImplementation);

    public void Register<TComponent>(string name) where TComponent : IComponent => _names[name] = typeof(TComponent);

    public Type? GetImplementation(string name) => _names.GetValueOrDefault(name);

    public Type GetImplementation(Type componentType) => _implementations.GetValueOrDefault(componentType, componentType);
}

/// <summary>Creates the mapped implementation wherever a mapped component is rendered.</summary>
internal sealed class MappedComponentActivator(IComponentMapper mapper) : IComponentActivator
{
    public IComponent CreateInstance([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)] Type componentType)
        => (IComponent)Activator.CreateInstance(mapper.GetImplementation(componentType))!;
}
