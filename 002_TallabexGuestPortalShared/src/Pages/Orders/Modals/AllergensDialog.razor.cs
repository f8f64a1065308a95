/*
 * A modal dialog that lets the user pick a guest from the event's invitations, choose allergen and
 * dietary options for them, and return the edited FoodDietary as the dialog result. The
 * constructor wires SubmitCommand to OnSubmit. OnInitializedAsync copies FoodDietary into Input
 * and into a cloned selection list, then LoadAsync fetches the invitations, filters them and
 * builds the grid. Search and SelectNameAutocomplete drive the name autocomplete, and
 * ToggleAllergen edits the selection. FoodDietary itself is only changed in OnSubmit, after both
 * validation checks pass.
 */
using System.ReactiveExtensions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

using Flurl;
using Flurl.Http;

using Reactive.Bindings;

using OneOf;

using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.Components.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.GuestPortal.Invitations.Dtos;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Grid;
using Tallabex.Grid.Columns;
using Tallabex.Ordering.Guests;
using Tallabex.GuestPortal.Shared.Components;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals
{
    public partial class AllergensDialog : BaseDialogView
    {
        /// <summary>
        /// Each constant's value is its own name, so Allergens equals "Allergens".
        /// </summary>
        protected const string Allergens = nameof(Allergens);
        protected const string DietaryRequirements = nameof(DietaryRequirements);

        protected SearchInput<InvitationItemDto> AutocompleteNameRef;
        [Parameter]
        public int EventId { get; set; }
        [Parameter]
        public int StashId { get; set; }
        [Parameter]
        public List<ListOptionDto> AllergensList { get; set; }
        [Parameter]
        public List<ListOptionDto> DietaryOptions { get; set; }

        protected string InitialPersonName { get; set; }
        protected AsyncReactiveCommand<EditContext> SubmitCommand { get; set; }

        [Parameter]
        public FoodDietaryDto FoodDietary { get; set; } = new FoodDietaryDto();
        [Parameter]
        public List<FoodDietaryDto> SelectedFoodDietaries { get; set; } = new List<FoodDietaryDto>();
        /// <summary>
        /// Starts as an empty grid and is replaced only when LoadAsync gets a non-404 response.
        /// </summary>
        protected IJsonGrid<InvitationItemDto> HtmlGrid { get; set; } = GridFactory.CreateEmptyGrid<InvitationItemDto>();
        /// <summary>
        /// Working copy of the chosen person's name and invitation id, written back to FoodDietary
        /// only on a successful submit.
        /// </summary>
        protected SendInvitationDto Input { get; } = new();
        protected List<InvitationItemDto> AllInvitationsList { get; set; } = new();
        protected List<ListOptionDto> SelectedDietaryOptions { get; set; } = new List<ListOptionDto>();

        public AllergensDialog()
        {
            // DisposeWith(this) ties the command subscription's lifetime to this dialog.
            SubmitCommand = new AsyncReactiveCommand<EditContext>().WithSubscribe(OnSubmit)!.DisposeWith(this);
        }

        protected override async Task OnInitializedAsync()
        {
            Input.FullName = FoodDietary.PersonName;
            Input.Id = FoodDietary.InvitationId;
            // A clone is used so that toggling options does not change FoodDietary.DietaryOptions
            // until submit; if the dialog closes any other way, the original list is left as it
            // was.
            SelectedDietaryOptions = ObjectCopier.CloneJson(FoodDietary.DietaryOptions);
            InitialPersonName = FoodDietary.PersonName;
            Dialog.SetOptions(Dialog.Options with { MaxWidth = "lg", TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn) });

            await LoadAsync(TokenSource.Token);
            await base.OnInitializedAsync();
        }

        protected async Task OnSubmit(EditContext editContext)
        {
            try
            {
                if (SelectedDietaryOptions.Count == 0)
                {
                    await NotificationService.Warn("You have to select at least 1 allergen or dietary requirement");
                    return;
                }

                // Rejects a name already used by another entry, unless it is the name this entry
                // started with. Editing "Ana" and keeping "Ana" passes, but renaming her to "Ben"
                // when "Ben" exists is rejected. The comparison is exact and case-sensitive.
                if (SelectedFoodDietaries.Any(c => c.PersonName == Input.FullName) && FoodDietary.PersonName != Input.FullName)
                {
                    await NotificationService.Warn("There is already a person with that name added!");
                    return;
                }

                // Mutates the object passed in as a parameter, so the caller's reference sees the
                // new values as well as the dialog result.
                FoodDietary.PersonName = Input.FullName;
                FoodDietary.DietaryOptions = SelectedDietaryOptions;
                FoodDietary.InvitationId = Input.Id;

                await Dialog.CloseAsync(DialogResult.Ok(FoodDietary));
            }
            catch (Exception ex)
            {
                // Any exception is passed to HandleErrorAsync, and this method does not close the
                // dialog.
                await HandleErrorAsync(ex);
            }
        }

        protected void ToggleAllergen(ListOptionDto item)
        {
            // Options are matched by Id only, so calling this twice for the same item adds it and
            // then removes it.
            var selected = SelectedDietaryOptions.FirstOrDefault(c => c.Id == item.Id);

            if (selected == null)
            {
                // A new selection always starts with Quantity 1 and Selected true, and copies
                // AllowComment and Comment from the source item.
                selected = new ListOptionDto
                {
                    Id = item.Id,
                    Name = item.Name,
                    Quantity = 1,
                    Selected = true,
                    AllowComment = item.AllowComment,
                    Comment = item.Comment
                };
                SelectedDietaryOptions.Add(selected);
            }
            else
            {
                SelectedDietaryOptions.Remove(selected);
                return;
            }
        }

        private string SelectedTab { get; set; }

        protected bool HasAlreadySelectedAllergen(ListOptionDto item)
        {
            return false;
        }

        protected async Task<IEnumerable<InvitationItemDto>> Search(string value)
        {
            await Task.CompletedTask;

            // DistinctBy keeps only the first invitation for each email.
            var result = AllInvitationsList.DistinctBy(d => d.Email);
            // Every search clears the chosen id, so text typed without picking a suggestion
            // submits with a null InvitationId.
            Input.Id = null;

            if (string.IsNullOrEmpty(value))
                return result.ToArray();

            // Case-insensitive substring match on name or email; for example "ann" matches
            // "Joanna".
            return result
                .Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase) ||
                            x.Email.Contains(value, StringComparison.InvariantCultureIgnoreCase))
                .ToArray();
        }

        protected async Task SelectNameAutocomplete(InvitationItemDto item)
        {
            Input.FullName = item.Name;
            Input.Id = item.Id;
            // Needs AutocompleteNameRef to be set by the rendered component.
            await AutocompleteNameRef.SetSelected(item.Name);

            // Once LoadAsync has set Input.Email to its fixed non-empty value, this branch does
            // not run.
            if (string.IsNullOrWhiteSpace(Input.Email))
            {
                Input.Email = item.Email;
                Input.Id = item.Id;
            }
        }

        //load grid data
        protected async Task LoadAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A 404 is allowed so it does not throw. Flurl throws for other non-success
                // statuses, and those reach HandleErrorAsync.
                var response = await Http.Request("invitations", "Api").SetQueryParams(new { EventId, StashId }, NullValueHandling.Remove)
                                        .AllowHttpStatus("404")
                                        .GetAsync(cancellationToken: cancellationToken);

                // On 404 the invitation list and grid stay empty, and Input's event and stash ids
                // are left unset.
                if(response.StatusCode == 404)
                {
                    return;
                }

                var invitations = await response.GetJsonAsync<InvitationDto>();
                // Invitations are filtered again on the client to the exact event and stash.
                AllInvitationsList = invitations.Invitations
                                                .Where(e => e.EventId == EventId && e.StashId == StashId)
                                                .ToList();

                var personNames = SelectedFoodDietaries.Select(c => c.PersonName).ToList();
                // Drops any invitation whose Name exactly matches a person already in
                // SelectedFoodDietaries, so they are not offered twice.
                AllInvitationsList = AllInvitationsList.Where(c => !personNames.Contains(c.Name)).ToList();
                //maintain the ids for preselecting the event and stash when someone is added
                Input.StashId = StashId;
                Input.EventId = EventId;
                Input.Email = "validate@gmail.com";
                GenerateGrid(AllInvitationsList);
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex);
            }
        }

        /// <summary>
        /// Id and Guid are hidden columns. Name, Email and a 160-wide Status column have empty
        /// titles. The last column always shows the literal "Action", right-aligned.
        /// </summary>
        protected void GenerateGrid(IEnumerable<InvitationItemDto> source)
        {
            //grid setting up
            HtmlGrid = GridFactory.CreateGrid(source)
                .Build(columns =>
                {
                    columns.AddProperty(model => model.Id)
                        .Hidden();

                    columns.AddProperty(model => model.Guid)
                        .Hidden();

                    columns.AddProperty(model => model.Name)
                        .Titled("")
                        .Left();

                    columns.AddProperty(model => model.Email)
                        .Titled("")
                        .Left();

                    columns.AddProperty(model => model.Status)
                        .Width(160)
                        .Titled("")
                        .Centered();

                    columns.Add(x => "Action")
                        .Named("Action")
                        .Titled("Action")
                        .Right();
                })
                .ApplyDefaults()
                .Generate();
        }
    }
}
