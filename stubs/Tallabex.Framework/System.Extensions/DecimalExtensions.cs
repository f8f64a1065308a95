// Stand-in for the maker's extension helpers (System.Extensions).
namespace System.Extensions;

public static class DecimalExtensions
{
    /// <summary>Rounds to <paramref name="precision"/> places, halves away from zero as money is rounded.</summary>
    public static decimal ValueWithPrecision(this decimal value, int precision)
        => Math.Round(value, precision, MidpointRounding.AwayFromZero);
}
