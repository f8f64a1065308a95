/*
 * Renders the guest contact page: a CMS-driven header and title, an enquiry form, a sidebar with
 * site contact details and stadium and metro information, a hospitality team grid, and the page's
 * content blocks. The form is bound to the Input model; a valid EditForm submit runs
 * SubmitContactUsCommand, which POSTs Input to the "contacts/contact-us" endpoint. A true result
 * shows an alert and resets the form. Page data comes from the base LoadPageAsync, and Site is
 * read once from ContentStore at initialization. The enquiry-type list and the terms-checkbox gate
 * are shared by form rendering, page loading and submission, so each of those reads the same Page
 * values.
 */
using System.Extensions;
using System.Extensions.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive.Linq;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Options;
using Reactive.Bindings;
using Tallabex;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Pages;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Contacts.Dtos;
using Tallabex.Ordering;
using Tallabex.Ordering.Hospitality;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Icons;

namespace Tallabex.GuestPortal.Shared.Pages;

[Route("/contacts")]
public sealed class ContactsPage : ContentPage<ContactsPageDto>
{
    /// <summary>
    /// Set by the component reference capture in BuildEnquiryForm, so it is null until the form has
    /// rendered once. OnSubmitContactUs dereferences it with the null-forgiving operator; it can
    /// only run from a submit of that rendered form.
    /// </summary>
    private FluentValidationValidator? _fluentValidationValidatorRef;
    /// <summary>
    /// Model for the EditForm and the body of the POST. After a successful submit it is replaced
    /// with a new instance rather than cleared field by field, which also gives EditForm a new
    /// model to validate.
    /// </summary>
    private ContactUsDto Input { get; set; } = new ContactUsDto();

    /// <summary>
    /// Supplies the country list for the Country select; Countries is read on every render of the
    /// form.
    /// </summary>
    [Inject]
    public IOptions<CountriesDto> CountriesOptions { get; set; } = null!;

    /// <summary>
    /// Backing field for Slug, starting as "contacts" so the page has a slug before anything
    /// assigns one.
    /// </summary>
    private string _slug = "contacts";

    /// <summary>
    /// Assigning null falls back to "contacts", so Slug never reads as null from this field.
    /// </summary>
    public override string Slug
    {
        get => _slug;
        set => _slug = value ?? "contacts";
    }

    /// <summary>
    /// Snapshot of ContentStore.Site taken in OnInitialized. The sidebar reads this snapshot, while
    /// the team heading reads ContentStore.Site.Value directly on each render.
    /// </summary>
    private HospitalitySiteDto Site { get; set; } = null!;

    /// <summary>
    /// Bound to the form's submit path and to the button's Loading state through IsDisabled().
    /// </summary>
    private AsyncReactiveCommand SubmitContactUsCommand { get; set; }

