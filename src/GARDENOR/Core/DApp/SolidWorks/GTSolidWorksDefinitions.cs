/*
 * Each class describes one SolidWorks release by a fixed license version and a release year, and
 * passes that year to its own GTSolidWorksStrategy, which builds the registry Setup key from it.
 * The classes differ only in these values and in Equals. Four of them decide equality by type
 * alone, because LicVersion is the same constant for every instance of a class; the 2020 class
 * compares Exe instead. GetHashCode mixes only the two per-class constants, so all instances of
 * one class share one hash.
 */
using System;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.SolidWorks
{
    /// <summary>
    /// Represents a valid install of SolidWorks 2024 / 32.0
    /// </summary>
    internal class GTSolidWorks2024Definition : GTGenericSolidWorksAppDefinition
    {
        /// <summary>
        /// Get-only with a constant initializer, so every instance of this class reports "32.0" and
        /// the LicVersion test in Equals succeeds for any two instances of this class.
        /// </summary>
        public override string LicVersion { get; } = "32.0";
        private const string ReleaseString = "2024";

        /// <summary>
        /// The year goes to the strategy, which forms the registry path
        /// SOFTWARE\SolidWorks\SOLIDWORKS 2024\Setup from it, and also to the base constructor.
        /// </summary>
        public GTSolidWorks2024Definition() : base(new GTSolidWorksStrategy("2024"), "2024")
        {
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is GTSolidWorks2024Definition that))
                return false;
            
            return this.LicVersion == that.LicVersion;
        }
        
        public override int GetHashCode()
        {
            // Built from two per-class constants, so equal objects always hash alike, and a hashed
            // set keeps a single 2024 entry however many are added.
            return HashCode.Combine(LicVersion, ReleaseString);
        }
    }

    /// <summary>
    /// Represents a valid install of SolidWorks 2023 / 31.0
    /// </summary>
    internal class GTSolidWorks2023Definition : GTGenericSolidWorksAppDefinition
    {
        public override string LicVersion { get; } = "31.0";
        private const string ReleaseString = "2023";

        public GTSolidWorks2023Definition() : base(new GTSolidWorksStrategy("2023"), "2023")
        {
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is GTSolidWorks2023Definition that))
                return false;
            
            return this.LicVersion == that.LicVersion;
        }
        
        public override int GetHashCode()
        {
            return HashCode.Combine(LicVersion, ReleaseString);
        }
    }

    /// <summary>
    /// Represents a valid install of SolidWorks 2022 / 30.0
    /// </summary>
    internal class GTSolidWorks2022Definition : GTGenericSolidWorksAppDefinition
    {
        public override string LicVersion { get; } = "30.0";
        private const string ReleaseString = "2022";

        public GTSolidWorks2022Definition() : base(new GTSolidWorksStrategy("2022"), "2022")
        {
        }
        
        public override bool Equals(object obj)
        {
            // Only the type is tested; because LicVersion is fixed per class, this gives the same
            // result as the LicVersion comparison in the sibling classes.
            if (!(obj is GTSolidWorks2022Definition))
                return false;
            
            return true;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(LicVersion, ReleaseString);
        }
    }

    /// <summary>
    /// Represents a valid install of SolidWorks 2021 / 29.0
    /// </summary>
    internal class GTSolidWorks2021Definition : GTGenericSolidWorksAppDefinition
    {
        public override string LicVersion { get; } = "29.0";
        private const string ReleaseString = "2021";

        public GTSolidWorks2021Definition() : base(new GTSolidWorksStrategy("2021"), "2021")
        {
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is GTSolidWorks2021Definition that))
                return false;
            
            return this.LicVersion == that.LicVersion;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(LicVersion, ReleaseString);
        }
    }

    /// <summary>
    /// Represents a valid install of SolidWorks 2020 / 28.0
    /// </summary>
    internal class GTSolidWorks2020Definition : GTGenericSolidWorksAppDefinition
    {
        public override string LicVersion { get; } = "28.0";
        private const string ReleaseString = "2020";

        public GTSolidWorks2020Definition() : base(new GTSolidWorksStrategy("2020"), "2020")
        {
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is GTSolidWorks2020Definition that))
                return false;
            
            // Two 2020 instances are equal only when their Exe values match; the constant hash
            // stays consistent with that, since equal objects still share it.
            return this.Exe == that.Exe;
        }
        
        public override int GetHashCode()
        {
            return HashCode.Combine(LicVersion, ReleaseString);
        }
    }
}
