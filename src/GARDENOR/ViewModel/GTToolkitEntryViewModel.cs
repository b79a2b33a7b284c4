namespace GARDENOR.ViewModel;

/// <summary>
/// View model representing a single entry in the toolkit configuration list.
/// </summary>
public class GTToolkitEntryViewModel
{
    /// <summary>
    /// Full path to the configuration file.
    /// </summary>
    public string ConfigProPath { get; }

    /// <summary>
    /// Indicates whether the configuration is active.
    /// </summary>
    public bool IsActive { get; }

    /// <summary>
    /// Full path to the protk.dat file referenced by the configuration.
    /// </summary>
    public string ProtkDat { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GTToolkitEntryViewModel"/> class.
    /// </summary>
    /// <param name="configProPath">Full path of the configuration file.</param>
    /// <param name="protkDat">Full path of the referenced protk.dat file.</param>
    /// <param name="isActive">Whether the configuration is active.</param>
    public GTToolkitEntryViewModel(string configProPath, string protkDat, bool isActive)
    {
        // The properties are get-only, so an entry never changes after construction. Replace the
        // instance to show a different state.
        ConfigProPath = configProPath;
        // Paths are stored exactly as given, with no check for null, empty input or whether the
        // files exist.
        ProtkDat = protkDat;
        IsActive = isActive;
    }
}
