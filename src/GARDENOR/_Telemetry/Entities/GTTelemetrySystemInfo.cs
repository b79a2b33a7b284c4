using System;
using System.Management;
using System.Text.Json.Serialization;
using TelemetryApi;

namespace GARDENOR._Telemetry.Entities;

public class GTTelemetrySystemInfo : GTAbstractTelemetryData, IGTTelemetrySystemInfo
{
	[JsonIgnore]
	private const string SendSysInfoUrl = "https://telemetry.example/api/SendSysInfo?code=<FUNCTION_KEY>";
	[JsonConverter(typeof(GTObfuscateStringConverter))]
	public string MachineName { get; set; } = ObfuscateMachineName();

	public string MemoryCapacity { get; set; }

	public string MemorySpeed { get; set; }

	public string OsManufacturer { get; set; }

	public string OsName { get; set; }

	public string OsVersion { get; set; } = Environment.OSVersion.ToString();

	public string OsVersionDetail { get; set; }

	public string ProcessorCount { get; set; } = Environment.ProcessorCount.ToString();

	public string ProcessorId { get; set; }

	public string ProcessorManufacturer { get; set; }

	public string ProcessorName { get; set; }

	public long User { get; set; }

	public GTTelemetrySystemInfo()
		: base("https://telemetry.example/api/SendSysInfo?code=<FUNCTION_KEY>")
	{
		GetProcessorInfo();
		GetMemoryInfo();
		GetOperatingSystemInfo();
	}

	private void GetMemoryInfo()
	{
		// Each memory module overwrites the values, so the last module returned by WMI wins; the
		// same holds for the processor and OS loops.
		foreach (ManagementBaseObject item in new ManagementObjectSearcher("select * from Win32_PhysicalMemory").Get())
		{
			MemoryCapacity = item["Capacity"]?.ToString();
			MemorySpeed = item["Speed"]?.ToString();
		}
	}

	private void GetOperatingSystemInfo()
	{
		foreach (ManagementBaseObject item in new ManagementObjectSearcher("select * from Win32_OperatingSystem").Get())
		{
			OsName = item["Caption"]?.ToString();
			OsVersionDetail = item["Version"]?.ToString();
			OsManufacturer = item["Manufacturer"]?.ToString();
		}
	}

	private void GetProcessorInfo()
	{
		foreach (ManagementBaseObject item in new ManagementObjectSearcher("select * from Win32_Processor").Get())
		{
			ProcessorName = item["Name"]?.ToString();
			ProcessorId = item["ProcessorId"]?.ToString();
			ProcessorManufacturer = item["Manufacturer"]?.ToString();
		}
	}

	private static string ObfuscateMachineName()
	{
		try
		{
			// Keeps the last four characters and stars the rest: a 10-character name gives six
			// stars plus its last four characters.
			return new string('*', Environment.MachineName.Length - 4) + Environment.MachineName.Substring(Environment.MachineName.Length - 4);
		}
		catch
		{
			// Names shorter than four characters make the star count negative, which throws, so a
			// fixed five-star mask is returned.
			return "*****";
		}
	}
}
