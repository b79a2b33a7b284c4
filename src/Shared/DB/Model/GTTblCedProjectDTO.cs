/*
 * Holds one modeling project's settings, from folders and license server to language, version and
 * extension options. Hidden, Id, Locked and Name read and write the base class properties, so both
 * names always show the same value. Clone gives a member-by-member copy.
 */
using App_CED.DApp.CoCreate.Enum;
using GARDENOR.Shared.DB.DTO;
using Shared.Enums.SUT;
using System;
using System.Collections.Generic;

namespace Shared.DB.Model
{
	public class GTTblCedProjectDTO : GTGenericProjectDto
	{
		public string Comment { get; set; } = null!;


		public string CorpDir { get; set; } = null!;


		public GTYesNo GetUsedBy { get; set; }


		public GTYesNo Hidden { get => base.IsHidden; set => base.IsHidden = value; }


		public long Id { get => base.ProjectId; set => base.ProjectId = value; }


		public string InstallDir { get; set; } = null!;


		public string JavaHome { get; set; } = null!;


		public string Lang { get; set; } = null!;


		public string LicServer { get; set; } = null!;


		public GTYesNo Locked { get => base.IsLocked; set => base.IsLocked = value; }


		public string Name { get => base.ProjectName; set => base.ProjectName = value; }


		public string ProjectDir { get; set; } = null!;


		public string ProjectImage { get; set; } = null!;


		public GTYesNo ShowLics { get; set; }


		public string SiteDir { get; set; } = null!;


		public string SolidPowerParts { get; set; } = null!;


		public int SortPos { get; set; }


		public GTYesNo SyncBeforeProjectStart { get; set; }


		public string TimeoutLicServer { get; set; } = null!;


		public string TsProDir { get; set; } = null!;


		public GTCedType Type { get; set; }


		public GTCedPdm UsePdm { get; set; }


		public string UserDir { get; set; } = null!;


		public GTYesNo UseTsPro { get; set; }


		public GTCedVersion Version { get; set; }


		public string WgmHome { get; set; } = null!;


		public string WmdtDir { get; set; } = null!;


		public string WmdtDirCustom { get; set; } = null!;


		public string WmdtProfile { get; set; } = null!;


		public string WorkDir { get; set; } = null!;


		/// <summary>
		/// MemberwiseClone copies fields shallowly. All members here are strings, enums or numbers,
		/// so the copy does not share mutable state with the original.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Uses the same mapping as the process helper, except that an empty Lang is returned empty
		/// instead of being mapped to the UI culture. Ced_Lang_French gives french.
		/// </summary>
		public string GetLangInEnglish()
		{
			if (Lang.Contains("System"))
			{
				return System.Globalization.CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0].ToLower();
			}
			if (Lang.StartsWith("Ced_Lang_"))
			{
				return Lang.Replace("Ced_Lang_", "").ToLower();
			}
			return Lang;
		}

		/// <summary>
		/// Builds a new list on each call. The first entry is empty, and Ced_Lang_System makes
		/// GetLangInEnglish use the current UI language.
		/// </summary>
		public List<string> GetSelectableLangs() => new List<string>(8) { "", "Ced_Lang_System", "Ced_Lang_English", "Ced_Lang_German", "Ced_Lang_Italian", "Ced_Lang_French", "Ced_Lang_Spanish", "Ced_Lang_Japanese" };
	}
}
