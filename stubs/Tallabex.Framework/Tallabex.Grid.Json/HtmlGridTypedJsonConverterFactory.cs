// Stand-in for the maker's grid JSON converters (Tallabex.Grid.Json).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tallabex.Grid.Json;

/// <summary>Reads an <see cref="IJsonGrid{T}"/> as its typed implementation <see cref="JsonGrid{T}"/> and writes it by its runtime type.</summary>
public sealed class HtmlGridTypedJsonConverterFactory : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert)
        => typeToConvert.IsGenericType && typeToConvert.GetGenericTypeDefinition() == typeof(IJsonGrid<>);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        => (JsonConverter)Activator.CreateInstance(typeof(Converter<>).MakeGenericType(typeToConvert.GetGenericArguments()))!;

    private sealed class Converter<T> : JsonConverter<IJsonGrid<T>>
    {
        public override IJsonGrid<T>? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => JsonSerializer.Deserialize<JsonGrid<T>>(ref reader, options);

        public override void Write(Utf8JsonWriter writer, IJsonGrid<T> value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}
