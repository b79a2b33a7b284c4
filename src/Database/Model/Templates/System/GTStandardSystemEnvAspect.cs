/*
 * Supplies, through PostSharp, a block of system environment settings to whatever class this
 * aspect is applied to. IntroduceInterface makes the target implement IGTStandardSystemEnvs, and
 * each property below is introduced into the target as a member. Before SetToDefault runs,
 * tri-state settings hold Inherit, text settings hold an empty string, and optional numbers and
 * the config bytes hold null. SetToDefault then overwrites nearly all of them with fixed values
 * and returns the aspect instance. Because attributes are copied onto the introduced members,
 * annotations such as Key also end up on the target type.
 */
using System.ComponentModel.DataAnnotations;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

namespace Database.Model.Templates.System;

/// <summary>
/// The interface is added to the target at build time. As an InstanceLevelAspect, each target
/// instance gets its own aspect instance, whose properties back the introduced members.
/// IGTHasDefaults adds the SetToDefault entry point for that same interface.
/// </summary>
[IntroduceInterface(typeof(IGTStandardSystemEnvs))]
public class GTStandardSystemEnvAspect : InstanceLevelAspect, IGTStandardSystemEnvs, IGTHasDefaults<IGTStandardSystemEnvs>
{
    /// <summary>
    /// With MemberOverrideAction.Ignore, PostSharp keeps a member the target already declares under
    /// this name and skips the introduction instead of failing. MergeReplaceProperty copies this
    /// member's custom attributes to the introduced member. Where the target already carries the
    /// same attribute, its property values are replaced by the ones declared here. Every property
    /// below repeats this attribute pair, so these rules hold for each of them.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo AlwaysShowPaa { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;
    
    /// <summary>
    /// Text settings start as an empty string rather than null, so callers can read them without a
    /// null check. SetToDefault changes only this one and UserApplConfig to non-empty values.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string AuthProvider { get; set; } = string.Empty;

    /// <summary>
    /// This is the only byte array setting, and it starts as null rather than empty, so code
    /// reading it must handle a missing value.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public byte[]? AuthProviderConfig { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string AuthProviderSignature { get; set; } = string.Empty;

    /// <summary>
    /// This is one of the two GTYesNo settings that SetToDefault turns to Yes; the other is
    /// DisplayWarnings.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo Autostart { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo CreateDesktopLink { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string Data { get; set; } = string.Empty;

