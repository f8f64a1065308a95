/*
 * Extends the grid Paginator with a windowed strip of page numbers. Page buttons are grouped into
 * windows of up to five, the chevrons move between windows, and a "viewed X of Y" line sits above
 * them. CurrentVisiblePage is the 1-based window number and VisibleCount is the window size; both
 * are reset whenever the total item count changes. Every page change goes through GoToPage, which
 * then raises PageChanged and scrolls to the top. A zero total shows EmptyText; a null total
 * renders only the wrapper.
 */
using System;
using System.Extensions;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.Grid.Blazor;

namespace Tallabex.GuestPortal.Shared.Components;

public class TablePaginator : Paginator
{
	/// <summary>
	/// Upper limit on how many page buttons one window lists.
	/// </summary>
	private int MaxVisibleCount = 5;

	/// <summary>
	/// Window size used in the page arithmetic; it is recalculated in OnTotalItemCountChanged.
	/// </summary>
	private int VisibleCount = 5;

	[Inject]
	public IScrollManager ScrollManager { get; set; }

	[Parameter]
	public EventCallback PageChanged { get; set; }

	[Parameter]
	public string EmptyText { get; set; } = "No data has been found";

	/// <summary>
	/// 1-based window number; window n covers zero-based page indices (n-1)*VisibleCount upward.
	/// </summary>
	private int CurrentVisiblePage = 1;

	protected override void OnInitialized()
	{
		// Subscribing here lets a new total reset the window back to the first one.
		Value.TotalItemCountChanged += OnTotalItemCountChanged;

		base.OnInitialized();
	}

	private string PageButtonClass(int pageIndex)
	{
		if (base.Value.CurrentPageIndex != pageIndex)
		{
			return null;
		}
		return "bg-primary text-primary-text";
	}

	private string AriaCurrentValue(int pageIndex)
	{
		if (base.Value.CurrentPageIndex != pageIndex)
		{
			return null;
		}
		return "page";
	}

	private async Task GoToPage(int idx)
	{
		await GoToPageAsync(idx);
		await PageChanged.InvokeAsync();
		// Runs after the page has changed and PageChanged listeners have finished.
		await ScrollManager.ScrollToTopAsync();
	}

	private void OnTotalItemCountChanged(object sender, int? eventArgs)
    {
	    // Example: 23 pages gives min(23, 5) = 5; 3 pages gives a window size of 3.
	    VisibleCount = Math.Min(Value.TotalPages.EnsureDownTo(1), MaxVisibleCount);
	    CurrentVisiblePage = 1;

	    // InvokeAsync routes the re-render through the component's dispatcher, since this event
	    // handler may run outside a render cycle.
	    InvokeAsync(StateHasChanged);
    }

	private async Task NextIndex()
	{
		CurrentVisiblePage += 1;

		// Jumps to the first page of the new window. With size 5, moving to window 3 gives 3*5-5 =
		// 10, which is page 11.
		await GoToPage((CurrentVisiblePage * VisibleCount) - VisibleCount);
	}

	private async Task PreviousIndex()
	{
		if (CurrentVisiblePage > 1)
		{
			CurrentVisiblePage -= 1;

			// Jumps to the last page of the previous window. With size 5, moving back to window 2
			// gives 2*5-1 = 9, which is page 10.
			await GoToPage((CurrentVisiblePage * VisibleCount) - 1);
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "class", "grid-paginator pt-6 grid place-content-center gap-y-4");
		if (Value.TotalItemCount > 0)
		{
			__builder.OpenElement(2, "span");
			__builder.AddAttribute(3, "class", "typography-body1 text-sm text-center");
			__builder.AddContent(4, "You've viewed ");
			// Items viewed so far, capped at the total. With 10 per page on index 2 and 25 items,
			// this shows min(30, 25) = 25.
			__builder.AddContent(5, Math.Min(Value.ItemsPerPage * (Value.CurrentPageIndex + 1), Value.TotalItemCount.Value));
			__builder.AddContent(6, " of ");
			__builder.AddContent(7, Value.TotalItemCount);
			__builder.AddContent(8, " items");
			__builder.CloseElement();
			__builder.OpenElement(9, "div");
			__builder.AddAttribute(10, "class", "grid grid-flow-col auto-cols-max gap-6 mx-auto");
			__builder.OpenElement(11, "button");
			__builder.AddAttribute(12, "type", "button");
			__builder.AddAttribute(13, "disabled", CurrentVisiblePage == 1);
			__builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousIndex));
			__builder.AddAttribute(15, "class", "btn-icon bg-background text-text-primary rounded-full transition hover:opacity-70 w-7 h-7");
			__builder.AddMarkupContent(16, "<i class=\"fa-solid fa-chevron-left\"></i>");
			__builder.CloseElement();
			__builder.AddMarkupContent(17, "\r\n\r\n            ");
			__builder.OpenElement(18, "div");
			__builder.AddAttribute(19, "class", "flex items-center gap-2");
			// The window starts at (window-1)*VisibleCount and lists the remaining pages, at least
			// one and at most MaxVisibleCount. Example: 12 pages, window 3 of size 5 starts at 10
			// and shows min(max(12-10, 1), 5) = 2 buttons.
			foreach (var capturedIndex in Enumerable.Range((CurrentVisiblePage * VisibleCount) - VisibleCount, Math.Min(Math.Max(Value.TotalPages - ((CurrentVisiblePage * VisibleCount) - VisibleCount), 1), MaxVisibleCount)))
			{
				__builder.OpenElement(20, "button");
				__builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(capturedIndex)));
				// Disabled only for an index past the last page, which the at-least-one floor
				// above can produce.
				__builder.AddAttribute(22, "disabled", Value.TotalPages <= capturedIndex);
				__builder.AddAttribute(23, "class", "btn-icon h-7 w-7 bg-grey-lighter " + PageButtonClass(capturedIndex));
				__builder.AddAttribute(24, "aria-current", AriaCurrentValue(capturedIndex));
				__builder.AddAttribute(25, "aria-label", "Go to page " + (capturedIndex + 1));
				// Keying by page index lets Blazor reuse each button when the window changes.
				__builder.SetKey(capturedIndex);
				__builder.AddContent(26, capturedIndex + 1);
				__builder.CloseElement();
			}
			__builder.CloseElement();
			__builder.AddMarkupContent(27, "\r\n\r\n            ");
			__builder.OpenElement(28, "button");
			__builder.AddAttribute(29, "type", "button");
			// Next is disabled once the window's end reaches the page count. Example: window 3 × 5
			// = 15 ≥ 12 pages.
			__builder.AddAttribute(30, "disabled", CurrentVisiblePage * VisibleCount >= Value.TotalPages);
			__builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextIndex));
			__builder.AddAttribute(32, "class", "btn-icon bg-background text-text-primary rounded-full transition hover:opacity-70 w-7 h-7");
			__builder.AddMarkupContent(33, "<i class=\"fa-solid fa-chevron-right\"></i>");
			__builder.CloseElement();
			__builder.CloseElement();
		}
		else if (Value.TotalItemCount != null)
		{
			// Reached only when the total is known and is zero; a null total falls through and
			// shows nothing.
			__builder.OpenElement(34, "div");
			__builder.AddAttribute(35, "class", "relative opacity-70 typography-body1 text-sm flex flex-col items-center justify-center h-full w-full p-4");
			__builder.OpenElement(36, "span");
			__builder.AddAttribute(37, "class", "text-center block");
			__builder.AddContent(38, EmptyText);
			__builder.CloseElement();
			__builder.CloseElement();
		}
		__builder.CloseElement();
	}
}
