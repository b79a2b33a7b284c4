/*
 * Serializes strings with personal and machine details masked. Reading hands back the JSON text
 * unchanged, so masking can't be undone on deserialization.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GARDENOR.Context;
using GARDENORTelemetry.Entities;
using Shared.DB.Enums;

namespace GARDENOR._Telemetry;

internal class GTObfuscateStringConverter : JsonConverter<string>
{
    public override string? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return reader.GetString();
    }

    /// <summary>
    /// When GTTelemetrySender adds this converter to its options, it applies to every string
    /// property of every payload, not only the ones marked with the attribute.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        // Handle null value
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        var obfuscatedString = DoObfuscation(value);
        writer.WriteStringValue(obfuscatedString);
    }

    private string DoObfuscation(string oldValue)
    {
        // Emails are masked first. Stars are outside the email character class, so replacing a
        // user or machine name inside an address first would stop the full address from matching.
        return GTObfuscationExtensions
            .ObfuscateEmailInString(oldValue)
            .ObfuscateComputerName()
            .ObfuscateUsername()
            .ObfuscateEnvironment()
            .ObfuscateServerName()
            .ToString();
    }
}
