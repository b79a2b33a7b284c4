/*
 * Maps one row of table CEDProject to a project record. The record holds text paths and settings,
 * yes/no flags typed as GTYesNo, and the enums GTCedType, GTCedPdm and GTCedVersion. Id is the
 * primary key, and Equals and GetHashCode read only Id. As a result, an edited copy of a row
 * matches the stored copy in comparisons and hash-based collections as long as Id stays the same.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using App_CED.DApp.CoCreate.Enum;
using Shared.Enums.SUT;

namespace Shared.DB.Model;

	
[Table("CEDProject")]
public sealed class GTTblCedProject
{
	#region GT Members

		public string Comment  
		{
			get;
			set;
		}

		public string CorpDir  
		{
			get;
			set;
		}

		public string DisplayName  
		{
			get;
			set;
		}

		public GTYesNo GetUsedBy  
		{
			get;
			set;
		}

		public GTYesNo Hidden  
		{
			get;
			set;
		}

            /// <summary>
            /// Primary key; Equals and GetHashCode depend on this value alone.
            /// </summary>
            [Key] 
		public long Id  
		{
			get;
			set;
		}

		public string InstallDir  
		{
			get;
			set;
		}

		public string JavaHome  
		{
			get;
			set;
		}

		public string Lang  
		{
			get;
			set;
		}

		public string LicServer  
		{
			get;
			set;
		}

		public GTYesNo Locked  
		{
			get;
			set;
		}

		public string Name  
		{
			get;
			set;
		}

		public string ProjectDir  
		{
			get;
			set;
		}

		public string ProjectImage  
		{
			get;
			set;
		}

		public GTYesNo ShowLics  
		{
			get;
			set;
		}

		public string SiteDir  
		{
			get;
			set;
		}

		public string SolidPowerParts  
		{
			get;
			set;
		}

		/// <summary>
		/// Non-nullable int, so a row without a value reads as 0.
		/// </summary>
		public int SortPos  
		{
			get;
			set;
		}

		public GTYesNo SyncBeforeProjectStart  
		{
			get;
			set;
		}

		/// <summary>
		/// Kept as text, not as a number, so any conversion is left to the code that reads it.
		/// </summary>
		public string TimeoutLicServer  
		{
			get;
			set;
		}

		public string TsProDir  
		{
			get;
			set;
		}

		public GTCedType Type  
		{
			get;
			set;
		}

		public GTYesNo UseGroups  
		{
			get;
			set;
		}

		public GTCedPdm UsePdm  
		{
			get;
			set;
		}

		public string UserDir  
		{
			get;
			set;
		}

		public GTYesNo UseTsPro  
		{
			get;
			set;
		}

		public GTCedVersion Version  
		{
			get;
			set;
		}

		public string WgmHome  
		{
			get;
			set;
		}

		public string WmdtDir  
		{
			get;
			set;
		}

		public string WmdtDirCustom  
		{
			get;
			set;
		}

		public string WmdtProfile  
		{
			get;
			set;
		}

		public string WorkDir  
		{
			get;
			set;
		}

	#endregion GT Members
		
	#region public fct
    /// <summary>
    /// Matches on Id only, so two records with the same Id are equal even when every other column
    /// differs.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is GTTblCedProject a && Id == a.Id;
    }

    /// <summary>
    /// Derived from Id alone, which keeps it in step with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

		#endregion public fct
}
