/*
 * Renders a static loading placeholder for an order navigation area: two sibling grid blocks
 * filled with animated Skeleton bars, with no data, parameters or state behind them.
 * BuildRenderTree writes the whole tree in one pass. It opens each element or component, adds its
 * attributes, then closes it, so every open must be matched by a close in the same nesting order.
 * The first block is an upper row with a decorative strip pinned to its left edge. The second
 * block, set off by a top border, holds five columns whose lg spans add up to 12. Every bar uses
 * SkeletonType.Shimmer and SkeletonAnimation.Wave; only height, width and class differ from bar to
 * bar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;

namespace Tallabex.GuestPortal.Shared.Loaders
{
    /// <summary>
    /// Takes no parameters and keeps no fields, so every render builds an identical tree, and
    /// re-renders after the first find nothing to change.
    /// </summary>
    public class SkeletonOrderNavigation : ComponentBase
    {
        /// <summary>
        /// The integer passed first to each builder call is a sequence number that Blazor's diff
        /// uses to match frames between renders. The numbers rise in source order and must stay
        /// unique within this method, so any new frame needs a number that collides with none of
        /// these.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // First of two root-level elements; nothing wraps them, so the parent receives both as
            // siblings. This element stays open until the CloseElement just before sequence 40.
            __builder.OpenElement(0, "div");
            // relative is what anchors the absolute strip added two frames below to this block
            // rather than to some outer ancestor.
            __builder.AddAttribute(1, "class", "grid lg:grid-cols-12 items-end px-5 pb-2 pt-1 gap-y-2 gap-x-6 min-h-[4rem] relative");
            // Empty one-column cell; the cells below use col-start-2 so they do not start in the
            // first column, where this spacer sits.
            __builder.AddMarkupContent(2, "<div class=\"col-span-1 \"></div>\r\n    ");
            // Added as a single markup string, so the renderer treats this strip and its two empty
            // spans as one unit instead of diffing them frame by frame. Its top-0 bottom-0 make it
            // stretch to the full height of the block, and w-20 gives it a fixed width at the left
            // edge.
            __builder.AddMarkupContent(3, "<div class=\"absolute left-0 top-0 bottom-0 bg-black/50 text-3xl text-white text-center font-bold uppercase p-2 w-20 rounded-tl-md bg-gradient-to-b from-gray-400 via-gray-600 to-gray-400\"><span></span>\r\n        <span></span></div>\r\n\r\n    ");
            // Flex row with gap-x-4, so the two 20%-wide, 2rem bars below sit side by side and are
            // centred vertically.
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "col-start-2 col-span-1 lg:col-span-7 flex items-center self-center gap-x-4");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(6);
            // RuntimeHelpers.TypeCheck returns its argument unchanged; it only makes the compiler
            // confirm that the value has the parameter's enum type.
            __builder.AddAttribute(7, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(8, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(9, "Height", "2rem");
            __builder.AddAttribute(10, "Width", "20%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n        ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(12);
            __builder.AddAttribute(13, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(14, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(15, "Height", "2rem");
            __builder.AddAttribute(16, "Width", "20%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\r\n\r\n    ");
            // Two-column cell: a thin .5rem bar with mb-2 spacing above a 2rem bar, both the full
            // width of the cell.
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "col-start-2 col-span-1 lg:col-span-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(20);
            // class is handed to Skeleton as a component attribute in the same way as its other
            // parameters, not set on a raw HTML element.
            __builder.AddAttribute(21, "class", "mb-2");
            __builder.AddAttribute(22, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(23, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(24, "Height", ".5rem");
            __builder.AddAttribute(25, "Width", "100%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(26, "\r\n        ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(27);
            __builder.AddAttribute(28, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(29, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(30, "Height", "2rem");
            __builder.AddAttribute(31, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n\r\n    ");
            // Two-column cell that holds one taller 2.5rem bar instead of a thin-over-tall pair.
            __builder.OpenElement(33, "div");
            __builder.AddAttribute(34, "class", "col-start-2 col-span-1 lg:col-span-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(35);
            __builder.AddAttribute(36, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(37, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(38, "Height", "2.5rem");
            __builder.AddAttribute(39, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            // Closes the first root block; the frames that follow build its sibling.
            __builder.CloseElement();
            __builder.AddMarkupContent(40, "\r\n\r\n");
            // Second root block. grid-cols-1 stacks the cells on narrow screens, and at lg they
            // share 12 columns: 2 + 4 + 2 + 2 + 2 = 12. None of these cells sets a column start,
            // so auto placement fills one lg row in source order. border-t draws the divider from
            // the block above.
            __builder.OpenElement(41, "div");
            __builder.AddAttribute(42, "class", "grid grid-cols-1 lg:grid-cols-12 items-end justify-around px-5 pb-2 pt-1 gap-y-2 gap-x-6 min-h-[4rem] border-t border-black/[.1]");
            // First cell, spanning 2 lg columns: a .5rem bar with my-2 margins above a 2rem bar.
            __builder.OpenElement(43, "div");
            __builder.AddAttribute(44, "class", "w-full col-span-1 lg:col-span-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(45);
            __builder.AddAttribute(46, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(47, "class", "my-2");
            __builder.AddAttribute(48, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(49, "Height", ".5rem");
            __builder.AddAttribute(50, "Width", "100%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(51, "\r\n        ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(52);
            __builder.AddAttribute(53, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(54, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(55, "Height", "2rem");
            __builder.AddAttribute(56, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(57, "\r\n\r\n    ");
            // Widest cell at 4 lg columns: a half-width .5rem bar, then a flex row holding two
            // 2rem bars.
            __builder.OpenElement(58, "div");
            __builder.AddAttribute(59, "class", "col-span-1 lg:col-span-4");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(60);
            __builder.AddAttribute(61, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(62, "class", "my-2");
            __builder.AddAttribute(63, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(64, "Height", ".5rem");
            __builder.AddAttribute(65, "Width", "50%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(66, "\r\n\r\n        ");
            // Both bars in this row ask for 100% width, so the flex row with gap-x-2 decides how
            // they share the space.
            __builder.OpenElement(67, "div");
            __builder.AddAttribute(68, "class", "flex items-center gap-x-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(69);
            __builder.AddAttribute(70, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(71, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(72, "Height", "2rem");
            __builder.AddAttribute(73, "Width", "100%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(74, "\r\n            ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(75);
            __builder.AddAttribute(76, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(77, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(78, "Height", "2rem");
            __builder.AddAttribute(79, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(80, "\r\n\r\n    ");
            // flex flex-col stacks the thin bar above the 2rem bar inside this 2-column cell; the
            // next cell repeats the pattern with mb-2 in place of my-2.
            __builder.OpenElement(81, "div");
            __builder.AddAttribute(82, "class", "flex flex-col w-full col-span-1 lg:col-span-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(83);
            __builder.AddAttribute(84, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(85, "class", "my-2");
            __builder.AddAttribute(86, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(87, "Height", ".5rem");
            __builder.AddAttribute(88, "Width", "100%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(89, "\r\n        ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(90);
            __builder.AddAttribute(91, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(92, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(93, "Height", "2rem");
            __builder.AddAttribute(94, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(95, "\r\n\r\n    ");
            __builder.OpenElement(96, "div");
            __builder.AddAttribute(97, "class", "flex flex-col w-full col-span-1 lg:col-span-2");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(98);
            __builder.AddAttribute(99, "class", "mb-2");
            __builder.AddAttribute(100, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(101, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(102, "Height", ".5rem");
            __builder.AddAttribute(103, "Width", "100%");
            __builder.CloseComponent();
            __builder.AddMarkupContent(104, "\r\n        ");
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(105);
            __builder.AddAttribute(106, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(107, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(108, "Height", "2rem");
            __builder.AddAttribute(109, "Width", "100%");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(110, "\r\n\r\n    ");
            // Last grid item: a Skeleton placed straight into the grid with no wrapping div, so
            // its own col-span-2 class completes the 12 columns.
            __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Skeleton>(111);
            __builder.AddAttribute(112, "class", "col-span-2");
            __builder.AddAttribute(113, "SkeletonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonType.Shimmer));
            __builder.AddAttribute(114, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Tallabex.AspNetCore.WebAssembly.Theming.Components.SkeletonAnimation.Wave));
            __builder.AddAttribute(115, "Height", "2.5rem");
            __builder.AddAttribute(116, "Width", "100%");
            __builder.CloseComponent();
            // Closes the second root block and ends the tree; the opens and closes are balanced at
            // this point.
            __builder.CloseElement();
        }
    }
}
