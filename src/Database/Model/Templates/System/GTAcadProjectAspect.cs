/*
 * Supplies the shared set of AutoCAD project settings that PostSharp weaves into any class this
 * aspect is applied to. At build time the weaver adds the listed interface and each property below
 * to the target class, so the target gains these members without declaring them. Attributes such
 * as Key and Column are carried onto the introduced properties, so the target's database mapping
 * follows the declarations here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using App_AutoCad.DApp.AutoCad.Enums;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Serialization;
using Shared.DApp;
using Shared.Enums.SUT;

namespace Database.Model.Templates.System
{
    /// <summary>
    /// IntroduceInterface adds IGTAcadProject to the target class. PSerializable is needed because
    /// PostSharp serializes the aspect instance at build time and restores it at run time.
    /// </summary>
    [IntroduceInterface(typeof(IGTAcadProject))]
    [PSerializable]
    public class GTAcadProjectAspect : InstanceLevelAspect, IGTAcadProject, IGTProjectConfiguration, ICloneable
    {
        #region Public Properties

        /// <summary>
        /// OverrideAction Ignore makes the weaver skip this property when the target already
        /// declares a member of the same name, so the target's own version wins.
        /// CopyCustomAttributes with MergeReplaceProperty copies every attribute on the property to
        /// the introduced member. Every property below uses the same pair of attributes.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTAutoCadAppId AppId { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string Comment { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string DataDir { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string DisplayName { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string ExternStartCmd { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string ExternStartCmdArgs { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string InstallDir { get; set; }

        /// <summary>
        /// The property name and its stored column differ, so the Column attribute, which is copied
        /// to the target, maps IsHidden to a column named Hidden; IsLocked and ProjectName follow
        /// the same pattern.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Column("Hidden")]
        public GTYesNo IsHidden { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Column("Locked")]
        public GTYesNo IsLocked { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string ProjectDir { get; set; }

        /// <summary>
        /// Key marks this as the primary key of the woven target, stored in a column named Id.
        /// Renaming the property leaves the column name unchanged, because the Column attribute
        /// fixes it.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Key]
        [Column("Id")]
        public long ProjectId { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string ProjectImage { get; set; }

        /// <summary>
        /// Maps ProjectName to a column named Name on the woven target.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Column("Name")]
        public string ProjectName { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int SortPos { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string StartupFolder { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo SyncBeforeProjectStart { get; set; }

        /// <summary>
        /// Unlike the GTYesNo flags above, this is a nullable int, so it can hold no value at all
        /// as well as a number.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int? UseExternStart { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo UseGroups { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        [CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTAutoCadVersion Version { get; set; }

        #endregion

        #region Public Members

        /// <summary>
        /// Clone is not marked for introduction, so it stays on the aspect object and is not added
        /// to the target class.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone holds the same string references
            // and copies of the enum and number values.
            return MemberwiseClone();
        }

        #endregion
    }
}
