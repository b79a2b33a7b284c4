/*
 * A creator and builder pair that produce nothing: the creator wires in a builder whose creation
 * methods return an empty list or null, and the creator's own Copy returns null while CreateNew
 * does nothing.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp.Generic;
using Shared.DB;

namespace GARDENOR.Shared.DApp.Generic
{
    public class GTGenericProjectCreator : GTAbstractProjectCreator<GTEmptyBuilder, GTCreoProjectDto>
    {
        public GTGenericProjectCreator() : base(new GTEmptyBuilder())
        {
        }

        public override IGTGenericProject Copy(object tpl) => null;

        public override void CreateNew(GTProjectGroup group)
        {
        }
    }

    public class GTEmptyBuilder : IGTProjectBuilder<GTCreoProjectDto>, IGTGenericProjectBuilder
    {
        public IEnumerable<IGTGenericProject> Create(bool force)
        {
            // A zero-capacity list, so callers get an empty sequence rather than null.
            return new List<IGTGenericProject>(0);
        }

        public IGTGenericProject CreateOne(GTCreoProjectDto prj)
        {
            return null;
        }

        public List<IGTGenericProject> DoCreate(bool force) => new(0);

        public IGTGenericProject DoCreateOne(GTCreoProjectDto prj) => null;
    }
}
