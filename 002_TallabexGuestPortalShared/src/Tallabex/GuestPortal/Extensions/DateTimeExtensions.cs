namespace Tallabex.GuestPortal.Extensions;

public static class DateTimeExtensions
{
    /// <summary>Whole years from <paramref name="birthDate"/> to <paramref name="day"/>.</summary>
    public static int AgeOn(this DateTime birthDate, DateTime day)
    {
        var age = day.Year - birthDate.Year;
        if (birthDate.Date > day.Date.AddYears(-age))
        {
            age--;
        }

        return age;
    }
}
