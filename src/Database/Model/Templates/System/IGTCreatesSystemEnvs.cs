using System.Collections.Generic;
using Shared.DB.DTO;

namespace Database.Model.Templates.System;

/// <summary>
/// Factory for settings records, either built from selected tree units or as a blank record.
/// </summary>
public interface IGTCreatesSystemEnvs
{
	ITelmeRaEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units);

	ITelmeRaEnvs CreateNewSysEnv();
}
