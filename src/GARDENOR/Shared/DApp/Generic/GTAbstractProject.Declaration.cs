#region

using Database.Model.Templates.System;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.ViewModel;

#endregion

namespace GARDENOR.Shared.DApp.Generic {
    public abstract partial class GTAbstractProject<A, P, S, M, Lc> : GTBindableBase, IGTProject<P, S, M, Lc>
        where A : class, IGTApp<P, S, M, Lc> where P : class, IGTProjectConfiguration
        where S : class, IGTHasStandardSystemEnvs where M : class, IGTViewModelHandler where Lc : GTAbstractLicenseContext
    {}
}
