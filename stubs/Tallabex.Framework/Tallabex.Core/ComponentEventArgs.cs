// Stand-in for the maker's component messages (Tallabex.Core and Tallabex.AspNetCore.Components):
// a child component sends its parent a named message with parameters.
namespace Tallabex.Core
{
    public class ComponentEventArgs(NamedParameter<string> parameter)
    {
        public string? Text { get; set; }

        public IReadOnlyList<NamedParameter> Parameters { get; } = [parameter];
    }
}

namespace Tallabex.AspNetCore.Components
{
    public interface IBlazorComponentParent
    {
        ValueTask ReceiveData(Core.ComponentEventArgs message);
    }
}
