// Stand-in for the maker's navigation state (Tallabex.AspNetCore.WebAssembly.Location): the current
// URL as a Flurl Url, its changes as an observable, and navigation helpers over NavigationManager.
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;

namespace Tallabex.AspNetCore.WebAssembly.Location;

public interface INavigationState
{
    NavigationUrl CurrentUrl { get; }

    /// <summary>The current URL, then every URL navigated to.</summary>
    IObservable<Url> Location { get; }

    /// <summary>The application's base address, ending in a slash.</summary>
    string BaseUri { get; }

    /// <summary>The scheme and host of the base address, ending in a slash.</summary>
    string RootUri { get; }

    Uri ToAbsoluteUri(string relativeUri);

    /// <summary>The current address relative to the base, without a leading slash.</summary>
    string BaseRelativeUri { get; }

    bool CanNavigateBack { get; }

    /// <summary>The query parameter <paramref name="name"/>: its value, its changes, and setting it navigates.</summary>
    IQueryParameter<T> QueryProperty<T>(string name);

    string ToBaseRelativePath(Url url);

    void NavigateTo(string uri, bool forceLoad = false, bool replace = false);

    void NavigateToHome(bool forceLoad = false);

    void NavigateBack();

    IDisposable RegisterLocationChangingHandler(Func<LocationChangingContext, ValueTask> handler);
}

/// <summary>The browser's address, with its query as a name-to-value dictionary (the last value of a repeated name).</summary>
public sealed class NavigationUrl(string url) : Url(url)
{
    public new QueryParameters QueryParams => new(base.QueryParams);
}

public sealed class QueryParameters : Dictionary<string, string>
{
    public QueryParameters(QueryParamCollection query)
        : base(StringComparer.OrdinalIgnoreCase)
    {
        foreach (var (name, value) in query)
        {
            this[name] = value?.ToString() ?? string.Empty;
        }
    }

    public bool TryGetFirst(string name, out object? value)
    {
        var found = TryGetValue(name, out var text);
        value = text;
        return found;
    }
}

public interface IQueryParameter<T>
{
    T? Value { get; set; }

    /// <summary>The current value, then each new one.</summary>
    IObservable<T?> ValueStream { get; }
}

internal sealed class NavigationState : INavigationState, IDisposable
{
    private readonly NavigationManager _navigation;
    private readonly IJSRuntime _js;
    private readonly BehaviorSubject<Url> _location;
    private int _depth;

    public NavigationState(NavigationManager navigation, IJSRuntime js)
    {
        _navigation = navigation;
        _js = js;
        _location = new BehaviorSubject<Url>(new Url(navigation.Uri));
        _navigation.LocationChanged += OnLocationChanged;
    }

    private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        _depth++;
        _location.OnNext(new Url(e.Location));
    }

    public NavigationUrl CurrentUrl => new(_navigation.Uri);

    public IObservable<Url> Location => _location.AsObservable();

    public string BaseUri => _navigation.BaseUri;

    public string RootUri => new Uri(_navigation.BaseUri).GetLeftPart(UriPartial.Authority) + "/";

    public Uri ToAbsoluteUri(string relativeUri) => _navigation.ToAbsoluteUri(relativeUri);

    public string BaseRelativeUri => _navigation.ToBaseRelativePath(_navigation.Uri);

    public bool CanNavigateBack => _depth > 0;

    public IQueryParameter<T> QueryProperty<T>(string name) => new QueryParameter<T>(this, name);

    private sealed class QueryParameter<T>(NavigationState state, string name) : IQueryParameter<T>
    {
        public T? Value
        {
            get => Read(state.CurrentUrl);
            set => state.NavigateTo(state.CurrentUrl.SetQueryParam(name, value, NullValueHandling.Remove).ToString());
        }

        // Starts from the address in force: the location stream may not yet have seen the navigation under way.
        public IObservable<T?> ValueStream => Observable.Defer(() => state.Location.Skip(1).StartWith(state.CurrentUrl))
            .Select(Read).DistinctUntilChanged();

        private T? Read(Url url)
        {
            if (!url.QueryParams.TryGetFirst(name, out var value) || value is null)
            {
                return default;
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value.ToString()!, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public string ToBaseRelativePath(Url url) => _navigation.ToBaseRelativePath(url.ToString());

    public void NavigateTo(string uri, bool forceLoad = false, bool replace = false)
        => _navigation.NavigateTo(uri, forceLoad, replace);

    public void NavigateToHome(bool forceLoad = false) => _navigation.NavigateTo(_navigation.BaseUri, forceLoad);

    public void NavigateBack()
    {
        _depth -= 2;
        _ = _js.InvokeVoidAsync("history.back").AsTask();
    }

    public IDisposable RegisterLocationChangingHandler(Func<LocationChangingContext, ValueTask> handler)
        => _navigation.RegisterLocationChangingHandler(handler);

    public void Dispose()
    {
        _navigation.LocationChanged -= OnLocationChanged;
        _location.Dispose();
    }
}
