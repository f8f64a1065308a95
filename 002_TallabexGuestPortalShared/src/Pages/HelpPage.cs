/*
 * Renders the FAQ route as a content page: a page header, then a loading indicator whose child
 * content lists the page's blocks. Blocks that are FAQ groups become nested expansion panels: an
 * outer panel shows the group's icon, or a default info icon, plus its title, and holds one inner
 * panel per question. Every other block goes to BlockWrapper inside two styled divs. The builders
 * are chained through RenderFragment delegates, so each inner one runs only when its enclosing
 * component renders its child or title content. Page and IsLoading are read each time the tree is
 * built.
 */
#region

using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Pages;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.Components;

#endregion

namespace Tallabex.GuestPortal.Shared.Pages;

[Route("/faq")]
public sealed class HelpPage : ContentPage<HelpPageDto>
{
    /// <summary>
    /// The slug defaults to "faq", and assigning null resets it to "faq", so the getter never
    /// returns null.
    /// </summary>
    private string _slug = "faq";

    public override string Slug
    {
        get => _slug;
        set => _slug = value ?? "faq";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageHeader>(0);
        builder.AddAttribute(1, "Page", Page);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n\r\n");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container pb-20 min-h-screen");
        builder.OpenComponent<LoadingIndicator>(5);
        builder.AddAttribute(6, "FadeIn", true);
        builder.AddAttribute(7, "IndicatorClass", "min-h-half");
        // The indicator gets the loading flag and the content fragment separately, so it decides
        // when BuildContent is invoked.
        builder.AddAttribute(8, "Initializing", IsLoading.Value);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "h1");
        // With no page loaded the heading renders empty rather than throwing.
        builder.AddContent(11, Page?.Title);
        builder.CloseElement();
        builder.AddMarkupContent(12, "\r\n\r\n        ");
        builder.OpenComponent<PageAlert>(13);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\r\n\r\n        ");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "rounded-default mt-8 space-y-8 px-4 lg:px-8 py-8 bg-surface text-surface-text");

        // Without a page only the empty surface div is emitted, which keeps the open/close element
        // pairs balanced.
        if (Page is not null)
        {
            foreach (BlockDto block in Page.Blocks)
            {
                // FAQ groups get custom panel markup; any other block type falls through to the
                // generic wrapper.
                if (block is FaqsBlockDto faqsBlock)
                {
                    builder.OpenComponent<ExpansionPanels>(17);
                    builder.AddAttribute(18, "DisableBorders", true);
                    builder.AddAttribute(19, "Dense", true);
                    builder.AddAttribute(20, "DisableGutters", true);
                    builder.AddAttribute(21, "MultiExpansion", true);
                    // The lambda captures this iteration's faqsBlock, so each panel set renders
                    // its own group.
                    builder.AddAttribute(22, "ChildContent", (RenderFragment)(panels => BuildFaqsPanel(panels, faqsBlock)));
                    builder.CloseComponent();
                }
                else
                {
                    // This branch uses its own sequence numbers (69–74), so the diff can tell
                    // wrapper frames from panel frames when a block's type changes between
                    // renders.
                    builder.OpenElement(69, "div");
                    builder.AddAttribute(70, "class", "content-block");
                    builder.OpenElement(71, "div");
                    builder.AddAttribute(72, "class", "px-4 lg:px-8 py-8 bg-surface text-surface-text");
                    builder.OpenComponent<BlockWrapper>(73);
                    builder.AddAttribute(74, "Model", block);
                    // Keying by block Id lets the diff keep each BlockWrapper instance matched to
                    // its block when blocks are reordered.
                    builder.SetKey(block.Id);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }

        builder.CloseElement();
    }

    private void BuildFaqsPanel(RenderTreeBuilder builder, FaqsBlockDto faqsBlock)
    {
        builder.OpenComponent<ExpansionPanel>(23);
        builder.AddAttribute(24, "Name", faqsBlock.Id);
        builder.AddAttribute(25, "DisableGutters", true);
        builder.AddAttribute(26, "HeaderClass", "bg-grey-lighter h-16 !pl-3 !pr-6 text-base panel-title border-l-4 border-transparent");
        builder.AddAttribute(27, "ActiveClass", "!bg-grey-dark !border-black");
        builder.AddAttribute(28, "Style", "background: transparent; margin: 5px 0");
        // The bool passed to the title fragment is ignored, so the title renders the same
        // whichever value the panel supplies.
        builder.AddAttribute(29, "TitleContent", (RenderFragment<bool>)(_ => title => BuildFaqsTitle(title, faqsBlock)));
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(items => BuildFaqItems(items, faqsBlock)));
        // The panel is keyed by the block object itself, matching it across renders by that
        // object's equality.
        builder.SetKey(faqsBlock);
        builder.CloseComponent();
    }

    private void BuildFaqsTitle(RenderTreeBuilder builder, FaqsBlockDto faqsBlock)
    {
        builder.OpenElement(30, "span");
        builder.AddAttribute(31, "class", "inline-flex items-center justify-center pr-4");

        // A null Icon counts as no icon, so both missing and empty icons take the default
        // info-icon branch.
        if (faqsBlock.Icon?.HasValue ?? false)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "flex items-center");
            builder.OpenComponent<Image>(34);
            // The media's public URL is passed through UrlHelper.ToImageUrl before it becomes the
            // image source.
            builder.AddAttribute(35, "Src", UrlHelper.ToImageUrl(faqsBlock.Icon.Media.PublicUrl));
            builder.AddAttribute(36, "Alt", faqsBlock.Icon.Media.AltText);
            builder.AddAttribute(37, "Title", faqsBlock.Icon.Media.Title);
            builder.AddAttribute(38, "Fluid", true);
            builder.AddAttribute(39, "Class", "w-6 h-6 mr-4 transition hover:brightness-[10]");
            builder.CloseComponent();
            builder.AddMarkupContent(40, "\r\n                                                ");
            builder.OpenElement(41, "h4");
            builder.AddAttribute(42, "class", "text-base");
            // A missing title renders an empty h4 instead of failing.
            builder.AddContent(43, faqsBlock.Title?.Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "flex items-center");
            builder.AddMarkupContent(46, "<i class=\"fa-solid fa-circle-info inverse text-2xl mr-4 w-6 h-6\"></i>\r\n                                                ");
            builder.OpenElement(47, "h4");
            builder.AddAttribute(48, "class", "text-base");
            builder.AddContent(49, faqsBlock.Title?.Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Static because it uses only the block passed in, never the page's state.
    /// </summary>
    private static void BuildFaqItems(RenderTreeBuilder builder, FaqsBlockDto faqsBlock)
    {
        builder.OpenComponent<ExpansionPanels>(51);
        builder.AddAttribute(52, "DisableBorders", true);
        builder.AddAttribute(53, "DisableGutters", true);
        builder.AddAttribute(54, "MultiExpansion", true);
        builder.AddAttribute(55, "ChildContent", (RenderFragment)(panels =>
        {
            // OfType keeps only FaqBlockDto items and skips nulls and other item types. For
            // example, a list of [faq, other, faq] yields two panels.
            foreach (FaqBlockDto item in faqsBlock.Items.OfType<FaqBlockDto>())
            {
                panels.OpenComponent<ExpansionPanel>(56);
                panels.AddAttribute(57, "DisableGutters", true);
                panels.AddAttribute(58, "HeaderClass", "!p-0 !pl-3 h-18 !pr-6");
                panels.AddAttribute(59, "Style", "background: transparent; margin: 0");
                // As with the group title, the bool argument is discarded and only the question
                // text is shown.
                panels.AddAttribute(60, "TitleContent", (RenderFragment<bool>)(_ => question =>
                {
                    question.OpenElement(61, "h5");
                    question.AddAttribute(62, "class", "block text-left pr-4 text-sm");
                    question.AddContent(63, item.Question.Value);
                    question.CloseElement();
                }));
                panels.AddAttribute(64, "ChildContent", (RenderFragment)(answer =>
                {
                    answer.OpenElement(65, "div");
                    answer.AddAttribute(66, "class", "lg:w-3/4 text-justify pl-3 pr-6");
                    // The answer string goes through BaseDomComponent.Html before being added as
                    // content, unlike the question, which is added as plain text.
                    answer.AddContent(67, BaseDomComponent.Html(item.Answer.Value));
                    answer.CloseElement();
                }));
                // Each question panel is keyed by its item object so expansion state follows the
                // item across re-renders.
                panels.SetKey(item);
                panels.CloseComponent();
                // A rule follows every question, the last one included.
                panels.AddMarkupContent(68, "<hr class=\"my-0\">");
            }
        }));
        builder.CloseComponent();
    }
}
