/*
 * IGTBaseApp covers an app's version, release, execution paths, setting resolution and error
 * state, and is disposable. IGTApp adds extra environment variables and four hooks that each
 * receive the project.
 */
using System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.Attributes;
using Shared.License;

namespace Shared.DApp;

public interface IGTBaseApp : IDisposable
{
    bool Borrow { get; set; }
    IGTAppDefinition GetAppDefinition();
    GTProjectGroup GetAutoGroup();
    long GetComparableVersion();
    string GetExecutionDir();
    string GetExecutionFile();
    string GetRelease();
    string GetVersion();
    bool HasErrors();
    string ResolveSetting(string setting);
    void SetError(GTErrorObject error);
}

/// <summary>
/// Contravariant in parameters let an app typed for base configuration, environment, view-model or
/// licence types serve where one for derived types is expected.
/// </summary>
public interface IGTApp <in P, in S, in M, in Lc> : IGTBaseApp
    where P : class, IGTProjectConfiguration where S : class, IGTHasStandardSystemEnvs where M : class, IGTViewModelHandler where Lc : class, IGTLicenseContext
{
    public System.Collections.Generic.Dictionary<string, string> AdditionalEnv { get; }
    void OnAfterStart(IGTProject<P, S, M, Lc> prj);
    void OnBeforeStart(IGTProject<P, S, M, Lc> prj);
    void OnStart(IGTProject<P, S, M, Lc> prj);
    void OnValidate(IGTProject<P, S, M, Lc> prj);
}
