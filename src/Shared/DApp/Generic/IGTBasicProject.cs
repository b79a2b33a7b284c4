/*
 * Covariant out parameters let a project with derived configuration, environment or licence types
 * stand in for base ones.
 */
using Database.Model.Templates.System;

namespace Shared.DApp.Generic;

public interface IGTBasicProject<out P, out S, out Lc> : IGTGenericProject
    where P : class, IGTProjectConfiguration where S : class, IGTHasStandardSystemEnvs where Lc : class, IGTLicenseContext
{
    Lc LicenseContext { get; }
    P Prj { get; }
    S SysEnv { get; }
}
