/*
 * Shows a Dialog whose body is just the Title as a heading. Its footer offers a fixed Return To
 * Home button and an optional second button that calls Close. OnInitialized narrows the dialog by
 * setting MaxWidth to md on a copy of its options.
 */
namespace Tallabex.GuestPortal.Shared.Dialogs;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Helpers;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;

public class ThankYouDialog : BaseDialogView
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Dialog>(0);

        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(2, "h3");
            // A null Title renders an empty heading.
            content.AddContent(3, Title);
            content.CloseElement();
        }));

        __builder.AddAttribute(4, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenElement(5, "div");
            actions.AddAttribute(6, "class", "flex justify-between flex-wrap gap-6 items-center");

            actions.OpenElement(7, "button");
            actions.AddAttribute(8, "type", "button");
            // Navigates home through GotoHome; unlike the second button, this one is always shown.
            actions.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GotoHome));
            actions.AddAttribute(10, "class", "btn-action w-full order-2 md:order-1 md:w-auto");
            actions.AddContent(11, "Return To Home");
            actions.CloseElement();

            // By default this button shows "Continue Ordering"; a caller hides it by passing blank
            // or whitespace-only BtnCloseText.
            if (!string.IsNullOrWhiteSpace(BtnCloseText))
            {
                actions.OpenElement(12, "button");
                actions.AddAttribute(13, "type", "button");
                actions.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                actions.AddAttribute(15, "class", "btn btn-md btn-secondary order-1 md:order-2 w-full md:w-auto lg:ml-auto");
                actions.AddContent(16, BtnCloseText);
                actions.CloseElement();
            }

            actions.CloseElement();
        }));

        __builder.CloseComponent();
    }
    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string BtnCloseText { get; set; } = "Continue Ordering";

    [Inject]
    private IMenuManager MenuManager { get; set; }

    private void GotoHome()
    {
        Navigation.NavigateToHome(false);
    }

    protected override void OnInitialized()
    {
        // The with-expression copies the options record, changing only MaxWidth and keeping every
        // other option, and SetOptions then applies the copy.
        var options = Dialog.Options with
        {
            MaxWidth = "md"
        };
        Dialog.SetOptions(options);
    }
}
