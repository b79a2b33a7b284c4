/*
 * A PostSharp method-boundary aspect that times the methods it decorates. It starts a stopwatch on
 * entry. On exit it sends the elapsed milliseconds, with the configured key and detail, through
 * the global GTTelemetryProxy. The nested Serializer lets PostSharp store the configured aspect
 * and rebuild it at run time: CreateInstance makes an empty instance, then DeserializeFields
 * restores the three fields.
 */
using System.Diagnostics;
using GARDENOR.Context;
using GARDENORTelemetry.Entities;
using PostSharp.Aspects;
using PostSharp.Serialization;

namespace GARDENOR._Telemetry;

[Serializer(typeof(Serializer))]
internal class GTTelemetryMeasureDurationAttribute : OnMethodBoundaryAspect
{
    /// <summary>
    /// OnEntry sets the stopwatch and OnExit reads it, so the two calls must pair up on the same
    /// aspect instance.
    /// </summary>
    private Stopwatch _stopwatch;

    public GTTelemetryMeasureDurationAttribute(string name, string value)
    {
        // An empty key is rejected where the attribute is created. The detail may be empty, and
        // the one-argument constructor passes string.Empty.
        if (string.IsNullOrEmpty(name)) throw new ArgumentException("Name cannot be null or empty", nameof(name));

        KeyId = name;
        Value = value;
    }

    public GTTelemetryMeasureDurationAttribute(string name) : this(name, string.Empty)
    {
    }

    public string KeyId { get; set; }

    public string Value { get; set; }

    public override void OnEntry(MethodExecutionArgs args)
    {
        _stopwatch = Stopwatch.StartNew();
    }

    /// <summary>
    /// PostSharp runs OnExit after the method body, including when the body throws, so failed calls
    /// are timed too.
    /// </summary>
    public override void OnExit(MethodExecutionArgs args)
    {
        _stopwatch.Stop();
        var data = new GTTelemetryPerformance
        {
            Ms = _stopwatch.ElapsedMilliseconds,
            Key = KeyId,
            Detail = Value
        };
        // The proxy stamps the user, the session and the current story line, then queues the
        // record.
        GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendPerformanceLog(data);
    }

    /// <summary>
    /// This constructor is used only by Serializer.CreateInstance. It skips the name check because
    /// DeserializeFields fills KeyId straight after.
    /// </summary>
    protected GTTelemetryMeasureDurationAttribute(PortableFormatterConstructorContext context)
    {
    }

    public class Serializer : ReferenceTypeSerializer
    {
        public Serializer()
        {
        }

        public override void SerializeObject(object obj,
            IArgumentsWriter constructorArguments, IArgumentsWriter initializationArguments)
        {
            var instance = (GTTelemetryMeasureDurationAttribute)obj;
            // The key strings and the type name here must match the ones in DeserializeFields
            // exactly, or the fields come back null after the aspect is restored.
            initializationArguments.SetValue("_stopwatch", instance._stopwatch, "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
            initializationArguments.SetValue("<KeyId>k__BackingField", instance.KeyId, "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
            initializationArguments.SetValue("<Value>k__BackingField", instance.Value, "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
        }

        public override void DeserializeFields(object obj, IArgumentsReader initializationArguments)
        {
            var instance = (GTTelemetryMeasureDurationAttribute)obj;
            instance._stopwatch = initializationArguments.GetValue<Stopwatch>("_stopwatch", "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
            instance.KeyId = initializationArguments.GetValue<string>("<KeyId>k__BackingField", "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
            instance.Value = initializationArguments.GetValue<string>("<Value>k__BackingField", "GARDENOR._Telemetry.GTTelemetryMeasureDurationAttribute");
        }

        public override object CreateInstance(Type type, IArgumentsReader constructorArguments)
        {
            return new GTTelemetryMeasureDurationAttribute(context: null);
        }
    }
}
