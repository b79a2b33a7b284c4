namespace GARDENOR.ViewModel;

/// <summary>
/// An add-on (toolkit application, add-in) named in a configuration file of a project.
/// </summary>
public class GTAddOnViewModel
{
    public GTAddOnViewModel(string file, string name, string displayName, bool isActive)
    {
        File = file;
        Name = name;
        DisplayName = displayName;
        Active = isActive;
    }

    public string File { get; }

    public string Name { get; }

    public string DisplayName { get; }

    public bool Active { get; set; }

    public override string ToString() => DisplayName;
}
