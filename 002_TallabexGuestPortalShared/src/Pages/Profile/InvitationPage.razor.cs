/*
 * Code-behind for a Blazor page that lists and manages guest invitations for one event location,
 * identified by event and package slugs. OnInitialized sets the page title and breadcrumbs.
 * OnInitializedAsync loads the location and the event post, then applies a settings flag, and only
 * after that installs the grid's items provider. The provider fetches the invitations, works out
 * the remaining quota and feeds the grid. The send, update and send-tickets actions post to the
 * API and then refresh the grid, which runs the provider again. Most members dereference Location,
 * so they assume the initial load succeeded.
 */
using Tallabex.GuestPortal.Shared.Models;

namespace Tallabex.GuestPortal.Shared.Pages.Profile;

[Route("/guest-invitations/{EventSlug}/{PackageSlug}")]
[Route("/profile/my-events/guest-invitations/{EventSlug}/{PackageSlug}/{locationId:int?}")]
public partial class InvitationPage : BasePage
{
    [Inject] protected PageLayout PageLayout { get; set; }

    [Inject] protected IContentLoader PageLoader { get; set; }

    [Parameter] public int? LocationId { get; set; }
    [Parameter] public string EventSlug { get; set; }
    [Parameter] public string PackageSlug { get; set; }

    
    protected EventStashDto Location { get; set; }
    protected EventPostDto EventPost { get; set; }

    /// <summary>
    /// Uses the post title unless it is null or whitespace; for example, a Title of "  " falls back
    /// to Location.Event?.Name.
    /// </summary>
    protected string EventName => string.IsNullOrWhiteSpace(EventPost?.Title) ? Location.Event?.Name : EventPost?.Title;
    
    protected GuestInvitationStatusTypeEnum SelectedStatus { get; set; }
    protected List<InvitationItemDto> AllInvitationsList { get; set; }
    protected int MaxInvitationForSend { get; set; }
    protected int AvailableInvitationForSend { get; set; }
    public bool UsesDefaultTicketingProvider => Location.Stash.TicketProvider == TicketProviderEnum.Default;

    protected bool CanSendInvitation()
    {
        // Compares against local DateTime.Now, so sending is allowed only while the event's start
        // time is still in the future.
        return Location.Event != null && Location.Event.StartTime > DateTime.Now;
    }
    
    protected bool CanSendTickets(InvitationItemDto item)
    {
        // Three conditions must all hold: an event must exist, its MovingSeatsCutOff must already
        // have passed, and the row must be Confirmed. A Pending row past the cutoff gives false.
        return Location.Event == null
            ? false
            : Location.Event.MovingSeatsCutOff < DateTime.Now
                ? item.Status == GuestInvitationStatusTypeEnum.Confirmed
                : false;
    }
    
    /// <summary>
    /// Rebuilt on each access from the last provider fetch and narrowed to this event and stash; it
    /// is empty until the grid has loaded.
    /// </summary>
    protected List<InvitationItemDto> EventInvitationsList => AllInvitationsList?
            .Where(e => e.EventId == Location.EventId && e.StashId == Location.StashId)
            .ToList()
        ?? new List<InvitationItemDto>();
    
    protected static readonly List<GuestInvitationStatusTypeEnum> Statuses = new()
        { GuestInvitationStatusTypeEnum.Pending, GuestInvitationStatusTypeEnum.Confirmed, GuestInvitationStatusTypeEnum.Declined };

    protected readonly AsyncReactiveCommand SendInvitationCommand;
    protected readonly AsyncReactiveCommand DownloadCommand;

