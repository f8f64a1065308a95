/*
 * Calls synchronous Initialize on each analytics implementation in OnInitialized. On first render
 * only, it awaits InitializeAsync on each one in turn. After that, every navigation reaches each
 * TrackNavigation sequentially until Dispose detaches the handler.
 */
namespace Tallabex.Analytics.Components;

/// <summary>
/// 【ナビゲーション解析出力】
/// </summary>
public partial class NavigationAnalyticsTracker : ComponentBase, IDisposable
{
    #region OnAfterTender

    protected override void OnInitialized()
    {
        foreach (var analytics in Analytics)
        {
            analytics.Initialize();
        }
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            foreach (var analytics in Analytics)
            {
                await analytics.InitializeAsync();
            }

            // Subscribing after the async initialization, then reporting the current URI once by
            // hand, covers the landing page, which raises no LocationChanged event.
            NavigationManager.LocationChanged += OnLocationChanged;
            await OnLocationChanged(NavigationManager.Uri);
        }
    }

    #endregion OnAfterTender

    #region Dispose

    public void Dispose()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;
    }

    #endregion Dispose

    #region 通知
    /// <summary>
    /// The event handler signature requires void, so this adapter forwards to the Task-returning
    /// overload.
    /// </summary>
    private async void OnLocationChanged(object? sender, LocationChangedEventArgs args)
    {
        await OnLocationChanged(args.Location);
    }

    private async Task OnLocationChanged(string location)
    {
        foreach (var analytics in Analytics)
        {
            await analytics.TrackNavigation(location);
        }
    }
    #endregion 通知
}
