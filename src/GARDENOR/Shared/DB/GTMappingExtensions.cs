/*
 * Fills a project's unset settings from a system-environment record, and turns unit, computer,
 * user and project records into the simple group and project DTOs. In each merge method a target
 * value counts as unset when it is empty, zero, null or GTYesNo.Inherit, depending on the
 * property. An unset value takes the source's value, and a set value is kept. Each merge changes
 * the target in place and returns the same instance. MergeSystemEnvs does the same work
 * generically through reflection, with SetProperty deciding per value type what counts as unset.
 * Each ToSimpleProject overload picks its logo through GetImg, which falls back to a default logo.
 */
using System;
using System.Linq;
using System.Reflection;
using CreoApp.Install.Enum;
using Api.Enums.SUT;
using App_Inventor.DApp.Inventor.Enums;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Database.Model.Templates.System;
using Entities.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DB
{
    public static class GTMappingExtensions
    {
        /// <summary>
        /// Maps an entity or DTO to <typeparamref name="T"/> with the program's mapper.
        /// </summary>
        public static T MapTo<T>(this object src) => GTContextProvider.LazyLoadContext.Globals.Value.Mapper.Map<T>(src);

        /// <summary>
        /// Passes the source's static type S to GTAbstractDataBase.MapTo, instead of going through
        /// the context mapper as the overload above does.
        /// </summary>
        public static T MapTo<S, T>(this S src) => GTAbstractDataBase.MapTo<S, T>(src);

        #region AutoCad

        /// <summary>
        /// Fills InstallDir, DataDir (from source.Data) and StartupFolder when they are empty, and
        /// SyncBeforeProjectStart when it is Inherit; values the project already has are kept.
        /// </summary>
        public static Database.Model.Templates.System.IGTAcadProject AutoCadMergeWithSysEnv(this IGTAcadProject target,
            IGTAcadSystemEnvs source)
        {
            // A null source means there is no system environment to inherit from, so the project
            // is returned untouched.
            if (source == null)
            {
                return target;
            }

            target.InstallDir = target.InstallDir.IsEmpty() ? source.InstallDir : target.InstallDir;
            target.SyncBeforeProjectStart = target.SyncBeforeProjectStart == GTYesNo.Inherit
                ? source.SyncBeforeProjectStart
                : target.SyncBeforeProjectStart;
            target.DataDir = target.DataDir.IsEmpty() ? source.Data : target.DataDir;
            target.StartupFolder = target.StartupFolder.IsEmpty() ? source.StartupFolder : target.StartupFolder;
            return target;
        }

        #endregion

        #region CED

        /// <summary>
        /// Same fill-if-unset rule for the CED project: string-like fields inherit when empty, and
        /// ShowLics, GetUsedBy and SyncBeforeProjectStart inherit when Inherit. For example, an
        /// empty LicServer takes source.LicenseServer.
        /// </summary>
        public static GTTblCedProjectDTO CedMergeWithSysEnv(this GTTblCedProjectDTO target,
            IGTCedSystemEnvs source)
        {
            if (source == null)
            {
                return target;
            }

            target.InstallDir = target.InstallDir.IsEmpty() ? source.InstallDir : target.InstallDir;
            target.SyncBeforeProjectStart = target.SyncBeforeProjectStart == GTYesNo.Inherit
                ? source.SyncBeforeProjectStart
                : target.SyncBeforeProjectStart;
            target.UserDir = target.UserDir.IsEmpty() ? source.UserDir : target.UserDir;
            target.Lang = target.Lang.IsEmpty() ? source.Lang : target.Lang;
            target.LicServer = target.LicServer.IsEmpty() ? source.LicenseServer : target.LicServer;
            target.TimeoutLicServer = target.TimeoutLicServer.IsEmpty()
                ? source.TimeoutLicServer
                : target.TimeoutLicServer;
            target.ShowLics = target.ShowLics == GTYesNo.Inherit ? source.ShowLics : target.ShowLics;
            target.GetUsedBy = target.GetUsedBy == GTYesNo.Inherit ? source.GetUsedBy : target.GetUsedBy;
            target.WorkDir = target.WorkDir.IsEmpty() ? source.WorkDir : target.WorkDir;
            return target;
        }

        #endregion

        #region Inventor

        /// <summary>
        /// The Inventor variant treats Lang as unset at 0. It stores SyncBeforeProjectStart as a
        /// nullable number rather than a GTYesNo.
        /// </summary>
        public static Database.Model.Templates.System.IGTInvProject InventorMergeWithSysEnv(this IGTInvProject target,
            IGTInvSystemEnvs source)
        {
            if (source == null)
            {
                return target;
            }

            target.InstallDir = target.InstallDir.IsEmpty() ? source.InstallDir : target.InstallDir;
            target.Lang = target.Lang == 0 ? source.Lang : target.Lang;
            // Both null and the numeric value of GTYesNo.Inherit count as unset; in that case the
            // source's enum is narrowed to short before it is stored.
            target.SyncBeforeProjectStart =
                target.SyncBeforeProjectStart == null || target.SyncBeforeProjectStart == (int) GTYesNo.Inherit
                    ? (short) source.SyncBeforeProjectStart
                    : target.SyncBeforeProjectStart;
            target.DataDir = target.DataDir.IsEmpty() ? source.Data : target.DataDir;
            target.StartupFolder = target.StartupFolder.IsEmpty() ? source.StartupFolder : target.StartupFolder;
            target.ContentCenterDir =
                target.ContentCenterDir.IsEmpty() ? source.ContentCenterDir : target.ContentCenterDir;
            return target;
        }

        #endregion

        #region SystemEnvironment

        /// <summary>
        /// Reflects over the public readable and writable properties of the static type I, not the
        /// runtime type. Every non-null source value is handed to SetProperty, which overwrites
        /// only target values it considers unset.
        /// </summary>
        public static I MergeSystemEnvs<I>(this I target, I source)
        {
            var setProps = typeof(I)
                .GetProperties()
                .Where(prop => prop.CanRead && prop.CanWrite);


            foreach (var prop in setProps)
            {
                var from = prop.GetValue(source, null);
                if (from != null)
                {
                    SetProperty(target, prop, from);
                }
            }

            // Credentials are copied as a block, overwriting whatever the target holds, but only
            // when the source has an admin user name and either an Id or an AdminPwdOrgId. The
            // source must also implement IGTHasIdentifier, and the target IGTHasCredentials, or
            // the casts throw.
            if (source is IGTHasCredentials hasCreds && !hasCreds.AdminUserName.IsEmpty() &&
                (((IGTHasIdentifier) source).Id != 0 || hasCreds.AdminPwdOrgId != 0))
            {
                var gtHasCreds = (IGTHasCredentials) target;
                gtHasCreds.AdminPassword = hasCreds.AdminPassword;
                gtHasCreds.AdminUserName = hasCreds.AdminUserName;
                gtHasCreds.CredentialsEol = hasCreds.CredentialsEol;
                // Records which record owns the password: the source's own Id when it is non-zero,
                // otherwise the AdminPwdOrgId it already carried. For example, Id 5 with
                // AdminPwdOrgId 3 gives 5, and Id 0 with AdminPwdOrgId 3 gives 3.
                gtHasCreds.AdminPwdOrgId = ((IGTHasIdentifier) source).Id != 0
                    ? ((IGTHasIdentifier) source).Id
                    : hasCreds.AdminPwdOrgId;
            }

            return target;
        }

        /// <summary>
        /// Merge common properties from SystemEnvDto into ProjectDto
        /// </summary>
        /// <param name="target">ProjectDto to fill</param>
        /// <param name="source">SystemEnvDto to get values from</param>
        public static GTCreoProjectDto MergeWithSysEnv(this GTCreoProjectDto target, IGTCreoSystemEnvs source)
        {
            if (source == null)
            {
                return target;
            }

            // A search mode of 0 means unset and takes the source's UsePdm value.
            target.TbxSearchMode = target.TbxSearchMode == 0 ? source.UsePdm : target.TbxSearchMode;
            target.PtcWfCache = target.PtcWfCache.IsEmpty() ? source.PtcWfCache : target.PtcWfCache;
            target.PtcWfRoot = target.PtcWfRoot.IsEmpty() ? source.PtcWfRoot : target.PtcWfRoot;
            target.TxtProeDir = target.TxtProeDir.IsEmpty() ? source.ProeDir : target.TxtProeDir;
            // The language id is stored as a string, so both an empty string and "0" count as
            // unset. The source's Lang enum is converted to its numeric value as text.
            target.TxtLangId = target.TxtLangId.IsEmpty() || target.TxtLangId == "0"
                ? ((int) source.Lang).ToString()
                : target.TxtLangId;

            // Fills the SUT and Windchill-related fields using the same Inherit, empty or 0 rules.
            MergeSutSettings(target, source);
            target.TbxAdmin = target.TbxAdmin == GTYesNo.Inherit ? source.GtfcAdmin : target.TbxAdmin;
            target.SyncBeforeProjectStart =
                target.SyncBeforeProjectStart == GTYesNo.Inherit
                    ? source.SyncBeforeProjectStart
                    : target.SyncBeforeProjectStart;
            // Borrow durations are kept only when positive, so 0 or a negative value takes the
            // source's duration.
            target.MaxLicBorrowDuration = target.MaxLicBorrowDuration > 0
                ? target.MaxLicBorrowDuration
                : source.MaxLicBorrowDuration;
            // A null or 0 default license server inherits the source's server.
            target.PtcDefaultLicServer = target.PtcDefaultLicServer is null or 0
                ? source.PTCDefaultLicServer
                : target.PtcDefaultLicServer;
            target.InstallType = target.InstallType == 0 ? source.InstallType : target.InstallType;
            target.InstallMethod = target.InstallMethod == 0 ? source.InstallMethod : target.InstallMethod;
            target.DefaultLicBorrowDuration = target.DefaultLicBorrowDuration > 0
                ? target.DefaultLicBorrowDuration
                : source.DefaultLicBorrowDuration;
            // If reading or writing the Creo language throws, the project falls back to
            // GTCreoLangId.System instead of failing the whole merge.
            try
            {
                target.SetCreoLang(target.GetCreoLang() != 0 ? target.GetCreoLang() : source.Lang);
            }
            catch
            {
                target.SetCreoLang(GTCreoLangId.System);
            }


            // Fills the remaining Txt* paths, key and data fields when they are empty.
            MergeTxtSettings(target, source);

            return target;
        }

        #endregion

        #region SolidWorks

        public static IGTSwxProject SolidWorksMergeWithSysEnv(this IGTSwxProject target, IGTSwxSystemEnvs source)
        {
            if (source == null)
            {
                return target;
            }

            target.InstallDir = target.InstallDir.IsEmpty() ? source.InstallDir : target.InstallDir;
            target.Lang = target.Lang == 0 ? source.Lang : target.Lang;
            target.SyncBeforeProjectStart =
                target.SyncBeforeProjectStart == null || target.SyncBeforeProjectStart == (int) GTYesNo.Inherit
                    ? (short) source.SyncBeforeProjectStart
                    : target.SyncBeforeProjectStart;
            target.DataDir = target.DataDir.IsEmpty() ? source.Data : target.DataDir;
            target.StartupFolder = target.StartupFolder.IsEmpty() ? source.StartupFolder : target.StartupFolder;
            return target;
        }

        #endregion

        /// <summary>
        /// A null unit throws ArgumentNullException, and the result is always tagged as
        /// GTGroupType.Unit.
        /// </summary>
        public static GTSimpleGroupDto ToSimpleGroup(this GTUnitDto g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            return new GTSimpleGroupDto(g.TxtUnitName, g.TxtComment, g.BlnLocked,
                g.IntSysEnvId, g.IntId, GTGroupType.Unit, g.UnitTyp);
        }

        /// <summary>
        /// Computers carry no alias or email, so those slots get empty strings and admin is always
        /// false. Locked is true only for GTYesNo.Yes; id (default -1) is passed alongside the
        /// computer's own id.
        /// </summary>
        public static GTSimpleGroupEntryDto ToSimpleGroupEntry(this GTComputerEntity g, string groupName, long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            return new GTSimpleGroupEntryDto(g.TxtComputerName, "", "", "", g.TxtComment, "", g.BlnLocked == GTYesNo.Yes,
                false, GTGroupType.Computer, g.IntComputerId, id, groupName);
        }

        public static GTSimpleGroupEntryDto ToSimpleGroupEntry(this GTUserEntity g, string groupName, long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            string user = g.TxtUserName;
            string alias = g.TxtSutAlias;
            string shortAlias = g.TxtSutAliasShort;
            string longAlias = g.TxtSutAliasLong;
            string comment = g.TxtComment;
            string email = g.TxtEmail;
            // These flags are numeric, and only exactly 1 maps to true; any other value gives
            // false.
            bool locked = g.BlnLocked == 1;
            bool admin = g.GardenorAdmin == 1;

            return new GTSimpleGroupEntryDto(user, alias, shortAlias, longAlias, comment, email, locked, admin,
                GTGroupType.User,
                g.IntUserId, id, groupName);
        }

        public static GTSimpleProjectDto ToSimpleProject(this GTCreoProjectDto g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // A project image is used only when it resolves to an existing file; otherwise the
            // Creo logo is shown.
            var img = GetImg("Logos/creo_parametric.svg", g.TxtProjectImage);
            return new GTSimpleProjectDto(g.TxtApplProiName, g.TxtComment, g.BlnLocked, g.BlnUseGroups,
                GTProjectType.Creo, g.IntProjectId, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this GTTblCedProjectDTO g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            var img = GetImg("Logos/SolidDesigner.svg", g.ProjectImage);
            return new GTSimpleProjectDto(g.DisplayName, g.Comment, g.Locked == GTYesNo.Yes, g.UseGroups == GTYesNo.Yes,
                GTProjectType.Modeling, g.Id, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this IGTSwxProject g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            var img = GetImg("Logos/SolidWorks.svg", g.ProjectImage);
            return new GTSimpleProjectDto(g.DisplayName, g.Comment, g.IsLocked == GTYesNo.Yes, g.UseGroups == GTYesNo.Yes,
                GTProjectType.SolidWorks, g.ProjectId, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this IGTInvProject g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            var img = GetImg("Logos/Inventor.svg", g.ProjectImage);
            return new GTSimpleProjectDto(g.DisplayName, g.Comment, g.IsLocked == GTYesNo.Yes, g.UseGroups == GTYesNo.Yes,
                GTProjectType.Inventor, g.ProjectId, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this IGTAcadProject g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // The logo file name is built from the application type attribute of AppId, giving
            // "Logos/AutoCad_" + that text + ".svg".
            var img = GetImg("Logos/AutoCad_" + g.AppId.GetApplicationTypeAttribute() + ".svg", g.ProjectImage);
            return new GTSimpleProjectDto(g.DisplayName, g.Comment, g.IsLocked == GTYesNo.Yes, g.UseGroups == GTYesNo.Yes,
                GTProjectType.AutoCad, g.ProjectId, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this GTFreeStyleProjectDto g, string groupName = "", long id = -1)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            var img = GetImg("Logos/FreeStyle.svg", g.CustomImage);
            return new GTSimpleProjectDto(g.DisplayName, g.Comment, g.Locked == GTYesNo.Yes, g.UseProjectGroup == GTYesNo.Yes,
                GTProjectType.FreeStyle, g.IntId, id, groupName, img);
        }

        public static GTSimpleProjectDto ToSimpleProject(this GTTblProject g, string groupName = "", long id = -1)
        {
            if (g == null)
                throw new ArgumentNullException(nameof(g));

            // The table row is first mapped to a GTCreoProjectDto and then passed to the Creo
            // overload, so it always gets the Creo logo and GTProjectType.Creo.
            return GTContextProvider.LazyLoadContext.Globals.Value.Mapper.Map<GTCreoProjectDto>(g).ToSimpleProject(groupName, id);
        }

        /// <summary>
        /// Returns the combined full path inside the projects image folder, not the bare name. An
        /// empty name, a missing file or any exception during path lookup all yield defaultImg.
        /// </summary>
        private static string GetImg(string defaultImg, string img)
        {
            if (img.IsEmpty()) return defaultImg;
            try
            {
                var p = GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), img);
                return System.IO.File.Exists(p) ? p : defaultImg;
            }
            catch
            {
                return defaultImg;
            }
        }

        #region private

        /// <summary>
        /// Fills the SUT fields of a Creo project, using Inherit, empty or 0 as unset depending on
        /// the field.
        /// </summary>
        private static void MergeSutSettings(GTCreoProjectDto target, IGTCreoSystemEnvs source)
        {
            target.SutAutoReg = target.SutAutoReg == GTYesNo.Inherit ? source.AutoReg : target.SutAutoReg;
            target.SutAutoRen = target.SutAutoRen == GTYesNo.Inherit ? source.AutoRen : target.SutAutoRen;
            // The source's sync type is reduced to yes or no: only GTPsfSyncType.No gives No, and
            // every other sync type gives Yes. The result is used only when the target is Inherit.
            var syncProeKeys = source.SyncProeKeys == GTPsfSyncType.No ? GTYesNo.No : GTYesNo.Yes;
            target.SutSyncProekeys =
                target.SutSyncProekeys == GTYesNo.Inherit ? syncProeKeys : target.SutSyncProekeys;
            target.SutWcContext = target.SutWcContext.IsEmpty() ? source.WcContext : target.SutWcContext;
            target.SutWcContextType = target.SutWcContextType == 0 ? source.WcContextType : target.SutWcContextType;
            target.SutWcSetOnline = target.SutWcSetOnline == GTYesNo.Inherit ? source.WcSetOnline : target.SutWcSetOnline;
            target.SutWcSrvName = target.SutWcSrvName.IsEmpty() ? source.WcSrvName : target.SutWcSrvName;
            target.SutWcSrvUrl = target.SutWcSrvUrl.IsEmpty() ? source.WcSrvUrl : target.SutWcSrvUrl;
            target.SutWcWs = target.SutWcWs.IsEmpty() ? source.WcWs : target.SutWcWs;
        }

        /// <summary>
        /// Runs after the other Creo merges, so TxtLangId and TxtProeDir usually already hold a
        /// value here and stay as they are.
        /// </summary>
        private static void MergeTxtSettings(GTCreoProjectDto target, IGTCreoSystemEnvs source)
        {
            target.TxtLangId = target.TxtLangId.IsEmpty() ? ((int) source.Lang).ToString() : target.TxtLangId;
            target.TxtProeKey = target.TxtProeKey.IsEmpty() ? source.ProeStdKey : target.TxtProeKey;
            target.TxtProeDir = target.TxtProeDir.IsEmpty() ? source.ProeDir : target.TxtProeDir;
            target.TxtProeUserDir = target.TxtProeUserDir.IsEmpty() ? source.ProeUserDir : target.TxtProeUserDir;
            target.TxtSutData = target.TxtSutData.IsEmpty() ? source.Data : target.TxtSutData;
        }

        /// <summary>
        /// The runtime type of the source value selects the case, and the first matching case wins.
        /// That case decides which current target value counts as unset, and only an unset value is
        /// overwritten.
        /// </summary>
        private static void SetProperty<I>(I target, PropertyInfo prop, object value)
        {
            // Just properties we want, convert where necessairy
            // ReSharper disable once SwitchStatementMissingSomeEnumCasesNoDefault
            switch (value)
            {
                case GTYesNo or GTPsfSyncType:
                {
                    var curGt = prop.GetValue(target);
                    // A null current value is never replaced here; only a value equal to Inherit
                    // is.
                    if (curGt != null && (int) curGt == (int) GTYesNo.Inherit)
                    {
                        prop.SetValue(target, value);
                    }

                    break;
                }
                case GTConfigFileLocation or GTUiFileLocation or GTSutWcContextType or GTTbxSearchMode or GTPtcBackupLicServerBehavior or GTSolidWorksLang or GTInventorLang or GTInvConfigFileLocation or GTInvAddInLocation or GTCreoInstallMethod or GTCreoInstallType:
                {
                    var curEnum = prop.GetValue(target);
                    // For these enums 0 is the unset value, so any non-zero target value is kept.
                    if (curEnum != null && (int) curEnum == 0)
                    {
                        prop.SetValue(target, value);
                    }

                    break;
                }
                case GTDisplayProjects:
                {
                    var curEnum = prop.GetValue(target);
                    // GTDisplayProjects uses -1 rather than 0 as its unset value.
                    if (curEnum != null && (int) curEnum == -1)
                    {
                        prop.SetValue(target, value);
                    }

                    break;
                }
                case GTSyncCronType:
                {
                    var curEnum = prop.GetValue(target);
                    if (curEnum != null && (int) curEnum == (int) GTSyncCronType.Inherit)
                    {
                        prop.SetValue(target, value);
                    }

                    break;
                }
                case string:
                {
                    var curStr = prop.GetValue(target) as string;
                    if (curStr.IsEmpty())
                    {
                        prop.SetValue(target, value);
                    }

                    break;
                }
                case long when prop.Name == "PTCDefaultLicServer":
                {
                    // Only the property named PTCDefaultLicServer gets this rule: a null, non-long
                    // or non-positive current value takes the source's. Other longs fall through
                    // to the default case.
                    if (prop.GetValue(target) is not long curLong || curLong <= 0) prop.SetValue(target, value);
                    break;
                }
                case int:
                {
                    // A null, zero or negative int target takes the source's value.
                    if (prop.GetValue(target) is not int curInt || curInt <= 0) prop.SetValue(target, value);
                    break;
                }

                default:
                {
                    // Any other type, such as bool or an enum not listed above, is copied from the
                    // source unconditionally, replacing the target's value.
                    prop.SetValue(target, value);
                    break;
                }
            }
        }

        #endregion
    }
}
