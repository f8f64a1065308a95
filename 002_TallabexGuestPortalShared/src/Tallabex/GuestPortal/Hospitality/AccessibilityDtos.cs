using FluentValidation;

namespace Tallabex.GuestPortal.Hospitality;

/// <summary>The accessibility needs a guest gave for one event and location.</summary>
public class AccessibilityDto
{
    public bool Accessibility { get; set; }

    public bool HighChair { get; set; }

    /// <summary>True where the location has no high chairs to offer.</summary>
    public bool? HideHighChair { get; set; }

    public string? Comment { get; set; }
}

public class UpdateAccessibilityDto
{
    public int EventId { get; set; }

    public int StashId { get; set; }

    public AccessibilityDto Accessibility { get; set; } = new();
}

public class AccessibilityDtoValidator : AbstractValidator<AccessibilityDto>
{
    public const int MaxCommentLength = 300;

    public AccessibilityDtoValidator()
    {
        RuleFor(x => x.Comment)
            .MaximumLength(MaxCommentLength)
            .WithMessage($"Please use at most {MaxCommentLength} characters.");
    }
}
