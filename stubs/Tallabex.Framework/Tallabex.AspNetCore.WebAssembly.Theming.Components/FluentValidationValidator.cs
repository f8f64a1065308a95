// Stand-in for the maker's form validator (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// validates the enclosing EditForm's model with the FluentValidation validator registered for it.
using FluentValidation;
using FluentValidation.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public sealed class FluentValidationValidator : ComponentBase, IDisposable
{
    private ValidationMessageStore? _messages;

    [CascadingParameter] private EditContext? EditContext { get; set; }

    [Inject] private IServiceProvider Services { get; set; } = default!;

    protected override void OnInitialized()
    {
        if (EditContext is null)
        {
            throw new InvalidOperationException($"{nameof(FluentValidationValidator)} must be placed inside an EditForm.");
        }
        _messages = new ValidationMessageStore(EditContext);
        EditContext.OnValidationRequested += OnValidationRequested;
        EditContext.OnFieldChanged += OnFieldChanged;
    }

    private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e) => Validate(null);

    private void OnFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        if (e.FieldIdentifier.Model != EditContext!.Model)
        {
            return;
        }
        var result = Run(options => options.IncludeProperties(e.FieldIdentifier.FieldName));
        _messages!.Clear(e.FieldIdentifier);
        _messages.Add(e.FieldIdentifier, result.Errors.Where(f => f.PropertyName == e.FieldIdentifier.FieldName).Select(f => f.ErrorMessage));
        EditContext.NotifyValidationStateChanged();
    }

    /// <summary>Validates the whole model (or what <paramref name="options"/> selects), shows the messages and says whether it is valid.</summary>
    public bool Validate(Action<ValidationStrategy<object>>? options = null)
    {
        var result = Run(options);
        _messages!.Clear();
        foreach (var failure in result.Errors)
        {
            _messages.Add(EditContext!.Field(failure.PropertyName), failure.ErrorMessage);
        }
        EditContext!.NotifyValidationStateChanged();
        return result.IsValid;
    }

    private FluentValidation.Results.ValidationResult Run(Action<ValidationStrategy<object>>? options)
    {
        var model = EditContext!.Model;
        var validatorType = typeof(IValidator<>).MakeGenericType(model.GetType());
        if (Services.GetService(validatorType) is not IValidator validator)
        {
            return new FluentValidation.Results.ValidationResult();
        }
        var context = options is null ? new ValidationContext<object>(model) : ValidationContext<object>.CreateWithOptions(model, options);
        return validator.Validate(context);
    }

    public void Dispose()
    {
        if (EditContext is not null)
        {
            EditContext.OnValidationRequested -= OnValidationRequested;
            EditContext.OnFieldChanged -= OnFieldChanged;
        }
    }
}
