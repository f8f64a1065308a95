/*
 * Supplies Blazor's authentication state by combining the cached application configuration, which
 * says whether the current user is signed in, with claims parsed from the stored JWT access token.
 * GetAuthenticationStateAsync goes through GetUser and then GetPrincipalAsync, which reuses the
 * last principal for five seconds and only re-reads the token once that window has passed.
 * SetTokenAsync clears that cache, stores the token, reloads the configuration and then notifies
 * subscribers. Tokens that are expired or cannot be parsed give an anonymous principal.
 */
using System;
using System.Extensions;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;
using Tallabex.AspNetCore.WebAssembly.Authorization;
using Tallabex.AspNetCore.WebAssembly.Security.Claims;

namespace Tallabex.GuestPortal.Shared.Auth;

public class HostAuthenticationStateProvider : AuthenticationStateProvider, IHostAuthenticationStateProvider
{
	private readonly WebAssemblyCachedApplicationConfigurationClient _webAssemblyCached;

	private ITokenProvider TokenProvider { get; }

	private ClaimsPrincipal _cachedUser = new(new ClaimsIdentity());

	/// <summary>
	/// Starting at the Unix epoch makes the first GetPrincipalAsync call treat the cache as stale.
	/// </summary>
	private DateTimeOffset _userLastCheck = DateTimeOffset.FromUnixTimeSeconds(0);

	private static readonly TimeSpan UserCacheRefreshInterval = TimeSpan.FromSeconds(5);

	public HostAuthenticationStateProvider(ITokenProvider tokenProvider,
		WebAssemblyCachedApplicationConfigurationClient webAssemblyCached)
	{
		TokenProvider = tokenProvider;
		_webAssemblyCached = webAssemblyCached;
	}

	public string AccessToken { get; private set; }

	public Task<string> GetAccessTokenAsync()
	{
		// Reads the token from the configuration client's Get result, not from AccessToken or
		// TokenProvider.
		var response = _webAssemblyCached.Get().Auth.Token;
		return Task.FromResult(response);
	}

	public override async Task<AuthenticationState> GetAuthenticationStateAsync()
	{
		return new AuthenticationState(await GetUser());
	}

	private async Task<ClaimsPrincipal> GetUser()
	{
		var user = await _webAssemblyCached.GetAsync();
		if (user.CurrentUser.IsAuthenticated == false)
		{
			return new ClaimsPrincipal(new ClaimsIdentity());
		}

		return await GetPrincipalAsync();
	}

	public async Task SetTokenAsync(string token)
	{
		// Must run before the state is recomputed below, or GetPrincipalAsync would return the
		// previous user for up to five seconds.
		ResetCache();
		AccessToken = token;
		// A null or empty token removes the stored one, so signing out (or a 401) really signs out,
		// and the configuration is reloaded for the new token either way.
		await TokenProvider.SetAccessToken(AccessToken);
		await _webAssemblyCached.InitializeAsync();

		// The state is awaited before notifying, so listeners receive a task that has already
		// completed.
		var t = GetAuthenticationStateAsync();
		await t;

		NotifyAuthenticationStateChanged(t);
	}

	public void ResetCache()
	{
		// Pushing the last check two intervals back puts it outside the window: with now at 10s,
		// last check is 0s, 0+5 < 10, so the next call re-reads the token.
		_userLastCheck = DateTimeOffset.Now - (UserCacheRefreshInterval * 2);
	}

	public async Task<ClaimsPrincipal> GetPrincipalAsync()
	{
		var now = DateTimeOffset.Now;
		// Example: last check at 0s, a call at 3s returns the cached user, a call at 5s refreshes
		// it.
		if (now < _userLastCheck + UserCacheRefreshInterval)
		{
			return _cachedUser;
		}

		var identity = await GetAuthenticatedUser();

		_cachedUser = identity;
		_userLastCheck = now;
		return _cachedUser;
	}

	private async ValueTask<ClaimsPrincipal> GetAuthenticatedUser()
	{
		var token = await TokenProvider.RequestAccessToken();

		if (token != null)
		{
			try
			{
				var claims = ClaimsIdentityUtils.ParseClaimsFromJwt(token);

				// The JWT "exp" claim holds Unix seconds.
				var expiry = claims?.FirstOrDefault(w => w.Type == "exp").Value.ConvertTo<long>();
				if (expiry.HasValue && DateTimeOffset.FromUnixTimeSeconds(expiry.Value) > DateTime.Now)
				{
					// The "Bearer" authentication type marks the identity as authenticated, and
					// the app claim types make Name and IsInRole read the app's user-name and role
					// claims.
					var identity = new ClaimsIdentity(claims, "Bearer", AppClaimTypes.UserName, AppClaimTypes.Role);
					return new ClaimsPrincipal(identity);
				}

				// An expired token is cleared, so later calls do not parse it again.
				await TokenProvider.SetAccessToken(null);
			}
			catch (Exception)
			{
			}
		}


		// Reached when there is no token, when it has expired, or when parsing throws.
		return new ClaimsPrincipal(new ClaimsIdentity());
	}
}
