/*
 * License state for one application: failed licenses are added, read back as one string and reset,
 * and an education license can be checked or switched to.
 */
namespace Shared.DApp.Generic {
    public interface IGTLicenseContext {
        string ApplicationName { get; }
        void AddFailedLicense(string lic);
        string GetFailedLicenses();
        string GetFeature();
        string GetVersion();
        bool HasEducationLicense();
        bool IsUnderLicenseControl();
        void ResetFailedLicense();
        bool SwitchToEducation();
    }
}
