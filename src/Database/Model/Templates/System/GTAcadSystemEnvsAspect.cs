/*
 * Defines a PostSharp instance-level aspect that adds the IGTAcadSystemEnvs interface and its
 * properties to the class it is applied to, plus a method that resets them. Each property carries
 * its custom attributes over, so Entity Framework annotations such as Key and NotMapped end up on
 * the target class. Property initializers leave a fresh object with Inherit switches and empty
 * paths, while SetToDefault writes concrete values, so the two starting states differ.
 */
#region [ using ]

using Microsoft.EntityFrameworkCore;

using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Serialization;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


using Shared.Enums.SUT;

#endregion

namespace Database.Model.Templates.System
{
    /// <summary>
    /// PSerializable lets PostSharp serialize the aspect at build time, which aspects need.
    /// </summary>
    [IntroduceInterface(typeof(IGTAcadSystemEnvs))]
    [PSerializable]
    public class GTAcadSystemEnvsAspect : InstanceLevelAspect, IGTAcadSystemEnvs
    {
        #region [ Public Methods ]

        /// <summary>
        /// Assigns all twelve interface properties, so nothing from an earlier state survives the
        /// call.
        /// </summary>
        public IGTAcadSystemEnvs SetToDefault()
        {
            Data = string.Empty;
            // Fresh instances hold null here, since the property has no initializer. After this
            // call the value is 4.
            DefaultLicBorrowDuration = 4;
            // This replaces the initializer's Inherit with an explicit No, and FilterLang below
            // gets Yes.
            EnableStopBatches = GTYesNo.No;
            FilterLang = GTYesNo.Yes;
            // Both keys get -1 here, while a new object starts them at the long default of 0.
            Id = -1;
            InstallDir = string.Empty;
            MaxLicBorrowDuration = 14;
            StandardSystemEnvs = null;
            StartupFolder = string.Empty;
            SyncBeforeProjectStart = GTYesNo.No;
            SystemEnvId = -1;
            UserConfigDir = string.Empty;

            return this;
        }

        #endregion

        #region [ Public Props ]

        /// <summary>
        /// Ignore keeps an existing Data on the target instead of introducing this one.
        /// CopyCustomAttributes merges this member's attributes onto it, and the same pair applies
        /// to every property below.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string Data { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so it stays null until a value is assigned.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int? DefaultLicBorrowDuration { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo EnableStopBatches { get; set; } = GTYesNo.Inherit;

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo FilterLang { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// Once copied, Key makes Id the primary key of the target entity in EF Core.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Key()]
        public long Id { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string InstallDir { get; set; } = string.Empty;

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int? MaxLicBorrowDuration { get; set; }

        /// <summary>
        /// NotMapped keeps EF Core from mapping this reference to a column, so it is never loaded
        /// or saved with the row.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [NotMapped()]
        public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string StartupFolder { get; set; } = string.Empty;

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo SyncBeforeProjectStart { get; set; } = GTYesNo.Inherit;

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public long SystemEnvId { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string UserConfigDir { get; set; } = string.Empty;

        #endregion
    }
}
