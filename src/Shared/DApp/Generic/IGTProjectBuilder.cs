/*
 * Builders that create several projects under a force flag, or one project from a typed
 * configuration. C is contravariant, so a builder for a base configuration serves derived ones.
 */
using System.Collections.Generic;

namespace Shared.DApp.Generic {
    public interface IGTGenericProjectBuilder
    {
        IEnumerable<IGTGenericProject> Create(bool force);
        List<IGTGenericProject> DoCreate(bool force);
    }

    public interface IGTProjectBuilder<in C> : IGTGenericProjectBuilder
        where C : IGTProjectConfiguration {
        IGTGenericProject CreateOne(C prj);

        IGTGenericProject DoCreateOne(C prj);

    }
}
