/*
 * Only the reply fields of a thread item are checked; the thread's own Subject and Body are
 * ignored.
 */
using FluentValidation;
using Tallabex.GuestPortal.Messages.Dtos;

namespace Tallabex.GuestPortal.Messages.Validators;

/// <summary>Validates the reply typed under a message thread.</summary>
public class MessageListItemDtoValidator : AbstractValidator<MessageListItemDto>
{
    public const int MaxSubjectLength = 200;

    public const int MaxBodyLength = 300;

    public MessageListItemDtoValidator()
    {
        RuleFor(x => x.NewSubMessageSubject)
            .NotEmpty()
            .WithMessage("Subject is required.")
            .MaximumLength(MaxSubjectLength);

        // The body's length failure has its own message, while the subject's length failure uses
        // FluentValidation's default.
        RuleFor(x => x.NewSubMessageBody)
            .NotEmpty()
            .WithMessage("Message is required.")
            .MaximumLength(MaxBodyLength)
            .WithMessage($"Please use at most {MaxBodyLength} characters.");
    }
}
