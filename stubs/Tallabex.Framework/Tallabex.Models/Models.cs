// Stand-in for the maker's common models (Tallabex.Models): select list items and money amounts.
using System.Extensions;
using System.Globalization;

namespace Tallabex.Models;

public class SelectListItem
{
    public string? Text { get; set; }
    public string? Value { get; set; }
    public bool Selected { get; set; }
}

/// <summary>An amount with its currency sign, shown as the sign and the amount to two places, e.g. "£1,234.50".</summary>
public readonly record struct Currency(string? Sign, decimal Amount)
{
    public static Currency Create(string? sign, decimal amount) => new(sign, amount);

    public static decimal ValueWithPrecision(decimal value, int precision) => value.ValueWithPrecision(precision);

    public override string ToString()
    {
        var rounded = ValueWithPrecision(Amount, 2);
        var amount = Math.Abs(rounded).ToString("N2", CultureInfo.InvariantCulture);
        return rounded < 0 ? $"-{Sign}{amount}" : $"{Sign}{amount}";
    }

    public static implicit operator string(Currency currency) => currency.ToString();
}
