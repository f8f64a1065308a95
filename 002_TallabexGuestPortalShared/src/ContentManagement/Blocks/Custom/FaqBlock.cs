/*
 * Renders one question and answer as a collapsible panel, with the question text as the header and
 * the answer as the body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;

public sealed class FaqBlock :
    ComponentBase
{
    [Parameter]
    public FaqBlockDto Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ExpansionPanel>(0);
        __builder.AddAttribute(1, "DisableGutters", true);
        __builder.AddAttribute(2, "HeaderClass", "!p-0 !pl-3 h-18 !pr-6");
        __builder.AddAttribute(3, "Style", "background: transparent; margin: 0");
        __builder.AddAttribute(4, "TitleContent", (RenderFragment<bool>)(context => __builder2 =>
        {
            __builder2.OpenElement(5, "h5");
            __builder2.AddAttribute(6, "class", "block text-left pr-4");
            // Question is cast to a string SimpleField and its Value is written as text content,
            // so it is HTML-encoded.
            __builder2.AddContent(7, (this.Model.Question as Tallabex.Cms.Fields.SimpleField<string>).Value);
            __builder2.CloseElement();
        }));
        __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(9, "div");
            __builder2.AddAttribute(10, "class", "lg:w-3/4 text-justify pl-3 pr-6");
            // The answer's Value is wrapped in MarkupString, so it is inserted as raw HTML rather
            // than encoded text, letting CMS-authored formatting render.
            __builder2.AddContent(11, (MarkupString)(this.Model.Answer as Tallabex.Cms.Fields.SimpleField<string>).Value);
            __builder2.CloseElement();
        }));
        // Keyed by the model instance, so a different DTO produces a fresh panel instead of
        // reusing the previous one's state.
        __builder.SetKey(this.Model);
        __builder.CloseComponent();
    }
}
