/*
 * Renders a modal whose whole layout is an EditForm, with a header holding the title and close
 * button, a body wrapped in a LoadingIndicator, and an optional DialogActions footer. The form
 * model is the Model parameter, or a blank object when none is given, so EditForm always gets a
 * non-null model. A valid submit calls OnValid from the base class. Because the footer sits inside
 * the form, a submit button placed in DialogActions submits this form. Unlike ModalDialog, the
 * host header is always suppressed and this header is always drawn.
 */
namespace Tallabex.GuestPortal.Shared.Dialogs;

using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.ComponentModel.DataAnnotations;
using Tallabex.AspNetCore.WebAssembly.Helpers;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

public class ModalForm : FormDialog
{
    /// <summary>
    /// The model handed to EditForm, reassigned on every parameter update.
    /// </summary>
    private object _model;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (IsInline)
            return;

        __builder.OpenComponent<EditForm>(0);
        // EditForm passes unmatched attributes such as this id through to the rendered form
        // element.
        __builder.AddAttribute(1, "id", Id);
        __builder.AddAttribute(2, "Model", _model);
        __builder.AddAttribute(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValid));
        __builder.AddAttribute(4, "class", "flex flex-col h-full w-full");
        __builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<CascadingValue<bool>>(6);
            form.AddAttribute(7, "Value", true);
            form.AddAttribute(8, "IsFixed", true);
            form.AddAttribute(9, "Name", "IsNested");
            form.AddAttribute(10, "ChildContent", (RenderFragment)(nested =>
            {
                nested.OpenElement(11, "div");
                nested.AddAttribute(12, "class", "px-4 lg:px-8 pt-6 mb-6");

                nested.OpenElement(13, "div");
                nested.AddAttribute(14, "class", "flex justify-between items-center");

                nested.OpenElement(15, "h2");
                nested.AddAttribute(16, "class", "text-2xl lg:text-h2");
                nested.AddContent(17, DialogInstance.Title);
                nested.CloseElement();

                nested.OpenElement(18, "button");
                // The explicit type="button" matters: a plain button inside a form defaults to
                // submit, so without it, clicking close would also submit the form.
                nested.AddAttribute(19, "type", "button");
                nested.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                nested.AddMarkupContent(21, "<i class=\"fas fa-times cursor-pointer text-3xl hover:opacity-50 transition\"></i>");
                nested.CloseElement();

                nested.CloseElement();

                nested.AddMarkupContent(22, "<hr class=\"mt-5 mb-2 bg-surface-text/70\">");
                nested.CloseElement();

                nested.OpenComponent<LoadingIndicator>(23);
                nested.AddAttribute(24, "Class", ClassNames);
                nested.AddAttribute(25, "Style", StyleNames);
                nested.AddAttribute(26, "FadeIn", true);
                nested.AddAttribute(27, "Initializing", _model is null);
                nested.AddAttribute(28, "Processing", Processing);
                nested.AddAttribute(29, "ProcessingTemplate", (RenderFragment)(_ => { }));
                nested.AddAttribute(30, "ChildContent", (RenderFragment)(inner => inner.AddContent(31, ChildContent)));
                nested.CloseComponent();
            }));
            form.CloseComponent();

            if (DialogActions is not null)
            {
                form.OpenElement(32, "div");
                form.AddAttribute(33, "class", "border-t border-lines-default grid px-4 lg:px-8 py-6");
                form.AddContent(34, DialogActions);
                form.CloseElement();
            }
        }));
        __builder.CloseComponent();
    }


    protected override void BuildClasses(ClassBuilder builder)
    {
        builder.Add("px-4 pb-8 lg:mx-4 flex-1 overflow-y-auto tiny-scroll");
        
        base.BuildClasses(builder);
    }

    protected override void BuildStyles(StyleBuilder builder)
    {
        // The height cap is set as an inline style here, not as a class as in ModalDialog, so it
        // applies at every screen width.
        builder.Add("max-height", "calc(100vh - 245px)");

        base.BuildStyles(builder);
    }


    protected override void OnParametersSet()
    {
        // EditForm needs either a Model or an EditContext. When Model is null, a new empty object
        // is created on every parameter update.
        _model = Model ?? new object();

        base.OnParametersSet();
    }

    protected override void OnInitialized()
    {
        // Always hides the host header, since this component draws its own.
        DialogInstance.SetOptions(DialogInstance.Options with { NoHeader = true });
        base.OnInitialized();
    }

    private async Task Close()
    {
        await DialogInstance.CancelAsync();
    }

}
