// Stand-in for the maker's font weights (Tallabex.AspNetCore.WebAssembly.Theming), as CSS numbers.
namespace Tallabex.AspNetCore.WebAssembly.Theming;

public enum FontWeight
{
    W4 = 400,
    W5 = 500,
    W6 = 600,
}
