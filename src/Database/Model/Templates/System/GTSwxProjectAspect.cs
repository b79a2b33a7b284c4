/*
 * A PostSharp instance-level aspect that, when applied to a target class, makes that class
 * implement IGTSwxProject and adds the interface's properties to it as plain auto-properties.
 * Every introduced property uses the Ignore override action, so a target that already declares a
 * property of the same name keeps its own. Four properties also carry data-annotation Column
 * attributes that are copied onto the target, mapping them to differently named database columns,
 * with ProjectId marked as the key.
 */
namespace Database.Model.Templates.System
{
    using global::System;
    using PostSharp.Aspects;
    using PostSharp.Aspects.Advices;
    using PostSharp.Serialization;

    /// <summary>
    /// The target class gains IGTSwxProject; PSerializable lets PostSharp serialize this aspect
    /// instance at build time.
    /// </summary>
    [IntroduceInterface(typeof(IGTSwxProject))]

    [PSerializable]
    public class GTSwxProjectAspect : InstanceLevelAspect, IGTSwxProject
    {
        /// <summary>
        /// With Ignore, an existing Comment on the target is left untouched and this introduction
        /// is skipped instead of failing the build.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string Comment { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string DataDir { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string DisplayName { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string ExternStartCmd { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string ExternStartCmdArgs { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public short? FilterLang { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string InstallDir { get; set; }

        /// <summary>
        /// CopyCustomAttributes puts the Column attribute onto the introduced property, so IsHidden
        /// maps to the Hidden column; MergeReplaceProperty merges it with attributes already on the
        /// target, replacing conflicting attribute property values.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty), global::System.ComponentModel.DataAnnotations.Schema.Column("Hidden")]
        public Shared.Enums.SUT.GTYesNo IsHidden { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty), global::System.ComponentModel.DataAnnotations.Schema.Column("Locked")]
        public Shared.Enums.SUT.GTYesNo IsLocked { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksLang Lang { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public Shared.Enums.SUT.GTYesNo Pdm { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string ProjectDir { get; set; }

        /// <summary>
        /// ProjectId is stored in the Id column and is the entity key through the copied Key
        /// attribute.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty), global::System.ComponentModel.DataAnnotations.Schema.Column("Id"), global::System.ComponentModel.DataAnnotations.Key]
        public long ProjectId { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string ProjectImage { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty), global::System.ComponentModel.DataAnnotations.Schema.Column("Name")]
        public string ProjectName { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public int SortPos { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public string StartupFolder { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public short? SyncBeforeProjectStart { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public int? UseExternStart { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public Shared.Enums.SUT.GTYesNo UseGroups { get; set; }

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public App_SolidWorks.DApp.SolidWorks.Enums.GTSolidWorksVersion Version { get; set; }

        /// <summary>
        /// MemberwiseClone copies this aspect instance shallowly; all its properties are strings,
        /// numbers or enums, so the copy shares no mutable state.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
