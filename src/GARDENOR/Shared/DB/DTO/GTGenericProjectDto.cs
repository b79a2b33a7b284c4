/*
 * Base for project records, holding the shared name, flags and id, and leaving copying to each
 * derived type through an abstract Clone.
 */
using Shared.DApp;
using Shared.Enums.SUT;
using System;

namespace GARDENOR.Shared.DB.DTO
{
	public abstract class GTGenericProjectDto : IGTProjectConfiguration, ICloneable
	{
		public string DisplayName { get; set; } = null!;


		public GTYesNo IsHidden { get; set; }


		public GTYesNo IsLocked { get; set; }


		public long ProjectId { get; set; }


		public string ProjectName { get; set; } = null!;


		public GTYesNo UseGroups { get; set; }


		public abstract object Clone();
	}
}
