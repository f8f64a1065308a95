using FluentValidation;

namespace Tallabex.GuestPortal.Invoices.Write;

/// <summary>Pays invoice <paramref name="Id"/> with a saved card.</summary>
public record PayInvoiceDto(int Id)
{
    public int? CardId { get; set; }
}

/// <summary>Pays invoice <paramref name="Id"/> from the guest's drawdown balance.</summary>
public record PayInvoiceByDrawdownDto(int Id);

public class PayInvoiceDtoValidator : AbstractValidator<PayInvoiceDto>
{
    public PayInvoiceDtoValidator()
    {
        RuleFor(x => x.CardId)
            .NotNull()
            .WithMessage("Please select a card.");
    }
}
