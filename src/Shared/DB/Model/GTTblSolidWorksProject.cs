/*
 * Maps a row of TblSolidWorksProject to an entity whose properties keep no values of their own.
 * The constructor builds a per-instance aspect object through the shared project aspect holder and
 * initializes it. From then on, every property getter and setter forwards to that aspect. Equality
 * and hashing go through the project id, and cloning is handed to the aspect.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.Enums.SUT;
using Database.Model.System;
using PostSharp.Patterns.Model;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using Database.Model.Templates.System;
using App_SolidWorks.DApp.SolidWorks.Enums;

namespace Shared.DB.Model;


[Table("TblSolidWorksProject")]
public sealed class GTTblSolidWorksProject : IGTSwxProject
{

    /// <summary>
    /// Every accessor dereferences Aspect, so it must be created and then runtime-initialized here,
    /// in that order, before any property is used.
    /// </summary>
    public GTTblSolidWorksProject()
    {
        // AdviceArgs(this) ties the new aspect instance to this entity. The cast throws
        // InvalidCastException if the holder's factory yields anything other than a
        // GTSwxProjectAspect.
        Aspect = (GTSwxProjectAspect)SwxProjectAspectHolder.ProjectAspect.CreateInstance(new AdviceArgs(this));
        Aspect.RuntimeInitializeInstance();
    }

    #region Properties

    [Column("Name")]
    [CopyCustomAttributes(typeof(System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    public string ProjectName
    {
        get => Aspect.ProjectName;
        set => Aspect.ProjectName = value;
    }

    /// <summary>
    /// ProjectId is the primary key, and Equals and GetHashCode below also depend on it.
    /// </summary>
    [Column("Id")]
    [CopyCustomAttributes(typeof(System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [Key]
    public long ProjectId
    {
        get => Aspect.ProjectId;
        set => Aspect.ProjectId = value;
    }

    [Column("Locked")]
    [CopyCustomAttributes(typeof(System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    public GTYesNo IsLocked
    {
        get => Aspect.IsLocked;
        set => Aspect.IsLocked = value;
    }

    [Column("Hidden")]
    [CopyCustomAttributes(typeof(System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    public GTYesNo IsHidden
    {
        get => Aspect.IsHidden;
        set => Aspect.IsHidden = value;
    }

    public GTYesNo UseGroups
    {
        get => Aspect.UseGroups;
        set => Aspect.UseGroups = value;
    }

    public int? UseExternStart
    {
        get => Aspect.UseExternStart;
        set => Aspect.UseExternStart = value;
    }

    public short? SyncBeforeProjectStart
    {
        get => Aspect.SyncBeforeProjectStart;
        set => Aspect.SyncBeforeProjectStart = value;
    }

    public string StartupFolder
    {
        get => Aspect.StartupFolder;
        set => Aspect.StartupFolder = value;
    }

    public int SortPos
    {
        get => Aspect.SortPos;
        set => Aspect.SortPos = value;
    }

    public string ProjectImage
    {
        get => Aspect.ProjectImage;
        set => Aspect.ProjectImage = value;
    }

    public string ProjectDir
    {
        get => Aspect.ProjectDir;
        set => Aspect.ProjectDir = value;
    }

    public GTYesNo Pdm
    {
        get => Aspect.Pdm;
        set => Aspect.Pdm = value;
    }

    public GTSolidWorksLang Lang
    {
        get => Aspect.Lang;
        set => Aspect.Lang = value;
    }

    public string InstallDir
    {
        get => Aspect.InstallDir;
        set => Aspect.InstallDir = value;
    }

    public short? FilterLang
    {
        get => Aspect.FilterLang;
        set => Aspect.FilterLang = value;
    }

    public string ExternStartCmdArgs
    {
        get => Aspect.ExternStartCmdArgs;
        set => Aspect.ExternStartCmdArgs = value;
    }

    public string ExternStartCmd
    {
        get => Aspect.ExternStartCmd;
        set => Aspect.ExternStartCmd = value;
    }

    public string DisplayName
    {
        get => Aspect.DisplayName;
        set => Aspect.DisplayName = value;
    }

    public string DataDir
    {
        get => Aspect.DataDir;
        set => Aspect.DataDir = value;
    }

    public string Comment
    {
        get => Aspect.Comment;
        set => Aspect.Comment = value;
    }

    public GTSolidWorksVersion Version
    {
        get => Aspect.Version;
        set => Aspect.Version = value;
    }


    #endregion


    #region Aspects

    /// <summary>
    /// Holds all the state the properties above read and write; it is assigned once, in the
    /// constructor.
    /// </summary>
    [NonSerialized]
    private GTSwxProjectAspect Aspect;

    /// <summary>
    /// The explicit ICloneable implementation passes cloning to the aspect, so the result is
    /// whatever the aspect's Clone returns.
    /// </summary>
    object ICloneable.Clone() { return ((ICloneable)Aspect).Clone(); }

    #endregion

    /// <summary>
    /// Equality uses the project id alone and accepts any IGTSwxProject, so another implementation
    /// with the same id is equal. For example, two projects both with ProjectId 42 are equal even
    /// when their names differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not IGTSwxProject project)
            return false;

        return this.AsInterface().ProjectId == project.ProjectId;
    }

    /// <summary>
    /// Hashes the same id that Equals compares, so equal projects hash alike. Changing ProjectId
    /// while the object is in a hash set or dictionary leaves it stored under the old hash.
    /// </summary>
    public override int GetHashCode() { return this.AsInterface().ProjectId.GetHashCode(); }
}