    public InvitationPage()
    {
        // Each command runs its handler when executed, and DisposeWith ties the subscription's
        // lifetime to the page.
        SendInvitationCommand = new AsyncReactiveCommand().WithSubscribe(OnSubmit).DisposeWith(this);
        DownloadCommand = new AsyncReactiveCommand().WithSubscribe(DownloadInvitations).DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        SetPage(new PageInfoDto()
        {
            Title = "Guest Invitations",
            Slug = Navigation.CurrentUrl.Path
        });

        // The "My Events" crumb is added only on the profile route and must come before "Guest
        // Invitations" so the trail reads in order.
        if (Navigation.CurrentUrl.PathSegments.Contains("profile"))
        {
            PageLayout.BreadcrumbItems.Add(new BreadcrumbItem("My Events", "profile/my-events"));
        }

        PageLayout.BreadcrumbItems.Add(new BreadcrumbItem("Guest Invitations"));

        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        // Both slugs are required; otherwise the page is marked not found and itemsQueryable is
        // never assigned.
        if (string.IsNullOrWhiteSpace(EventSlug) || string.IsNullOrWhiteSpace(PackageSlug))
        {
            NotFound = true;
            return;
        }

        try
        {
            // The result is stored under the "EventStashDto" key. The request goes to the
            // hospitality or api target depending on IsHospitality(), and a null LocationId is
            // left out of the query.
            var result = await StateService.GetOrAddWithHttpStatusCheck("EventStashDto", () => 
                Http.Request(
                        "profile/guest-stash",
                        IsHospitality() ? "hospitality" : "api"
                    )
                    .SetQueryParams(new { EventSlug, PackageSlug, locationId = LocationId },
                            NullValueHandling.Ignore)
                    .GetJsonAsync<EventStashDto>(HttpCompletionOption.ResponseContentRead,
                        TokenSource.Token));

            // Location is assigned only after the post loads, and ApplySettings must run after
            // that assignment because it reads Location.StashType.
            EventPost = await PageLoader.LoadPostAsync<EventPostDto>("upcoming-events", EventSlug, TokenSource.Token);
            Location = result.Value;
            
            await ApplySettings();
 
            StateHasChanged();
        }
        catch (NotFoundException)
        {
            NotFound = true;
            return;
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
            return;
        }

        // Reached only when the location loaded; both catch branches return first, so a failed
        // load leaves the grid with no provider.
        itemsQueryable = async req =>
        {
            try
            {
                // Cached under the "InvitationDto" key and cancelled through the grid request's
                // token.
                var responseResult = await StateService.GetOrAddValue("InvitationDto", () =>
                    Http.Request(
                            "invitations",
                            "Api"
                        )
                        .SetQueryParams(new { eventId = Location.EventId, stashId = Location.StashId },
                            NullValueHandling.Ignore)
                        .GetJsonAsync<InvitationDto>(HttpCompletionOption.ResponseContentRead, req.CancellationToken));

                AllInvitationsList = responseResult.Invitations;
                MaxInvitationForSend = responseResult.MaxInvitationForSend;
                // Declined invitations do not count against the quota, and the result is floored
                // at zero. With a max of 10, three pending, two confirmed and one declined give 5;
                // twelve non-declined give 0.
                AvailableInvitationForSend = Math.Max(0, MaxInvitationForSend - responseResult.Invitations
                    .Where(e => e.EventId == Location.EventId 
                                && e.StashId == Location.StashId 
                                && e.Status != GuestInvitationStatusTypeEnum.Declined)
                    .Count());
                
                await InvokeStateHasChanged();
                // The grid receives the whole filtered list with its count; the request's start
                // index and page size are not applied here.
                return GridItemsProviderResult.From(this.EventInvitationsList, EventInvitationsList.Count);
            }
            catch (FlurlHttpException exception) when (exception.StatusCode == StatusCodes.Status404NotFound)
            {
                // A 404 marks the page not found and gives the grid an empty result instead of an
                // error alert.
                NotFound = true;
                await InvokeStateHasChanged();
                return GridItemsProviderResult.From(new List<InvitationItemDto>(), 0);

            }
            catch (Exception exception)
            {
                await this.AlertErrorAsync(exception);
                return GridItemsProviderResult.From(new List<InvitationItemDto>(), 0);
            }
        };

        await base.OnInitializedAsync();
    }

    private async Task ApplySettings()
    {
        var restrictInvitations = await SettingProvider.GetAsync("RestrictInvitationOnlyForSuites", false);
        // Invitations are restricted only when the setting is true (it defaults to false) and the
        // stash is not Suites.
        InvitationsAreRestricted = Location.StashType != StashTypeEnum.Suites && restrictInvitations;
    }

    protected SendInvitationModel Input { get; } = new();

