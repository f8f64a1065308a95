// Stand-in for the maker's event types (Tallabex.Ordering.Events).
using System.ComponentModel;

namespace Tallabex.Ordering.Events;

public enum EventCompetitionGenderEnum
{
    [Description("All")]
    Neutral = 0,

    [Description("Men's games")]
    Men = 1,

    [Description("Women's games")]
    Women = 2
}
