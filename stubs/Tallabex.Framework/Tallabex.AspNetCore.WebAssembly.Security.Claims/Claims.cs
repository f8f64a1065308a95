// Stand-in for the maker's claim helpers (Tallabex.AspNetCore.WebAssembly.Security.Claims).
using System.Security.Claims;
using System.Text;
using System.Text.Json;

namespace Tallabex.AspNetCore.WebAssembly.Security.Claims;

public static class AppClaimTypes
{
    public const string UserId = "sub";
    public const string UserName = "unique_name";
    public const string Name = "name";
    public const string Email = "email";
    public const string Role = "role";
}

public static class ClaimsIdentityUtils
{
    /// <summary>The claims of a JWT's payload; an array value gives one claim per element.</summary>
    public static List<Claim> ParseClaimsFromJwt(string jwt)
    {
        var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
        payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
        using var document = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
        var claims = new List<Claim>();
        foreach (var property in document.RootElement.EnumerateObject())
        {
            if (property.Value.ValueKind == JsonValueKind.Array)
            {
                claims.AddRange(property.Value.EnumerateArray().Select(v => new Claim(property.Name, v.ToString())));
            }
            else
            {
                claims.Add(new Claim(property.Name, property.Value.ToString()));
            }
        }
        return claims;
    }
}
