/*
 * Declares two factories that return IGTSystemEnvs: one builds from tree-view unit DTOs and the
 * other takes no input.
 */
using System.Collections.Generic;
using Shared.DB.DTO;

namespace Database.Model.Templates.System;

public interface IGTCreatesSystemEnvs
{
	IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units);

	IGTSystemEnvs CreateNewSysEnv();
}
