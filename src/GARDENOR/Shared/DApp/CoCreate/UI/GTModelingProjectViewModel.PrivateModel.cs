/*
 * Holds a view model's data as auto-implemented properties with no access modifier, so they are
 * private and only other parts of this partial class can read or write them. None raises change
 * notifications here, and reference-typed properties stay null until assigned.
 */
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using System.Collections.ObjectModel;
using GARDENOR.Shared.ViewModel;
using App_CED.DApp.CoCreate.Enum;
using Shared.Enums.SUT;
using Shared.DApp.Generic;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
	public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
	{
		#region Model
		string Title2
		{
			get;
			set;
		}
		GTYesNo IsActive2
		{
			get;
			set;
		}
		string Description
		{
			get;
			set;
		}
		string Owner
		{
			get;
			set;
		}
		GTCedVersion CedVersion2
		{
			get;
			set;
		}
		/// <summary>
		/// Assigning a new collection replaces the instance outright, so handlers attached to the
		/// previous collection's CollectionChanged stay on the old one.
		/// </summary>
		ObservableCollection<string> Tags
		{
			get;
			set;
		}
		GTYesNo IsShared
		{
			get;
			set;
		}
		string Code
		{
			get;
			set;
		}
		string Notes
		{
			get;
			set;
		}
		int Revision
		{
			get;
			set;
		}
		GTYesNo IsReleased
		{
			get;
			set;
		}
		string Category
		{
			get;
			set;
		}
		string Label
		{
			get;
			set;
		}
		GTCedPdm Pdm
		{
			get;
			set;
		}
		GTYesNo IsArchived
		{
			get;
			set;
		}
		string Reference
		{
			get;
			set;
		}
		GTYesNo IsDefault2
		{
			get;
			set;
		}
		string Path
		{
			get;
			set;
		}
		string Comment2
		{
			get;
			set;
		}
		string Location
		{
			get;
			set;
		}
		string Group
		{
			get;
			set;
		}
		string Keyword
		{
			get;
			set;
		}
		#endregion
	}
}
