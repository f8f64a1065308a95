/*
 * Renders and submits the signed-in guest's account-details form, built by hand with
 * RenderTreeBuilder instead of markup. LoadPageAsync fetches the CMS page and fills in a default
 * title and section titles when they are missing; OnInitAsync then loads the seasonal-member flag
 * (hospitality sites only), the editable profile and the balance setting. The render methods bind
 * every input straight to properties of the shared ProfileInput object, and several of them hide
 * or reshape fields from its current values. A valid submit runs ProfileCommand, which posts
 * ProfileInput and any chosen avatar as multipart data to "profile/update". It then alerts the
 * result and scrolls back to the top.
 */
using System.ComponentModel;
using System.Extensions;
using System.Extensions.Collections.Generic;
using System.Linq.Expressions;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Reactive.Bindings;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Pages;
using Tallabex.Cms.Regions;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Users.Dtos;
using Tallabex.GuestPortal.Validators;
using Tallabex.Models;
using Tallabex.Ordering;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Shared.Pages.Profile;

[Route("/profile/account-details")]
public partial class MyAccountPage : ContentPage<AccountPageDto>
{
    /// <summary>
    /// Layout service injected by the framework; the null-forgiving initializer only silences the
    /// nullable warning until injection runs.
    /// </summary>
    [Inject]
    private PageLayout PageLayout { get; set; } = null!;

    /// <summary>
    /// Default CMS slug used by LoadPageAsync when no slug is supplied as a route or component
    /// parameter.
    /// </summary>
    [Parameter]
    public override string Slug { get; set; } = "account-details";

    /// <summary>
    /// Switched on by the avatar clear and change handlers and switched off only after a successful
    /// save.
    /// </summary>
    private readonly BooleanNotifier InputChanged = new(false);
    /// <summary>
    /// Site contact content that supplies the seasonal or standard personal-details link shown in
    /// the page header.
    /// </summary>
    private ContactRegionDto? ContactRegion { get; set; }
    /// <summary>
    /// Stays null on non-hospitality sites, and while it is null BuildRenderTree renders no header
    /// link at all.
    /// </summary>
    private bool? IsSeasonalMember { get; set; }
    /// <summary>
    /// Null until OnInitAsync finishes, so BuildProfileForm renders nothing before then; the later
    /// builders assume it is set.
    /// </summary>
    private ProfileUpdateDto? ProfileInput { get; set; }
    /// <summary>
    /// Newly picked avatar file, held until the next submit, which clears it whether the post
    /// succeeds or fails.
    /// </summary>
    private IBrowserFile? Avatar { get; set; }
    /// <summary>
    /// Upload cap in bytes: 3 × 1024 × 1024 = 3,145,728 (3 MiB). It is passed to the upload
    /// component and to OpenReadStream, which throws for larger files.
    /// </summary>
    private int MaxAvatarSize = 3 * 1024 * 1024;
    private AsyncReactiveCommand ProfileCommand { get; set; } = null!;

    /// <summary>
    /// A loaded page counts as real only if it is non-null and has a non-empty id; otherwise
    /// LoadPageAsync swaps in a local default.
    /// </summary>
    private bool HasPage => Page is not null && Page.Id != Guid.Empty;

    /// <summary>
    /// When true, BuildFormContent leaves out the credit-balance field.
    /// </summary>
    private bool HideGuestCurrentBalance { get; set; }

