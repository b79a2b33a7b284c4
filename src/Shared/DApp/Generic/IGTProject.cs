/*
 * Contracts for creating projects, either by copying a template object or as new in a project
 * group, and for a project that exposes a view-model handler.
 */
using Shared.ViewModel;
using Database.Model.Templates.System;

namespace Shared.DApp.Generic {
    public interface IGTProjectCreator {
        IGTGenericProject Copy(object tpl);

        void CreateNew(GTProjectGroup group);
    }

    /// <summary>
    /// All four type parameters are covariant, so a project with more derived arguments can be used
    /// where one with base arguments is expected.
    /// </summary>
    public interface IGTProject<out P, out S, out M, out Lc> : IGTBasicProject<P, S, Lc>, IGTGenericProject 
        where P : class, IGTProjectConfiguration 
        where S : class, IGTHasStandardSystemEnvs 
        where M : class, IGTViewModelHandler 
        where Lc : class,IGTLicenseContext {

        M Model { get; }

    }
}
