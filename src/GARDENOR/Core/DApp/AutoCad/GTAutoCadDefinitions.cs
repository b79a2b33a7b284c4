/*
 * Declares one definition class per AutoCAD release, split into two kinds. Full products take an
 * app id; AutoCadLt classes take none and fix the app id to AutoCadLt. Each class passes its
 * registry version and product code to a new strategy of the matching kind, which uses them to
 * pick the registry key and subkey prefix. The full-product strategy sets the release from the
 * registry on the instances it creates, while each LT class sets Release itself. The builder
 * relies on this constructor split: a type without the app-id constructor throws there and is then
 * built once, parameterless.
 */
using App_AutoCad.DApp.AutoCad.Enums;

namespace GARDENOR.Core.DApp.AutoCad;

public class GTAutoCad2025Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "8";
    private const string RegistryVersion = "R25.0";


    /// <summary>
    /// The app id decides which product's subkey the strategy matches. The builder constructs this
    /// class once for every app id other than AutoCadLt.
    /// </summary>
    public GTAutoCad2025Definition(GTAutoCadAppId appId) : base(new GTAutoCadStrategy(RegistryVersion, ProductCode),
        appId)
    {
    }


    /// <summary>
    /// Equality is by type and app id, so two instances with different app ids compare unequal and
    /// equal instances share a hash code.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is GTAutoCad2025Definition other && AppId.Equals(other.AppId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId);
    }
}

public class GTAutoCadLt2021Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "4";
    private const string RegistryVersion = "R27";

    /// <summary>
    /// Release is fixed here because GTAutoCadLtStrategy sets only InstallPath on the instances it
    /// creates. Its GetComparableVersion parses this string as an integer.
    /// </summary>
    public GTAutoCadLt2021Definition() : base(new GTAutoCadLtStrategy(RegistryVersion, ProductCode),
        GTAutoCadAppId.AutoCadLt)
    {
        Release = "2021";
    }


    /// <summary>
    /// Equality is by type alone, since every instance has the AutoCadLt app id, so any two
    /// GTAutoCadLt2021Definition objects compare equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is GTAutoCadLt2021Definition;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId, Strategy);
    }
}

public class GTAutoCad2021Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "4";
    private const string RegistryVersion = "R24.0";

    /// <summary>
    /// Release stays unset here; GTAutoCadStrategy fills it from the registry's UPIRELEASE value on
    /// the copy it creates.
    /// </summary>
    public GTAutoCad2021Definition(GTAutoCadAppId appId) : base(new GTAutoCadStrategy(RegistryVersion, ProductCode),
        appId)
    {
    }


    /// <summary>
    /// Instances are equal only when they share the app id, so the same release for Architecture
    /// and Mechanical stays distinct.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is GTAutoCad2021Definition other && AppId.Equals(other.AppId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId);
    }
}

public class GTAutoCadLt2022Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "5";
    private const string RegistryVersion = "R28";

    /// <summary>
    /// Product code "5" under the "R28" key gives the subkey prefix "ACADLT-5101:".
    /// </summary>
    public GTAutoCadLt2022Definition() : base(new GTAutoCadLtStrategy(RegistryVersion, ProductCode),
        GTAutoCadAppId.AutoCadLt)
    {
        Release = "2022";
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCadLt2022Definition;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId, Strategy);
    }
}


public class GTAutoCad2022Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "5";
    private const string RegistryVersion = "R24.1";

    public GTAutoCad2022Definition(GTAutoCadAppId appId) : base(new GTAutoCadStrategy(RegistryVersion, ProductCode),
        appId)
    {
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCad2022Definition other && AppId.Equals(other.AppId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId);
    }
}

public class GTAutoCadLt2023Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "6";
    private const string RegistryVersion = "R29";

    public GTAutoCadLt2023Definition() : base(new GTAutoCadLtStrategy(RegistryVersion, ProductCode),
        GTAutoCadAppId.AutoCadLt)
    {
        Release = "2023";
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCadLt2023Definition;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId, Strategy);
    }
}

public class GTAutoCadLt2025Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "8";
    private const string RegistryVersion = "R31";

    /// <summary>
    /// Product code "8" under the "R31" key gives the subkey prefix "ACADLT-8101:".
    /// </summary>
    public GTAutoCadLt2025Definition() : base(new GTAutoCadLtStrategy(RegistryVersion, ProductCode),
        GTAutoCadAppId.AutoCadLt)
    {
        Release = "2025";
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCadLt2025Definition;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId, Strategy);
    }
}

public class GTAutoCadLt2024Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "7";
    private const string RegistryVersion = "R30";

    /// <summary>
    /// Product code "7" under the "R30" key gives the subkey prefix "ACADLT-7101:".
    /// </summary>
    public GTAutoCadLt2024Definition() : base(new GTAutoCadLtStrategy(RegistryVersion, ProductCode),
        GTAutoCadAppId.AutoCadLt)
    {
        Release = "2024";
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCadLt2024Definition;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId, Strategy);
    }
}

public class GTAutoCad2024Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "7";
    private const string RegistryVersion = "R24.3";

    /// <summary>
    /// The matched subkey starts with "ACAD-7", then the app id's product id and a colon, under the
    /// "R24.3" key.
    /// </summary>
    public GTAutoCad2024Definition(GTAutoCadAppId appId) : base(new GTAutoCadStrategy(RegistryVersion, ProductCode),
        appId)
    {
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCad2024Definition other && AppId.Equals(other.AppId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId);
    }
}

public class GTAutoCad2023Definition : GTGenericAutoCadAppDefinition
{
    private const string ProductCode = "6";
    private const string RegistryVersion = "R24.2";

    public GTAutoCad2023Definition(GTAutoCadAppId appId) : base(new GTAutoCadStrategy(RegistryVersion, ProductCode),
        appId)
    {
    }


    public override bool Equals(object? obj)
    {
        return obj is GTAutoCad2023Definition other && AppId.Equals(other.AppId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(AppId);
    }
}
