/*
 * Lists the supported Modeling releases as eleven subclasses of GTAbstractModelingAppDefinition.
 * Each one passes its release string to the base constructor and sets a numeric ComparableVersion.
 * GTModelingDefinitionBuilder collects these classes by type and asks one instance of each for its
 * installs, so supporting a further release means adding one more class here.
 */
namespace GARDENOR.Core.DApp.CoCreate;

/// <summary>
/// One definition per Modeling release (registry key SOFTWARE\CoCreate\SolidDesigner\&lt;release&gt;); each needs a
/// parameterless constructor, as the strategy and the definition builder create them by reflection.
/// </summary>
public class GTModeling17Definition : GTAbstractModelingAppDefinition
{
    /// <summary>
    /// The release text goes to the base class, and the same number is kept as a double for
    /// comparisons. As doubles, 18.1 lies above 18.0 and below 19.0.
    /// </summary>
    public GTModeling17Definition() : base("17.0") => ComparableVersion = 17.0;
}

public class GTModeling18Definition : GTAbstractModelingAppDefinition
{
    public GTModeling18Definition() : base("18.0") => ComparableVersion = 18.0;
}

public class GTModeling181Definition : GTAbstractModelingAppDefinition
{
    public GTModeling181Definition() : base("18.1") => ComparableVersion = 18.1;
}

public class GTModeling19Definition : GTAbstractModelingAppDefinition
{
    public GTModeling19Definition() : base("19.0") => ComparableVersion = 19.0;
}

public class GTModeling20Definition : GTAbstractModelingAppDefinition
{
    public GTModeling20Definition() : base("20.0") => ComparableVersion = 20.0;
}

public class GTModeling201Definition : GTAbstractModelingAppDefinition
{
    public GTModeling201Definition() : base("20.1") => ComparableVersion = 20.1;
}

public class GTModeling202Definition : GTAbstractModelingAppDefinition
{
    public GTModeling202Definition() : base("20.2") => ComparableVersion = 20.2;
}

public class GTModeling203Definition : GTAbstractModelingAppDefinition
{
    public GTModeling203Definition() : base("20.3") => ComparableVersion = 20.3;
}

public class GTModeling204Definition : GTAbstractModelingAppDefinition
{
    public GTModeling204Definition() : base("20.4") => ComparableVersion = 20.4;
}

/// <summary>
/// GTModelingProjectBuilder also creates this class directly: it is the admin fallback, and it is
/// the definition used for Path and WF2025 projects through InitByPath.
/// </summary>
public class GTModeling205Definition : GTAbstractModelingAppDefinition
{
    public GTModeling205Definition() : base("20.5") => ComparableVersion = 20.5;
}

public class GTModeling206Definition : GTAbstractModelingAppDefinition
{
    public GTModeling206Definition() : base("20.6") => ComparableVersion = 20.6;
}
