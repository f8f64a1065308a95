/*
 * Signs guests in and out through the server's auth endpoints and hands the resulting token to the
 * authentication state provider, which stores it and notifies the app. Sign-in posts the
 * credentials with a returnUrl query parameter and installs the returned access token. Sign-out
 * posts an empty body, clears the token and then reloads the components claims cache.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Flurl.Http;
using Tallabex.AspNetCore.Components.Web.Security;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Auth;

public class WasmAuthService : IAuthService
{
	public IHostAuthenticationStateProvider HostAuthenticationStateProvider { get; }
	protected IHttpClientProxy Proxy { get; }
	private readonly ComponentsClaimsCache _componentsClaimsCache;

	protected record LogOutBody();

	public WasmAuthService(IHostAuthenticationStateProvider hostAuthenticationStateProvider,
		IHttpClientProxy proxy,
		ComponentsClaimsCache componentsClaimsCache)
	{
		HostAuthenticationStateProvider = hostAuthenticationStateProvider;
		Proxy = proxy;
		_componentsClaimsCache = componentsClaimsCache;
	}

	public async Task<LoginStateResultDto> SignInAsync(LoginDto loginDto, string returnUrl, CancellationToken cancellationToken = default)
	{
		var resultDto = await Proxy.Request("api/auth/login")
				.SetQueryParam("returnUrl", returnUrl)
				.PostJsonAsync(loginDto, cancellationToken: cancellationToken)
				.ReceiveJson<LoginStateResultDto>()
			;

		// Must finish before returning, so callers see the signed-in state once SignInAsync
		// completes.
		await HostAuthenticationStateProvider.SetTokenAsync(resultDto.AccessToken);

		return resultDto;
	}

	public async Task<bool> SignOutAsync()
	{
		// AllowAnyHttpStatus stops Flurl from throwing on error statuses, so a rejected logout
		// still goes on to clear the local token.
		var response = await Proxy.Request("api/auth/logout")
			.AllowAnyHttpStatus()
			.PostJsonAsync(new LogOutBody())
			.ReceiveJson<bool>();

		await HostAuthenticationStateProvider.SetTokenAsync(null);
				
		await _componentsClaimsCache.InitializeAsync();
		return true;
	}
}
