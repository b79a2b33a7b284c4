/*
 * A configuration task with four hooks, each given the project and the app; A must be an IGTApp
 * over the same P, S, M and Lc.
 */
using Database.Model.Templates.System;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.License;

namespace Shared.DApp;

public interface IGTConfigTask <in A ,in P, in S, in M, in Lc>
    where A : class, IGTApp<P, S, M, Lc> where P : class, IGTProjectConfiguration where S : class, IGTHasStandardSystemEnvs where M : class, IGTViewModelHandler where Lc : class, IGTLicenseContext
{
    void OnAfterDo(IGTBasicProject<P, S, Lc> prj, A app);
    void OnBeforeDo(IGTBasicProject<P, S, Lc> prj, A app);
    void OnDo(IGTBasicProject<P, S, Lc> prj, A app);
    void OnValidate(IGTBasicProject<P, S, Lc> prj, A app);
}
