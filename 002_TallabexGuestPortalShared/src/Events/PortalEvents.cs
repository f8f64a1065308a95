namespace Tallabex.GuestPortal.Shared.Events;

/// <summary>Published after the guest's messages changed, so the unread count is read again.</summary>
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
