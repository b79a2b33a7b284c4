/*
 * Defines the Creo 10, 11 and 12 application definitions, each fixing its release string, internal
 * release number and license version and handing a strategy to the base constructor. Creo 10 gets
 * a GTCreoPlusStrategy, while 11 and 12 share GTCreoTenStrategy, which decides how release strings
 * become comparable numbers. Equality is per class and release, and the version range checks defer
 * entirely to the strategy.
 */
using System;
using Api.Enums.SUT;
using GARDENOR.Shared.DApp.Creo;

namespace GARDENOR.Core.DApp.Creo
{
    internal class GTCreo10PlusDefinition : GTGenericCreoAppDefinition
    {
        private const int ReleaseNumber = 38;
        private const string ReleaseString = "10";
        public override string BorrowBat
        {
            get;
        } = "ptcborrow.bat";

        public override string LicVersion
        {
            get;
        } = "41.0";

        public GTCreo10PlusDefinition(GTCreoAppId appId)
            : base(new GTCreoPlusStrategy(), appId, ReleaseString, ReleaseNumber)
        {
        }
        /// <summary>
        /// Only another instance of the same class with an equal Release counts as equal, which is
        /// what lets the builder's Union drop duplicate definitions.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GTCreo10PlusDefinition def && Release.Equals(def.Release);
        }

        /// <summary>
        /// Both inputs are fixed per class, so every instance of this class shares one hash code,
        /// which stays consistent with Equals because Equals never matches across classes.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(BorrowBat, LicVersion);

        /// <summary>
        /// The lower bound is inclusive: a definition whose comparable version equals the one
        /// converted from lowest still counts as higher, and IsLowerThan treats its upper bound the
        /// same way.
        /// </summary>
        public override bool IsHigherThan(string lowest)
        {
            return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
        }

        public override bool IsLowerThan(string highest)
        {
            return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
        }
    }

    internal class GTCreo12Definition : GTGenericCreoAppDefinition
    {
        private const int ReleaseNumber = 40;
        private const string ReleaseString = "12";
        public override string BorrowBat
        {
            get;
        } = "ptcborrow.bat";

        public override string LicVersion
        {
            get;
        } = "43.0";

        /// <summary>
        /// Creo 12 reuses the Ten strategy, so its versions are compared through the four-part
        /// dotted conversion, where a limit string without four parts converts to 0.
        /// </summary>
        public GTCreo12Definition(GTCreoAppId appId)
            : base(new GTCreoTenStrategy(), appId, ReleaseString, ReleaseNumber)
        {
        }

        public override bool Equals(object obj)
        {
            return obj is GTCreo12Definition def && Release.Equals(def.Release);
        }

        public override int GetHashCode() => HashCode.Combine(BorrowBat, LicVersion);

        public override bool IsHigherThan(string lowest)
        {
            return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
        }

        public override bool IsLowerThan(string highest)
        {
            return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
        }
    }

    internal class GTCreo11Definition : GTGenericCreoAppDefinition
    {
        private const int ReleaseNumber = 39;
        private const string ReleaseString = "11";
        public override string BorrowBat
        {
            get;
        } = "ptcborrow.bat";

        public override string LicVersion
        {
            get;
        } = "42.0";

        public GTCreo11Definition(GTCreoAppId appId)
            : base(new GTCreoTenStrategy(), appId, ReleaseString, ReleaseNumber)
        {
        }

        public override bool Equals(object obj)
        {
            return obj is GTCreo11Definition def && Release.Equals(def.Release);
        }

        public override int GetHashCode() => HashCode.Combine(BorrowBat, LicVersion);

        public override bool IsHigherThan(string lowest)
        {
            return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
        }

        public override bool IsLowerThan(string highest)
        {
            return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
        }
    }
}
