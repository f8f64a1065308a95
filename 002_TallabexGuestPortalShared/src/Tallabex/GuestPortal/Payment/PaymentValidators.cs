/*
 * FluentValidation rules for the payment forms: topping up an account, naming a new tokenized
 * card, editing a saved card and recording a purchase order. Each validator builds its rules in
 * its constructor. The two card validators share one name-length limit.
 */
using FluentValidation;
using Tallabex.GuestPortal.Clients.Write;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Payments.Write;
using Tallabex.Ordering.Payment;

namespace Tallabex.GuestPortal.Payment;

public class TopUpAccountDtoValidator : AbstractValidator<TopUpAccountDto>
{
    public TopUpAccountDtoValidator()
    {
        RuleFor(x => x.Amount)
            .NotNull()
            .WithMessage("Transfer amount is required.")
            .GreaterThan(0)
            .WithMessage("Transfer amount must be greater than 0.");

        RuleFor(x => x.CardId)
            .NotNull()
            .WithMessage("Please select a card.");
    }
}

public class TokenizedCardDtoValidator : AbstractValidator<TokenizedCardDto>
{
    /// <summary>
    /// Also used by CreditCardDtoValidator, so both card forms accept names of the same length.
    /// </summary>
    public const int MaxCardNameLength = 100;

    public TokenizedCardDtoValidator()
    {
        RuleFor(x => x.CardName)
            .NotEmpty()
            .WithMessage("Card name is required.")
            .MaximumLength(MaxCardNameLength);
    }
}

public class CreditCardDtoValidator : AbstractValidator<CreditCardDto>
{
    public CreditCardDtoValidator()
    {
        RuleFor(x => x.CardName)
            .NotEmpty()
            .WithMessage("Card name is required.")
            .MaximumLength(TokenizedCardDtoValidator.MaxCardNameLength);

        // Only event-type cards must name an event. Other card types may leave EventId null, and
        // StashId is not checked at all.
        RuleFor(x => x.EventId)
            .NotNull()
            .WithMessage("Please select an event.")
            .When(x => x.Type == CreditCardTypeEnum.Event);
    }
}

public class PurchaseOrderDtoValidator : AbstractValidator<PurchaseOrderDto>
{
    public const int MaxCommentLength = 120;

    public PurchaseOrderDtoValidator()
    {
        RuleFor(x => x.Date)
            .NotNull()
            .WithMessage("PO date is required.");

        // The range rule runs only when Date is set, so a missing date gets just the "required"
        // message, and the ! in the lambda never meets null. Both bounds compare calendar days, so
        // the time of day is ignored and today itself passes.
        RuleFor(x => x.Date)
            .Must(date => date!.Value.Date <= DateTime.Today && date.Value.Date >= DateTime.Today.AddYears(-2))
            .WithMessage("PO date must be within the last two years and not later than today.")
            .When(x => x.Date is not null);

        RuleFor(x => x.Number)
            .NotEmpty()
            .WithMessage("PO number is required.");

        // GreaterThan lets null through, so a missing amount gets only the "required" message. An
        // amount of 0 or -5 gets the second message.
        RuleFor(x => x.Amount)
            .NotNull()
            .WithMessage("PO amount is required.")
            .GreaterThan(0)
            .WithMessage("PO amount must be greater than 0.");

        // EventId is a plain int, so an unselected event arrives as 0 and fails here.
        RuleFor(x => x.EventId)
            .GreaterThan(0)
            .WithMessage("Please select an event.");

        // The comment is optional: null passes MaximumLength, and only text over 120 characters
        // fails.
        RuleFor(x => x.Comment)
            .MaximumLength(MaxCommentLength)
            .WithMessage($"Please use at most {MaxCommentLength} characters.");
    }
}
