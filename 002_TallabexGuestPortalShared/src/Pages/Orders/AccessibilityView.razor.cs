/*
 * Loads the guest's accessibility settings for the cascaded menu's event and stash, binds them to
 * an edit context, and saves the whole settings object with a PUT after each toggle or comment
 * save. Every save goes through UpdateAccesibility, which validates first and shows a success
 * alert. The comment keeps a saved copy so an edit can be cancelled, and comment edit mode starts
 * on when no comment is stored.
 */
using Tallabex.GuestPortal.Shared.Stores;
using Flurl.Http;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Tallabex.GuestPortal.Hospitality;
using Tallabex.GuestPortal.Shared.Icons;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class AccessibilityView
{
	[CascadingParameter(Name = "Menu")]
	public PreorderStore Menu { get; set; }

	private string originalComment;
   	private bool CommentEditMode { get; set; }
  	private AccessibilityDto Dto { get; set; }

	private Tallabex.AspNetCore.WebAssembly.Theming.Components.FluentValidationValidator? _fluentValidationValidatorRef;
	private EditContext? _editContext;

	protected override async Task OnInitAsync()
	{
		await GetAccessibility();

		// Dto must be set by GetAccessibility first; if that call failed, an empty model is used.
		Dto ??= new AccessibilityDto();
		_editContext = new EditContext(Dto);

		// This saved copy is what CancelCommentEdit restores, and it is refreshed only after a
		// successful save in UpdateComment.
		originalComment = Dto.Comment;
		if (string.IsNullOrWhiteSpace(originalComment))
		{
			CommentEditMode = true;
		}

		await base.OnInitAsync();
	}

	private async Task AccessibilityChanged()
	{
		// The flag is flipped before saving, so if validation or the request fails the local value
		// stays toggled.
		Dto.Accessibility = !Dto.Accessibility;
		await UpdateAccesibility();
	}

	private async Task HighChairChanged()
	{
		Dto.HighChair = !Dto.HighChair;
		await UpdateAccesibility();
	}

	private async Task GetAccessibility()
	{
		try
		{
			Dto = await Http.Request("accessibility", "hospitality")
				.SetQueryParam("eventId", Menu.Event.Id)
				.SetQueryParam("stashId", Menu.Stash.Id)
				.GetJsonAsync<AccessibilityDto>();
		}
		catch (Exception ex)
		{
			await HandleErrorAsync(ex);
		}
	}

	private async Task<bool> UpdateAccesibility()
	{
		// Returns false when validation fails or the request throws, so UpdateComment leaves edit
		// mode on and keeps the unsaved text.
		bool isValid = _fluentValidationValidatorRef.Validate();
		try
		{
			if (isValid)
			{
				UpdateAccessibilityDto updateAccessibilityDto = new UpdateAccessibilityDto()
				{
					EventId = Menu.Event.Id,
					StashId = Menu.Stash.Id,
					Accessibility = Dto
				};

				var response = await Http.Request("accessibility", "hospitality")
					.PutJsonAsync(updateAccessibilityDto, cancellationToken: TokenSource.Token)
					.ReceiveJson<OperationResult<bool>>();

				AlertManager.Alerts.Success("Accessibility changes has been saved successfully.", "Success",
					automaticallyDismiss: true, timeSpan: TimeSpan.FromSeconds(3), "Accessibility");
			}
		}
		catch (Exception ex)
		{
			isValid = false;
			await HandleErrorAsync(ex);
		}

		return isValid;
	}

	private async Task UpdateComment()
	{
		if (await UpdateAccesibility())
		{
			CommentEditMode = false;
			originalComment = Dto.Comment;
		}
	}

	private void CancelCommentEdit()
	{
		CommentEditMode = false;
		Dto.Comment = originalComment;
	}
}
