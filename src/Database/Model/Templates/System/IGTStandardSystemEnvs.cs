/*
 * Declares the settings every system environment shares, mostly GTYesNo switches and strings,
 * grouped by name prefix: authentication provider, desktop link, Stools and User Lw settings, and
 * sync scheduling.
 */
#region Using Directives
using Api.Enums.SUT;
using Shared.Enums.SUT;
#endregion

namespace Database.Model.Templates.System;

#region Template

public interface IGTStandardSystemEnvs : IGTHasDefaults<IGTStandardSystemEnvs>, IGTSystemEnvs, IGTHasIdentifier {
    #region Properties

    GTYesNo AlwaysShowPaa { get; set; }
    /// <summary>
    /// The provider name, its configuration and its signature are separate members, with the
    /// configuration held as raw bytes rather than text.
    /// </summary>
    string AuthProvider { get; set; }
    byte[] AuthProviderConfig { get; set; }
    string AuthProviderSignature { get; set; }
    GTYesNo Autostart { get; set; }
    GTYesNo CreateDesktopLink { get; set; }
    /// <summary>
    /// DeleteFromClient, DisableSatServer, ItemsPerPage, LicenseAutoCheckin and SyncInterval are
    /// nullable ints rather than GTYesNo flags, so null stays apart from zero.
    /// </summary>
    int? DeleteFromClient { get; set; }
    string DesktopLinkArguments { get; set; }
    string DesktopLinkDisplayName { get; set; }
    string DesktopLinkExecutionPath { get; set; }
    int? DisableSatServer { get; set; }
    GTYesNo DisableSupport { get; set; }
    GTDisplayProjects DisplayInvalidProjects { get; set; }
    GTYesNo DisplayLangSel { get; set; }
    GTYesNo DisplayWarnings { get; set; }
    string HelpUrl { get; set; }
    int? ItemsPerPage { get; set; }
    int? LicenseAutoCheckin { get; set; }
    GTYesNo LogNoProjectPermissions { get; set; }
    GTYesNo PersistentStoolsLws { get; set; }
    GTYesNo PersistentUserLws { get; set; }
    GTYesNo SendErrorResult { get; set; }
    GTYesNo SendResult { get; set; }
    GTYesNo ShowAutoProjects { get; set; }
    /// <summary>
    /// StoolsLw, StoolsLwMapping and StoolsServer parallel UserLw, UserLwMapping and UserServer;
    /// only the Stools side has an extra path member.
    /// </summary>
    string StoolsLw { get; set; }
    GTYesNo StoolsLwMapping { get; set; }
    string StoolsLwPath { get; set; }
    string StoolsServer { get; set; }
    /// <summary>
    /// Sync is described by an on/off flag, an enum schedule type, a destination string and a
    /// nullable interval.
    /// </summary>
    GTYesNo SyncActive { get; set; }
    GTSyncCronType SyncCronType { get; set; }
    string SyncDestination { get; set; }
    int? SyncInterval { get; set; }
    string UserLw { get; set; }
    GTYesNo UserLwMapping { get; set; }
    string UserServer { get; set; }

    #endregion
}

#endregion
