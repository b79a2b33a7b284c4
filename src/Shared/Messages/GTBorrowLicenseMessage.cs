/*
 * A message carrying a borrow duration in days, which may be fractional, and its license context.
 */
using Shared.DApp.Generic;

namespace Shared.Messages;

public class GTBorrowLicenseMessage
{
    public double Days { get; }

    public IGTLicenseContext LicenseContext { get; }

    public GTBorrowLicenseMessage(double days, IGTLicenseContext lc)
    {
        Days = days;
        LicenseContext = lc;
    }
}
