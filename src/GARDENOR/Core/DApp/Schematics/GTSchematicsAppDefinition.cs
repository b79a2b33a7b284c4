/*
 * Describes the Schematics software. The name, software type and project group are fixed. The
 * install path, release and shipcode are properties that callers set. The executable path and
 * directories are all derived from InstallPath. Release and version strings are turned into longs
 * so definitions can be compared. FindAll returns an empty list, and both range checks return
 * true.
 */
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Util;
using System;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.Schematics
{
	public class GTSchematicsAppDefinition : GTAbstractDefinition, IGTSchematicsDefinition
	{
		private const string ExeFile = "schematics.exe";

		public string InstallPath { get; set; }

		public string SchematicsRelease { get; set; }

		public string Shipcode { get; set; }


		public GTSchematicsAppDefinition()
		{
			AutoGroup = new GTProjectGroup("Schematics", GTAutoGroupPositions.Schematics, true, new GTGenericProjectCreator(), GTGroupType.Project);

			Name = "Schematics";
			SoftwareType = "Schematics";
		}

        public override IEnumerable<IGTAppDefinition> FindAll()
		{
			return new List<IGTAppDefinition>(0);
		}

		/// <summary>
		/// Release "12.3" gives 12*1000 + 3*100 = 12300. A release with fewer than two dot parts,
		/// or with non-numeric parts, gives 0.
		/// </summary>
		public override long GetComparableRelease()
		{
			var split = GetRelease().Split ('.');

			try
			{
				return int.Parse(split[0])*1000 + int.Parse(split[1])*100L;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public override long GetComparableVersion()
		{
			try
			{
				// The first char's numeric code is used, so "M060" gives 1000*77 + 60 = 77060, and
				// "U5" gives 5. A null, short or non-numeric shipcode falls through to the
				// release-based value.
				return (Shipcode[0] == 'U' ? 0 : 1000 * Shipcode[0]) + int.Parse(Shipcode.Substring(1));
			}
			catch
			{
				var split = SchematicsRelease.Split ('.');
				if (split.Length != 4)
				{
					return 0;
				}

				var tmp = ((int.Parse(split[0]) * 1000L + int.Parse(split[1])) * 1000L + int.Parse(split[2])) * 1000L;

				split = split[3].Split ('_');
				tmp = (tmp + int.Parse(split[0])) * 100000L;

				return split.Length == 2 ? tmp + int.Parse(split[1]) : tmp;
			}
		}

        public string GetExecFile()
		{
			return GTFileUtil.PathCombine(InstallPath, "bin", ExeFile);
		}

		//Working Dir & executing Dir are the INSTALLPATH
        public string GetExecutionDir()
		{
			return InstallPath;
		}

		public string GetInstallDir()
		{
			return InstallPath;
		}

		public string GetRelease()
		{
			return SchematicsRelease;
		}

        public string GetVersion()
		{
			return Shipcode;
		}

		public override bool IsHigherThan(string lowest)
		{
			return true;
		}

        public override bool IsLowerThan(string highest)
        {
	        return true;
        }
    }
}
