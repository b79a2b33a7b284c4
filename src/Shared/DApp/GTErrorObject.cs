namespace Shared.DApp;

/// <summary>
/// A validation result: an error number such as "ERR-3", its message and how severe it is.
/// </summary>
public class GTErrorObject
{
    public enum GTSeverity
    {
        No,
        Ok,
        Warning,
        Error,
        Fatal
    }

    public GTErrorObject(string errorNumber, string error, GTSeverity severity)
    {
        ErrorNumber = errorNumber;
        Error = error;
        Severity = severity;
    }

    public string ErrorNumber { get; }

    public string Error { get; }

    public GTSeverity Severity { get; }

    public override string ToString() => $"{ErrorNumber}: {Error} ({Severity})";
}