    /// <summary>
    /// Nullable ints start as null. SetToDefault gives most of them a number, for example 10 here,
    /// but keeps DeleteFromClient and LicenseAutoCheckin at null.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? DefaultLicBorrowDuration { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? DeleteFromClient { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string DesktopLinkArguments { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string DesktopLinkDisplayName { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string DesktopLinkExecutionPath { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? DisableSatServer { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo DisableSupport { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    /// <summary>
    /// Unlike the other tri-states, this setting uses GTDisplayProjects from the Api enums rather
    /// than GTYesNo. It also starts at Inherit, and SetToDefault sets it to that enum's Yes.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Api.Enums.SUT.GTDisplayProjects DisplayInvalidProjects { get; set; } = Api.Enums.SUT.GTDisplayProjects.Inherit;
    
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo DisplayLangSel { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;
    
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo DisplayWarnings { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo GetUsedBy { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;
  
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string HelpUrl { get; set; } = string.Empty;

    /// <summary>
    /// The Key attribute marks Id as the primary key for data-annotation consumers such as Entity
    /// Framework. CopyCustomAttributes carries that attribute over to the Id introduced into the
    /// target.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    [Key]
    public long Id { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? ItemsPerPage { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? LicenseAutoCheckin { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo LogNoProjectPermissions { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    /// <summary>
    /// SetToDefault pairs this maximum of 14 with a DefaultLicBorrowDuration of 10, so after a
    /// reset the default lies below the maximum.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? MaxLicBorrowDuration { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo PersistentStoolsLws { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;
    
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo PersistentUserLws { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo SendErrorResult { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo SendResult { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo ShowAutoProjects { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo ShowLics { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo ShowNewVersionNotification { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string StoolsLw { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo StoolsLwMapping { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string StoolsLwPath { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string StoolsServer { get; set; } = string.Empty;

    /// <summary>
    /// SyncActive is the one GTYesNo setting that SetToDefault leaves at Inherit; every other
    /// GTYesNo gets Yes or No.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo SyncActive { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    /// <summary>
    /// This starts at Inherit like the other tri-states, but SetToDefault switches it to Cron,
    /// while SyncActive beside it stays at Inherit.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTSyncCronType SyncCronType { get; set; } = Shared.Enums.SUT.GTSyncCronType.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string SyncDestination { get; set; } = string.Empty;

    /// <summary>
    /// SetToDefault sets this to 120 and TimeoutFlexserver to 30. No unit is fixed in this code, so
    /// callers decide how to read them.
    /// </summary>
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? SyncInterval { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public int? TimeoutFlexserver { get; set; }

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string UserApplConfig { get; set; } = string.Empty;
    
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string UserConfigDir { get; set; } = string.Empty;
    
    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string UserConfigPro { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string UserLw { get; set; } = string.Empty;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public Shared.Enums.SUT.GTYesNo UserLwMapping { get; set; } = Shared.Enums.SUT.GTYesNo.Inherit;

    [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
    [CopyCustomAttributes(OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
    public string UserServer { get; set; } = string.Empty;
    
    /// <summary>
    /// The method resets the settings in a single pass of constant assignments, so calling it twice
    /// leaves the same state as calling it once. It returns this so the call can be chained or its
    /// result assigned directly. The returned object is the aspect instance, which implements the
    /// same interface as the target it is introduced into.
    /// </summary>
    public IGTStandardSystemEnvs SetToDefault()
    {
        // Assignments follow the alphabetical order of the property declarations. Checking the two
        // lists side by side shows whether a newly added property also has a default.
        AlwaysShowPaa = Shared.Enums.SUT.GTYesNo.No;
        // AuthProvider gets a non-empty default, while the signature next to it is cleared to an
        // empty string.
        AuthProvider = "Windows User";
        AuthProviderSignature = string.Empty;
        Autostart = Shared.Enums.SUT.GTYesNo.Yes;
        CreateDesktopLink = Shared.Enums.SUT.GTYesNo.No;
        Data = string.Empty;
        DefaultLicBorrowDuration = 10;
        // Null restores the unset state from the initializer instead of picking a number, and
        // LicenseAutoCheckin below is treated the same way.
        DeleteFromClient = null;
        DesktopLinkArguments = string.Empty;
        DesktopLinkDisplayName = string.Empty;
        DesktopLinkExecutionPath = string.Empty;
        // This setting is an int? rather than a GTYesNo, so the reset stores the number 1 instead
        // of an enum value.
        DisableSatServer = 1;
        DisableSupport = Shared.Enums.SUT.GTYesNo.No;
        DisplayInvalidProjects = Api.Enums.SUT.GTDisplayProjects.Yes;
        DisplayLangSel = Shared.Enums.SUT.GTYesNo.No;
        DisplayWarnings = Shared.Enums.SUT.GTYesNo.Yes;
        GetUsedBy = Shared.Enums.SUT.GTYesNo.No;
        HelpUrl = string.Empty;
        // Paging gets a fixed default of 4, replacing the null the property starts with.
        ItemsPerPage = 4;
        LicenseAutoCheckin = null;
        LogNoProjectPermissions = Shared.Enums.SUT.GTYesNo.No;
        MaxLicBorrowDuration = 14;
        PersistentStoolsLws = Shared.Enums.SUT.GTYesNo.No;
        PersistentUserLws = Shared.Enums.SUT.GTYesNo.No;
        SendErrorResult = Shared.Enums.SUT.GTYesNo.No;
        SendResult = Shared.Enums.SUT.GTYesNo.No;
        ShowAutoProjects = Shared.Enums.SUT.GTYesNo.No;
        ShowLics = Shared.Enums.SUT.GTYesNo.No;
        ShowNewVersionNotification = Shared.Enums.SUT.GTYesNo.No;
        StoolsLw = string.Empty;
        StoolsLwMapping = Shared.Enums.SUT.GTYesNo.No;
        StoolsLwPath = string.Empty;
        StoolsServer = string.Empty;
        // Inherit is kept here on purpose by the reset, unlike the neighbouring tri-states, which
        // all get concrete values.
        SyncActive = Shared.Enums.SUT.GTYesNo.Inherit;
        SyncCronType = Shared.Enums.SUT.GTSyncCronType.Cron;
        SyncDestination = string.Empty;
        SyncInterval = 120;
        TimeoutFlexserver = 30;
        // The percent-delimited tokens are stored literally, and this method does not expand them.
        // Each doubled backslash in the C# literal becomes one backslash in the stored path.
        UserApplConfig = "%GARDENOR_ROOT_DIR%\\userdata\\%username%";
        UserConfigDir = string.Empty;
        UserConfigPro = string.Empty;
        UserLw = string.Empty;
        UserLwMapping = Shared.Enums.SUT.GTYesNo.No;
        UserServer = string.Empty;
        // Id is reset last to -1, so an instance passed through SetToDefault no longer carries the
        // key value it had before.
        Id = -1;

        // Returning this lets a caller write the reset and the use of its result in one
        // expression, since the aspect itself implements IGTStandardSystemEnvs.
        return this;
    }
}
