/*
 * Records a guest's response to an invitation opened through an anonymous link and, for accepted
 * standard invitations, lets the guest choose allergens and dietary requirements. OnInitAsync
 * checks the id and type query values and loads the invitation through StateService. When the
 * stored status differs from the requested one, it schedules SendAsync to post the new status
 * after render. BuildRenderTree wraps BuildInvitationContent in a loading indicator, and
 * BuildInvitationContent picks a success or error message and builds the option accordions. Clicks
 * and textarea input change the shared option objects, and OnSubmit posts them all at once.
 */
using System;
using System.Collections.Generic;
using System.Extensions;
using System.Extensions.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Extensions;
using Tallabex.GuestPortal.Invitations.Dtos;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;

namespace Tallabex.GuestPortal.Shared.Pages;

[RouteAttribute("/confirm-invitation"), AllowAnonymous]
public class InvitationConfirmation : BasePage
{
    protected const string Allergens = "Allergens";
    protected const string DietaryRequirements = "DietaryRequirements";

    /// <summary>
    /// Filled in OnInitAsync from the GPLoginLogo setting.
    /// </summary>
    protected string? Logo;

    /// <summary>
    /// Must parse as a Guid, or initialization stops with a "400" BusinessException.
    /// </summary>
    [SupplyParameterFromQuery(Name = "id"), Parameter] public string? InvitationId { get; set; }
    /// <summary>
    /// Read from the query under the property's own name; it must be a defined
    /// GuestInvitationStatusTypeEnum value and is copied into InvitationStatus.
    /// </summary>
    [SupplyParameterFromQuery, Parameter] public int? Type { get; set; }

    [Inject] protected IThemeManager ThemeManager { get; set; } = default!;

    /// <summary>
    /// The status the link asks for; it is compared with Invitation.Status to decide whether to
    /// post an update and which message to show.
    /// </summary>
    public Ordering.Guests.GuestInvitationStatusTypeEnum InvitationStatus { get; set; }

    /// <summary>
    /// Null until loading succeeds; BuildRenderTree passes Invitation == null as the indicator's
    /// Initializing flag.
    /// </summary>
    protected InvitationItemDto Invitation { get; set; } = default!;

