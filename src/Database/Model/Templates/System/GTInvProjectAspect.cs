/*
 * Supplies the project configuration fields as a PostSharp instance-level aspect. At build time
 * PostSharp adds the IGTInvProject interface and each property below to the target classes.
 * Because the aspect is instance-level, each target object gets its own aspect instance, which
 * holds these values. The property attributes, including the Column and Key mappings, are carried
 * onto the introduced members so that the target's database mapping sees them. Clone returns a
 * shallow copy of the aspect's own property values.
 */
using System;
using App_Inventor.DApp.Inventor.Enums;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Serialization;
using Shared.DApp;
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Database.Model.Templates.System;

/// <summary>
/// PSerializable lets PostSharp serialize the aspect at build time. IntroduceInterface makes each
/// target class implement IGTInvProject through the members this aspect supplies.
/// </summary>
[IntroduceInterface(typeof(IGTInvProject))]
[PSerializable]
public class GTInvProjectAspect : InstanceLevelAspect, IGTInvProject, IGTProjectConfiguration, ICloneable
{
    #region IGTProjectConfiguration


    /// <summary>
    /// Every property here uses the same pair of attributes. With Ignore, a target class that
    /// already declares a member of that name keeps its own, and this one is not introduced.
    /// MergeAddProperty adds this member's custom attributes to the introduced member, merging with
    /// attributes it already has.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string Comment { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string ContentCenterDir { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string DataDir { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string DisplayName { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string ExternStartCmd { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string ExternStartCmdArgs { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public short? FilterLang { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string InstallDir { get; set; }


    /// <summary>
    /// The Column attribute maps this property to a column with a different name, Hidden. Locked,
    /// Id and Name below follow the same pattern.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    [Column("Hidden")]
    public GTYesNo IsHidden { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    [Column("Locked")]
    public GTYesNo IsLocked { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public GTInventorLang Lang { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public GTYesNo Pdm { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string ProjectDir { get; set; }


    /// <summary>
    /// Key marks ProjectId as the entity's primary key, stored in the column Id.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    [Column("Id")]
    [Key]
    public long ProjectId { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string ProjectImage { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    [Column("Name")]
    public string ProjectName { get; set; }
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public int SortPos { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public string StartupFolder { get; set; }


    /// <summary>
    /// This property is nullable, like FilterLang and UseExternStart, so it can hold no value. The
    /// GTYesNo flags always carry one of their enum values instead.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public short? SyncBeforeProjectStart { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public int? UseExternStart { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public GTYesNo UseGroups { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public GTYesNo UseReadOnlyMode { get; set; }


    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
    public GTInventorVersion Version { get; set; }
    #endregion

    /// <summary>
    /// Returns a shallow copy of this aspect object and its property values, not of the target
    /// object. Enum, numeric and nullable properties are duplicated. String properties share the
    /// same references, and because strings are immutable, assigning a property on one copy leaves
    /// the other unchanged.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
