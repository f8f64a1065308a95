// Stand-in for the maker's state service (Tallabex.AspNetCore.WebAssembly.States): a value a
// prerendering host persisted is taken once; otherwise the factory loads it.
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Tallabex.ExceptionHandling;

namespace Tallabex.AspNetCore.WebAssembly.States;

public interface IStateService
{
    Task<T> GetOrAddValue<T>(string key, Func<Task<T>> factory);

    /// <summary>
    /// Like GetOrAddValue, but a failed call whose status the error pipeline turned into a typed
    /// exception (not found, unauthorized) throws that exception itself.
    /// </summary>
    Task<StateValue<T>> GetOrAddWithHttpStatusCheck<T>(string key, Func<Task<T>> factory);
}

public sealed record StateValue<T>(T Value);

internal sealed class StateService(PersistentComponentState state) : IStateService
{
    /// <summary>A null key (the site root's slug) has nothing persisted under it.</summary>
    public async Task<T> GetOrAddValue<T>(string key, Func<Task<T>> factory)
        => key is not null && state.TryTakeFromJson<T>(key, out var persisted) && persisted is not null ? persisted : await factory();

    public async Task<StateValue<T>> GetOrAddWithHttpStatusCheck<T>(string key, Func<Task<T>> factory)
    {
        try
        {
            return new StateValue<T>(await GetOrAddValue(key, factory));
        }
        catch (FlurlHttpException ex) when (ex.InnerException is TallabexException typed)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(typed);
            throw;
        }
    }
}
