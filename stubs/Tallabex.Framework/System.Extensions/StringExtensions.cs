// Stand-in for the maker's extension helpers (System.Extensions).
using System.ComponentModel;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace System.Extensions;

public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

    public static string RemoveStart(this string value, string prefix)
        => value.StartsWith(prefix, StringComparison.Ordinal) ? value[prefix.Length..] : value;

    public static bool IIsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IIsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

    public static bool IIsNullOrEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();

    public static IEnumerable<T> WhereIIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        => condition ? source.Where(predicate) : source;

    public static void AddIf<T>(this ICollection<T> source, bool condition, T item)
    {
        if (condition)
        {
            source.Add(item);
        }
    }

    public static string EnsureStartsWith(this string value, char prefix, StringComparison comparison = StringComparison.Ordinal)
        => value.StartsWith(prefix.ToString(), comparison) ? value : prefix + value;

    /// <summary>Converts the text to <typeparamref name="T"/> (enums, Guid and nullable types included).</summary>
    public static T ConvertTo<T>(this string? value)
    {
        var type = Nullable.GetUnderlyingType(typeof(T));
        if (type != null && string.IsNullOrEmpty(value))
        {
            return default!;
        }
        return (T)TypeDescriptor.GetConverter(type ?? typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, value!)!;
    }
}

public static class TaskExtensions
{
    /// <summary>Lets the task run on without anyone awaiting it; a failure is observed so it goes unreported.</summary>
    public static Task AndForget(this Task task)
    {
        task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        return task;
    }

    /// <summary>The task's result, or default after logging its exception.</summary>
    public static async Task<T?> Exceptional<T>(this Task<T> task, ILogger logger)
    {
        try
        {
            return await task;
        }
        catch (Exception ex)
        {
            logger.LogingException(ex);
            return default;
        }
    }
}
