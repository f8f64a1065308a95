// Stand-in for the maker's named parameter types (Tallabex): a name with a value, used as select options.
using System.Text.Json.Serialization;

namespace Tallabex;

/// <summary>A name with a value of some type; in JSON the value's type travels as "$type".</summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(NamedParameter<string>), "string")]
[JsonDerivedType(typeof(NamedParameter<int>), "int")]
[JsonDerivedType(typeof(NamedParameter<decimal>), "decimal")]
[JsonDerivedType(typeof(NamedParameter<DateTime>), "dateTime")]
public abstract class NamedParameter
{
    protected NamedParameter()
        : this(string.Empty)
    {
    }

    protected NamedParameter(string name)
    {
        Name = name;
    }

    public string Name { get; set; }

    /// <summary>The value, whatever its type.</summary>
    [JsonIgnore]
    public object? Value => GetValue();

    protected abstract object? GetValue();
}

public class NamedParameter<T> : NamedParameter
{
    [JsonConstructor]
    public NamedParameter()
    {
        Value = default!;
    }

    public NamedParameter(string name, T value) : base(name)
    {
        Value = value;
    }

    public new T Value { get; set; }

    protected override object? GetValue() => Value;
}
