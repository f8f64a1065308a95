// Stand-in for the maker's guest types (Tallabex.Ordering.Guests). Callers name the same value in
// several ways; those names are aliases. Members are declared in ascending value order, so
// ToString() and GetValues() give the first-declared name of a value.
using System.ComponentModel;

namespace Tallabex.Ordering.Guests;

public enum GuestPaymentTypeEnum
{
    /// <summary>Pays by card when ordering.</summary>
    [Description("Pay on order")]
    CreditCard = 1,
    PayOnOrder = CreditCard,

    /// <summary>Has an account; how it pays is its sub payment type.</summary>
    [Description("Credit")]
    Account = 2,
    Wallet = Account,
    CREDIT = Account,

    [Description("Cash")]
    Cash = 3,
    CASH = Cash
}

public enum GuestSubPaymentTypeEnum
{
    [Description("Credit card")]
    GuestCreditCard = 1,
    CreditCard = GuestCreditCard,
    Card = GuestCreditCard,
    CARD = GuestCreditCard,

    /// <summary>Pays from a prepaid balance.</summary>
    [Description("Drawdown")]
    GuestCustomizedPaymentType = 2,
    DrawDown = GuestCustomizedPaymentType,
    Drawdown = GuestCustomizedPaymentType,

    [Description("Purchase order")]
    PurchaseOrder = 3,
    BILLABLE_ACCOUNT = PurchaseOrder,

    [Description("EFT")]
    EFT = 4,

    [Description("Cash")]
    Cash = 5,

    /// <summary>The balance is charged to the order; never pays up front.</summary>
    [Description("Balance to order")]
    BALANCE_TO_ORDER = 6,

    /// <summary>The balance is charged to the event; never pays up front.</summary>
    [Description("Balance to event")]
    BALANCE_TO_EVENT = 7
}

public enum GuestInvitationStatusTypeEnum
{
    Pending = 0,
    Confirmed = 1,
    Accepted = Confirmed,
    Declined = 2
}

public enum GuestTitlesEnum
{
    Mr = 1,
    Mrs = 2,
    Miss = 3,
    Ms = 4,
    Dr = 5,
    Other = 6
}
