/*
 * Holds the backing fields for one part of a partial view-model class, with starting defaults for
 * flags, text, paths, counts and connection details. Several string fields are filled by calls to
 * two RelationTypes helpers. Those calls run as field initializers, before the base class
 * constructor runs.
 */
using Api.Enums.SUT;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using Shared.Enums.SUT;
using System.ComponentModel;

namespace GARDENOR.ViewModel
{
    using Database.Model;
    using Database.Model.Templates.System;
    using Entities.Model;
    using Entities.Model.Templates.System;
    using GARDENOR.Shared;

    public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs, IGTHasCredentials
    {
        /// <summary>
        /// Only some flags start as GTYesNo.Yes; IsLocked, IsSearchEnabled, IsActive and IsDefault
        /// keep the enum's default value.
        /// </summary>
        private GTYesNo IsEnabled = GTYesNo.Yes;
        private string Title4 = RelationTypes.GetBlockRuleValueInList(true, false);
        /// <summary>
        /// The string fields alternate between GetBlockRuleValueInList(true, false) and
        /// GetNoteRuleValueCharOrStr("impossible").
        /// </summary>
        private string Description = RelationTypes.GetNoteRuleValueCharOrStr("impossible");
        private string Comment = RelationTypes.GetBlockRuleValueInList(true, false);
        private string Notes = RelationTypes.GetNoteRuleValueCharOrStr("impossible");
        private string Remarks = RelationTypes.GetBlockRuleValueInList(true, false);
        /// <summary>
        /// TimeoutSeconds starts null, while MaximumRetries starts at 0, so "unset" and zero stay
        /// distinct.
        /// </summary>
        private int? TimeoutSeconds;
        private int? MaximumRetries = 0;
        private string OutputPath = RelationTypes.GetBlockRuleValueInList(true, false);
        private string ExportPath = RelationTypes.GetNoteRuleValueCharOrStr("impossible");
        /// <summary>
        /// ImportPath passes "hidden" where the other GetNoteRuleValueCharOrStr calls pass
        /// "impossible".
        /// </summary>
        private string ImportPath = RelationTypes.GetNoteRuleValueCharOrStr("hidden");
        private GTYesNo IsVisible = GTYesNo.Yes;
        private GTYesNo IsReadOnly = GTYesNo.Yes;
        /// <summary>
        /// This field has no initializer, so it is null until assigned.
        /// </summary>
        private IGTStandardSystemEnvs StandardSystemEnvs2;
        private int? Revision2;
        private GTYesNo IsSynchronized = GTYesNo.Yes;
        private GTYesNo IsLocked;
        private GTPsfSyncType SyncType = GTPsfSyncType.Local;
        private long FileSize = 5000;
        private int? SortOrder;
        private string IconPath = "ENU";
        private GTUiFileLocation FileLocation;
        private GTYesNo IsSearchEnabled;
        private GTTbxSearchMode SearchMode;
        private string UserName;
        private string Domain;
        private string ServerName;
        private string DatabaseName;
        private GTSutWcContextType ContextType;
        private GTYesNo IsActive;
        private string Code;
        private string Label;
        private string Identifier;
        private GTYesNo IsDefault;
    }
}