    public ContactsPage()
    {
        // An AsyncReactiveCommand cannot execute again while its subscribed task is still running,
        // so repeated submits during one POST do not start a second request. DisposeWith ties the
        // subscription's lifetime to the page.
        SubmitContactUsCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmitContactUs)
            .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        // Captured before base initialization, so whatever base.OnInitialized triggers already
        // sees Site set. Later changes to ContentStore.Site are not reflected here.
        Site = ContentStore.Site.Value;
        base.OnInitialized();
    }

    /// <inheritdoc />
    protected override async Task LoadPageAsync()
    {
        // The base load must finish first: the default enquiry type below depends on
        // Page.Enquiries, which is only available once the page data is loaded.
        await base.LoadPageAsync();
        // Seeds a default only when IIsNullOrEmpty holds for the enquiry type, so a value the user
        // already picked survives a reload. If the dropdown list is empty, FirstOrDefault yields
        // null and the field stays unset.
        if (Input.TypeOfEnquiry.IIsNullOrEmpty())
            Input.TypeOfEnquiry = TypeOfEnquiryDropdownValues.FirstOrDefault();
    }

    /// <summary>
    /// Reached only through SubmitContactUsCommand, which EditForm triggers after its own model
    /// validation passes. Any exception from validation, the HTTP call or the scroll is caught and
    /// shown through AlertErrorAsync instead of escaping the command.
    /// </summary>
    private async Task OnSubmitContactUs()
    {
        try
        {
            // The terms check shares this condition with the checkbox rendering in
            // BuildEnquiryForm. The AcceptTerms rule is enforced only when the CMS supplies terms
            // text, which is the same case in which the checkbox is shown.
            if (!string.IsNullOrEmpty(Page?.ContactUsRegion?.TermsAndConditionsCheckbox?.Value))
            {
                // Runs only the "Terms" rule set on AcceptTerms. EditForm's earlier validation
                // pass may not include this rule set, so the check is repeated here before
                // posting.
                var termsValidation = _fluentValidationValidatorRef!.Validate(opt =>
                {
                    opt.IncludeRuleSets("Terms").IncludeProperties("AcceptTerms");
                });
                // A failed terms check stops before any request is sent.
                if (!termsValidation)
                    return;
            }

            // Input is serialized as JSON and the response is read as OperationResult<bool>. The
            // name validationResult notwithstanding, only its Data flag decides success.
            var validationResult = await Http
                .Request("contacts/contact-us", "Api")
                .PostJsonAsync(Input)
                .ReceiveJson<OperationResult<bool>>();

            // When Data is false, nothing is shown and Input is kept, so the user's entries stay
            // on the form.
            if (validationResult.Data)
            {
                // The final arguments are passed as true and a seven-second TimeSpan, so the alert
                // is removed after seven seconds.
                AlertManager.Alerts.Success("Contact us form was sent successfully.", "Contact Us", true, TimeSpan.FromSeconds(7));

                // A fresh model drops every entered value. EditForm then receives a different
                // Model and builds a new edit context, so old validation messages do not carry
                // over.
                Input = new ContactUsDto();
                // The new DTO has no enquiry type, so the same default LoadPageAsync applies is
                // set again here; otherwise the dropdown would show empty after a successful send.
                Input.TypeOfEnquiry = TypeOfEnquiryDropdownValues.FirstOrDefault();
                // The success alert is rendered near the top of the page through PageAlert, so
                // scrolling there brings it into view.
                await ScrollManager.ScrollToTopAsync();
            }
        }
        catch (Exception exception)
        {
            await AlertErrorAsync(exception);
        }
    }

    /// <summary>
    /// CMS-configured enquiries win when there is at least one. A null Page or a null Enquiries
    /// makes the lifted comparison false, so the list falls back to the descriptions of every
    /// HospitalityPackageType value. Both branches build a new list on each access, so the result
    /// is never null, although the type allows it.
    /// </summary>
    private List<string>? TypeOfEnquiryDropdownValues => Page?.Enquiries?.Count > 0
        ? Page.Enquiries.Select(x => x.Value).ToList()
        : Enum.GetValues<HospitalityPackageType>().Select(x => x.GetDescription()).ToList();

    /// <summary>
    /// Sequence numbers are fixed per source position so the diff can match frames between renders.
    /// They must stay stable and unique within each fragment when markup is added or moved.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageHeader>(0);
        builder.AddAttribute(1, "Page", Page);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n\r\n");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container pb-20 min-h-screen space-y-6 lg:space-y-8");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, Page?.Title);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n\r\n    ");
        builder.OpenComponent<PageAlert>(8);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n\r\n    ");
        builder.OpenComponent<LoadingIndicator>(10);
        builder.AddAttribute(11, "FadeIn", true);
        builder.AddAttribute(12, "IndicatorClass", "min-h-half");
        // While IsLoading is true, LoadingIndicator shows its indicator; the page body is passed
        // as ChildContent so it renders only through that component.
        builder.AddAttribute(13, "Initializing", IsLoading.Value);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the form column, the contact and stadium sidebar, then the team section and content
    /// blocks.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "grid grid-cols-1 xl:grid-cols-12 mt-6 gap-x-6 gap-y-6");
        builder.OpenComponent<EditForm>(17);
        builder.AddAttribute(18, "Model", Input);
        builder.AddAttribute(19, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
        builder.AddAttribute(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmitAsync));
        builder.AddAttribute(21, "class", "rounded-default xl:col-span-7 bg-surface text-surface-text px-4 lg:px-8 py-8 flex flex-col gap-y-4");
        // The EditContext argument is ignored; the form body reads Input directly. The fragment
        // uses sequence numbers 23 to 232, which is why this method resumes at 233.
        builder.AddAttribute(22, "ChildContent", (RenderFragment<EditContext>)(_ => BuildEnquiryForm));
        builder.CloseComponent();
        builder.AddMarkupContent(233, "\r\n\r\n            ");
        builder.OpenElement(234, "div");
        builder.AddAttribute(235, "class", "xl:col-span-5 flex flex-col gap-y-6");
        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "rounded-default bg-surface-primary text-surface-primary-text flex flex-col gap-4 px-4 lg:px-8 py-8 flex-1");
        builder.AddMarkupContent(238, "<h2>Get in touch</h2>\r\n\r\n                    ");
        builder.OpenElement(239, "div");
        builder.AddAttribute(240, "class", "space-y-4 typography-subtitle2");
        // The whole contact list is skipped when either Site.Content or its Contacts is null. Each
        // row below also needs a non-blank value of its own.
        if (Site?.Content != null && Site.Content.Contacts != null)
        {
            var contacts = Site.Content.Contacts;
            // Work time is rendered as HTML through BaseDomComponent.Html, unlike the phone and
            // address rows, which are plain text.
            if (!string.IsNullOrWhiteSpace(contacts.WorkTime?.Value))
            {
                builder.OpenElement(241, "div");
                builder.AddAttribute(242, "class", "mb-6");
                builder.AddContent(243, BaseDomComponent.Html(contacts.WorkTime?.Value));
                builder.CloseElement();
            }

            // The phone row appears only for a non-blank number and shows the number as text next
            // to a sprite icon.
            if (!string.IsNullOrWhiteSpace(contacts.PhoneNumber?.Value))
            {
                builder.OpenElement(244, "div");
                builder.AddAttribute(245, "class");
                builder.OpenComponent<SvgIcon>(246);
                builder.AddAttribute(247, "IsSprite", true);
                builder.AddAttribute(248, "class", "w-4 h-4 mr-4 inline-block align-middle");
                builder.AddAttribute(249, "Elements", CustomIcons.Phone);
                builder.CloseComponent();
                builder.AddMarkupContent(250, "\r\n                                        ");
                builder.OpenElement(251, "span");
                builder.AddAttribute(252, "class", "inline-block align-middle leading-none");
                builder.AddContent(253, contacts.PhoneNumber?.Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The email row is a mailto link built by prefixing the address; the same value is
            // used as the visible link text.
            if (!string.IsNullOrWhiteSpace(contacts.Email?.Value))
            {
                builder.OpenElement(254, "div");
                builder.AddAttribute(255, "class");
                builder.OpenComponent<SvgIcon>(256);
                builder.AddAttribute(257, "IsSprite", true);
                builder.AddAttribute(258, "class", "w-4 h-4 mr-4 inline-block align-middle");
                builder.AddAttribute(259, "Elements", CustomIcons.Email);
                builder.CloseComponent();
                builder.AddMarkupContent(260, "\r\n                                        ");
                builder.OpenElement(261, "a");
                builder.AddAttribute(262, "class", "underline inline-block align-middle leading-none");
                builder.AddAttribute(263, "href", "mailto:" + contacts.Email?.Value);
                builder.AddContent(264, contacts.Email?.Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The address row is shown as plain text beside a location icon, and only when the
            // value is not blank.
            if (!string.IsNullOrWhiteSpace(contacts.Address?.Value))
            {
                builder.OpenElement(265, "div");
                builder.AddAttribute(266, "class");
                builder.OpenComponent<SvgIcon>(267);
                builder.AddAttribute(268, "IsSprite", true);
                builder.AddAttribute(269, "class", "w-4 h-4 mr-4 inline-block align-middle");
                builder.AddAttribute(270, "Elements", CustomIcons.Location);
                builder.CloseComponent();
                builder.AddMarkupContent(271, "\r\n                                        ");
                builder.OpenElement(272, "span");
                builder.AddAttribute(273, "class", "inline-block align-middle leading-none");
                builder.AddContent(274, contacts.Address?.Value);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.AddMarkupContent(275, "\r\n\r\n                    ");
        builder.OpenElement(276, "div");
        builder.AddAttribute(277, "class", "max-lg:mt-6 mt-auto");
        builder.OpenComponent<SocialIcons>(278);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(279, "\r\n\r\n                ");
        builder.OpenElement(280, "div");
        builder.AddAttribute(281, "class", "rounded-default content bg-appbar text-appbar-text px-4 lg:px-8 py-8 flex-1 flex flex-col");
        // The stadium panel depends only on Contacts being present. Title, description, more-info
        // and info are each rendered even when their values are null, which then produce empty
        // elements.
        if (Site?.Content?.Contacts != null)
        {
            var contacts = Site.Content.Contacts;
            builder.OpenElement(282, "h3");
            builder.AddAttribute(283, "class", "mb-4");
            builder.AddContent(284, contacts.StadiumTitle?.Value);
            builder.CloseElement();
            builder.OpenElement(285, "div");
            builder.AddAttribute(286, "class", "mb-10");
            builder.AddContent(287, BaseDomComponent.Html(contacts.StadiumDescription?.Value));
            builder.CloseElement();
            // The metro station grid is emitted only when the list exists; an empty list still
            // produces the empty grid container.
            if (Site.Content.MetroStations != null)
            {
                builder.OpenElement(288, "div");
                builder.AddAttribute(289, "class", "grid grid-cols-1 lg:grid-cols-2 lg:items-start gap-4 mb-12");
                foreach (var station in Site.Content.MetroStations)
                {
                    builder.OpenElement(290, "figure");
                    builder.AddAttribute(291, "class", "relative flex flex-col-reverse");
                    // Every loop iteration reuses the same sequence numbers. The key lets the diff
                    // match each figure to its station object when the list changes order or
                    // length.
                    builder.SetKey(station);
                    builder.OpenElement(292, "figcaption");
                    builder.AddAttribute(293, "class", "flex md:mx-0 items-start md:space-y-0 space-x-2");
                    builder.OpenElement(294, "div");
                    builder.AddAttribute(295, "class", "flex-auto space-y-1");
                    builder.OpenElement(296, "div");
                    builder.AddAttribute(297, "class", "typography-subtitle1 flex gap-3 items-center text-sm text-left");
                    builder.AddContent(298, station.Name.Value);
                    // The station icon is added only when Icon is non-null and HasValue is true;
                    // the null case falls back to false through the null-coalescing operator.
                    if (station.Icon?.HasValue ?? false)
                    {
                        builder.OpenComponent<ImageField>(299);
                        builder.AddAttribute(300, "Model", station.Icon);
                        builder.AddAttribute(301, "class", "w-4 h-4");
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(302, "\r\n                                                ");
                    builder.OpenElement(303, "div");
                    builder.AddAttribute(304, "class", "typography-caption");
                    builder.AddContent(305, station.LineName.Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // More-info and general info are both rendered as HTML through BaseDomComponent.Html.
            builder.OpenElement(306, "div");
            builder.AddContent(307, BaseDomComponent.Html(contacts.StadiumMoreInfo?.Value));
            builder.CloseElement();
            builder.AddMarkupContent(308, "\r\n                        ");
            builder.OpenElement(309, "div");
            builder.AddContent(310, BaseDomComponent.Html(contacts.Info?.Value));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(311, "\r\n\r\n        ");
        builder.OpenElement(312, "div");
        builder.AddAttribute(313, "class", "mt-6 space-y-6");
        // Nothing in the team or block area is emitted while Page is null, leaving just the empty
        // wrapper div.
        if (Page != null)
        {
            // The team section, including its heading and excerpt, is shown only when Page.Team
            // has at least one member.
            if (Page.Team.Any())
            {
                builder.OpenElement(314, "section");
                builder.AddAttribute(315, "class", "rounded-default px-4 lg:px-8 py-8 bg-surface text-surface-text");
                builder.OpenElement(316, "h3");
                builder.AddAttribute(317, "class", "py-2 flex items-center typography-body1 text-xl lg:text-2xl gap-4");
                builder.OpenElement(318, "span");
                builder.AddAttribute(319, "class", "bg-surface-quaternary-darken text-surface-quaternary-text self-start lg:self-center inline-flex w-10 h-10 shrink-0 items-center justify-center");
                builder.OpenComponent<SvgIcon>(320);
                builder.AddAttribute(321, "IsSprite", true);
                builder.AddAttribute(322, "class", "w-5 h-5");
                builder.AddAttribute(323, "Elements", CustomIcons.ContactUs);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(324, "\r\n                            ");
                builder.OpenElement(325, "span");
                // With no current site, the null Title adds no text and the heading reads just "
                // hospitality team".
                builder.AddContent(326, ContentStore.Site.Value?.Title);
                builder.AddContent(327, " hospitality team");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(328, "\r\n\r\n                        ");
                builder.OpenElement(329, "div");
                builder.AddAttribute(330, "class", "typography-caption mt-3");
                builder.AddContent(331, Page.Excerpt);
                builder.CloseElement();
                builder.AddMarkupContent(332, "\r\n\r\n                        ");
                builder.OpenElement(333, "div");
                builder.AddAttribute(334, "class", "contacts-team grid grid-cols-1 lg:grid-cols-2 xl:grid-cols-3 3xl:grid-cols-4 gap-6 mt-6");
                foreach (var member in Page.Team)
                {
                    builder.OpenElement(335, "figure");
                    builder.AddAttribute(336, "class", "relative p-6 border border-grey-dark");
                    // Each member figure is keyed by the member object so the diff can reuse
                    // elements across renders.
                    builder.SetKey(member);
                    builder.OpenElement(337, "figcaption");
                    builder.AddAttribute(338, "class", "sm:flex space-y-2 md:mx-0 items-start md:space-y-0 space-x-4");
                    // The avatar image is included only when Avatar.HasValue. Its URL goes through
                    // UrlHelper.ToImageUrl, and it is loaded lazily and decoded asynchronously.
                    if (member.Avatar.HasValue)
                    {
                        builder.OpenElement(339, "img");
                        builder.AddAttribute(340, "src", UrlHelper.ToImageUrl(member.Avatar.Media.PublicUrl));
                        builder.AddAttribute(341, "alt", member.Name.Value);
                        builder.AddAttribute(342, "title", member.Name.Value);
                        builder.AddAttribute(343, "class", "flex-none mx-auto w-18 h-18 object-cover");
                        builder.AddAttribute(344, "loading", "lazy");
                        builder.AddAttribute(345, "decoding", "async");
                        builder.CloseElement();
                    }
                    builder.OpenElement(346, "div");
                    builder.AddAttribute(347, "class", "flex-auto space-y-1");
                    builder.OpenElement(348, "div");
                    builder.AddAttribute(349, "class", "typography-body1 text-sm leading-none text-left truncate max-w-90");
                    builder.AddContent(350, member.Name.Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(351, "\r\n                                            ");
                    builder.OpenElement(352, "div");
                    builder.AddAttribute(353, "class", "typography-caption text-xs truncate max-w-90");
                    builder.AddContent(354, member.Position.Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(355, "\r\n                                            ");
                    builder.OpenElement(356, "div");
                    builder.AddAttribute(357, "class", "typography-caption text-xs text-grey truncate max-w-90");
                    builder.AddContent(358, member.Phone.Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(359, "\r\n                                            ");
                    // The email link is always emitted for each member, built from Email.Value.
                    builder.OpenElement(360, "a");
                    builder.AddAttribute(361, "href", "mailto:" + member.Email.Value);
                    builder.AddAttribute(362, "class", "block typography-caption underline underline-offset-2 truncate max-w-90");
                    builder.AddContent(363, member.Email.Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // Each block gets the same wrapper and BlockWrapper. Only FaqsBlockDto blocks get the
            // extra "Faqs" heading before the block content.
            foreach (var block in Page.Blocks)
            {
                builder.OpenElement(364, "div");
                builder.AddAttribute(365, "class", "content-block");
                builder.OpenElement(366, "div");
                builder.AddAttribute(367, "class", "rounded-default px-4 lg:px-8 py-8 bg-surface text-surface-text");
                if (block is FaqsBlockDto)
                {
                    builder.AddMarkupContent(368, "<h6 class=\"text-2xl uppercase mb-8\"><span class=\"bg-surface-quaternary-darken text-surface-quaternary-text p-2 mr-2 inline-flex w-10 h-10 items-center justify-center\"><i class=\"fa-solid fa-circle-info inverse text-base md:text-xl\"></i></span>\r\n                                    Faqs\r\n                                </h6>");
                }
                builder.OpenComponent<BlockWrapper>(369);
                builder.AddAttribute(370, "Model", block);
                // Keyed by block.Id rather than the block object, so a block instance that is
                // replaced but keeps its Id maps to the same BlockWrapper component.
                builder.SetKey(block.Id);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Runs when EditForm validation fails and invokes the JavaScript function gotoErrorInput; no
    /// request is sent on this path.
    /// </summary>
    private void OnInvalidSubmit()
    {
        JSRunner.JsInvokeVoidAsync("gotoErrorInput");
    }

    /// <summary>
    /// Routes a valid submit through the command so its disabled state drives the button's Loading
    /// flag and guards against overlapping sends.
    /// </summary>
    private async Task OnValidSubmitAsync()
    {
        await SubmitContactUsCommand.ExecuteAsync();
    }

    /// <summary>
    /// Renders the form body inside EditForm. Every input pairs Value, ValueChanged and
    /// ValueExpression, and ValueExpression identifies the Input property for the edit context and
    /// for the matching ValidationMessage.
    /// </summary>
    private void BuildEnquiryForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FluentValidationValidator>(23);
        // The captured instance is the validator that OnSubmitContactUs calls for the "Terms" rule
        // set.
        builder.AddComponentReferenceCapture(24, value => _fluentValidationValidatorRef = (FluentValidationValidator)value);
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\r\n\r\n\r\n                ");
        builder.OpenElement(26, "h3");
        builder.AddAttribute(27, "class", "flex items-center typography-body1 text-xl lg:text-2xl gap-4");
        builder.OpenElement(28, "span");
        builder.AddAttribute(29, "class", "bg-surface-quaternary-darken text-surface-quaternary-text self-start lg:self-center inline-flex w-10 h-10 items-center justify-center");
        builder.OpenComponent<SvgIcon>(30);
        builder.AddAttribute(31, "IsSprite", true);
        builder.AddAttribute(32, "class", "w-5 h-5");
        builder.AddAttribute(33, "Elements", CustomIcons.Review);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\r\n                    ");
        builder.AddMarkupContent(35, "<span>Enquiry Form</span>");
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n\r\n                ");
        builder.AddMarkupContent(37, "<div class=\"mb-2\">If you'd like to speak to one of the team, please fill in the form below and we'll be in touch.</div>\r\n\r\n                ");

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-8");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex-1");
        builder.AddMarkupContent(42, "<label for=\"FirstName\" class=\"form-label\">First Name *</label>\r\n                        ");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "input-validation");
        builder.OpenComponent<InputText>(45);
        builder.AddAttribute(46, "class", "form-input");
        builder.AddAttribute(47, "id", "FirstName");
        builder.AddAttribute(48, "type", "text");
        builder.AddAttribute(49, "aria-label", "FirstName");
        builder.AddAttribute(50, "placeholder", "First Name");
        // Value, ValueChanged and ValueExpression must all refer to the same property, or edits
        // and validation messages attach to different fields.
        builder.AddAttribute(51, "Value", Input.FirstName);
        builder.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.FirstName = value));
        builder.AddAttribute(53, "ValueExpression", (Expression<Func<string>>)(() => Input.FirstName));
        builder.CloseComponent();
        builder.AddMarkupContent(54, "\r\n                            ");
        builder.OpenComponent<ValidationMessage<string>>(55);
        // The For expression has to match the ValueExpression above for messages about FirstName
        // to appear under this input.
        builder.AddAttribute(56, "For", (Expression<Func<string>>)(() => Input.FirstName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(57, "\r\n\r\n                    ");
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "flex-1");
        builder.AddMarkupContent(60, "<label for=\"Surname\" class=\"form-label\">Last Name *</label>\r\n                        ");
        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "input-validation");
        builder.OpenComponent<InputText>(63);
        builder.AddAttribute(64, "class", "form-input");
        builder.AddAttribute(65, "id", "Surname");
        builder.AddAttribute(66, "type", "text");
        builder.AddAttribute(67, "aria-label", "Last Name");
        builder.AddAttribute(68, "placeholder", "Last Name");
        builder.AddAttribute(69, "Value", Input.Surname);
        builder.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.Surname = value));
        builder.AddAttribute(71, "ValueExpression", (Expression<Func<string>>)(() => Input.Surname));
        builder.CloseComponent();
        builder.AddMarkupContent(72, "\r\n                            ");
        builder.OpenComponent<ValidationMessage<string>>(73);
        builder.AddAttribute(74, "For", (Expression<Func<string>>)(() => Input.Surname));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(75, "\r\n\r\n                ");

        builder.OpenElement(76, "div");
        builder.AddMarkupContent(77, "<label for=\"Email\" class=\"form-label\">E-Mail Address *</label>\r\n                    ");
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "input-validation");
        builder.OpenComponent<InputText>(80);
        builder.AddAttribute(81, "class", "form-input");
        builder.AddAttribute(82, "type", "text");
        builder.AddAttribute(83, "id", "Email");
        builder.AddAttribute(84, "aria-label", "Email Address");
        builder.AddAttribute(85, "placeholder", "E-mail Address");
        builder.AddAttribute(86, "Value", Input.Email);
        builder.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.Email = value));
        builder.AddAttribute(88, "ValueExpression", (Expression<Func<string>>)(() => Input.Email));
        builder.CloseComponent();
        builder.AddMarkupContent(89, "\r\n                        ");
        builder.OpenComponent<ValidationMessage<string>>(90);
        builder.AddAttribute(91, "For", (Expression<Func<string>>)(() => Input.Email));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(92, "\r\n\r\n                ");

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-8");
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "flex-1");
        builder.AddMarkupContent(97, "<label for=\"DateOfBirth\" class=\"form-label\">Date of birth *</label>\r\n                        ");
        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "input-validation");
        builder.OpenComponent<DateInput>(100);
        builder.AddAttribute(101, "Id", "DateOfBirth");
        builder.AddAttribute(102, "DateFormat", "dd/MM/yyyy");
        builder.AddAttribute(103, "Class", "form-input");
        // The allowed birth-date range runs from 100 to 18 years before the current local time and
        // is recalculated on every render.
        builder.AddAttribute(104, "MaxDate", (DateTime?)DateTime.Now.AddYears(-18));
        builder.AddAttribute(105, "MinDate", (DateTime?)DateTime.Now.AddYears(-100));
        // DateOfBirth is nullable, so the picker can start empty, and its ValidationMessage uses
        // the DateTime? type to match.
        builder.AddAttribute(106, "Value", Input.DateOfBirth);
        builder.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Input.DateOfBirth = value));
        builder.AddAttribute(108, "ValueExpression", (Expression<Func<DateTime?>>)(() => Input.DateOfBirth));
        builder.CloseComponent();
        builder.AddMarkupContent(109, "\r\n\r\n                            ");
        builder.OpenComponent<ValidationMessage<DateTime?>>(110);
        builder.AddAttribute(111, "For", (Expression<Func<DateTime?>>)(() => Input.DateOfBirth));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(112, "\r\n\r\n                    ");
        builder.OpenElement(113, "div");
        builder.AddAttribute(114, "class", "flex-1");
        builder.AddMarkupContent(115, "<label for=\"Country\" class=\"form-label\">Country *</label>\r\n                        ");
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "input-validation");
        builder.OpenComponent<Select<CountryDto, string>>(118);
        builder.AddAttribute(119, "Required", true);
        builder.AddAttribute(120, "Id", "Country");
        // Duplicates are removed, then the currently selected country is sorted first, with the
        // rest by name. For example, with Input.Country set to "FR", the entry whose IsoCode is
        // "FR" gets key 0 and heads the list, and all others, keyed 1, follow alphabetically.
        builder.AddAttribute(121, "Items", (IEnumerable<CountryDto>)CountriesOptions.Value.Countries
            .Distinct()
            .OrderBy(o => o.IsoCode == Input.Country ? 0 : 1)
            .ThenBy(d => d.Name));
        // The select stores only IsoCode in Input.Country, so the model holds the code while the
        // list holds full CountryDto items.
        builder.AddAttribute(122, "ValueField", (Func<CountryDto, string>)(item => item.IsoCode));
        builder.AddAttribute(123, "Value", Input.Country);
        builder.AddAttribute(124, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.Country = value));
        builder.AddAttribute(125, "ValueExpression", (Expression<Func<string>>)(() => Input.Country));
        // The child content is the search box for the country popover. Its SearchFunc receives the
        // typed text and the current items.
        builder.AddAttribute(126, "ChildContent", (RenderFragment)(searchBuilder =>
        {
            searchBuilder.OpenComponent<AutoCompleteSearch<CountryDto>>(127);
            searchBuilder.AddAttribute(128, "class", "w-full form-input");
            searchBuilder.AddAttribute(129, "placeholder", "Search");
            searchBuilder.AddAttribute(130, "SearchFunc",
                (Func<string, IEnumerable<CountryDto>, Task<IEnumerable<CountryDto>>>)((x, items) =>
                    Task.FromResult(items.WhereIIf(!x.IIsNullOrEmpty(), w => w.Name.Contains(x, StringComparison.OrdinalIgnoreCase)))));
            searchBuilder.CloseComponent();
        }));
        builder.AddAttribute(131, "DisplayName", (RenderFragment<CountryDto>)(item => displayBuilder =>
        {
            displayBuilder.OpenElement(132, "span");
            // A null item shows the placeholder "Select country" instead of a name.
            displayBuilder.AddContent(133, item?.Name ?? "Select country");
            displayBuilder.CloseElement();
        }));
        builder.AddAttribute(134, "PopoverContentItem", (RenderFragment<(Select<CountryDto, string>, ObjectAccessor<CountryDto>)>)(e => itemBuilder =>
        {
            itemBuilder.OpenElement(135, "span");
            // Item2 is the accessor for the country in the popover row; its Name is the visible
            // label.
            itemBuilder.AddContent(136, e.Item2.Value.Name);
            itemBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(137, "\r\n                            ");
        builder.OpenComponent<ValidationMessage<string>>(138);
        builder.AddAttribute(139, "For", (Expression<Func<string>>)(() => Input.Country));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(140, "\r\n\r\n                ");

        builder.OpenElement(141, "div");
        builder.AddAttribute(142, "class", "mb-4");
        builder.AddMarkupContent(143, "<label for=\"TypeOfEnquiry\" class=\"form-label\">Type of enquiry</label>\r\n                    ");
        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "input-validation");
        builder.OpenComponent<Select<string, string>>(146);
        builder.AddAttribute(147, "Id", "TypeOfEnquiry");
        builder.AddAttribute(148, "Required", true);
        // Uses the same list as the default chosen in LoadPageAsync and after a reset, so the
        // default is always one of the offered options when the list is non-empty.
        builder.AddAttribute(149, "Items", (IEnumerable<string>?)TypeOfEnquiryDropdownValues);
        // The enquiry strings serve as both item and value, so the stored TypeOfEnquiry is the
        // displayed text itself.
        builder.AddAttribute(150, "ValueField", (Func<string, string>)(x => x));
        builder.AddAttribute(151, "Value", Input.TypeOfEnquiry);
        builder.AddAttribute(152, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.TypeOfEnquiry = value));
        builder.AddAttribute(153, "ValueExpression", (Expression<Func<string>>)(() => Input.TypeOfEnquiry));
        builder.AddAttribute(154, "DisplayName", (RenderFragment<string>)(enquiry => displayBuilder =>
        {
            displayBuilder.AddContent(155, enquiry);
        }));
        builder.AddAttribute(156, "PopoverContentItem", (RenderFragment<(Select<string, string>, ObjectAccessor<string>)>)(enquiry => itemBuilder =>
        {
            itemBuilder.AddContent(157, enquiry.Item2.Value);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(158, "\r\n\r\n                ");

        builder.OpenElement(159, "div");
        builder.AddAttribute(160, "class", "flex-1");
        builder.AddMarkupContent(161, "<label for=\"AdditionalInformation\" class=\"form-label\">Please provide any other relevant information</label>\r\n                    ");
        builder.OpenElement(162, "div");
        builder.AddAttribute(163, "class", "input-validation");
        builder.OpenElement(164, "textarea");
        builder.AddAttribute(165, "id", "AdditionalInformation");
        builder.AddAttribute(166, "name", "AdditionalInformation");
        // The handler body is empty; the binding below on oninput is what writes the textarea
        // value into the model.
        builder.AddAttribute(167, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, _ => { }));
        // The limit of 1000 characters matches the "/1000" counter shown beneath the textarea.
        builder.AddAttribute(168, "maxlength", "1000");
        builder.AddAttribute(169, "class", "w-full form-input resize-none border-lines-inputs");
        builder.AddAttribute(170, "rows", "5");
        // The value attribute and the oninput binder together give two-way binding.
        // SetUpdatesAttributeName tells the renderer that the DOM's value attribute is changed by
        // this event.
        builder.AddAttribute(171, "value", BindConverter.FormatValue(Input.AdditionalInformation));
        builder.AddAttribute(172, "oninput", EventCallback.Factory.CreateBinder(this, value => Input.AdditionalInformation = value, Input.AdditionalInformation));
        builder.SetUpdatesAttributeName("value");
        builder.AddContent(173, Input.AdditionalInformation);
        builder.CloseElement();
        builder.AddMarkupContent(174, "\r\n                        ");
        builder.OpenElement(175, "span");
        builder.AddAttribute(176, "class", "text-grey text-xxs absolute right-1 bottom-1.5");
        // Shows the current character count, with 0 when AdditionalInformation is null.
        builder.AddContent(177, Input.AdditionalInformation?.Length ?? 0);
        builder.AddContent(178, "/1000");
        builder.CloseElement();
        builder.AddMarkupContent(179, "\r\n\r\n                        ");
        builder.OpenComponent<ValidationMessage<string>>(180);
        builder.AddAttribute(181, "For", (Expression<Func<string>>)(() => Input.AdditionalInformation));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The info text is rendered as HTML only when the CMS supplies a non-empty value.
        if (!string.IsNullOrEmpty(Page?.ContactUsRegion?.Info?.Value))
        {
            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "content");
            builder.OpenElement(184, "div");
            builder.AddAttribute(185, "class", "input-validation");
            builder.AddContent(186, BaseDomComponent.Html(Page?.ContactUsRegion?.Info?.Value));
            builder.CloseElement();
            builder.CloseElement();
        }

        // The offers checkbox exists only when the CMS provides its label text, which is rendered
        // as HTML. AcceptOffers is not checked during submission.
        if (!string.IsNullOrEmpty(Page?.ContactUsRegion?.InformationAndOffersCheckbox?.Value))
        {
            builder.OpenElement(187, "div");
            builder.AddAttribute(188, "class", "input-validation content");
            builder.OpenElement(189, "div");
            builder.AddAttribute(190, "class", "flex items-center");
            builder.OpenComponent<InputCheckbox>(191);
            builder.AddAttribute(192, "id", "AcceptOffers");
            builder.AddAttribute(193, "class", "self-start");
            builder.AddAttribute(194, "name", "AcceptOffers");
            builder.AddAttribute(195, "Value", Input.AcceptOffers);
            builder.AddAttribute(196, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Input.AcceptOffers = value));
            builder.AddAttribute(197, "ValueExpression", (Expression<Func<bool>>)(() => Input.AcceptOffers));
            builder.CloseComponent();
            builder.AddMarkupContent(198, "\r\n\r\n                            ");
            builder.OpenElement(199, "label");
            builder.AddAttribute(200, "for", "AcceptOffers");
            builder.AddAttribute(201, "class", "select-none cursor-pointer ml-2");
            builder.AddContent(202, BaseDomComponent.Html(Page.ContactUsRegion.InformationAndOffersCheckbox.Value));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(203, "\r\n\r\n                        ");
            builder.OpenComponent<ValidationMessage<bool>>(204);
            builder.AddAttribute(205, "For", (Expression<Func<bool>>)(() => Input.AcceptOffers));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // This condition matches the one in OnSubmitContactUs; changing one without the other
        // would either validate a checkbox that is not shown or skip validating one that is.
        if (!string.IsNullOrEmpty(Page?.ContactUsRegion?.TermsAndConditionsCheckbox?.Value))
        {
            builder.OpenElement(206, "div");
            builder.AddAttribute(207, "class", "input-validation content");
            builder.OpenElement(208, "div");
            builder.AddAttribute(209, "class", "flex items-center");
            builder.OpenComponent<InputCheckbox>(210);
            builder.AddAttribute(211, "id", "AcceptTerms");
            builder.AddAttribute(212, "class", "self-start");
            builder.AddAttribute(213, "name", "AcceptTerms");
            builder.AddAttribute(214, "Value", Input.AcceptTerms);
            builder.AddAttribute(215, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Input.AcceptTerms = value));
            builder.AddAttribute(216, "ValueExpression", (Expression<Func<bool>>)(() => Input.AcceptTerms));
            builder.CloseComponent();
            builder.AddMarkupContent(217, "\r\n\r\n                            ");
            builder.OpenElement(218, "label");
            builder.AddAttribute(219, "for", "AcceptTerms");
            builder.AddAttribute(220, "class", "select-none cursor-pointer ml-2");
            builder.AddContent(221, BaseDomComponent.Html(Page.ContactUsRegion.TermsAndConditionsCheckbox.Value));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(222, "\r\n\r\n                        ");
            builder.OpenComponent<ValidationMessage<bool>>(223);
            builder.AddAttribute(224, "For", (Expression<Func<bool>>)(() => Input.AcceptTerms));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "mt-4");
        builder.OpenComponent<Btn>(227);
        // While the command is executing it reports as disabled, so the button shows Loading for
        // exactly the duration of the POST.
        builder.AddAttribute(228, "Loading", SubmitContactUsCommand.IsDisabled());
        builder.AddAttribute(229, "Class", "btn-secondary w-full lg:w-fit");
        // The button is a submit button, so clicking it triggers EditForm validation and then
        // OnValidSubmitAsync or OnInvalidSubmit.
        builder.AddAttribute(230, "type", "submit");
        builder.AddAttribute(231, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.AddContent(232, "Submit");
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
