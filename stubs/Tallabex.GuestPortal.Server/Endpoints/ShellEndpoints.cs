// Stand-in for the portal's back end: the application configuration, the site and the error
// contents the client's shell reads.
using Microsoft.AspNetCore.SignalR;
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;
using Tallabex.GuestPortal.Events.Dtos;

namespace Tallabex.GuestPortal.Server.Endpoints;

public static class ShellEndpoints
{
    public static void MapShellEndpoints(this WebApplication app)
    {
        app.MapGet("/api/application-configuration", (HttpContext context, PortalStore store) =>
        {
            var guest = store.CurrentGuest(context);
            return new ApplicationConfigurationDto
            {
                Auth = { Token = guest is null ? null : PortalStore.BearerToken(context) },
                CurrentUser = guest is null ? new() : new CurrentUserDto
                {
                    IsAuthenticated = true,
                    Id = guest.Id.ToString(),
                    UserName = guest.Email,
                    Name = guest.Name,
                    Email = guest.Email,
                    CountryIso = guest.CountryIso,
                    Roles = ["Guest"],
                },
                Setting = { Values = store.Seed.Settings },
            };
        });

        app.MapGet("/api/application-configuration/current-guest", (HttpContext context, PortalStore store)
            => store.CurrentGuest(context) is { } guest ? Results.Ok(guest.Account) : Results.Unauthorized());

        app.MapGet("/api/cms/sites/hospitality", (PortalStore store) => store.Seed.Site);

        app.MapGet("/api/cms/content/error/{typeId}", (string typeId, PortalStore store)
            => store.Seed.Contents.TryGetValue(typeId, out var content) ? Results.Ok(content) : Results.NotFound());

        app.MapGet("/api/events/filter-data", (PortalStore store) => store.Seed.EventFilter);
    }
}

/// <summary>The real-time hub; the server tells a guest's clients when their inbox changed.</summary>
public sealed class InboxHub : Hub
{
    public const string Path = "/hubs/main";

    public const string InboxChanged = nameof(InboxChanged);

    public override Task OnConnectedAsync()
    {
        var guest = Context.GetHttpContext() is { } http ? http.RequestServices.GetRequiredService<PortalStore>().CurrentGuest(http) : null;
        if (guest is null)
        {
            Context.Abort();
            return Task.CompletedTask;
        }
        return Groups.AddToGroupAsync(Context.ConnectionId, GroupOf(guest.Id));
    }

    public static string GroupOf(int guestId) => $"guest-{guestId}";
}
