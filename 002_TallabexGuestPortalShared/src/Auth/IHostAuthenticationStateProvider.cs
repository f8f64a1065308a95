/*
 * Contract for reading and replacing the access token behind authentication state.
 */
using System.Threading.Tasks;

namespace Tallabex.GuestPortal.Shared.Auth;

public interface IHostAuthenticationStateProvider
{
	public string AccessToken { get; }
	
	Task<string> GetAccessTokenAsync();
	
	Task SetTokenAsync(string token);
}