    public MyAccountPage()
    {
        // Submissions go through the command so the Save button's disabled and loading state can
        // follow it; DisposeWith ties the command's lifetime to the page.
        ProfileCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    protected override async Task LoadPageAsync()
    {
        // The request uses the page's cancellation token.
        Page = await PageLoader.LoadPageAsync<AccountPageDto>(Slug, TokenSource.Token);
        if (!HasPage)
        {
            // Fallback page when the CMS has none: a fixed title and the current URL path as its
            // slug.
            Page = new AccountPageDto
            {
                Title = "Account details",
                Slug = Navigation.CurrentUrl.Path
            };
        }
        // The render code reads Page.Settings titles directly, including a null-forgiving read of
        // LastNameTitle, so missing settings are filled in here before any render.
        if (Page.Settings == null)
        {
            // Only these five titles get defaults; any other setting stays unset.
            Page.Settings = new AccountSettingRegionDto
            {
                LastNameTitle = new StringFieldDto { Value = "Last Name" },
                PersonalSectionTitle = new StringFieldDto { Value = "Personal Information" },
                AddressSectionTitle = new StringFieldDto { Value = "Address" },
                PaymentSectionTitle = new StringFieldDto { Value = "Payment" },
                MarketingSectionTitle = new StringFieldDto { Value = "Marketing" },
            };
        }

        // Publishes the resolved page, default or loaded, to the shared content store.
        ContentStore.SetPage(Page);
    }

    protected override async Task OnInitAsync()
    {
        // Taken from the site content already held in ContentStore; null when the site has no
        // content or contacts.
        ContactRegion = ContentStore.Site.Value.Content?.Contacts;
        if (IsHospitality())
        {
            // Runs only on hospitality sites, and the request is given to StateService as a
            // factory under the "IsSeasonalMember" key. The result's Data is used as returned,
            // with no check for a failed operation.
            var seasonalMember =
                await StateService.GetOrAddValue("IsSeasonalMember", () => Http.Request("profile/is-guest-seasonal-member", "hospitality")
                    .GetJsonAsync<OperationResult<bool>>());

            IsSeasonalMember = seasonalMember.Data;
        }
        
        // The profile request is also given to StateService as a factory, under the
        // "ProfileUpdateDto" key.
        var profileDto =
            await StateService.GetOrAddValue("ProfileUpdateDto", () => Http.Request("profile")
                    .GetJsonAsync<ProfileUpdateDto>(cancellationToken: TokenSource.Token));
        // A null response still yields an empty model, so the form always has something to bind
        // to.
        ProfileInput = profileDto ?? new ProfileUpdateDto();
        // Splitting only runs when no dial code arrived separately. Otherwise MobileNumber is
        // assumed to hold just the local part.
        if (string.IsNullOrWhiteSpace(ProfileInput.PhoneCode))
        {
            await SplitPhoneNumber();
        }
        // Defaults to false, which means the balance is shown unless the setting turns it off.
        HideGuestCurrentBalance = await SettingProvider.GetAsync("HideGuestCurrentBalance", false);

        // Reloads the current guest, whose CurrentBalance BuildCreditBalance displays.
        await ContentStore.RefreshGuest();

        // The base class runs after the page state is filled in.
        await base.OnInitAsync();
    }

    /// <summary>
    /// Moves a dial code prefix out of MobileNumber into PhoneCode, falling back to the signed-in
    /// user's country when the number carries no prefix.
    /// </summary>
    private async Task SplitPhoneNumber()
    {
        // The split is done at the first space only. For example, "+12 345 678" becomes ["+12",
        // "345 678"], while a number with no space gives one element and is left untouched; a null
        // number gives an empty array.
        var split = ProfileInput.MobileNumber?.Split(" ", 2, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();

        // Both parts are replaced only when a prefix and a remainder were both found.
        if (split.Length > 1)
        {
            ProfileInput.PhoneCode = split[0];
            ProfileInput.MobileNumber = split[1];
        }
        // Still blank when the stored number had no prefix, so the dial code is taken from the
        // country list instead.
        if (string.IsNullOrWhiteSpace(ProfileInput.PhoneCode))
        {
            var applicationConfiguration = await CachedApplicationConfigurationClient.GetAsync();
            // The current user's country ISO code is matched against the profile's country list.
            // With no match, PhoneCode becomes null and the phone-code select starts empty.
            var co = ProfileInput.Countries.FirstOrDefault(c => c.IsoCode == applicationConfiguration.CurrentUser.CountryIso);
            ProfileInput.PhoneCode = co?.DialCode;
        }
    }

    /// <summary>
    /// Marks the avatar for removal on the server and drops any file chosen earlier in this
    /// session.
    /// </summary>
    private Task OnAvatarCleared()
    {
        Avatar = null;
        // Tells the server to delete the stored avatar, since Avatar being null alone sends no
        // file.
        ProfileInput.RemoveAvatar = true;
        InputChanged.TurnOn();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Keeps the picked file for upload and cancels any pending removal from an earlier clear.
    /// </summary>
    private Task OnAvatarChanged(InputFileChangeEventArgs e)
    {
        Avatar = e.File;
        ProfileInput.RemoveAvatar = false;
        InputChanged.TurnOn();
        return Task.CompletedTask;
    }
    /// <summary>
    /// Called by the EditForm when validation fails; asks the browser script to move to the first
    /// invalid input.
    /// </summary>
    private async Task OnInvalidSubmit()
    {
        try
        {
            // Any interop error is swallowed, so a missing or failing script cannot break the
            // invalid-submit path.
            await JSRunner.JsInvokeVoidAsync("gotoErrorInput");
        }
        catch
        {}
    }
    /// <summary>
    /// Posts the profile as multipart form data and reports the outcome. The avatar state is reset
    /// whatever happens, and the page is scrolled to the top at the end.
    /// </summary>
    protected virtual async Task OnSubmit()
    {
        // Declared outside the try so the finally block can dispose a stream opened inside the
        // multipart builder callback.
        Stream? fileStream = null;
        
        try
        {
            var result = await Http.Request("profile/update")
                .PostMultipartAsync(b =>
                {
                    // A file part is added only when a new file was picked. Removal relies on the
                    // RemoveAvatar flag in the string parts instead.
                    if (Avatar is not null)
                    {
                        // Throws if the file is larger than MaxAvatarSize; the exception reaches
                        // the catch below and is shown as an alert.
                        fileStream = Avatar.OpenReadStream(MaxAvatarSize);
                        // The file's own name serves as both the part name and the uploaded file
                        // name.
                        b.AddFile(Avatar.Name, fileStream, Avatar.Name, Avatar.ContentType);
                    }

                    // The with-expression builds a copy whose country list is null, leaving the
                    // live ProfileInput and its Countries intact for the form.
                    b.AddStringParts(ProfileInput with
                    {
                        Countries = null
                    });
                    
                    // The birthday's day, month and year each go out as their own dotted part
                    // name.
                    b.AddString("BirthDay.Day", ProfileInput.BirthDay.Day.ToString());
                    b.AddString("BirthDay.Month", ProfileInput.BirthDay.Month.ToString());
                    b.AddString("BirthDay.Year", ProfileInput.BirthDay.Year.ToString());
                })
                .ReceiveJson<ProfileDto>();

            // A null body counts as no success: no alert, and InputChanged stays on.
            if (result is not null)
            {
                InputChanged.TurnOff();
                AlertManager.Alerts.Success("Your account has been successfully updated!", null, true, TimeSpan.FromSeconds(5));
            }

            // Runs on the success path and on a null result, but not after an exception, before
            // the scroll below.
            await Task.Delay(1000);
        }
        catch (Exception e)
        {
            // Any failure, including an oversized file or an HTTP error, is reported as an alert
            // rather than thrown.
            await this.AlertErrorAsync(e);
        }
        finally
        {
            // Cleared even after a failure, so a retry does not upload the same file unless it is
            // picked again.
            Avatar = null;
            fileStream?.Dispose();
        }

        // Runs after both success and failure, so the alert area at the top comes into view.
        await ScrollManager.ScrollToTopAsync();
    }
}

public partial class MyAccountPage
{
    /// <summary>
    /// Keeps the chosen day valid after a year change, for example lowering 29 to 28 when February
    /// moves to a non-leap year.
    /// </summary>
    private void YearChanged(int x)
    {
        // DaysInMonth throws for a month of 0, so the clamp is skipped until both year and month
        // are set.
        if (x > 0 && ProfileInput!.BirthDay.Month > 0)
        {
            // The limit comes from the stored year and month, not from x.
            var day = DateTime.DaysInMonth(ProfileInput.BirthDay.Year, ProfileInput.BirthDay.Month);
            if (ProfileInput.BirthDay.Day > day)
            {
                ProfileInput.BirthDay.Day = day;
            }
        }
    }

    /// <summary>
    /// Keeps the chosen day valid after a month change. For example, day 31 with the month changed
    /// to 4 is clamped to 30.
    /// </summary>
    private void MonthChanged(int x)
    {
        if (x > 0)
        {
            // With no year chosen yet, the fallback year is a leap year, so February allows 29
            // days rather than 28.
            var day = DateTime.DaysInMonth(ProfileInput!.BirthDay.Year > 0
                ? ProfileInput.BirthDay.Year
                : 2024, ProfileInput.BirthDay.Month);
            if (ProfileInput.BirthDay.Day > day)
            {
                ProfileInput.BirthDay.Day = day;
            }
        }
    }

    /// <summary>
    /// Builds the page shell: CMS header, title with the optional membership link, an alert area,
    /// and a loading panel that wraps the profile form.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageHeader>(0);
        builder.AddAttribute(1, "Page", Page);
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pb-20 container");

        builder.OpenElement(4, "header");
        builder.AddAttribute(5, "class", "flex flex-col w-full items-center gap-2 mb-8");
        builder.OpenElement(6, "h1");
        builder.AddAttribute(7, "class", "mr-auto");
        builder.AddContent(8, Page?.Title);
        builder.CloseElement();
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "w-full");
        // The link HTML is chosen by membership: seasonal members get the premium link, other
        // guests the standard one.
        if (IsSeasonalMember.HasValue)
        {
            // The CMS value is rendered as raw HTML; a missing region or link leaves the block
            // empty.
            builder.AddContent(11, BaseDomComponent.Html(IsSeasonalMember.Value
                ? ContactRegion?.PremiumMembersPersonalDetailsLink?.Value
                : ContactRegion?.MbmGuestPersonalDetailsLink?.Value));
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageAlert>(12);
        builder.AddAttribute(13, "Class", "py-6");
        builder.CloseComponent();

        builder.OpenElement(14, "section");
        builder.AddAttribute(15, "class", "rounded-default bg-surface relative px-4 lg:px-8 py-8");
        builder.OpenComponent<LoadingIndicator>(16);
        builder.AddAttribute(17, "InitializingClass", "min-h-screen-80");
        // Passes the loading flag so the indicator can show in place of the form while it is set.
        builder.AddAttribute(18, "Initializing", IsLoading.Value);
        // The form is passed as a method-group fragment, so it is rebuilt on each render of this
        // panel.
        builder.AddAttribute(19, "ChildContent", (RenderFragment)BuildProfileForm);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the fields in an EditForm bound to ProfileInput, so validation runs against the live
    /// model.
    /// </summary>
    private void BuildProfileForm(RenderTreeBuilder builder)
    {
        // Nothing is rendered until OnInitAsync has set the profile.
        if (ProfileInput is null)
        {
            return;
        }

        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "class", "w-full");
        builder.AddAttribute(2, "Model", ProfileInput);
        // Invalid submits only scroll to the first error; nothing is posted.
        builder.AddAttribute(3, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
        // Valid submits run the reactive command, which calls OnSubmit.
        builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => ProfileCommand.ExecuteAsync()));
        // The EditContext argument is ignored; the fields bind to ProfileInput directly.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the personal, address, payment and marketing sections. Each helper gets one
    /// constant sequence number and opens its own region, so the numbers here stay unique and must
    /// stay literal constants.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Captured once so every binding lambda below writes to the same profile instance.
        var profile = ProfileInput!;

        // Placed inside the EditForm, where it can hook into the form's EditContext.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        // Personal information
        BuildSectionTitle(builder, 1, Page?.Settings.PersonalSectionTitle.Value);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex flex-col gap-5");

        // Username and allocated locations show only on non-hospitality sites, and both are
        // read-only.
        if (!IsHospitality())
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex max-lg:flex-col gap-y-3 gap-x-5");
            BuildReadOnlyField(builder, 6, "Username", "Guest/Account Name",
                profile.AccountName, v => profile.AccountName = v, () => profile.AccountName);
            BuildReadOnlyField(builder, 7, "Allocated locations", "Allocated locations",
                profile.AllocatedSuites, v => profile.AllocatedSuites = v, () => profile.AllocatedSuites);
            builder.CloseElement();
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "grid grid-cols-[auto_1fr] xl:grid-cols-[auto_1fr_1fr] gap-y-3 2xl:gap-x-5");
        BuildTitleField(builder, 10);
        BuildTextField(builder, 11, "First Name *", "FirstName", "text", "First Name",
            profile.Name, v => profile.Name = v, () => profile.Name,
            placeholder: "First Name", cssClass: "max-3xl:col-span-full w-full");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "max-3xl:col-span-full w-full");
        builder.OpenElement(14, "label");
        builder.AddAttribute(15, "for", "LastName");
        builder.AddAttribute(16, "class", "form-label");
        // The non-null assertion relies on LoadPageAsync having filled in Settings, including the
        // default LastNameTitle.
        builder.AddContent(17, Page!.Settings.LastNameTitle.Value);
        builder.AddContent(18, " *");
        builder.CloseElement();
        BuildInputText(builder, 19, "LastName", "text", "Last Name",
            profile.Surname, v => profile.Surname = v, () => profile.Surname, placeholder: "Last Name");
        builder.CloseElement();
        builder.CloseElement();