    /// <summary>
    /// Suggests people invited to other events or stashes who have no invitation here, one entry
    /// per email. An empty query returns all of them; otherwise matching is a case-insensitive
    /// substring test on name or email, so "ann" matches "Joanne".
    /// </summary>
    protected async Task<IEnumerable<InvitationItemDto>> Search(string value)
    {
        await Task.CompletedTask;

        var eventStashInvitations = EventInvitationsList
            .Select(s => s.Email)
            .Distinct()
            .ToArray();

        var restInvitations = AllInvitationsList?
            .DistinctBy(d => d.Email)
            .Where(w => !eventStashInvitations.Contains(w.Email))
            ?? Enumerable.Empty<InvitationItemDto>();
        
        if (string.IsNullOrEmpty(value))
            return restInvitations.ToArray();

        return restInvitations
            .Where(x =>
                x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase)
                || x.Email.Contains(value, StringComparison.InvariantCultureIgnoreCase))
            .ToArray();
    }

    /// <summary>
    /// The email is filled from the chosen person only when it is still blank, so an address the
    /// user typed is kept.
    /// </summary>
    protected async Task SelectNameAutocomplete(InvitationItemDto item)
    {
        Input.FullName = item.Name;
        await AutocompleteNameRef.SetSelected(item.Name);
        if (string.IsNullOrWhiteSpace(Input.Email))
        {
            Input.Email = item.Email;
            await AutocompleteEmailRef.SetSelected(item.Email);
        }
    }

    protected async Task SelectEmailAutocomplete(InvitationItemDto item)
    {
        Input.Email = item.Email;
        await AutocompleteEmailRef.SetSelected(item.Email);
    }

    protected SearchInput<InvitationItemDto> AutocompleteNameRef;
    protected SearchInput<InvitationItemDto> AutocompleteEmailRef;

    private async Task OnSubmit()
    {
        try
        {
            // The checks run in order: duplicate email (exact, case-sensitive match), quota, then
            // event start. The first one that fails alerts and stops before any request is sent.
            if (EventInvitationsList.Any(i => i.Email == Input.Email))
            {
                AlertManager.Alerts.Danger("An invitation has already been sent to this e-mail address.", null, true, TimeSpan.FromSeconds(5));
                return;
            }

            if (AvailableInvitationForSend < 1)
            {
                AlertManager.Alerts.Danger("You have reached the limit of allowed email invitations!", null, true, TimeSpan.FromSeconds(5));
                return;
            }

            if (!CanSendInvitation())
            {
                AlertManager.Alerts.Danger("The event has already started and you cannot send an invitation!", null, true, TimeSpan.FromSeconds(5));
                return;
            }
            
            var request = new SendInvitationDto
            {
                FullName = Input.FullName,
                Email = Input.Email,
                EventId = Location.EventId,
                StashId = Location.StashId,
            };

            var response = await Http.Request(
                    "invitations/send",
                    "Api"
                )
                .PostJsonAsync(request)
                .ReceiveJson<OperationResult<bool>>();

            // The grid refresh, the success alert and the form reset happen only when Data is
            // true; any other response shows nothing.
            if(response is { Data: true })
            {
                await Grid.RefreshDataAsync();
                AlertManager.Alerts.Success("Guest invitation has been sent.", null, true, TimeSpan.FromSeconds(5));
                Input.FullName = string.Empty;
                Input.Email = string.Empty;
            }
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
            // The grid is refreshed after a failure as well, so it reflects whatever the server
            // now holds.
            await Grid.RefreshDataAsync();
        }
    }

    /// <summary>
    /// SelectedStatus is a single shared value, so it holds the pending choice only for the row
    /// most recently put into edit mode.
    /// </summary>
    protected void EditModeInvitation(InvitationItemDto row)
    {
        row.InEditMode = true;
        SelectedStatus = row.Status;
    }

    protected async Task ResendInvitation(InvitationItemDto row)
    {
        // Resend checks only the event start time, not the quota or duplicates. The request
        // carries the row's Id and Guid, which a new send leaves unset.
        if (!CanSendInvitation())
        {
            AlertManager.Alerts.Danger("The event has already started and you cannot send an invitation!", null, true, TimeSpan.FromSeconds(5));
            return;
        }
        
        var confirm = await ModalService.ShowMessageBox(
            "Confirmation",
            (OneOf<string, MarkupString>)"Are you sure you would like to resend the guest invitation?",
            "CONFIRM",
            null,
            "CANCEL",
            new DialogOptions()
            {
                MaxWidth = "sm",
                CloseButton = false,
                TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn)
            });

        // A null result, as from a dismissed box, counts as cancel.
        if (!confirm.GetValueOrDefault())
        {
            return;
        }

        var request = new SendInvitationDto
        {
            Id = row.Id,
            Guid = row.Guid,
            EventId = row.EventId,
            StashId = row.StashId,
            Email = row.Email
        };

        try
        {
            await Http.Request(
                    "invitations/send",
                    "Api"
                )
                .PostJsonAsync(request)
                .ReceiveJson<OperationResult<bool>>();

            // The response is not inspected, so this success notice appears whenever the post does
            // not throw.
            await this.NotificationService.Success("Guest invitation has been resent.");
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
    }

    protected async Task ShowSendTicketsDialog(InvitationItemDto row)
    {
        // Tickets already sent to the other invitations in this event and stash are collected and
        // passed to the dialog as TicketsToIgnore; the current row's own tickets are excluded.
        var ticketsToIgnore = EventInvitationsList
            .Where(x => x.Id != row.Id)
            .Where(w => w.TicketsSent is not null)
            .SelectMany(obj => obj.TicketsSent).ToArray();
        
        Console.WriteLine(ticketsToIgnore.ToJsonString());
        
        var parameters = new DialogParameters()
        {
            [nameof(SendTicketsToGuestDialog.Invitation)] = row,
            [nameof(SendTicketsToGuestDialog.GuestId)] = CurrentUser.GetGuestId(),
            [nameof(SendTicketsToGuestDialog.TicketsToIgnore)] = ticketsToIgnore
        };


        DialogReference dialog = await ModalService.Show<SendTicketsToGuestDialog>("Send tickets",
            parameters, new DialogOptions()
            {
                MaxWidth = "xl"
            });

        DialogResult result = await dialog.Result;

        // The success box and grid refresh run only when the dialog was not cancelled.
        if (!result.Cancelled)
        {
            await ModalService.ShowSuccessBox(
                new()
                {
                    Title = "Success!",
                    Message = "Tickets sent successfully!"
                });
            await Grid.RefreshDataAsync();
        }
    }

    protected async Task UpdateInvitation(InvitationItemDto row)
    {
        // The row is changed locally before the post, and the refresh in finally reloads the grid
        // whether the post succeeds or fails.
        row.InEditMode = false;
        row.Status = SelectedStatus;
        
        var request = new SendInvitationDto
        {
            Id = row.Id,
            Guid = row.Guid,
            Status = SelectedStatus
        };

        try
        {
            await Http.Request(
                    "invitations/update",
                    "Api"
                )
                .PostJsonAsync(request)
                .ReceiveJson<OperationResult<bool>>();

            AlertManager.Alerts.Success("Invitation status was changed!");
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
        finally
        {
            await Grid.RefreshDataAsync();
        }

    }

    protected void ChangeStatus(ChangeEventArgs e)
    {
        // SelectedStatus starts from the row's status when its edit opens; the select changes it.
        SelectedStatus = e.Value.ToString().ConvertTo<GuestInvitationStatusTypeEnum>();
    }

    /// <summary>
    /// Clears only the bound model; the autocomplete components keep whatever they last selected.
    /// </summary>
    protected void ResetForm()
    {
        Input.FullName = string.Empty;
        Input.Email = string.Empty;
    }

    /// <summary>
    /// Assigned in OnInitializedAsync once the location has loaded.
    /// </summary>
    protected GridItemsProvider<InvitationItemDto> itemsQueryable;
    protected HtmlGrid<InvitationItemDto> Grid;
    /// <summary>
    /// The grid shows 15 invitations per page.
    /// </summary>
    protected PaginationState pagination = new PaginationState { ItemsPerPage = 15 };

    private async Task DownloadInvitations()
    {
        try
        {
            // Hands the JS "download" function a relative report URL filtered to this event and
            // stash.
            await JSRunner.JsInvokeVoidAsync(
                "download", 
                new Url("api/reports/download-invitations")
                    .SetQueryParams(new { eventId = Location.EventId, stashId = Location.StashId},
                        NullValueHandling.Ignore)
                    .ToString()
            );
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
    }

    /// <summary>
    /// Set when the slugs are missing, when the location lookup throws NotFoundException, or when
    /// the invitations request returns 404.
    /// </summary>
    public bool NotFound { get; set; }
    /// <summary>
    /// Set by ApplySettings during initialization.
    /// </summary>
    public bool InvitationsAreRestricted { get; set; }
}
