// Stand-in for the maker's pipelines (Tallabex.Pipelines): handlers that each see a value and pass
// it on to the next one, in the order they were added.
using Microsoft.Extensions.DependencyInjection;

namespace Tallabex.Pipelines;

public interface IPipelineHandler<T>
{
    Task<T> HandleAsync(T value, Func<T, Task<T>> next);
}

public sealed class PipelineCollection<T> : List<Type>
{
    public void Add<THandler>() where THandler : IPipelineHandler<T> => Add(typeof(THandler));

    /// <summary>Runs the handlers, resolved from <paramref name="services"/>, in order.</summary>
    public Task<T> RunAsync(IServiceProvider services, T value)
    {
        Func<T, Task<T>> next = Task.FromResult;
        for (var i = Count - 1; i >= 0; i--)
        {
            var handler = (IPipelineHandler<T>)services.GetRequiredService(this[i]);
            var rest = next;
            next = v => handler.HandleAsync(v, rest);
        }
        return next(value);
    }
}