        // Shown only when the profile already has a job title. A user who erases the text sees the
        // field disappear on the next render.
        if (!string.IsNullOrEmpty(profile.JobTitle))
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
            BuildTextField(builder, 22, "Job Title", null, "text", "Job Title",
                profile.JobTitle, v => profile.JobTitle = v, () => profile.JobTitle);
            builder.CloseElement();
        }

        // Same rule as job title: the field is present only while the value is non-empty.
        if (!string.IsNullOrEmpty(profile.CompanyName))
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
            BuildTextField(builder, 25, "Company Name", null, "text", "Company Name",
                profile.CompanyName, v => profile.CompanyName = v, () => profile.CompanyName);
            builder.CloseElement();
        }

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "flex max-lg:flex-col gap-y-3 gap-x-5");
        // The If predicate passes the ShowGuestAvatar setting through unchanged, so the avatar
        // field renders only when that setting is true.
        builder.OpenComponent<SettingTemplate<bool>>(28);
        builder.AddAttribute(29, "If", (Func<bool, bool>)(x => x));
        builder.AddAttribute(30, "Name", "ShowGuestAvatar");
        builder.AddAttribute(31, "ChildContent", (RenderFragment<bool>)(_ => BuildAvatarField));
        builder.CloseComponent();
        BuildTextField(builder, 32, "Email address", null, "email", "Contact Email",
            profile.ContactEmail, v => profile.ContactEmail = v, () => profile.ContactEmail);
        builder.CloseElement();

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "flex max-lg:flex-col gap-y-3 gap-x-5");
        // The dial-code select and the masked mobile number input share one row with the landline
        // field.
        BuildMobileField(builder, 35);
        BuildTextField(builder, 36, "Landline Number", "LandlineNumber", "tel", "Landline Number",
            profile.LandlineNumber, v => profile.LandlineNumber = v, () => profile.LandlineNumber);
        builder.CloseElement();

        BuildBirthDayField(builder, 37);

        builder.CloseElement();

        // Address
        builder.AddMarkupContent(38, "<hr class=\"my-8\">");
        BuildSectionTitle(builder, 39, Page?.Settings.AddressSectionTitle.Value);

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex flex-col gap-5");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
        // The first address line edits CompanyAddress, and the second edits BillingAddress.
        BuildTextField(builder, 44, "Address Line 1", null, "text", "Company Address<",
            profile.CompanyAddress, v => profile.CompanyAddress = v, () => profile.CompanyAddress);
        BuildTextField(builder, 45, "Address Line 2", null, "text", "Address Line 2",
            profile.BillingAddress, v => profile.BillingAddress = v, () => profile.BillingAddress);
        BuildTextField(builder, 46, "Address Line 3", null, "text", "Address Line 3",
            profile.AddressLine3, v => profile.AddressLine3 = v, () => profile.AddressLine3);
        builder.CloseElement();

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
        BuildTextField(builder, 49, "City", null, "text", "City",
            profile.CityName, v => profile.CityName = v, () => profile.CityName);
        BuildTextField(builder, 50, "Post Code/ZIP", null, "text", "Postal Code",
            profile.PostalCode, v => profile.PostalCode = v, () => profile.PostalCode);
        // The country select sits in the same row as city and postcode.
        BuildCountryField(builder, 51);
        builder.CloseElement();

        builder.CloseElement();

        // Payment
        builder.AddMarkupContent(52, "<hr class=\"my-8\">");
        BuildSectionTitle(builder, 53, Page?.Settings.PaymentSectionTitle.Value);

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "flex flex-col gap-5");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
        // Payment type is display-only; its change callback is wired only because InputText needs
        // a bound value expression.
        BuildReadOnlyField(builder, 58, "Payment Method", "Payment Type",
            profile.PaymentType, v => profile.PaymentType = v, () => profile.PaymentType);
        // The balance field is left out when the HideGuestCurrentBalance setting loaded in
        // OnInitAsync is true.
        if (!HideGuestCurrentBalance)
        {
            BuildCreditBalance(builder, 59);
        }
        builder.CloseElement();
        builder.CloseElement();

        // Marketing
        builder.AddMarkupContent(60, "<hr class=\"my-8\">");
        BuildSectionTitle(builder, 61, Page?.Settings.MarketingSectionTitle.Value);

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "flex max-lg:flex-col gap-y-3 gap-x-5");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "input-validation content");
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "flex items-center");
        builder.OpenComponent<InputCheckbox>(68);
        builder.AddAttribute(69, "id", "AcceptOffers");
        builder.AddAttribute(70, "class", "self-start");
        builder.AddAttribute(71, "name", "AcceptOffers");
        // The marketing opt-in checkbox is bound straight to the profile; its id ties it to the
        // label below.
        builder.AddAttribute(72, "Value", profile.ReceiveMarketingMaterials);
        builder.AddAttribute(73, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => profile.ReceiveMarketingMaterials = v));
        builder.AddAttribute(74, "ValueExpression", (Expression<Func<bool>>)(() => profile.ReceiveMarketingMaterials));
        builder.CloseComponent();
        builder.OpenElement(75, "label");
        builder.AddAttribute(76, "for", "AcceptOffers");
        builder.AddAttribute(77, "class", "select-none cursor-pointer ml-2");
        builder.OpenElement(78, "p");
        // Label text comes from the site's marketing content, with a fixed English fallback when
        // any link in that chain is null.
        builder.AddContent(79, ContentStore.Site.Value?.Content?.Marketing?.ReceiveMarketingMaterials?.Value
                               ?? "I would like to receive information and offers");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Shows validation errors for the opt-in flag under the checkbox row.
        BuildValidationMessage(builder, 80, () => profile.ReceiveMarketingMaterials);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(81, "<div class=\"my-8\"></div>");

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "grid lg:block mt-auto lg:ml-auto mb-1");
        builder.OpenComponent<Btn>(84);
        // Both flags read the same command state, so the button shows as loading exactly while it
        // is disabled.
        builder.AddAttribute(85, "Disabled", ProfileCommand.IsDisabled());
        builder.AddAttribute(86, "Loading", ProfileCommand.IsDisabled());
        builder.AddAttribute(87, "class", "btn btn-md btn-secondary typography-button uppercase w-fit");
        // A submit button, so a click goes through the EditForm's validation before the command
        // runs.
        builder.AddAttribute(88, "type", "submit");
        builder.AddAttribute(89, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Save")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Static helper; the region lets its inner sequence numbers restart at 0 without clashing with
    /// the caller's.
    /// </summary>
    private static void BuildSectionTitle(RenderTreeBuilder builder, int sequence, string? title)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "typography-subtitle1 mb-8");
        builder.AddContent(2, title);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the validation message for one model expression inside its own region.
    /// </summary>
    private static void BuildValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ValidationMessage<TValue>>(0);
        builder.AddAttribute(1, "For", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a permanently disabled text input. Value, ValueChanged and ValueExpression are still
    /// supplied because InputText throws without a ValueExpression.
    /// </summary>
    private void BuildReadOnlyField(RenderTreeBuilder builder, int sequence, string label, string ariaLabel,
        string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-full");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenComponent<InputText>(5);
        builder.AddAttribute(6, "disabled", "disabled");
        builder.AddAttribute(7, "class", "form-input");
        builder.AddAttribute(8, "aria-label", ariaLabel);
        // Null values render as an empty input.
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a label plus a validated input, wrapped in a div that takes cssClass. When id is
    /// null the label gets no for attribute, and the input below gets no id.
    /// </summary>
    private void BuildTextField(RenderTreeBuilder builder, int sequence, string label, string? id, string type, string ariaLabel,
        string? value, Action<string> setValue, Expression<Func<string>> valueExpression,
        string? placeholder = null, string cssClass = "w-full")
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenElement(2, "label");
        if (id is not null)
        {
            builder.AddAttribute(3, "for", id);
        }
        builder.AddAttribute(4, "class", "form-label");
        builder.AddContent(5, label);
        builder.CloseElement();
        // The inner builder opens a nested region, so its numbering is independent of this one.
        BuildInputText(builder, 6, id, type, ariaLabel, value, setValue, valueExpression, placeholder);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders an InputText with its validation message below it, both using the same value
    /// expression.
    /// </summary>
    private void BuildInputText(RenderTreeBuilder builder, int sequence, string? id, string type, string ariaLabel,
        string? value, Action<string> setValue, Expression<Func<string>> valueExpression, string? placeholder = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "input-validation");
        builder.OpenComponent<InputText>(2);
        builder.AddAttribute(3, "class", "form-input");
        if (id is not null)
        {
            builder.AddAttribute(4, "id", id);
        }
        builder.AddAttribute(5, "type", type);
        builder.AddAttribute(6, "aria-label", ariaLabel);
        // Every editable field is locked when the profile is not active.
        builder.AddAttribute(7, "disabled", !ProfileInput!.IsActive);
        // The placeholder attribute is emitted only when one is given; an absent attribute differs
        // from an empty one.
        if (placeholder is not null)
        {
            builder.AddAttribute(8, "placeholder", placeholder);
        }
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        // Reuses the input's expression, so messages follow the same model property.
        BuildValidationMessage(builder, 12, valueExpression);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the title dropdown and, for custom or Other titles, a free-text box bound to the
    /// same Titles property.
    /// </summary>
    private void BuildTitleField(RenderTreeBuilder builder, int sequence)
    {
        var profile = ProfileInput!;
        // Enum order is kept but Other is pushed last, and an empty string is placed first as the
        // blank choice.
        var titles = Enum.GetValues<GuestTitlesEnum>()
            .OrderBy(o => o != GuestTitlesEnum.Other ? (int)o : int.MaxValue)
            .Select(s => s.ToString())
            .Prepend(string.Empty);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-y-3 gap-x-5 max-3xl:col-span-3 w-full");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "w-24 shrink-0 min-w-max");
        builder.AddMarkupContent(4, "<label for=\"Titles\" class=\"form-label\">Title</label>");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "input-validation");
        builder.OpenComponent<Select<string, string>>(7);
        builder.AddAttribute(8, "Id", "Titles");
        builder.AddAttribute(9, "IsEnabled", profile.IsActive);
        builder.AddAttribute(10, "Items", titles);
        builder.AddAttribute(11, "ValueField", (Func<string, string>)(item => item));
        builder.AddAttribute(12, "Value", profile.Titles);
        builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, v => profile.Titles = v));
        builder.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => profile.Titles));
        builder.AddAttribute(15, "DisplayName", (RenderFragment<string>)(item => b => BuildTitleName(b, item)));
        builder.AddAttribute(16, "PopoverContentItem",
            (RenderFragment<(Select<string, string>, ObjectAccessor<string>)>)(e => b => BuildTitleName(b, e.Item2.Value)));
        builder.CloseComponent();
        BuildValidationMessage(builder, 17, () => profile.Titles);
        builder.CloseElement();
        builder.CloseElement();

        // Runs for a non-empty title that converts to Other, given Other as the fallback, so typed
        // custom text keeps the text box visible.
        if (!profile.Titles.IIsNullOrEmpty()
            && profile.Titles.TryToEnum<GuestTitlesEnum>(GuestTitlesEnum.Other) == GuestTitlesEnum.Other)
        {
            // Writes to Titles as well, so typing here replaces the dropdown's value.
            BuildTextField(builder, 18, "Title name", "TitlesText", "text", "Titles",
                profile.Titles, v => profile.Titles = v, () => profile.Titles, placeholder: "Titles");
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows an item's enum display name; text that is not an enum name, including the blank
    /// choice, renders an empty span.
    /// </summary>
    private static void BuildTitleName(RenderTreeBuilder builder, string item)
    {
        var title = item.TryToEnum<GuestTitlesEnum>(null);
        builder.OpenElement(0, "span");
        builder.AddContent(1, title.HasValue ? title.Value.GetDisplayName(false) : null);
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the avatar upload, limited to MaxAvatarSize and locked for inactive profiles.
    /// </summary>
    private void BuildAvatarField(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-24 shrink-0 relative");
        builder.AddMarkupContent(2, "<label class=\"form-label\">Avatar</label>");
        builder.OpenComponent<ImageUpload>(3);
        builder.AddAttribute(4, "Avatar", ProfileInput!.Avatar);
        builder.AddAttribute(5, "IsEnabled", ProfileInput.IsActive);
        builder.AddAttribute(6, "MaxFileSize", MaxAvatarSize);
        // Both callbacks are non-rendering handlers, so picking or clearing a file does not
        // re-render the page on its own.
        builder.AddAttribute(7, "OnFileCleared",
            EventCallback.Factory.Create(this, EventUtil.AsNonRenderingEventHandler(OnAvatarCleared)));
        builder.AddAttribute(8, "OnFileChanged",
            EventCallback.Factory.Create<InputFileChangeEventArgs>(this, EventUtil.AsNonRenderingEventHandler<InputFileChangeEventArgs>(OnAvatarChanged)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the dial-code select and the masked mobile number input; the mask and placeholder
    /// follow the chosen dial code.
    /// </summary>
    private void BuildMobileField(RenderTreeBuilder builder, int sequence)
    {
        var profile = ProfileInput!;
        // Duplicate dial codes are removed; the current code sorts first and the rest follow
        // alphabetically.
        var dialCodes = profile.Countries
            .Select(s => s.DialCode)
            .Distinct()
            .OrderBy(o => o == profile.PhoneCode ? 0 : 1)
            .ThenBy(d => d);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-full");
        builder.AddMarkupContent(2, "<label for=\"MobileNumber\" class=\"form-label\">Mobile Number</label>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "input-validation");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex gap-2");

        builder.OpenComponent<Select<string, string>>(7);
        builder.AddAttribute(8, "Required", true);
        builder.AddAttribute(9, "Id", "PhoneCode");
        builder.AddAttribute(10, "Class", "!w-[140px] shrink-0");
        builder.AddAttribute(11, "IsEnabled", profile.IsActive);
        builder.AddAttribute(12, "Items", dialCodes);
        builder.AddAttribute(13, "ValueField", (Func<string, string>)(item => item));
        builder.AddAttribute(14, "Value", profile.PhoneCode);
        builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, v => profile.PhoneCode = v));
        builder.AddAttribute(16, "ValueExpression", (Expression<Func<string>>)(() => profile.PhoneCode));
        // Search box inside the select popover, filtering the same dial-code list.
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(b => BuildSearch<string>(b, dialCodes, w => w)));
        builder.AddAttribute(18, "DisplayName", (RenderFragment<string>)(item => b => BuildSpan(b, item)));
        builder.AddAttribute(19, "PopoverContentItem",
            (RenderFragment<(Select<string, string>, ObjectAccessor<string>)>)(e => b => BuildSpan(b, e.Item2.Value)));
        builder.CloseComponent();

        builder.OpenComponent<InputMask>(20);
        builder.AddAttribute(21, "type", "tel");
        builder.AddAttribute(22, "id", "MobileNumber");
        // Input length is capped by PhoneValidator's limit, cast to the nullable long the
        // component takes.
        builder.AddAttribute(23, "MaxLength", (long?)PhoneValidator.MaxLength);
        builder.AddAttribute(24, "IsEnabled", profile.IsActive);
        builder.AddAttribute(25, "Class", "form-input");
        // Built from the current PhoneCode, so changing the dial code changes the mask and
        // placeholder on the next render.
        builder.AddAttribute(26, "Mask", PhoneValidator.GenerateMask(profile.PhoneCode));
        builder.AddAttribute(27, "CharacterPattern", PhoneValidator.PhonePattern);
        builder.AddAttribute(28, "Placeholder", PhoneValidator.GeneratePlaceholder(profile.PhoneCode));
        builder.AddAttribute(29, "aria-label", "Mobile number");
        builder.AddAttribute(30, "Value", profile.MobileNumber);
        builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<string>(this, v => profile.MobileNumber = v));
        builder.AddAttribute(32, "ValueExpression", (Expression<Func<string>>)(() => profile.MobileNumber));
        builder.CloseComponent();

        builder.CloseElement();
        BuildValidationMessage(builder, 33, () => profile.MobileNumber);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders text in a span; null renders an empty span.
    /// </summary>
    private static void BuildSpan(RenderTreeBuilder builder, string? text)
    {
        builder.OpenElement(0, "span");
        builder.AddContent(1, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a search box whose filter keeps items whose text contains the query, ignoring case.
    /// An empty query keeps the whole list; for example "4" matches "+44" and "+49".
    /// </summary>
    private static void BuildSearch<TItem>(RenderTreeBuilder builder, IEnumerable<TItem>? items, Func<TItem, string> text)
    {
        builder.OpenComponent<AutoCompleteSearch<TItem>>(0);
        builder.AddAttribute(1, "Items", items);
        builder.AddAttribute(2, "Class", "w-full form-input");
        builder.AddAttribute(3, "Placeholder", "Search");
        builder.AddAttribute(4, "SearchFunc",
            (Func<string, IEnumerable<TItem>, Task<IEnumerable<TItem>>>)((x, list) =>
                Task.FromResult<IEnumerable<TItem>>(list.WhereIIf(!x.IIsNullOrEmpty(),
                    w => text(w).Contains(x, StringComparison.OrdinalIgnoreCase)))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the day, month and year selects plus one validation message for the whole birthday.
    /// </summary>
    private void BuildBirthDayField(RenderTreeBuilder builder, int sequence)
    {
        var profile = ProfileInput!;
        // Day choices are 1 to 31 until both year and month are set, then shrink to that month's
        // length.
        var daysInMonth = profile.BirthDay.Year > 0 && profile.BirthDay.Month > 0
            ? DateTime.DaysInMonth(profile.BirthDay.Year, profile.BirthDay.Month)
            : 31;
        // Eighty-three years counted up from a hundred years before the current year, shown newest
        // first. For current year Y they run from Y-18 down to Y-100.
        var years = Enumerable.Range(DateTime.Now.AddYears(-100).Year, 83).OrderByDescending(d => d);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex flex-col xl:flex-row gap-y-3 gap-x-5");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "w-full");
        builder.AddMarkupContent(4, "<label class=\"form-label\">Date of birth</label>");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "w-full input-validation");
        // The error for the whole birthday is placed above the three selects.
        BuildValidationMessage(builder, 7, () => profile.BirthDay);
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "flex gap-4");
        // Day has no change hook; only month and year changes clamp the day.
        BuildDatePartSelect(builder, 10, "BirthDay", Enumerable.Range(1, daysInMonth), "DD*",
            profile.BirthDay.Day, v => profile.BirthDay.Day = v, () => profile.BirthDay.Day, null);
        BuildDatePartSelect(builder, 11, "BirthDay.Month", Enumerable.Range(1, 12), "MM*",
            profile.BirthDay.Month, v => profile.BirthDay.Month = v, () => profile.BirthDay.Month, MonthChanged);
        BuildDatePartSelect(builder, 12, "BirthDay.Year", years, "YYYY*",
            profile.BirthDay.Year, v => profile.BirthDay.Year = v, () => profile.BirthDay.Year, YearChanged);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one required integer select; an item of 0 shows the grey placeholder, and
    /// onValueChanged is wired only when given.
    /// </summary>
    private void BuildDatePartSelect(RenderTreeBuilder builder, int sequence, string id, IEnumerable<int> items, string placeholder,
        int value, Action<int> setValue, Expression<Func<int>> valueExpression, Action<int>? onValueChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-full input-validation");
        builder.OpenComponent<Select<int, int>>(2);
        builder.AddAttribute(3, "Required", true);
        builder.AddAttribute(4, "Id", id);
        builder.AddAttribute(5, "IsEnabled", ProfileInput!.IsActive);
        if (onValueChanged is not null)
        {
            builder.AddAttribute(6, "OnValueChanged", EventCallback.Factory.Create<int>(this, onValueChanged));
        }
        builder.AddAttribute(7, "Items", items);
        builder.AddAttribute(8, "ValueField", (Func<int, int>)(item => item));
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.AddAttribute(12, "DisplayName", (RenderFragment<int>)(item => b =>
        {
            // 0 is the unset value, so it shows the placeholder rather than a number.
            if (item == 0)
            {
                b.OpenElement(0, "span");
                b.AddAttribute(1, "class", "text-grey");
                b.AddContent(2, placeholder);
                b.CloseElement();
                return;
            }
            b.AddContent(3, item);
        }));
        builder.AddAttribute(13, "PopoverContentItem",
            (RenderFragment<(Select<int, int>, ObjectAccessor<int>)>)(e => b => BuildSpan(b, $"{e.Item2.Value:00}")));
        builder.CloseComponent();
        BuildValidationMessage(builder, 14, valueExpression);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the country select: the profile's current country first, then the rest by name, with
    /// the ISO code stored as the value.
    /// </summary>
    private void BuildCountryField(RenderTreeBuilder builder, int sequence)
    {
        var profile = ProfileInput!;
        // Distinct uses CountryDto's own equality.
        var countries = profile.Countries
            .Distinct()
            .OrderBy(o => o.IsoCode == profile.Country ? 0 : 1)
            .ThenBy(d => d.Name);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-full");
        builder.AddMarkupContent(2, "<label class=\"form-label\">Country</label>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "input-validation");
        builder.OpenComponent<Select<CountryDto, string>>(5);
        builder.AddAttribute(6, "Required", true);
        builder.AddAttribute(7, "Id", "Country");
        builder.AddAttribute(8, "IsEnabled", profile.IsActive);
        builder.AddAttribute(9, "Items", countries);
        builder.AddAttribute(10, "ValueField", (Func<CountryDto, string>)(item => item.IsoCode));
        builder.AddAttribute(11, "Value", profile.Country);
        builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, v => profile.Country = v));
        builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => profile.Country));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(b => BuildSearch<CountryDto>(b, null, c => c.Name)));
        // A null item, meaning no country is chosen, shows "Select country".
        builder.AddAttribute(15, "DisplayName", (RenderFragment<CountryDto>)(item => b => BuildSpan(b, item?.Name ?? "Select country")));
        builder.AddAttribute(16, "PopoverContentItem",
            (RenderFragment<(Select<CountryDto, string>, ObjectAccessor<CountryDto>)>)(e => b => BuildSpan(b, e.Item2.Value.Name)));
        builder.CloseComponent();
        BuildValidationMessage(builder, 17, () => profile.Country);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a read-only credit balance taken from the current guest, formatted with the site
    /// currency sign.
    /// </summary>
    private void BuildCreditBalance(RenderTreeBuilder builder, int sequence)
    {
        // A missing guest or balance is shown as zero.
        var balance = (string)Currency.Create(CurrencySign, ContentStore.CurrentGuest?.Value?.CurrentBalance ?? 0m);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-full");
        builder.AddMarkupContent(2, "<label class=\"form-label\">Credit Balance</label>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "relative flex w-full flex-wrap items-stretch");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "flex items-center whitespace-nowrap border border-current-mix border-r-0 px-3 py-[0.25rem] text-center text-base font-normal leading-[1.6] text-secondary");
        builder.OpenElement(7, "svg");
        builder.AddAttribute(8, "class", "w-5 h-5");
        builder.OpenElement(9, "use");
        builder.AddAttribute(10, "href", CustomIcons.Balance);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(11, "input");
        builder.AddAttribute(12, "disabled", "disabled");
        builder.AddAttribute(13, "class", "form-input block flex-auto w-auto border border-current-mix");
        // A plain disabled input rather than InputText, so the balance is not bound to the form
        // model.
        builder.AddAttribute(14, "value", balance);
        builder.AddAttribute(15, "aria-label", "Current Ballance");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
