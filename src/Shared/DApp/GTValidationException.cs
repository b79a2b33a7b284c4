using System;

namespace Shared.DApp;

/// <summary>
/// Thrown when a project or app fails validation; ErrorObject carries the code, the message and
/// the severity, which is Error unless given.
/// </summary>
public class GTValidationException : Exception
{
    public GTValidationException(string errorNumber, string message,
        GTErrorObject.GTSeverity severity = GTErrorObject.GTSeverity.Error) : base(message)
    {
        ErrorObject = new GTErrorObject(errorNumber, message, severity);
    }

    public GTErrorObject ErrorObject { get; }
}
