/*
 * Rerenders the view whenever the cascaded Menu store reports a change, reads the UseServiceCharge
 * setting once during async initialization, and flips a TotalOpened flag on request.
 */
namespace Tallabex.GuestPortal.Shared.Pages.Orders;

using Enhancements.Dtos;
using Models;
using Tallabex.GuestPortal.Orders.Dtos;
using Stores;
using Tallabex.Ordering;

public partial class OrderInvoiceView : BaseView
{
	[CascadingParameter(Name = "Menu")] public PreorderStore Menu { get; set; } = null!;
	private bool TotalOpened { get; set; } = false;

	private bool UseServiceCharge = false;

	protected override void OnInitialized()
	{
		// DisposeWith(this) ties the subscription to this view, so change notifications stop
		// triggering rerenders once the view is disposed.
		Menu.Changed
			.Subscribe(_ => InvokeStateHasChanged())
			.DisposeWith(this);
		
		base.OnInitialized();
	}

	protected override async Task OnInitAsync()
	{
		// Stays false until this lookup completes, so any render before then sees the flag off.
		UseServiceCharge = await SettingProvider.IsTrueAsync("UseServiceCharge");
		await base.OnInitAsync();
	}

	protected void ToggleTotal()
	{
		TotalOpened = !TotalOpened;
	}
}
