/*
 * Blazor dialog that edits a credit card's name, type and, for event cards, its location and
 * event, then sends it to the API with a PUT. On initialization it creates the submit command and
 * then loads the location list, each location carrying its own events. StashSelected keeps
 * Input.StashId, the Selected flags on Stashes and the Events list in step; the render tree reads
 * all three. A successful submit closes the dialog, and any exception goes to HandleErrorAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Extensions;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.Models;
using Tallabex.Ordering.Payment;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards
{
    public class CreditCardModal : BaseDialogView
    {
        /// <summary>
        /// Text shown for the placeholder entry that both lists start with. It is also re-added to
        /// Events whenever a location has no events.
        /// </summary>
        private const string All = "All";

        [Parameter]
        public CreditCardDto Input { get; set; } = new CreditCardDto();

        /// <summary>
        /// Starts with only the "All" entry, which LoadAsync replaces when the API returns at least
        /// one location. Each entry's Value must parse as an int and be unique, because lookups use
        /// Single and SingleOrDefault.
        /// </summary>
        private List<SelectListItemWithEvents> Stashes { get; set; } = new List<SelectListItemWithEvents> { new SelectListItemWithEvents { Text = All } };

        private List<SelectListItem> Events { get; set; } = new List<SelectListItem> { new SelectListItem { Text = All } };

        /// <summary>
        /// Passed to FormDialog as its submit command, and read by the Submit button to show a busy
        /// state.
        /// </summary>
        private AsyncReactiveCommand<EditContext> SubmitCommand { get; set; }

        protected override void OnInitialized()
        {
            // Created here rather than in the async init so it exists before the first render,
            // which passes it to FormDialog and calls IsDisabled on it. DisposeWith ties the
            // subscription to this component.
            SubmitCommand = new AsyncReactiveCommand<EditContext>()
                .WithSubscribe(OnSubmit)
                .DisposeWith(this);
        }

        protected override async Task OnInitAsync()
        {
            await LoadAsync();
            await base.OnInitAsync();
        }

        private async Task LoadAsync()
        {
            // Fetches every location with its events in one call, using the dialog's cancellation
            // token.
            var getCardEventsDto = await Http.Request("payment/card-event-stashes", "Api").GetJsonAsync<CreditCardEventStashesDto>(
                HttpCompletionOption.ResponseContentRead, TokenSource.Token);

            // When no locations come back, the "All" placeholder stays as the only entry.
            if (getCardEventsDto.Locations.Any())
            {
                Stashes.Clear();
                Stashes.AddRange(getCardEventsDto.Locations);
            }

            // Preselects the card's current location if it is in the list, otherwise the first
            // entry. For example, StashId 3 with locations 1, 3 and 8 selects 3, while StashId
            // null selects 1.
            var selectedLocation = Stashes.SingleOrDefault(s => s.Value.ConvertTo<int>() == Input.StashId) ?? Stashes.First();
            selectedLocation.Selected = true;
            // Runs the full selection path so that Events and Input.EventId are filled before the
            // first render.
            StashSelected(selectedLocation.Value.ConvertTo<int>());
        }

        private void StashSelected(ChangeEventArgs e)
        {
            // Handler for the plain Location select. The DOM sends the option value as a string,
            // which is converted to a nullable int before taking the same path as LoadAsync.
            StashSelected(e.Value?.ToString().ConvertTo<int?>());
        }

        private void StashSelected(int? stashId)
        {
            Input.StashId = stashId;
            // Only the matching entry keeps Selected = true, so the re-rendered option list shows
            // the chosen location.
            foreach (var stash in Stashes) stash.Selected = stash.Value.ConvertTo<int>() == stashId;
            Events.Clear();
            if (Input.StashId.HasValue)
            {
                // Single needs stashId to match exactly one entry. The ids come from options
                // rendered from Stashes, so they normally do.
                Events.AddRange(Stashes.Single(s => s.Value.ConvertTo<int>() == Input.StashId).Events);
            }

            // Keeps at least one option in the Event select, so the First call below cannot fail
            // on an empty list.
            if (!Events.Any()) Events.Add(new SelectListItem { Text = All });
            // Keeps the current event if the new location offers it, otherwise falls back to the
            // first event. For example, EventId 5 with new events 7 and 9 becomes 7.
            var selectedEvent = Events.SingleOrDefault(s => s.Value.ConvertTo<int>() == Input.EventId) ?? Events.First();
            Input.EventId = selectedEvent.Value.ConvertTo<int>();
        }

        private async Task OnSubmit(EditContext editContext)
        {
            try
            {
                // General cards are not tied to a location or event, so both ids are cleared
                // before sending. A General card never sends stale values from an earlier Event
                // selection.
                if (Input.Type == CreditCardTypeEnum.General)
                {
                    Input.StashId = null;
                    Input.EventId = null;
                }

                // The API replies with OperationResult<bool>.
                var dto = await Http
                    .Request("payment/edit-card", "Api")
                    .PutJsonAsync(Input, HttpCompletionOption.ResponseContentRead, TokenSource.Token).ReceiveJson<OperationResult<bool>>();

                // The dialog stays open when Data is false.
                if (dto.Data)
                {
                    await Dialog.CloseAsync();
                }
            }
            catch (Exception e)
            {
                await HandleErrorAsync(e);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed per call site so the Blazor diff can match frames
            // between renders.
            builder.OpenComponent<FormDialog>(0);
            builder.AddAttribute(1, "Model", Input);
            builder.AddAttribute(2, "Command", SubmitCommand);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildFormContent);
            // Both this attribute and the fragment parameters below are evaluated again on every
            // render, so they pick up changes to Input and to the lists.
            builder.AddAttribute(69, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Attaches FluentValidation to the form's EditContext so that the ValidationMessage
            // components below show its errors.
            builder.OpenComponent<FluentValidationValidator>(4);
            builder.CloseComponent();

            builder.OpenElement(6, "section");
            builder.AddAttribute(7, "class", "flex flex-col gap-6");
            builder.OpenComponent<PageAlert>(8);
            builder.CloseComponent();

            builder.OpenElement(10, "fieldset");
            builder.AddMarkupContent(11, "<label for=\"CardName\" class=\"form-label\">Card Name</label>");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "input-validation");
            builder.OpenComponent<InputText>(14);
            builder.AddAttribute(15, "id", "CardName");
            builder.AddAttribute(16, "class", "form-input");
            builder.AddAttribute(17, "aria-label", "Name");
            builder.AddAttribute(18, "Value", Input.CardName);
            builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.CardName = value));
            builder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => Input.CardName));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(22);
            builder.AddAttribute(23, "For", (Expression<Func<string>>)(() => Input.CardName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "fieldset");
            builder.AddMarkupContent(26, "<label for=\"CardType\" class=\"form-label\">Card Type</label>");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "input-validation");
            builder.OpenComponent<Select<CreditCardTypeEnum, CreditCardTypeEnum>>(29);
            builder.AddAttribute(30, "Required", true);
            builder.AddAttribute(31, "Id", "CardType");
            // Offers every CreditCardTypeEnum value, each shown through its description text.
            builder.AddAttribute(32, "Items", (IEnumerable<CreditCardTypeEnum>)Enum.GetValues<CreditCardTypeEnum>());
            builder.AddAttribute(33, "ValueField", (Func<CreditCardTypeEnum, CreditCardTypeEnum>)(item => item));
            builder.AddAttribute(34, "Value", Input.Type);
            // Changing the type re-renders the form, which shows or hides the Location and Event
            // fields below.
            builder.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<CreditCardTypeEnum>(this, value => Input.Type = value));
            builder.AddAttribute(36, "ValueExpression", (Expression<Func<CreditCardTypeEnum>>)(() => Input.Type));
            builder.AddAttribute(37, "DisplayName", (RenderFragment<CreditCardTypeEnum>)(item => itemBuilder =>
            {
                itemBuilder.OpenElement(38, "span");
                itemBuilder.AddContent(39, item.GetDescription(false));
                itemBuilder.CloseElement();
            }));
            builder.AddAttribute(40, "PopoverContentItem", (RenderFragment<(Select<CreditCardTypeEnum, CreditCardTypeEnum>, ObjectAccessor<CreditCardTypeEnum>)>)(context => itemBuilder =>
            {
                itemBuilder.OpenElement(41, "span");
                itemBuilder.AddContent(42, context.Item2.Value.GetDescription(false));
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Location and Event are only rendered for Event cards. OnSubmit clears their ids for
            // General cards.
            if (Input.Type == CreditCardTypeEnum.Event)
            {
                builder.OpenElement(43, "fieldset");
                builder.AddMarkupContent(44, "<label for=\"Location\" class=\"form-label\">Location</label>");
                builder.OpenElement(45, "select");
                builder.AddAttribute(46, "id", "Location");
                builder.AddAttribute(47, "class", "form-select");
                builder.AddAttribute(48, "aria-label", "Location");
                // A plain select rather than a bound input. Its selection state lives in the
                // Selected flags that StashSelected sets.
                builder.AddAttribute(49, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, new Action<ChangeEventArgs>(StashSelected)));
                foreach (var stash in Stashes)
                {
                    builder.OpenElement(50, "option");
                    builder.AddAttribute(51, "value", stash.Value);
                    builder.AddAttribute(52, "selected", stash.Selected);
                    // Keying options by value lets Blazor reuse the right option elements when the
                    // list changes.
                    builder.SetKey(stash.Value);
                    builder.AddContent(53, stash.Text);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(54, "fieldset");
                builder.AddMarkupContent(55, "<label for=\"Event\" class=\"form-label\">Event</label>");
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "input-validation");
                // Bound to Input.EventId through Value, ValueChanged and ValueExpression, so the
                // Event select takes part in EditContext validation.
                builder.OpenComponent<InputSelect<int?>>(58);
                builder.AddAttribute(59, "id", "Event");
                builder.AddAttribute(60, "class", "form-select");
                builder.AddAttribute(61, "aria-label", "Event");
                builder.AddAttribute(62, "Value", Input.EventId);
                builder.AddAttribute(63, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Input.EventId = value));
                builder.AddAttribute(64, "ValueExpression", (Expression<Func<int?>>)(() => Input.EventId));
                builder.AddAttribute(65, "ChildContent", (RenderFragment)(optionsBuilder =>
                {
                    // Events is rebuilt by StashSelected, so after a location change this loop
                    // shows only that location's events.
                    foreach (var item in Events)
                    {
                        optionsBuilder.OpenElement(66, "option");
                        optionsBuilder.AddAttribute(67, "value", item.Value);
                        optionsBuilder.SetKey(item.Value);
                        optionsBuilder.AddContent(68, item.Text);
                        optionsBuilder.CloseElement();
                    }
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(70);
            builder.AddAttribute(71, "ButtonType", ButtonType.Submit);
            // AsyncReactiveCommand disables itself while OnSubmit runs, so the button shows as
            // busy until the PUT completes.
            builder.AddAttribute(72, "IsBusy", SubmitCommand.IsDisabled());
            builder.AddAttribute(73, "Class", "btn btn-md btn-secondary w-full md:w-fit md:ml-auto");
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(75, "Submit")));
            builder.CloseComponent();
        }
    }
}
