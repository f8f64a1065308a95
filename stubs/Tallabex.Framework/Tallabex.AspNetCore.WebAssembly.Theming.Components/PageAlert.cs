// Stand-in for the maker's page alert component (Tallabex.AspNetCore.WebAssembly.Theming.Components).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components.Alerts;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>Shows the page's alerts; they are cleared when the location changes.</summary>
public class PageAlert : BaseDomComponent
{
    [Inject] private IAlertManager Manager { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;

    /// <summary>Shows the alerts added with this key; without one, the alerts added without a key.</summary>
    [Parameter] public string? Key { get; set; }

    protected override void OnInitialized()
    {
        Manager.Alerts.Changed += Refresh;
        Navigation.LocationChanged += ClearAlerts;
        base.OnInitialized();
    }

    private void Refresh() => _ = InvokeStateHasChanged();

    private void ClearAlerts(object? sender, Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs e) => Manager.Alerts.Clear();

    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<AlertMessage, object> InstanceKeys = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var alerts = Manager.Alerts.Items.Where(a => a.Key == Key).ToList();
        if (alerts.Count == 0)
        {
            return;
        }
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ClassNames);
        foreach (var alert in alerts)
        {
            builder.OpenElement(2, "div");
            // Keyed by instance: the same message added twice is two alerts (records compare by value).
            builder.SetKey(InstanceKeys.GetValue(alert, _ => new object()));
            builder.AddAttribute(3, "class", $"alert alert-{alert.Type.ToString().ToLowerInvariant()} flex gap-4 p-4 mb-2 rounded");
            builder.AddAttribute(4, "role", "alert");
            if (alert.Title is not null)
            {
                builder.OpenElement(5, "strong");
                builder.AddContent(6, alert.Title);
                builder.CloseElement();
            }
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "flex-1");
            builder.AddContent(9, alert.Text);
            builder.CloseElement();
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "type", "button");
            builder.AddAttribute(12, "aria-label", "Close");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => Manager.Alerts.Remove(alert)));
            builder.AddContent(14, "×");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        Manager.Alerts.Changed -= Refresh;
        Navigation.LocationChanged -= ClearAlerts;
        base.Dispose(disposing);
    }
}
