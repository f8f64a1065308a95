namespace Tallabex.GuestPortal.Validators;

/// <summary>
/// Mobile numbers without their dial code: digits in groups, at most <see cref="MaxLength"/> characters
/// including the spaces the input mask inserts.
/// </summary>
public static class PhoneValidator
{
    public const int MaxLength = 15;

    public const int MinDigits = 6;

    /// <summary>The characters the mask accepts for each placeholder position.</summary>
    public const string PhonePattern = "[0-9]";

    public const string InvalidMessage = "Please enter a valid mobile number.";

    public static bool IsValid(string? number) => IsValid(number, null);

    /// <summary>
    /// Whether <paramref name="number"/> fits the mask of <paramref name="phoneCode"/>: digits and
    /// spaces only, all of the mask's digits for a code with a fixed-length mask (+44, +1), else at
    /// least <see cref="MinDigits"/> and at most the mask's digits.
    /// </summary>
    public static bool IsValid(string? number, string? phoneCode)
    {
        if (string.IsNullOrWhiteSpace(number) || number.Length > MaxLength)
        {
            return false;
        }

        var digits = number.Count(char.IsDigit);
        var maskDigits = GenerateMask(phoneCode).Count(c => c == '0');
        var minDigits = phoneCode?.Trim() is "+44" or "+1" ? maskDigits : MinDigits;
        return number.All(c => char.IsDigit(c) || c == ' ') && digits >= minDigits && digits <= maskDigits;
    }

    /// <summary>
    /// The mask for a number dialled with <paramref name="phoneCode"/>: UK (+44) numbers are grouped
    /// 4-6, other numbers 3-3-4 with room for longer numbers.
    /// </summary>
    public static string GenerateMask(string? phoneCode) => phoneCode?.Trim() switch
    {
        "+44" => "0000 000000",
        "+1" => "000 000 0000",
        _ => "000 000 000000"
    };

    /// <summary>The placeholder shown for the mask of <paramref name="phoneCode"/>.</summary>
    public static string GeneratePlaceholder(string? phoneCode) => GenerateMask(phoneCode).Replace('0', 'X');
}
