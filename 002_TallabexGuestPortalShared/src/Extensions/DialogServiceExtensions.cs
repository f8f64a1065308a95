/*
 * Extension methods that show a SuccessDialog and return the user's answer. The string-based
 * overloads pack their arguments into MessageBoxOptions and fall through to the options-based
 * overload. That overload turns the options into dialog parameters, opens the dialog, awaits its
 * close and maps the result to true, false or null.
 */
using Microsoft.AspNetCore.Components;

using OneOf;

using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Dialogs;

namespace Tallabex.GuestPortal.Shared.Extensions
{
    public static class DialogServiceExtensions
    {
        public static Task<bool?> ShowSuccessBox(
            this IDialogService dialog,
            string title,
            OneOf<string, MarkupString> message,
            string yesText = "OK",
            string noText = null,
            string cancelText = null,
            DialogOptions options = null)
        {
            // In this overload only YesText has a default ("OK"); the No and Cancel texts stay
            // null unless given.
            var messageBoxOptions = new MessageBoxOptions
            {
                Title = title,
                Message = message,
                YesText = yesText,
                NoText = noText,
                CancelText = cancelText
            };

            return dialog.ShowSuccessBox(messageBoxOptions, options);
        }

        /// <summary>
        /// The same box with the confirm button's text named confirmationText.
        /// </summary>
        public static Task<bool?> ShowSuccessBox(
            this IDialogService dialog,
            string title,
            OneOf<string, MarkupString> message,
            string cancelText,
            string confirmationText,
            DialogOptions options = null)
            => dialog.ShowSuccessBox(title, message, yesText: confirmationText, cancelText: cancelText, options: options);

        public static async Task<bool?> ShowSuccessBox(
            this IDialogService dialog,
            MessageBoxOptions messageBoxOptions,
            DialogOptions options = null)
        {
            // The message is either plain text or markup, so exactly one of Message and
            // MarkupMessage gets a value and the other is set to null.
            var parameters = new DialogParameters
            {
                ["Title"] = messageBoxOptions.Title,

                ["Message"] = messageBoxOptions.Message.IsT0
                    ? messageBoxOptions.Message.AsT0
                    : null,

                ["MarkupMessage"] = messageBoxOptions.Message.IsT1
                    ? messageBoxOptions.Message.AsT1
                    : null,

                ["CancelText"] = messageBoxOptions.CancelText,
                ["NoText"] = messageBoxOptions.NoText,
                ["YesText"] = messageBoxOptions.YesText
            };

            var dialogReference = await dialog.ShowAsync<SuccessDialog>(messageBoxOptions.Title, parameters, options);

            var dialogResult = await dialogReference.Result;
            // A cancelled dialog gives null. Otherwise Data counts only if it is a bool: Data true
            // gives true, false gives false, and Data of any other type, or null, gives null.
            return dialogResult.Cancelled
                ? null
                : dialogResult.Data switch { bool b => b, _ => (bool?)null };
        }
    }
}
