namespace Tallabex.GuestPortal.Services
{
    public partial interface IContentLoader
    {
    }
}
