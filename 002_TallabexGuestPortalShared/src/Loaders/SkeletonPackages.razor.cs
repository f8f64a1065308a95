/*
 * Empty BuildRenderTree override, so placing this component on a page outputs no markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Tallabex.GuestPortal.Shared.Loaders
{
    public class SkeletonPackages : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
