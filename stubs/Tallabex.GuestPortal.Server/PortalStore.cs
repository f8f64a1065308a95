// Stand-in for the portal's back end: the in-memory data, loaded at start from the seed file.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Guests.Dtos;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Server;

/// <summary>A seeded guest: sign-in details, account and profile.</summary>
public class Guest
{
    public int Id { get; set; }
    public string Email { get; set; } = default!;
    public string Password { get; set; } = default!;
    public string Name { get; set; } = default!;
    public string? CountryIso { get; set; }
    public bool HasAgreedToTermsAndConditions { get; set; }
    public bool HasCompletedFirstLogin { get; set; }
    public GuestDto Account { get; set; } = new();
    public ProfileUpdateDto Profile { get; set; } = new();
    /// <summary>The token of the last password-reset link sent to the guest; used up by a reset.</summary>
    public string? PasswordResetToken { get; set; }
}

public class SeedData
{
    public Dictionary<string, string?> Settings { get; set; } = new();
    public List<Guest> Guests { get; set; } = new();
    public HospitalitySiteDto Site { get; set; } = new();
    /// <summary>CMS content (error texts, banners) by type id, as the client's content DTOs' JSON.</summary>
    public Dictionary<string, JsonObject> Contents { get; set; } = new();
    public FilterDataDto EventFilter { get; set; } = new();
    /// <summary>The guests' locations at events, the invitations they sent and the dietary options.</summary>
    public Endpoints.InvitationData Invitations { get; set; } = new();
    /// <summary>The guests' inbox messages, flat (threads and replies).</summary>
    public List<Endpoints.StoredMessage> Messages { get; set; } = new();
    /// <summary>The CMS site: pages, posts, banner contents.</summary>
    public Endpoints.CmsSeed Cms { get; set; } = new();
    public Endpoints.ContactSeed Contact { get; set; } = new();
    public Endpoints.SearchSeed Search { get; set; } = new();
    /// <summary>The guests' events, locations and menus, and the orders placed for them.</summary>
    public Endpoints.OrderSeed Orders { get; set; } = new();
    /// <summary>The guests' profile data: countries, history, invoices, cards, purchase orders.</summary>
    public Endpoints.ProfileData Profile { get; set; } = new();
}

public sealed class PortalStore
{
    private readonly Dictionary<string, (int GuestId, DateTimeOffset Expires)> _tokens = new();

    private PortalStore(SeedData seed) => Seed = seed;

    public SeedData Seed { get; }

    /// <summary>Guards every change of the store.</summary>
    public object Gate { get; } = new();

    /// <summary>The card billing stand-in (card payments answer unpaid unless a test sets it to approve).</summary>
    public CardBilling Billing { get; } = new();

    public static PortalStore Load(string path)
        => new(JsonSerializer.Deserialize<SeedData>(File.ReadAllText(path), Program.Json)!);

    /// <summary>
    /// An unsigned JWT for the guest (name, role, exp): the server knows its own tokens, so it keeps
    /// them until sign-out or expiry instead of checking a signature.
    /// </summary>
    public string IssueToken(Guest guest)
    {
        var expires = DateTimeOffset.UtcNow.AddHours(8);
        static string Part(object value) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var token = Part(new { alg = "none", typ = "JWT" }) + "." + Part(new Dictionary<string, object>
        {
            ["sub"] = guest.Id.ToString(),
            ["unique_name"] = guest.Email,
            ["name"] = guest.Name,
            ["email"] = guest.Email,
            ["role"] = "Guest",
            ["jti"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)),
            ["exp"] = expires.ToUnixTimeSeconds(),
        }) + ".";
        lock (Gate)
        {
            _tokens[token] = (guest.Id, expires);
        }
        return token;
    }

    public void RevokeToken(string token)
    {
        lock (Gate)
        {
            _tokens.Remove(token);
        }
    }

    /// <summary>The guest whose unexpired token the request carries (bearer header, or access_token for the hub).</summary>
    public Guest? CurrentGuest(HttpContext context) => GuestOfToken(BearerToken(context));

    /// <summary>The guest the unexpired token was issued to, or null.</summary>
    public Guest? GuestOfToken(string? token)
    {
        lock (Gate)
        {
            return token is not null && _tokens.TryGetValue(token, out var issued) && issued.Expires > DateTimeOffset.UtcNow
                ? Seed.Guests.First(g => g.Id == issued.GuestId)
                : null;
        }
    }

    public static string? BearerToken(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..]
            : context.Request.Query["access_token"].FirstOrDefault();
    }
}
