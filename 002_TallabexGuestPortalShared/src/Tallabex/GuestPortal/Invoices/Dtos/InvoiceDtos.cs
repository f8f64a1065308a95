namespace Tallabex.GuestPortal.Invoices.Dtos;

/// <summary>The invoice a payment dialog pays.</summary>
public class InvoiceDto
{
    public int Id { get; set; }

    public double Amount { get; set; }

    public DateTime DateApproved { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }
}

/// <summary>A row of the guest's invoices grid: an invoice or a statement.</summary>
public class InvoiceGridItemDto
{
    public int Id { get; set; }

    /// <summary>False for a statement.</summary>
    public bool IsInvoice { get; set; }

    public string? InvoiceType { get; set; }

    public int? EventId { get; set; }

    public string? EventName { get; set; }

    public int? StashId { get; set; }

    public string? StashName { get; set; }

    public double Amount { get; set; }

    public decimal AmountTotal { get; set; }

    public DateTime DateApproved { get; set; }

    public DateTime? PaymentDate { get; set; }

    public string? PaymentStatus { get; set; }

    public bool CanBePaid { get; set; }
}
