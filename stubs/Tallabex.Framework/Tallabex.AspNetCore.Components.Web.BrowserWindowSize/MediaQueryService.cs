// Stand-in for the maker's media query service (Tallabex.AspNetCore.Components.Web.BrowserWindowSize):
// window sizes and media queries.
namespace Tallabex.AspNetCore.Components.Web.BrowserWindowSize;

public class MediaQueryService
{
}

public class ResizeOptions
{
    /// <summary>At most one report per this many milliseconds.</summary>
    public int ReportRate { get; set; } = 300;
}

public class BrowserWindowSize
{
    public int Width { get; set; }

    public int Height { get; set; }

    /// <summary>Evaluates min-width/max-width (px) conditions joined with "and" against this size.</summary>
    public bool MatchMedia(string query)
    {
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(query, @"\((min|max)-(width|height)\s*:\s*([\d.]+)px\)"))
        {
            var size = m.Groups[2].Value == "width" ? Width : Height;
            var limit = double.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
            if (m.Groups[1].Value == "min" ? size < limit : size > limit)
            {
                return false;
            }
        }
        return true;
    }
}

public interface IResizeListener
{
    IObservable<BrowserWindowSize> OnResize(ResizeOptions? options = null);

    ValueTask<BrowserWindowSize> GetBrowserWindowSize();
}

internal sealed class ResizeListener(Microsoft.JSInterop.IJSRuntime js) : IResizeListener
{
    public IObservable<BrowserWindowSize> OnResize(ResizeOptions? options = null)
        => Web.JSListener<BrowserWindowSize>.Observe(observer => Microsoft.JSInterop.JSRuntimeExtensions.InvokeAsync<Microsoft.JSInterop.IJSObjectReference>(js, "tallabex.onResize", (options ?? new()).ReportRate, observer));

    public ValueTask<BrowserWindowSize> GetBrowserWindowSize() => Microsoft.JSInterop.JSRuntimeExtensions.InvokeAsync<BrowserWindowSize>(js, "tallabex.windowSize");
}
