// Stand-in for the maker's ordering constants (Tallabex.Ordering.Shared).
namespace Tallabex.Ordering.Shared;

public static class OrderingDomainSharedConstants
{
    public const int MaxApplicationUsernameLength = 256;
    public const int MaxEmailAddressLength = 256;
}
