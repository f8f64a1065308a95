// Stand-in for the maker's reactive variable (Rx.Net): a ReactivePropertySlim that converts to and
// from a plain value.
using Reactive.Bindings;

namespace Rx.Net;

public class RxVar<T>(T initialValue = default!) : ReactivePropertySlim<T>(initialValue)
{
    public static implicit operator RxVar<T>(T value) => new(value);

    public static implicit operator T(RxVar<T> variable) => variable.Value;
}
