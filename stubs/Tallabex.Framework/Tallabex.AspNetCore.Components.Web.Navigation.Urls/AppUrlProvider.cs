// Stand-in for the maker's application URL provider (Tallabex.AspNetCore.Components.Web.Navigation.Urls).
using Microsoft.AspNetCore.Components;

namespace Tallabex.AspNetCore.Components.Web.Navigation.Urls;

public interface IAppUrlProvider
{
    /// <summary>Base URL of the site's JS modules, without a trailing slash.</summary>
    string GetJsModuleUrl();
}

internal sealed class AppUrlProvider(NavigationManager navigation) : IAppUrlProvider
{
    public string GetJsModuleUrl() => navigation.BaseUri + "js";
}
