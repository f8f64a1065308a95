// Stand-in for the maker's hospitality types (Tallabex.Ordering.Hospitality).
using System.ComponentModel;

namespace Tallabex.Ordering.Hospitality;

/// <summary>The kinds of hospitality an enquiry can be about; the descriptions are the enquiry types offered.</summary>
public enum HospitalityPackageType
{
    [Description("Private suites")]
    Suite = 1,

    [Description("Lounges")]
    Lounge = 2,

    [Description("Match day hospitality")]
    MatchDay = 3,

    [Description("Private events")]
    PrivateEvent = 4,

    [Description("Other")]
    Other = 5
}
