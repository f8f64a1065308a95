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
}

public class SeedData
{
    public Dictionary<string, string?> Settings { get; set; } = new();
    public List<Guest> Guests { get; set; } = new();
    public HospitalitySiteDto Site { get; set; } = new();
    /// <summary>CMS content (error texts, banners) by type id, as the client's content DTOs' JSON.</summary>
    public Dictionary<string, JsonObject> Contents { get; set; } = new();
    public FilterDataDto EventFilter { get; set; } = new();
}

public sealed class PortalStore
{
    private readonly Dictionary<string, (int GuestId, DateTimeOffset Expires)> _tokens = new();

    private PortalStore(SeedData seed) => Seed = seed;

    public SeedData Seed { get; }

    /// <summary>Guards every change of the store.</summary>
    public object Gate { get; } = new();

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
    public Guest? CurrentGuest(HttpContext context)
    {
        var token = BearerToken(context);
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
