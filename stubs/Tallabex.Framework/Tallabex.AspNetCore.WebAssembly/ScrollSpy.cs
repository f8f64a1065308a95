// Stand-in for the maker's scroll spy (Tallabex.AspNetCore.WebAssembly): the order page takes it
// but calls none of its members.
namespace Tallabex.AspNetCore.WebAssembly;

public interface IScrollSpy
{
}

internal sealed class ScrollSpy : IScrollSpy
{
}
