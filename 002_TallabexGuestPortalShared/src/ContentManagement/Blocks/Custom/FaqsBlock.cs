/*
 * Renders a titled FAQ group as an outer panel whose body lists each FAQ item as its own
 * collapsible FaqBlock. On initialization the model's items are narrowed to FAQ blocks and stored.
 * Rendering builds one outer panel for the group, a header with either the group's icon image or a
 * default info icon, and nested panels for the items, each followed by a rule. MultiExpansion on
 * both levels lets several panels stay open at once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;

public sealed class FaqsBlock :
    ComponentBase
{
    [Inject]
    private UrlHelper UrlHelper { get; set; }

    [Parameter]
    public FaqsBlockDto Model { get; set; }

    /// <summary>
    /// Holds the FAQ entries shown in the group's body; assigned from Model.Items in OnInitialized.
    /// </summary>
    private List<FaqBlockDto> Items { get; set; }
        = new List<FaqBlockDto>();

    protected override void OnInitialized()
    {
        // OfType keeps only FaqBlockDto entries and skips other block types; an empty result still
        // renders the group header with an empty body.
        this.Items = this.Model.Items.OfType<FaqBlockDto>().ToList();

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // This outer ExpansionPanels holds just one panel, for the group itself; Dense and
        // DisableBorders apply at this level, while the inner list sets its own options.
        __builder.OpenComponent<ExpansionPanels>(0);
        __builder.AddAttribute(1, "DisableBorders", true);
        __builder.AddAttribute(2, "Dense", true);
        __builder.AddAttribute(3, "DisableGutters", true);
        __builder.AddAttribute(4, "MultiExpansion", true);
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<ExpansionPanel>(6);
            // The model's Id, cast to string, names the group's panel.
            __builder2.AddAttribute(7, "Name", (string)this.Model.Id);
            __builder2.AddAttribute(8, "DisableGutters", true);
            __builder2.AddAttribute(9, "HeaderClass", "bg-grey-lighter h-16 !pl-3 !pr-6 text-base panel-title border-l-4 border-transparent");
            // ActiveClass restyles the header while expanded, darkening the background and turning
            // the otherwise transparent left border black.
            __builder2.AddAttribute(10, "ActiveClass", "!bg-grey-dark !border-black");
            __builder2.AddAttribute(11, "Style", "background: transparent; margin: 5px 0");
            __builder2.AddAttribute(12, "TitleContent", (RenderFragment<bool>)(context => __builder3 =>
            {
                __builder3.OpenElement(13, "span");
                __builder3.AddAttribute(14, "class", "inline-flex items-center justify-center pr-4");

                // A null Icon counts as no icon through ?? false, so only an icon whose HasValue
                // is true renders as an image; otherwise a font info icon is used. Both branches
                // render the title the same way, and Title?.Value yields null for a missing title,
                // which renders nothing.
                if (this.Model.Icon?.HasValue ?? false)
                {
                    __builder3.OpenElement(15, "div");
                    __builder3.AddAttribute(16, "class", "flex items-center");

                    __builder3.OpenComponent<Image>(17);
                    // Unlike the gallery images, this URL gets no size query parameters; the
                    // displayed size comes from the w-6 h-6 classes.
                    __builder3.AddAttribute(18, "Src", this.UrlHelper.ToImageUrl(this.Model.Icon.Media.PublicUrl));
                    __builder3.AddAttribute(19, "Alt", this.Model.Icon.Media.AltText);
                    __builder3.AddAttribute(20, "Title", this.Model.Icon.Media.Title);
                    __builder3.AddAttribute(21, "Fluid", true);
                    __builder3.AddAttribute(22, "Class", "w-6 h-6 mr-4 transition hover:brightness-[10]");
                    __builder3.CloseComponent();

                    __builder3.AddMarkupContent(23, "\r\n                        ");

                    __builder3.OpenElement(24, "h4");
                    __builder3.AddContent(25, this.Model.Title?.Value);
                    __builder3.CloseElement();

                    __builder3.CloseElement();
                }
                else
                {
                    __builder3.OpenElement(26, "div");
                    __builder3.AddAttribute(27, "class", "flex items-center");
                    __builder3.AddMarkupContent(28, "<i class=\"fa-solid fa-circle-info inverse text-2xl mr-4 w-6 h-6\"></i>\r\n                        ");
                    __builder3.OpenElement(29, "h4");
                    __builder3.AddContent(30, this.Model.Title?.Value);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }

                __builder3.CloseElement();
            }));
            __builder2.AddAttribute(31, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<ExpansionPanels>(32);
                __builder3.AddAttribute(33, "DisableBorders", true);
                __builder3.AddAttribute(34, "DisableGutters", true);
                __builder3.AddAttribute(35, "MultiExpansion", true);
                __builder3.AddAttribute(36, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    // Each FAQ is keyed by its DTO instance so its panel is matched across
                    // re-renders; a horizontal rule follows every item, the last included.
                    foreach (var faq in this.Items)
                    {
                        __builder4.OpenComponent<FaqBlock>(37);
                        __builder4.AddAttribute(38, "Model", faq);
                        __builder4.SetKey(faq);
                        __builder4.CloseComponent();

                        __builder4.AddMarkupContent(39, "<hr class=\"my-0\">");
                    }
                }));
                __builder3.CloseComponent();
            }));
            // Keying the group panel by the model instance ties its state to that DTO.
            __builder2.SetKey(this.Model);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
