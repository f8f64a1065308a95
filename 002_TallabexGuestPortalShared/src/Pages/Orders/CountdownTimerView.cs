/*
 * Shows the time left until EndTime and, after the first render, ticks every second until then,
 * when it shows "Expired", invokes OnExpired and publishes TimerExpired. OnInitAsync sets the
 * starting text for the first render, and the tick subscription is disposed with the view.
 */
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using Reactive.Bindings.Notifiers;
using System.Reactive.Linq;
using Tallabex.GuestPortal.Shared.Events;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class CountdownTimerView : BaseView
{
    string _timeLeft;



    [Parameter]
    public DateTime EndTime { get; set; }

    [Parameter]
    public EventCallback<bool> OnExpired { get; set; }


    [Inject]
    public IMessageBroker MessageBroker { get; set; }


    protected override async Task OnInitAsync()
    {
        await base.OnInitAsync();

        var timeLeft = EndTime.Subtract(DateTime.Now);
        if (timeLeft.TotalSeconds <= 0)
        {
            _timeLeft = "Expired";
        }
        else
        {
            _timeLeft = Format(timeLeft);
        }
    }

    protected override async Task OnFirstAfterRenderAsync()
    {
        var progres = EndTime.Subtract(DateTime.Now);
        if (progres.TotalSeconds <= 0)
        {
            _timeLeft = "Expired";
        }
        else
        {
            _timeLeft = Format(progres);

            // One extra tick covers the fractional second: with 90.4 s left this gives 90 + 1 = 91
            // ticks, so the sequence ends just after EndTime.
            var totalSeconds = (int)progres.TotalSeconds + 1;

            Observable.Interval(TimeSpan.FromSeconds(1))
                .Take(totalSeconds)
                .Finally(() =>
                {
                    if (OnExpired.HasDelegate)
                    {
                        _timeLeft = "Expired";

                        OnExpired.InvokeAsync();
                        MessageBroker.Publish(new TimerExpired());
                        InvokeStateHasChanged();
                    }
                })
                .Subscribe(count =>
                {
                    var progres = EndTime.Subtract(DateTime.Now);

                    _timeLeft = Format(progres);

                    // Above a minute the text shows only days, hours and minutes, so the view
                    // re-renders once per minute boundary. Under a minute it re-renders on every
                    // tick.
                    if (progres.Seconds == 0 || progres.TotalMinutes < 1)
                    {
                        InvokeStateHasChanged();
                    }
                })
                .DisposeWith(this);

        }

        await InvokeStateHasChanged();
        await base.OnFirstAfterRenderAsync();
    }


    private string Format(TimeSpan ts)
    {
        if (ts.TotalSeconds < 60)
        {
            return $"{ts.Minutes}m {ts.Seconds}s";
        }

        return $"{ts.Days}d {ts.Hours}h {ts.Minutes}m";
    }
}
