// Stand-in for the maker's reflection helper (Tallabex.AspNetCore.WebAssembly): calls a generic
// extension method of Flurl's response with a type known only at run time.
using System.Reflection;
using Flurl.Http;

namespace Tallabex.AspNetCore.WebAssembly;

public static class GenericMethodExtensions
{
    /// <summary>Calls <c>response.{methodName}&lt;type&gt;()</c> (e.g. GetJsonAsync) and returns its result as <typeparamref name="TResult"/>.</summary>
    public static async Task<TResult> CallGenericMethodAsync<TResult>(this IFlurlResponse response, Type type, string methodName)
    {
        var method = typeof(IFlurlResponse).GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new MissingMethodException(nameof(IFlurlResponse), methodName);
        var task = (Task)method.MakeGenericMethod(type).Invoke(response, null)!;
        await task;
        return (TResult)task.GetType().GetProperty(nameof(Task<object>.Result))!.GetValue(task)!;
    }
}
