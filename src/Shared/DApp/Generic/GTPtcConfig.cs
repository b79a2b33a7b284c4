namespace Shared.DApp.Generic;

/// <summary>
/// Options of the project's PTC configuration that map to several files (def_layer, search_path ...).
/// </summary>
public class GTPtcConfig
{
    public Dictionary<string, List<string>> ExistingMappings { get; } = new();
}
