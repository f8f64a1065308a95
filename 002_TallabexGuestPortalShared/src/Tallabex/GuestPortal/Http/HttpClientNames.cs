namespace Tallabex.GuestPortal.Http;

/// <summary>
/// The names of the configured remote services passed to <c>IHttpClientProxy.Request(path, clientName)</c>;
/// names are matched without regard to case.
/// </summary>
public static class HttpClientNames
{
    public const string Default = "Default";

    public const string Api = "Api";

    public const string Cms = "cms";

    public const string Hospitality = "hospitality";
}
