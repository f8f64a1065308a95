/*
 * Renders a full-width button that shows a spinner while the Loading parameter is true. When
 * Loading turns false, it shows a check icon for one second and then returns to normal.
 * OnInitialized subscribes to Loading changes and keeps two private flags: _loading drives the
 * active class and the spinner, and _complete drives the check icon. Clicks reach OnClick only
 * while Loading is false.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Components;

public class CustomButton : BaseDomComponent
{
	private bool _complete;

	private bool _loading;

	[Parameter]
	public EventCallback<MouseEventArgs> OnClick { get; set; }

	[Parameter]
	public RenderFragment ChildContent { get; set; }

	[Parameter]
	public bool Loading { get; set; }

	[Parameter]
	public bool Disabled { get; set; }

	[Parameter]
	public string Type { get; set; } = "success";

	protected override void OnInitialized()
	{
		ObserveParameter(() => Loading)
			.SubscribeAsync(async (loading) =>
			{
				// Only a true-to-false change shows the tick. For example, false→true just sets
				// _loading; true→false sets _complete, waits 1000 ms, then clears both flags.
				if (loading == false && _loading)
				{
					_complete = true;
					await Task.Delay(1000);
					_loading = _complete = loading;
					// A re-render is requested explicitly because the flags change after the
					// delay, outside any event-triggered render.
					await InvokeStateHasChanged();
				}
				else
				{
					_loading = loading;
				}
			})
			.DisposeWith(this);

		base.OnInitialized();
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "button");
		// Disabled follows the Loading parameter rather than _loading, so the button is enabled
		// again while the tick is still showing.
		__builder.AddAttribute(1, "disabled", Loading || Disabled);
		__builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickHandler));
		__builder.AddAttribute(3, "class", ClassNames + " !mx-auto btn-" + Type + " truncate border-solid border-2 !p-1 border-white block w-full relative  " + (_loading ? "active" : ""));
		__builder.AddAttribute(4, "type", "button");
		__builder.AddAttribute(5, "b-x8js1h91iw");
		__builder.OpenElement(6, "span");
		__builder.AddAttribute(7, "class", "text-xs");
		__builder.AddAttribute(8, "b-x8js1h91iw");
		__builder.AddContent(9, ChildContent);
		__builder.CloseElement();
		__builder.AddMarkupContent(10, "\r\n\r\n    ");
		__builder.OpenElement(11, "div");
		__builder.AddAttribute(12, "class", "complete success");
		__builder.AddAttribute(13, "b-x8js1h91iw");
		if (_loading && !_complete)
		{
			__builder.AddMarkupContent(14, "<div class=\"spinner\" b-x8js1h91iw></div>");
		}
		if (_complete)
		{
			__builder.OpenComponent<Icon>(15);
			__builder.AddAttribute(16, "Path", "fas fa-check");
			__builder.CloseComponent();
		}
		__builder.CloseElement();
		__builder.CloseElement();
	}

	protected async Task OnClickHandler(MouseEventArgs ev)
	{
		if (Loading)
		{
			return;
		}
		await OnClick.InvokeAsync(ev);
	}
}
