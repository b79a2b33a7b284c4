/*
 * Describes an installed Creo application as an abstract app definition whose work is mostly done
 * by a paired strategy object. The constructor links the two both ways: it stores the strategy and
 * then hands it this definition. Registry lookup, version, directory, language and PSF queries are
 * then forwarded to that strategy. A few helpers build paths and strings from this definition's
 * own properties instead: Release, CommonFilesLocation and Shipcode.
 */
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Util;
using PostSharp.Patterns.Model;
using Shared;
using Shared.DB.DTO;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;
using System.Collections.Generic;
using System;
using Api.DApp.Creo;
using Api.Enums.SUT;
using Shared.AppStatus;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Creo
{
    public abstract class GTGenericCreoAppDefinition : GTAbstractDefinition, IGTCreoDefinition, IGTAppDefinition
    {
        public GTCreoAppId AppId { get; }
        public string CommonFilesLocation { get; set; }
        protected int ComparableVersion { get; }
        public string Datecode { get; set; }
        public string DisplayName { get; set; }
        public string Exe { get; }
        public string InstallDir { get; set; }
        public string InstallLocation { get; set; }
        public string InstallSource { get; set; }
        public string InstallTime { get; set; }
        public string LicenseKey { get; }
        public string QualityAgentOptIn { get; set; }
        public string RegUse1To250 { get; set; }
        public string Shipcode { get; set; }
        public IGTCreoStrategy Strategy { get; }
        public abstract string BorrowBat { get; }
        public abstract string LicVersion { get; }

        /// <summary>
        /// The strategy receives this definition before AppId, Name, Release and the other fields
        /// below are assigned. A non-Parametric appId throws here, through DefineAutoGroupPos,
        /// before any later step runs.
        /// </summary>
        protected GTGenericCreoAppDefinition(
            IGTCreoStrategy strategy,
            GTCreoAppId appId,
            string releaseString,
            int comparableVersion) : base(GTAppStates.CreoSyncRunning)
        {
            Strategy = strategy;
            strategy.SetDefinition(this);

            AppId = appId;
            AutoGroup = new GTProjectGroup(appId.GetStringAttribute(), DefineAutoGroupPos(appId), true, new GTCreoProjectCreator(), GTGroupType.Project);
            Name = appId.GetStringAttribute();
            SoftwareType = appId.GetApplicationTypeAttribute();
            Exe = appId.GetExecAttribute();
            Release = releaseString;
            ComparableVersion = comparableVersion;
            // This must stay after the AppId assignment, because GetLicenseKey reads AppId.
            LicenseKey = GetLicenseKey();
        }

        #region interface stuff

        // interface stuff

        public override IEnumerable<IGTAppDefinition> FindAll() => Strategy.ReadRegistry();

        public override long GetComparableRelease() => Strategy.GetComparableVersion();

        public override long GetComparableVersion() => Strategy.GetComparableVersion();

        public string GetExecFile() => Strategy.GetExecFile();

        public string GetRelease() => Strategy.GetRelease();

        public string GetVersion() => Strategy.GetVersion();

        #endregion interface stuff

        #region helpful stuff

        /// <summary>
        /// Only Parametric has a sort position; any other id throws ArgumentOutOfRangeException,
        /// which also aborts the constructor.
        /// </summary>
        public static int DefineAutoGroupPos(GTCreoAppId appId)
        {
            return appId switch
            {
                GTCreoAppId.Parametric => GTProjectGrouping.Parametric.GetDefaultSortPos(),
                _ => throw new ArgumentOutOfRangeException(nameof(appId), appId, null)
            };
        }

        public List<GTCreoLangId> GetAllLang() => Strategy.GetAllLangs();

        public string GetCommonsDirRelative() => Strategy.GetCommonsDirRelative();

        public string GetCreoStartString(string psf, bool borrow, string commandArgs, bool useAlternativeExe) => Strategy.GetCreoStartString(psf, borrow, commandArgs, useAlternativeExe);

        public string GetExecutionDir() => Strategy.GetExecutionDir();

        public string GetInstallDir() => Strategy.GetInstallDir();

        public List<GTCreoLangId> GetInstalledLang() => Strategy.GetInstalledLangs();

        /// <summary>
        /// The release comes from the strategy rather than the Release property, and is parsed by
        /// the shared static helper.
        /// </summary>
        public int GetMainVersion() => GTAbstractCreoStrategy.GetMainVersion(GetRelease());

        public string GetProeRelease() => Strategy.GetProeRelease();

        /// <summary>
        /// Uses only the first character of Release: "7.0" gives
        /// CommonApplicationData\PTC\Creo7\Plugins. An empty Release throws
        /// ArgumentOutOfRangeException from Substring.
        /// </summary>
        public string GetProgramDataPluginFolder() => GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PTC", "Creo" + Release.Substring(0, 1), "Plugins");

        public string GetPsfFile(string psf, bool useTempLocation = false) => Strategy.GetPsfFile(psf, useTempLocation);

        public string GetTextDir() => Strategy.GetTextDir();

        public string GetWtTemplate() => Strategy.GetWtTemplate();

        public void InitByPath(string path) => Strategy.SetByPath(path);

        /// <summary>
        /// Builds the license.res path under CommonFilesLocation\text\licensing.
        /// </summary>
        public string LicResFile()
        {
            try
            {
                return GTFileUtil.PathCombine(CommonFilesLocation, "text", "licensing", "license.res");
            }
            catch
            {
                // Any exception while combining the path yields an empty string, so callers must
                // check for it rather than catch.
                return string.Empty;
            }
        }

        /// <summary>
        /// With no Shipcode, the dots in Release become underscores: "7.0" gives "creo7_0".
        /// Otherwise the result is the strategy's PROE release joined to Shipcode by an underscore.
        /// Any exception, such as a null Release, returns an empty string.
        /// </summary>
        public string VersionForValidation()
        {
            try
            {
                return Shipcode.IsEmpty() ? "creo" + Release.Replace('.', '_') : GetProeRelease() + "_" + Shipcode;
            }
            catch
            {
                return string.Empty;
            }
        }

        public void WritePsfKey(GTCreoApp app, string gardenorPsf) => Strategy.WritePsfKey(app, gardenorPsf);

        /// <summary>
        /// Parametric maps to the CREOPMA_FEATURE_NAME key; every other id gets "N/A".
        /// </summary>
        private string GetLicenseKey() => AppId == GTCreoAppId.Parametric ? "CREOPMA_FEATURE_NAME" : "N/A";

        #endregion helpful stuff
    }
}
