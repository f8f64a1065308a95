// Stand-in for the maker's validation helpers (Tallabex.Validators): a validator base and the
// registration of every validator in given assemblies.
using System.Reflection;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace Tallabex.Validators;

public abstract class BaseValidator<T> : AbstractValidator<T>
{
}

public static class ValidatorServiceCollectionExtensions
{
    /// <summary>Registers each concrete validator of the assemblies as IValidator&lt;T&gt; of the type it validates.</summary>
    public static IServiceCollection AddValidators(this IServiceCollection services, params Assembly[] assemblies)
    {
        foreach (var type in assemblies.Distinct().SelectMany(a => a.GetTypes()).Where(t => t is { IsAbstract: false, IsGenericTypeDefinition: false }))
        {
            foreach (var validated in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IValidator<>)))
            {
                services.AddTransient(validated, type);
            }
        }
        return services;
    }
}

public static class RuleBuilderExtensions
{
    /// <summary>FluentValidation's length rule, with its bounds named as the portal names them.</summary>
    public static IRuleBuilderOptions<T, string> Length<T>(this IRuleBuilder<T, string> rule, int minimumLength, int maximumLength)
        => DefaultValidatorExtensions.Length(rule, minimumLength, maximumLength);
}
