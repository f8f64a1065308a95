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

    public static bool IsValid(string? number)
    {
        if (string.IsNullOrWhiteSpace(number) || number.Length > MaxLength)
        {
            return false;
        }

        return number.All(c => char.IsDigit(c) || c == ' ') && number.Count(char.IsDigit) >= MinDigits;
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
