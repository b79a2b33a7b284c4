/*
 * Exposes a project's settings to the view: plain auto-properties hold identity, licence and label
 * values, while the path and server properties keep no field and read and write the shared profile
 * object through Json2Value and Value2Json, each under one key. Every read therefore reflects
 * whatever the profile currently holds. Setting WmdtDir stores the value first and then passes it
 * to CheckDefaultCedHomeVersion.
 */
using App_CED.DApp.CoCreate.Enum;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using PostSharp.Patterns.Model;
using Shared.DApp.CoCreate.Models;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using GARDENOR.Shared.DApp.Core.Misc;
using GARDENOR.Shared.DApp.Core.Native;
using GARDENOR.Shared.DApp.Core.Models;
using GARDENOR.Shared.ViewModel;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using GARDENOR.Shared.ViewModel.Commands;
using MessageType = GARDENOR.Shared.Misc.MessageType;
using System;
using Shared.DApp.CoCreate.Views.Profile;
using GARDENOR.Shared.DApp.CoCreate.UI.ViewModel;
using GARDENOR.Shared.ViewModel.GTConsole;
using PostSharp.Patterns.Threading;
using PostSharp.Serialization;
using GARDENOR.Shared.DApp.CoCreate.ToolTips;
using Model.Misc.Item;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
    {
        public string ProjectKey { get; set; }

        public IGTCedSystemEnvs SystemEnvs { get; set; }

        public int SortIndex { get; set; }

        public long ProjectRowId { get; set; }

        public string LicenseNote { get; set; }

        public string LicenseKey { get; set; }

        public string InstallNote { get; set; }

        public GTYesNo IsSharedProject { get; set; }

        public string UserLabel { get; set; }

        public string WorkLabel { get; set; }

        /// <summary>
        /// ced 版本
        /// </summary>
        public GTCedVersion CedVersion { get; set; }

        /// <summary>
        /// The selectable languages.
        /// </summary>
        public ObservableCollection<string> SelectableLangList { get; set; }

        /// <summary>
        /// The timeout license server.
        /// </summary>
        public string TimeoutLicenseServer
        {
            get
            {
                // Only the key is passed, unlike the directory getters, so what comes back for an
                // unset key depends entirely on Json2Value.
                return profile.Json2Value(
                    GTCedEnum.四!);
            }
            set
            {
                // Writes straight through to the profile under the same key the getter reads.
                // Getter and setter must keep using one key, or written values would not be read
                // back.
                profile.Value2Json(GTCedEnum.四!, value);
            }
        }
        /// <summary>
        /// 自能路径
        /// </summary>
        public string TsProDir
        {
            get
            {
                return profile.Json2Value(
                    GTCedEnum.脚本路径!
                );
            }
            set
            {
                profile.Value2Json(
                    GTCedEnum.脚本路径!, value);
            }
        }

        /// <summary>
        /// The user dir.
        /// </summary>
        public string UserDir
        {
            get
            {
                // The second argument is built from the current Windows user name, the literal
                // "$Profile$", and _UserNameToString applied to that same name. For user "ann" it
                // is "ann$Profile$" followed by whatever _UserNameToString("ann") returns.
                return profile.Json2Value(GTEnum.DApp用户根目录!
                    , Environment.UserName + "$Profile$" + _UserNameToString(Environment.UserName));
            }
            set
            {
                // Uses the GTEnum key rather than a GTCedEnum one, matching the getter above.
                profile.Value2Json(GTEnum.DApp用户根目录!, value);
            }
        }

        /// <summary>
        /// The ced home.
        /// </summary>
        public string WgmHome
        {
            get
            {
                // A fixed absolute path is passed alongside the key, so it does not follow the
                // user or machine.
                return profile.Json2Value(
                    GTCedEnum.工程DApp根目录!,
                    @"D:\AbstractDb\A3-自能\DApp"
                );
            }
            set
            {
                profile.Value2Json(GTCedEnum.工程DApp根目录!, value);
            }
        }

        /// <summary>
        /// The ced dir.
        /// </summary>
        public string WmdtDir
        {
            get
            {
                return profile.Json2Value(GTCedEnum.平台根目录!
                    , @"D:\AbstractDb\A2-Framework-dotNET"
                );
            }
            set
            {
                // The value is persisted before the version check runs, so the check works on the
                // directory already stored in the profile.
                profile.Value2Json(GTCedEnum.平台根目录!, value);
                // Runs on every assignment, including one that repeats the current value.
                CheckDefaultCedHomeVersion(value);
            }
        }

        /// <summary>
        /// The ced dir custom.
        /// </summary>
        public string WmdtDirCustom
        {
            get
            {
                return profile.Json2Value(
                    GTCedEnum.平台DApp根目录!
                );
            }
            set
            {
                profile.Value2Json(
                    GTCedEnum.平台DApp根目录!, value);
            }
        }

        /// <summary>
        /// The ced profile profile.
        /// </summary>
        public string WmdtProfile
        {
            get
            {
                // Keyed by the literal string "WmdtProfile" rather than an enum member. Renaming
                // the property leaves the key unchanged, but editing the literal in only one
                // accessor would separate reads from writes.
                return profile.Json2Value(
                    "WmdtProfile");
            }
            set
            {
                profile.Value2Json(
                    "WmdtProfile", value);
            }
        }

        /// <summary>
        /// The work dir.
        /// </summary>
        public string WorkDir
        {
            get
            {
                // Like UserDir, this is keyed through GTEnum and supplies a fixed path with the
                // key.
                return profile.Json2Value(GTEnum.缓存工作区!
                    , @"D:\AbstractDb\A5-Project\Work");
            }
            set
            {
                profile.Value2Json(GTEnum.缓存工作区!, value);
            }
        }
    }
}
