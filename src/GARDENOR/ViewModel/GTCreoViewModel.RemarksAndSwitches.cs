/*
 * Gives generic remark, name and switch slots to the view model by forwarding each one to an
 * existing member of the same class. The remark methods go through properties such as
 * DatabaseName, Code, Label, Identifier and ObservedText. The private properties read and write
 * backing fields directly. No slot stores a value of its own, so a read always returns the current
 * state of its target member.
 */
using System;
using Shared.Enums.SUT;

namespace GARDENOR.ViewModel
{
  public sealed partial class GTCreoViewModel:
    GARDENOR.Shared.ViewModel.GTAbstractProjectViewModel
    <
      GTCreoToolTipViewModel
    >,
    Database.Model.Templates.System.IGTCreoSystemEnvs,
    Database.Model.Templates.System.IGTHasStandardSystemEnvs,
    Database.Model.Templates.System.IGTHasDefaults<Database.Model.Templates.System.IGTCreoSystemEnvs>,
    Database.Model.Templates.System.IGTHasIdentifier,
    Database.Model.Templates.System.IGTSystemEnvs,
    Entities.Model.Templates.System.IGTHasCredentials 
  {

    /// <summary>
    /// Remark one only writes here, and it goes through the DatabaseName property, so whatever that
    /// setter does also runs for this slot.
    /// </summary>
    private void SetRemarkOne(string value)
    {
      DatabaseName = value;
    }
    /// <summary>
    /// Each getter returns the live property value and not a copy, so after SetRemarkTwo("X") a
    /// later GetRemarkTwo returns whatever Code now yields.
    /// </summary>
    private string GetRemarkTwo()
    {
      return Code;
    }

    private void SetRemarkTwo(string value)
    {
      Code = value;
    }
    private string GetRemarkThree()
    {
      return Label;
    }

    private void SetRemarkThree(string value)
    {
      Label = value;
    }
    private string GetRemarkFour()
    {
      return Identifier;
    }

    private void SetRemarkFour(string value)
    {
      Identifier = value;
    }
    private string GetRemarkFive()
    {
      return ObservedText;
    }

    private void SetRemarkFive(string value)
    {
      ObservedText = value;
    }

    /// <summary>
    /// These properties assign their fields directly and skip any property setter. A write here
    /// therefore runs no validation and raises no change notification.
    /// </summary>
    private string? PrimaryName { get { return homeDirectory; } set { homeDirectory = value; } }
    /// <summary>
    /// Revision is a long over licenseServerId, so it takes the full long range with no narrowing.
    /// </summary>
    private long Revision { get { return licenseServerId; } set { licenseServerId = value; } }
    private string? SecondaryName { get { return licenseServerName; } set { licenseServerName = value; } }
    /// <summary>
    /// Each numbered switch maps to the backing field named in its accessor, and the ordinals do
    /// not follow field names. FirstSwitch, for example, reads and writes addLicenseRegistration,
    /// so changes must go by the field and not by the number.
    /// </summary>
    private GTYesNo FirstSwitch { get { return addLicenseRegistration; } set { addLicenseRegistration = value; } }
    private GTYesNo SecondSwitch { get { return removeLicenseRegistration; } set { removeLicenseRegistration = value; } }
    private string? ThirdName { get { return installRootPath; } set { installRootPath = value; } }
    private GTYesNo ThirdSwitch { get { return enableTelemetry; } set { enableTelemetry = value; } }
    private GTYesNo FourthSwitch { get { return enableAutoUpdate; } set { enableAutoUpdate = value; } }
    /// <summary>
    /// This slot uses the GTConfigFileLocation enum from the Api.Enums.SUT namespace, not GTYesNo,
    /// so only values of that enum fit here.
    /// </summary>
    private Api.Enums.SUT.GTConfigFileLocation ConfigFileLocation2 { get { return udp; } set { udp = value; } }
    private GTYesNo FifthSwitch { get { return fifthSwitch; } set { fifthSwitch = value; } }
    private GTYesNo SixthSwitch { get { return allowRemoteAccess; } set { allowRemoteAccess = value; } }
    private GTYesNo SeventhSwitch { get { return enableLogging; } set { enableLogging = value; } }
    private GTYesNo EighthSwitch { get { return eighthSwitch; } set { eighthSwitch = value; } }
    private GTYesNo NinthSwitch { get { return ninthSwitch; } set { ninthSwitch = value; } }
    /// <summary>
    /// ExpiryDate is nullable, so null passes straight through and means no date is held.
    /// </summary>
    private DateTime? ExpiryDate { get { return expiryDate; } set { expiryDate = value; } }
    private string? FourthName { get { return fourthName; } set { fourthName = value; } }
    private string? FifthName { get { return fifthName; } set { fifthName = value; } }
    /// <summary>
    /// OrdinalValue forwards to maxConcurrentJobs as an int?, and null is kept as null rather than
    /// being turned into zero.
    /// </summary>
    private int? OrdinalValue { get { return maxConcurrentJobs; } set { maxConcurrentJobs = value; } }
    private GTYesNo TenthSwitch { get { return enableCache; } set { enableCache = value; } }
    private GTYesNo EleventhSwitch { get { return eleventhSwitch; } set { eleventhSwitch = value; } }
    private GTYesNo TwelfthSwitch { get { return enableNotifications; } set { enableNotifications = value; } }
    private GTYesNo ThirteenthSwitch { get { return enableCompression; } set { enableCompression = value; } }
    private GTYesNo FourteenthSwitch { get { return enableEncryption; } set { enableEncryption = value; } }
    private GTYesNo FifteenthSwitch { get { return enableBackup; } set { enableBackup = value; } }
    private GTYesNo SixteenthSwitch { get { return enableRetry; } set { enableRetry = value; } }
    private GTYesNo SeventeenthSwitch { get { return enableValidation; } set { enableValidation = value; } }
    private GTYesNo EighteenthSwitch { get { return eighteenthSwitch; } set { eighteenthSwitch = value; } }
    private GTYesNo NineteenthSwitch { get { return enableDiagnostics; } set { enableDiagnostics = value; } }
    private GTYesNo TwentiethSwitch { get { return enableTracing; } set { enableTracing = value; } }
    private GTYesNo TwentyFirstSwitch { get { return enableMetrics; } set { enableMetrics = value; } }
    private GTYesNo TwentySecondSwitch { get { return enableProfiling; } set { enableProfiling = value; } }
  }
}