    /// <summary>
    /// Every failure (bad parameters, a missing invitation, HTTP errors) lands in the single catch
    /// and is shown through AlertErrorAsync, so base.OnInitAsync runs only after a full successful
    /// load.
    /// </summary>
    protected override async Task OnInitAsync()
    {
        try
        {
            // The title is set before any step that can throw, so the header still has text when
            // loading fails.
            SetPage(new()
            {
                Title = "Confirm invitation",
                Slug = Navigation.CurrentUrl.Path
            });
            Logo = await SettingProvider.GetOrNullAsync("GPLoginLogo");
            // Any one failing check rejects the page: for example, a valid Guid with no type, or a
            // type number outside the enum, both throw the same "400" exception.
            if (!Guid.TryParse(InvitationId, out var guidId) || !Type.HasValue || !Enum.IsDefined(typeof(Ordering.Guests.GuestInvitationStatusTypeEnum), Type))
            {
                throw new BusinessException("400", "Some of the page parameters are missing");
            }

            InvitationStatus = (Ordering.Guests.GuestInvitationStatusTypeEnum)Type.Value;
            // The GET to invitations/guid on the "Api" client runs as the factory of
            // StateService.GetOrAddValue under the fixed key "Invitations";
            // NullValueHandling.Remove drops null query values.
            Invitation = await StateService.GetOrAddValue("Invitations", () => Http.Request("invitations/guid", "Api")
                .SetQueryParams(new { guid = guidId }, NullValueHandling.Remove)
                .GetJsonAsync<InvitationItemDto>());
            if (Invitation == null)
            {
                throw new NotFoundException();
            }

            // The post is deferred with ExecuteAfterRender rather than awaited here.
            // Invitation.Status is not changed afterwards, so BuildInvitationContent keeps taking
            // its "response just sent" branch.
            if (Invitation.Status != InvitationStatus)
            {
                ExecuteAfterRender(SendAsync);
            }

            // Both lists hold the same objects as Invitation.DietaryOptions, so selections and
            // comments made in either list are what OnSubmit sends.
            AllergensList = Invitation.DietaryOptions.Where(c => c.IsAllergen).ToList();
            DietaryOptions = Invitation.DietaryOptions.Where(c => !c.IsAllergen).ToList();
            await base.OnInitAsync();
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
    }

    /// <summary>
    /// Builds the status update from the query Guid (already checked in OnInitAsync) and the loaded
    /// invitation, then posts it to api/invitations/update. Errors are shown through
    /// AlertErrorAsync.
    /// </summary>
    protected async Task SendAsync()
    {
        try
        {
            var dto = new SendInvitationDto
            {
                Guid = InvitationId.ConvertTo<Guid>(),
                Status = InvitationStatus,
                Email = Invitation.Email,
                FullName = Invitation.Name,
                Id = Invitation.Id,
                EventId = Invitation.EventId,
                StashId = Invitation.StashId,
            };
            // The returned boolean is discarded, so no success alert follows a status update.
            _ = (await Http.Request("api/invitations/update")
                .PostJsonAsync(dto)
                .ReceiveJson<OperationResult<bool>>()).Data;
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
    }

    /// <summary>
    /// Empty until OnInitAsync splits the loaded options.
    /// </summary>
    protected List<ListOptionDto> AllergensList { get; set; } = new();
    protected List<ListOptionDto> DietaryOptions { get; set; } = new();

    /// <summary>
    /// Renders a centered "Thank you" panel with a check icon and the given message as body text.
    /// AddContent with a RenderFragment opens its own region, so these sequence numbers restart at
    /// 0.
    /// </summary>
    protected RenderFragment<string> SuccessFragment => message => builder =>
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "flex flex-col gap-y-8 bg-surface max-xl:px-6 p-8");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-background p-10 xl:py-18");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex flex-col items-center gap-3 text-center");
        builder.AddMarkupContent(6, "<i class=\"fa-regular fa-circle-check text-3xl\"></i>");
        builder.AddMarkupContent(7, "<h3 class=\"uppercase text-xl\">Thank you</h3>");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "text-sm");
        builder.AddContent(10, BaseDomComponent.Html(message));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Same panel layout as SuccessFragment, but with a warning icon and the message itself as the
    /// heading.
    /// </summary>
    protected RenderFragment<string> ErrorFragment => message => builder =>
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "flex flex-col gap-y-8 bg-surface max-xl:px-6 p-8");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-background p-10 xl:py-18");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex flex-col items-center gap-3 text-center");
        builder.AddMarkupContent(6, "<i class=\"fa-solid fa-triangle-exclamation text-3xl\"></i>");
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, "class", "uppercase text-xl");
        builder.AddContent(9, BaseDomComponent.Html(message));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// BuildInvitationContent reads Invitation without a null check, so it is meant to run only
    /// once the invitation has loaded. The Initializing attribute carries that state to
    /// LoadingIndicator.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container mt-9 pb-20 grid gap-6");
        builder.OpenElement(2, "header");
        builder.OpenElement(3, "h1");
        builder.AddContent(4, Page?.Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<PageAlert>(5);
        builder.CloseComponent();
        builder.OpenComponent<LoadingIndicator>(6);
        builder.AddAttribute(7, "InitializingClass", "min-h-half");
        builder.AddAttribute(8, "FadeIn", true);
        builder.AddAttribute(9, "Initializing", Invitation == null);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildInvitationContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildInvitationContent(RenderTreeBuilder builder)
    {
        // An invitation whose Id is zero or negative renders nothing: no message and no dietary
        // section.
        if (Invitation.Id <= 0)
        {
            return;
        }

        // Stored and requested statuses differ, so the response was just sent. Example: stored
        // Accepted with type set to Declined shows "Invitation is declined" while SendAsync posts
        // Declined. A requested status that is neither Accepted nor Declined shows no message.
        if (Invitation.Status != InvitationStatus)
        {
            if (InvitationStatus == Ordering.Guests.GuestInvitationStatusTypeEnum.Accepted)
            {
                builder.AddContent(0, SuccessFragment("Your acceptance to attend this event has been sent. <br /> If you have any questions regarding the event please get in touch directly with your host!"));
            }
            else if (InvitationStatus == Ordering.Guests.GuestInvitationStatusTypeEnum.Declined)
            {
                builder.AddContent(1, ErrorFragment("Invitation is declined"));
            }
        }
        else if (Invitation.Status == Ordering.Guests.GuestInvitationStatusTypeEnum.Accepted)
        {
            builder.AddContent(2, SuccessFragment("Invitation is already confirmed!"));
        }
        else if (Invitation.Status == Ordering.Guests.GuestInvitationStatusTypeEnum.Declined)
        {
            builder.AddContent(3, ErrorFragment("Invitation is already declined"));
        }

        // The test uses the requested status, not the stored one. The form therefore appears both
        // for a new acceptance and for an already accepted invitation, provided the stash subtype
        // is Standard and ShowDietaryOptions is set.
        if (InvitationStatus == Ordering.Guests.GuestInvitationStatusTypeEnum.Accepted
            && Invitation.StashSubType == Ordering.EventsStashes.StashesSubtypeEnum.Standard
            && Invitation.ShowDietaryOptions)
        {
            builder.AddMarkupContent(4, "<p class=\"typography-body1 text-md mt-6 mb-4\">You may select your Allergens and Dietary requirements</p>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "grid gap-y-8");
            // Each region gives the helper its own sequence-number space, so the two calls, whose
            // numbers both start at 0, do not clash with each other or with this method.
            builder.OpenRegion(7);
            BuildOptionsAccordion(builder, "Allergens", "fa-solid fa-seedling", AllergensList, "grid lg:grid-cols-2 pt-1 gap-y-2 gap-x-6 expander-content");
            builder.CloseRegion();
            builder.OpenRegion(8);
            BuildOptionsAccordion(builder, "Dietary Requirements", "fa-brands fa-pagelines", DietaryOptions, "grid lg:grid-cols-2 gap-y-2 pt-1 gap-x-6 expander-content");
            builder.CloseRegion();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "grid");
            builder.OpenComponent<Btn>(11);
            builder.AddAttribute(12, "type", "submit");
            // Follows IsProcessing, which OnSubmit turns on and then off in its finally block.
            builder.AddAttribute(13, "Loading", IsProcessing.Value);
            builder.AddAttribute(14, "class", "btn btn-secondary md:ml-auto w-full md:w-fit");
            builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create(this, OnSubmit));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Submit")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Each accordion starts expanded. Its header template receives the expanded flag, and its body
    /// is the clickable option list.
    /// </summary>
    private void BuildOptionsAccordion(RenderTreeBuilder builder, string title, string icon, List<ListOptionDto> options, string sectionClass)
    {
        builder.OpenComponent<Accordion>(0);
        builder.AddAttribute(1, "DefaultIsExpanded", (bool?)true);
        builder.AddAttribute(2, "Class", "bg-surface text-surface-text");
        builder.AddAttribute(3, "HeaderTemplate", (RenderFragment<bool>)(expanded => header => BuildOptionsHeader(header, title, icon, options, expanded)));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => BuildOptionsList(content, options, sectionClass)));
        builder.CloseComponent();
    }

    /// <summary>
    /// When expanded, only the icon and title are shown. When collapsed, it adds the comma-joined
    /// names of selected options and a line for each option that allows comments and has non-blank
    /// text. That line ignores Selected: a deselected option that still holds a comment is listed.
    /// </summary>
    private static void BuildOptionsHeader(RenderTreeBuilder builder, string title, string icon, List<ListOptionDto> options, bool expanded)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center justify-between gap-4 relative expander-header");
        builder.OpenElement(2, "h6");
        builder.AddAttribute(3, "class", "flex items-center typography-body1 text-md gap-4");
        builder.AddMarkupContent(4, $"<span class=\"bg-surface-quaternary-darken text-surface-quaternary-text self-start lg:self-center p-2 inline-flex w-10 h-10 shrink-0 items-center justify-center\"><i class=\"{icon} inverse text-base md:text-xl\"></i></span>");
        builder.OpenElement(5, "div");
        // Collapsed headers stack the summary under the title; expanded ones keep a single
        // centered row.
        builder.AddAttribute(6, "class", "flex gap-x-2 flex-wrap " + (expanded ? "items-center" : "flex-col"));
        builder.OpenElement(7, "span");
        builder.AddContent(8, title);
        builder.CloseElement();
        if (!expanded)
        {
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "typography-caption text-sm lg:text-base leading-tight");
            // Example: Nuts and Gluten selected, Soy not, gives "Nuts, Gluten"; with nothing
            // selected the span is empty.
            builder.AddContent(11, options.Where(w => w.Selected).Select(s => s.Name).JoinAsString(", "));
            builder.CloseElement();
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "flex flex-col gap-2 mt-1");
            foreach (var option in options)
            {
                if (option.AllowComment && !string.IsNullOrWhiteSpace(option.Comment))
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "typography-caption text-xs text-grey");
                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "class", "font-bold");
                    builder.AddContent(18, option.Name);
                    builder.CloseElement();
                    builder.AddContent(19, " - ");
                    builder.OpenElement(20, "span");
                    builder.AddAttribute(21, "class", "italic");
                    builder.AddContent(22, option.Comment);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        // The pen icon is always added but hidden from the lg breakpoint up. From there, the
        // Change button added below takes its place while the accordion is collapsed.
        builder.AddMarkupContent(23, "<i class=\"fa-solid fa-pen self-start text-base md:text-xl block shrink-0 lg:hidden\"></i>");
        if (!expanded)
        {
            builder.AddMarkupContent(24, "<button type=\"button\" class=\"btn-action hidden lg:inline-grid w-full order-2 md:order-1 md:w-auto\">Change</button>");
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Each row toggles its option when clicked. Only a selected option that allows comments gets a
    /// textarea, and its row drops the bottom border so the textarea sits directly under it.
    /// Deselecting hides the textarea but keeps the Comment text.
    /// </summary>
    private void BuildOptionsList(RenderTreeBuilder builder, List<ListOptionDto> options, string sectionClass)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", sectionClass);
        foreach (var option in options)
        {
            var hasComment = option.Selected && option.AllowComment;
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex flex-col");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "cursor-pointer flex items-center " + (hasComment ? "" : "border-b") + " pb-2 gap-4");
            // The foreach variable is a fresh capture on each iteration, so each row toggles its
            // own option. ToggleAllergen is used for both lists.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleAllergen(option)));
            // Row keys come from option.Id and must differ among the rows of one list.
            builder.SetKey(option.Id);
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "text");
            builder.AddContent(9, option.Name);
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "ml-auto flex items-center");
            if (option.Selected)
            {
                builder.AddMarkupContent(12, "<i class=\"fa-regular fa-circle-check text-xl\"></i>");
            }
            else
            {
                builder.AddMarkupContent(13, "<i class=\"fa-regular fa-circle text-xl\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(14, "div");
            if (hasComment)
            {
                builder.OpenElement(15, "textarea");
                builder.AddAttribute(16, "placeholder", "Type your comment here");
                // The 255-character limit is applied only by the browser's textarea.
                builder.AddAttribute(17, "maxlength", "255");
                builder.AddAttribute(18, "rows", "4");
                builder.AddAttribute(19, "class", "w-full form-input resize-none border-lines-inputs");
                builder.AddAttribute(20, "value", BindConverter.FormatValue(option.Comment));
                // Each keystroke writes the text into option.Comment. SetUpdatesAttributeName
                // tells the renderer that this event updates the value attribute.
                builder.AddAttribute(21, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => option.Comment = value, option.Comment));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Only flips the in-memory flag and triggers a re-render; nothing reaches the server until
    /// OnSubmit.
    /// </summary>
    protected void ToggleAllergen(ListOptionDto item)
    {
        item.Selected = !item.Selected;
    }

    /// <summary>
    /// Posts all of Invitation.DietaryOptions, covering both lists through the shared objects. A
    /// success alert appears only when Data is true; false shows nothing. The finally block clears
    /// the loading state and scrolls to the top, where PageAlert is rendered.
    /// </summary>
    protected async Task OnSubmit()
    {
        try
        {
            IsProcessing.TurnOn();
            // This uses Invitation.Guid from the loaded record, whereas SendAsync uses the Guid
            // parsed from the query string.
            var dto = new UpdateInvitationDietaryDto
            {
                EventId = Invitation.EventId,
                StashId = Invitation.StashId,
                Guid = Invitation.Guid,
                Id = Invitation.Id,
                Status = InvitationStatus,
                DietaryOptions = Invitation.DietaryOptions
            };
            var result = (await Http.Request("api/invitations/update-dietary")
                    .PostJsonAsync(dto)
                    .ReceiveJson<OperationResult<bool>>())
                .Data;
            if (result)
            {
                AlertManager.Alerts.Success("Your dietary options have been successfully saved");
            }
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
        finally
        {
            IsProcessing.TurnOff();
            await ScrollManager.ScrollToTopAsync();
        }
    }
}
