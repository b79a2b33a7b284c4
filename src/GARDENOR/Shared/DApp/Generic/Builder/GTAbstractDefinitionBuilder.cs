/*
 * Create runs the subclass's DoCreate only while IsActive holds; subclasses may override IsActive,
 * and when it returns false Create returns an empty list, never null.
 */
using System.Collections.Generic;
using GARDENOR.Context;
using Shared.DApp.Generic;

namespace GARDENOR.Shared.DApp.Generic.Builder
{
    public abstract class GTAbstractDefinitionBuilder : IGTDefinitionBuilder
    {
        protected GTAbstractDefinitionBuilder()
        {
        }

        protected GTAppContext AppContext => GTContextProvider.AppContext;

        protected abstract List<IGTAppDefinition> DoCreate();

        public List<IGTAppDefinition> Create()
        {
            if (IsActive())
            {
                return DoCreate();
            }

            return new List<IGTAppDefinition>(0);
        }

        protected virtual bool IsActive()
        {
            return true;
        }
    }
}
