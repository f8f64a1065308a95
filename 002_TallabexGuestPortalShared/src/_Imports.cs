namespace Tallabex.GuestPortal.Shared
{
    /// <summary>
    /// This class has no markup and renders nothing.
    /// </summary>
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
