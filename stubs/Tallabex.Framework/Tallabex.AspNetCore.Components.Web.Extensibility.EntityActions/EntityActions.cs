// Stand-in for the maker's entity actions (Tallabex.AspNetCore.Components.Web.Extensibility.EntityActions):
// per-component lists of named actions a page renders as its menu.
using Microsoft.AspNetCore.Components;
using OneOf;

namespace Tallabex.AspNetCore.Components.Web.Extensibility.EntityActions;

public class EntityAction
{
    public string Name { get; set; } = default!;

    public string? Text { get; set; }

    public string? Icon { get; set; }

    /// <summary>The component type, or the fragment, that shows the action's content.</summary>
    public OneOf<Type, RenderFragment> View { get; set; }

    public Func<EntityAction, object?, Task>? Clicked { get; set; }

    public Func<EntityAction, bool> Visible { get; set; } = _ => true;

    /// <summary>Whether the action's content is open.</summary>
    public bool Selected { get; set; }
}

public class EntityActionDictionary : Dictionary<string, List<EntityAction>>
{
    /// <summary>The actions of component <typeparamref name="T"/>, created empty on first use.</summary>
    public List<EntityAction> Get<T>()
    {
        var key = typeof(T).FullName!;
        return TryGetValue(key, out var actions) ? actions : this[key] = new List<EntityAction>();
    }
}
