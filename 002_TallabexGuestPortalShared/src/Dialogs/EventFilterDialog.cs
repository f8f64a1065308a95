/*
 * Builds an event filter dialog with choices for date range, sale group, team gender and
 * competition, rendered directly through a RenderTreeBuilder. On initialization it applies its
 * dialog options, takes its reactive filter variables from the injected app store and subscribes
 * rules that keep them consistent. Those rules clear both dates when the custom-date switch goes
 * off, drop a gender or competition that a newly chosen sale group or gender no longer allows, and
 * cap and order the two dates. OnInitAsync then fetches the icon base address and the filter data;
 * until that data arrives the loading indicator is shown and the filter markup is skipped. Apply
 * closes the dialog with a FilterDataModel holding the variables, and Clear all resets them.
 */
using System;
using System.Extensions;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Reactive.Bindings.Notifiers;
using Rx.Net;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.Events;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public sealed partial class EventFilterDialog : BaseDialogView
{
    /// <summary>
    /// Static and shared by every instance of the dialog; OnInitialized passes it to
    /// Dialog.SetOptions so the dialog opens at the "xl" maximum width.
    /// </summary>
    private static Tallabex.AspNetCore.WebAssembly.Theming.Components.DialogOptions DialogOptions = new()
    {
        MaxWidth = "xl",
    };
    
    [Inject]
    private IAppStore AppStore { get; set; }
    
    private FilterDataDto FilterSource { get; set; }
    
    private string BaseUrl { get; set; }
    
    #region Filters

    /// <summary>
    /// Tracks whether the custom date range panel is open; the date subscription in OnInitialized
    /// reacts to its changes by clearing or seeding DateFrom and DateTo.
    /// </summary>
    private BooleanNotifier DateOpen { get; set; }

    private RxVar<DateTime?> DateFrom { get; set; }

    private RxVar<DateTime?> DateTo { get; set; }
    
    private RxVar<SaleGroupFilterItemDto> SaleGroup { get; set; }
    
    private RxVar<EventCompetitionFilterItemDto> Competition { get; set; }

    private RxVar<EventCompetitionGenderEnum?> Gender { get; set; }

    private RxVar<int?> NumberOfTickets { get; set; }
    
    #endregion

    public EventFilterDialog()
    {
        DateOpen = new(false);
    }

    /// <summary>
    /// Each subscription below is tied to the component's lifetime through DisposeWith(this), so it
    /// stops when the dialog is disposed.
    /// </summary>
    protected override void OnInitialized()
    {
        Dialog.SetOptions(DialogOptions);
        
        // Takes the filter variables the store exposes, so the dialog opens with whatever filters
        // the store currently holds.
        DateFrom = AppStore.DateFrom.Value;
        DateTo = AppStore.DateTo.Value;
        SaleGroup = AppStore.SaleGroup.Value;
        Gender = AppStore.Gender.Value;
        Competition = AppStore.Competition.Value;
        NumberOfTickets = AppStore.NumberOfTickets.Value;
        
        // Runs before the DateOpen subscription exists, so opening the panel for an existing start
        // date does not go through the seeding rule below.
        if (DateFrom.Value.HasValue)
            DateOpen.TurnOn();
        
        // DistinctUntilChanged passes on only real switches, so setting the same value twice does
        // not clear or reseed the dates again.
        DateOpen
            .DistinctUntilChanged()
            .Subscribe(x =>
            {
                // Switching off clears both dates. Switching on seeds any missing date with now
                // and now plus one day, so the inputs never open empty.
                if (!x)
                {
                    DateFrom.Value = null;
                    DateTo.Value = null;
                }else if (DateFrom.Value == null || DateTo.Value == null)
                {
                    DateFrom.Value = DateTime.Now;
                    DateTo.Value = DateTime.Now.AddDays(1);
                }
            })
            .DisposeWith(this);
        
        // Skip(1) ignores the first value SaleGroup emits, so only later selections run this rule.
        // A null selection ("All") leaves gender and competition alone.
        SaleGroup
            .Skip(1)
            .Subscribe(x =>
            {
                if (x != null)
                {
                    // Gender applies only to sport categories: when no event category of the
                    // chosen sale group has IsSport set, the gender choice is cleared. The Team
                    // buttons are disabled by the same test.
                    if (!FilterSource.EventCategories.Any(a => a.SaleGroupId == x.Id && a.IsSport))
                        Gender.Value = null;
                    
                    // Keeps the chosen competition only while it still appears in the list
                    // Competitions() returns for the new selection.
                    if (Competition.Value != null && !Competitions().Any(w => w.Id == Competition.Value.Id))
                        Competition.Value = null;
                }
            })
            .DisposeWith(this);

        // When a gender is chosen, a competition missing from the Competitions() list is dropped.
        // Returning to null (all teams) keeps the current competition.
        Gender
            .Skip(1)
            .Subscribe(x =>
            {
                if (x is not null && Competition.Value != null && !Competitions().Any(w => w.Id == Competition.Value.Id))
                        Competition.Value = null;
            })
            .DisposeWith(this);

        // Holds the start date within a year of today and keeps the end date after it.
        DateFrom
            .Skip(1)
            .Subscribe(x =>
            {
                // The cap is now plus one year minus one day, which matches the From input's max
                // attribute. Writing DateFrom here emits again, but the capped value is not above
                // the cap, so the second pass only runs the ordering check.
                if (x > DateTime.Now.AddYears(1).AddDays(-1))
                {
                    DateFrom.Value = DateTime.Now.AddYears(1).AddDays(-1);
                    x = DateFrom.Value;
                }

                // If DateTo is null the lifted comparison is false and DateTo stays null. Example:
                // with DateTo two days ahead and a new start three days ahead, DateTo becomes four
                // days ahead.
                if (x != null && DateTo.Value <= x)
                    DateTo.Value = x.Value.AddDays(1);
            })
            .DisposeWith(this);
        
        DateTo
            .Skip(1)
            .Subscribe(x =>
            {
                // The end date may reach one full year from now, one day further than the start
                // date, so an end date stays possible after a capped start.
                if (x > DateTime.Now.AddYears(1))
                    DateTo.Value = DateTime.Now.AddYears(1);
                
                // This check uses the x this handler received, not the capped value, and moves an
                // end date on or before the start to the day after the start.
                if (x != null && DateFrom.Value >= x)
                    DateTo.Value = DateFrom.Value?.AddDays(1);
            })
            .DisposeWith(this);
        
        base.OnInitialized();
    }

    /// <summary>
    /// BaseUrl must be set before the competition icons render, since their sources are built from
    /// it. Loading the filter data ends the loading state in the render tree.
    /// </summary>
    protected override async Task OnInitAsync()
    {
        BaseUrl = await SettingProvider.GetEventsCompetitionAddressAsync();

        await LoadFilter();

        await base.OnInitAsync();
    }

    private async Task LoadFilter()
    {
        FilterSource = await AppStore.GetFilterDataAsync();
    }

    /// <summary>
    /// Passes the variables themselves, not their current values, as the dialog result.
    /// </summary>
    protected override async Task Close()
    {
        await Dialog.CloseAsync(new FilterDataModel()
        {
            DateFrom = DateFrom,
            DateTo = DateTo,
            Competition = Competition,
            Gender = Gender,
            NumberOfTickets = NumberOfTickets,
            SaleGroup = SaleGroup
        });
    }
    
    /// <summary>
    /// Turning DateOpen off also clears the dates through its subscription when the switch changes;
    /// the explicit nulls cover the case where it was already off.
    /// </summary>
    private void ClearFilter()
    {
        DateOpen.TurnOff();
        DateFrom.Value = null;
        DateTo.Value = null;
        SaleGroup.Value = null;
        Competition.Value = null;
        Gender.Value = null;
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match each element across renders;
    /// the loop bodies reuse theirs and rely on SetKey to tell the repeated items apart.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Dialog>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.LoadingIndicator>(2);
            content.AddAttribute(3, "InitializingClass", "min-h-screen-60");
            // The indicator stays in its initializing state while FilterSource is null. The child
            // fragment also returns early in that case, because everything it renders reads from
            // FilterSource.
            content.AddAttribute(4, "Initializing", FilterSource == null);
            content.AddAttribute(5, "ChildContent", (RenderFragment)(filters =>
            {
                if (FilterSource == null)
                    return;

                filters.OpenElement(6, "div");
                filters.AddAttribute(7, "class", "grid gap-y-4");

                // Date
                filters.OpenElement(8, "div");
                filters.AddMarkupContent(9, "<label class=\"form-label mb-3 mt-0\">Date</label>");
                filters.OpenElement(10, "div");
                filters.AddAttribute(11, "class", "flex gap-2");

                filters.OpenElement(12, "button");
                // "All Dates" only switches the panel off; clearing the dates is left to the
                // DateOpen subscription.
                filters.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DateOpen.Value = false));
                // Highlighting follows DateFrom, not DateOpen, so the chosen button reflects
                // whether a start date is actually set.
                filters.AddAttribute(14, "class", "btn btn-md btn-bordered typography-h6 text-xs transition " + (DateFrom.Value == null ? "btn-primary" : "btn-quaternary"));
                filters.AddContent(15, "All Dates");
                filters.CloseElement();

                filters.OpenElement(17, "button");
                filters.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DateOpen.Value = true));
                filters.AddAttribute(19, "class", "btn btn-md btn-bordered typography-h6 text-xs transition " + (DateFrom.Value != null ? "btn-primary" : "btn-quaternary"));
                filters.AddContent(20, "Custom date");
                filters.CloseElement();

                filters.CloseElement();

                // The From and To inputs exist only while the custom range is open.
                if (DateOpen.Value)
                {
                    filters.OpenElement(21, "div");
                    filters.AddAttribute(22, "class", "mt-4 mr-4 flex flex-wrap items-center gap-2 " + AnimateBook.Build(AnimateBook.Faster(AnimateBook.FadingEntrances.FadeInDown)));

                    filters.OpenElement(23, "div");
                    filters.AddAttribute(24, "class", "flex items-center gap-2 w-full lg:w-auto");
                    filters.AddMarkupContent(25, "<label for=\"fromDate\">From</label>");
                    filters.OpenElement(26, "input");
                    filters.AddAttribute(27, "name", "fromDate");
                    // Limits the browser picker to today through one year minus a day. The
                    // DateFrom subscription enforces the same upper bound on values that bypass
                    // the picker.
                    filters.AddAttribute(28, "min", DateTime.Now.Date.ToString("yyyy-MM-dd"));
                    filters.AddAttribute(29, "max", DateTime.Now.Date.AddYears(1).AddDays(-1).ToString("yyyy-MM-dd"));
                    filters.AddAttribute(30, "type", "date");
                    filters.AddAttribute(31, "class", "form-input w-full lg:w-fit");
                    // Values are formatted and parsed as yyyy-MM-dd with the invariant culture,
                    // the format HTML date inputs use, so binding does not depend on the user's
                    // locale.
                    filters.AddAttribute(32, "value", BindConverter.FormatValue(DateFrom.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    filters.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, value => DateFrom.Value = value, DateFrom.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    // Tells the renderer that the onchange binder updates the value attribute,
                    // completing the two-way binding.
                    filters.SetUpdatesAttributeName("value");
                    filters.CloseElement();
                    filters.CloseElement();

                    filters.OpenElement(35, "div");
                    filters.AddAttribute(36, "class", "flex items-center gap-2 w-full lg:w-auto");
                    filters.AddMarkupContent(37, "<label for=\"toDate\">To</label>");
                    filters.OpenElement(38, "input");
                    // The To picker starts the day after the chosen start date, or tomorrow if
                    // none is set. Example: a start date three days ahead makes four days ahead
                    // the earliest end.
                    var toMin = DateFrom.Value == null
                        ? DateTime.Now.Date.AddDays(1).Date
                        : DateFrom.Value.Value.AddDays(1).Date;
                    filters.AddAttribute(39, "min", toMin.ToString("yyyy-MM-dd"));
                    filters.AddAttribute(40, "max", DateTime.Now.Date.AddYears(1).ToString("yyyy-MM-dd"));
                    filters.AddAttribute(41, "name", "toDate");
                    filters.AddAttribute(42, "type", "date");
                    filters.AddAttribute(43, "class", "form-input w-full lg:w-fit ml-5 lg:ml-auto");
                    filters.AddAttribute(44, "value", BindConverter.FormatValue(DateTo.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    filters.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this, value => DateTo.Value = value, DateTo.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    filters.SetUpdatesAttributeName("value");
                    filters.CloseElement();
                    filters.CloseElement();

                    filters.CloseElement();
                }

                filters.CloseElement();

                filters.AddMarkupContent(46, "<hr>");

                // Type of event
                filters.OpenElement(47, "div");
                filters.AddMarkupContent(48, "<label class=\"form-label mb-3 mt-0\">Type of event</label>");
                filters.OpenElement(49, "div");
                filters.AddAttribute(50, "class", "flex flex-wrap gap-2");

                filters.OpenElement(51, "button");
                filters.AddAttribute(52, "type", "button");
                filters.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaleGroup.Value = null));
                filters.AddAttribute(54, "class", "btn btn-md btn-bordered typography-h6 text-xs transition " + (SaleGroup.Value == null ? "btn-primary" : "btn-quaternary"));
                filters.AddContent(55, "All");
                filters.CloseElement();

                foreach (var saleGroup in FilterSource.SaleGroups)
                {
                    filters.OpenElement(56, "button");
                    filters.AddAttribute(57, "type", "button");
                    // Each button's lambda captures its own loop variable, so every button selects
                    // its own sale group.
                    filters.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaleGroup.Value = saleGroup));
                    filters.AddAttribute(59, "class", "btn btn-md btn-bordered typography-h6 text-xs transition " + (SaleGroup.Value?.Id == saleGroup.Id ? "btn-primary" : "btn-quaternary"));
                    // Keying by Id lets the diff match buttons to sale groups when the list
                    // changes.
                    filters.SetKey(saleGroup.Id);
                    filters.AddContent(60, saleGroup.Name);
                    filters.CloseElement();
                }

                filters.CloseElement();
                filters.CloseElement();

                filters.AddMarkupContent(61, "<hr>");

                // Team
                filters.OpenElement(62, "div");
                filters.AddMarkupContent(63, "<label class=\"form-label mb-3 mt-0\">Team</label>");
                filters.OpenElement(64, "div");
                filters.AddAttribute(65, "class", "flex flex-wrap gap-2");

                filters.OpenElement(66, "button");
                filters.AddAttribute(67, "type", "button");
                filters.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Gender.Value = null));
                filters.AddAttribute(69, "class", "btn btn-md btn-bordered typography-h6 text-xs transition " + (Gender.Value == null ? "btn-primary" : "btn-quaternary"));
                // The first Team button stands for "no gender filter" and sets null, labelled with
                // the Neutral value's description.
                filters.AddContent(70, EventCompetitionGenderEnum.Neutral.GetDescription());
                filters.CloseElement();

                // Only enum values above zero become buttons; values at zero or below are covered
                // by the null button above.
                foreach (var gender in Enum.GetValues<EventCompetitionGenderEnum>().Where(w => (int) w > 0))
                {
                    filters.OpenElement(71, "button");
                    filters.AddAttribute(72, "type", "button");
                    filters.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Gender.Value = gender));
                    // Disabled when the chosen sale group has no sport category, matching the
                    // SaleGroup subscription that clears Gender in that case.
                    filters.AddAttribute(74, "disabled", SaleGroup.Value != null && !FilterSource.EventCategories.Any(a => a.SaleGroupId == SaleGroup.Value.Id && a.IsSport));
                    filters.AddAttribute(75, "class", "btn-md btn-bordered typography-action text-xs transition " + (Gender.Value == gender ? "btn btn-primary" : "btn btn-quaternary"));
                    filters.SetKey(gender);
                    filters.AddContent(76, gender.GetDescription());
                    filters.CloseElement();
                }

                filters.CloseElement();
                filters.CloseElement();

                filters.AddMarkupContent(77, "<hr>");

                // Competition
                filters.OpenElement(78, "div");
                filters.AddAttribute(79, "class", "pb-2");
                filters.AddMarkupContent(80, "<label class=\"form-label mb-3 mt-0\">Competition</label>");
                filters.OpenElement(81, "div");
                filters.AddAttribute(82, "class", "flex flex-wrap gap-2");

                filters.OpenElement(83, "button");
                filters.AddAttribute(84, "type", "button");
                filters.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Competition.Value = null));
                filters.AddAttribute(86, "class", "btn btn-md btn-bordered typography-action text-xs group flex items-center transition " + (Competition.Value == null ? "btn-primary" : "btn-quaternary"));
                filters.AddContent(87, "All");
                filters.CloseElement();

                // The buttons come from Competitions(), the same list the SaleGroup and Gender
                // rules check a kept competition against.
                foreach (var competion in Competitions())
                {
                    var selected = Competition.Value?.Id == competion.Id;

                    filters.OpenElement(88, "button");
                    filters.AddAttribute(89, "type", "button");
                    filters.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Competition.Value = competion));
                    filters.AddAttribute(91, "class", "btn btn-md btn-bordered typography-action text-xs group flex items-center transition " + (selected ? "btn-primary" : "btn-quaternary"));
                    filters.SetKey(competion.Id);

                    // Icons are drawn only when a path is given; Flurl appends it as a path
                    // segment of BaseUrl. The selected button adds a brightness class to its icon.
                    if (!string.IsNullOrEmpty(competion.Icon))
                    {
                        filters.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Image>(92);
                        filters.AddAttribute(93, "Src", BaseUrl.AppendPathSegment(competion.Icon).ToString());
                        filters.AddAttribute(94, "Class", "mr-2 w-auto h-5 shrink-0  " + (selected ? "brightness-[100]" : ""));
                        filters.CloseComponent();
                    }

                    filters.AddContent(95, competion.Name);
                    filters.CloseElement();
                }

                filters.CloseElement();
                filters.CloseElement();

                filters.CloseElement();
            }));
            content.CloseComponent();
        }));
        // The two action buttons swap order between small and md-and-up layouts through their
        // order classes.
        builder.AddAttribute(96, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenElement(97, "div");
            actions.AddAttribute(98, "class", "flex justify-between flex-wrap gap-6 items-center");

            actions.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Button>(99);
            // "Clear all" resets the filters but leaves the dialog open; only "Apply" closes it
            // and returns the result.
            actions.AddAttribute(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
            actions.AddAttribute(101, "class", "btn-action w-full order-2 max-md:mx-auto md:order-1 md:w-auto");
            actions.AddAttribute(102, "ChildContent", (RenderFragment)(label => label.AddContent(103, "Clear all")));
            actions.CloseComponent();

            actions.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Button>(105);
            actions.AddAttribute(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            actions.AddAttribute(107, "class", "btn btn-primary order-1 md:order-2 btn-md w-full md:w-auto");
            actions.AddAttribute(108, "ChildContent", (RenderFragment)(label => label.AddContent(109, "Apply")));
            actions.CloseComponent();

            actions.CloseElement();
        }));
        builder.CloseComponent();
    }
}
