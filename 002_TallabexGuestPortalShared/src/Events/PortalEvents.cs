namespace Tallabex.GuestPortal.Shared.Events;

/// <summary>Published after the guest read messages: the layout resets the unread count and the header reads it again.</summary>
public class MessageRefreshed
{
}

/// <summary>Published when the order countdown reaches its deadline.</summary>
public class TimerExpired
{
}

/// <summary>Published when the order page has to load the guest's menu again.</summary>
public class MenuRefresh
{
}
