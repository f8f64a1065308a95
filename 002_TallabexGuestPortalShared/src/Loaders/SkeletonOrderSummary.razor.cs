/*
 * Renders nothing: BuildRenderTree is overridden with an empty body, so it adds no elements.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Tallabex.GuestPortal.Shared.Loaders
{
    public class SkeletonOrderSummary : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
