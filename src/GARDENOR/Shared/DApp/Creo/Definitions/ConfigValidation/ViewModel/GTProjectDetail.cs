using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;

/// <summary>
/// A file that takes part in a project start (config file, batch), with where it comes from.
/// </summary>
public class GTProjectDetail : GTBindableBaseNoValidation
{
    public GTProjectDetail(string path, GTDetailLocation location, GTDetailType type, bool used)
    {
        Path = path;
        Name = System.IO.Path.GetFileName(path);
        Location = location;
        Type = type;
        Used = used;
    }

    public GTDetailLocation Location { get; }
    public string Name { get; }
    public string Path { get; }
    public GTDetailType Type { get; }
    public bool Used { get; set; }
}

public class GTBatchFileDetail : GTProjectDetail
{
    public GTBatchFileDetail(string path, GTDetailLocation location, GTDetailType type, bool used) : base(path, location, type, used)
    {
    }
}
