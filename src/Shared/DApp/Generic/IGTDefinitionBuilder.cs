/*
 * Internal builder that returns a list of app definitions.
 */
using System.Collections.Generic;

namespace Shared.DApp.Generic
{
    internal interface IGTDefinitionBuilder
    {
        List<IGTAppDefinition> Create();
    }
}
