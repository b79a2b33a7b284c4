using System.Collections.ObjectModel;
using Database.Model.Templates.System;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extender;
using Shared.Logging;
using Shared.Services;
using Shared.Tools;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.Messages.Integrated;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.Messages.Core;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
{
	public string InstallDir { get; set; }

	public ObservableCollection<string> SelectableLangs { get; set; }

	public string Lang { get; set; }

	public string LicenseServer { get; set; }

	public string ProjectDir { get; set; }

	public string ProjectName { get; set; }

	public string SiteDir { get; set; }

	public string SolidPowerParts { get; set; }

	/// <summary>
	/// Held as text rather than a number, so any parsing or range check falls to the code that
	/// reads it.
	/// </summary>
	public string TimeoutLicenseServer { get; set; }

	public string TsProDir { get; set; }

	public string UserDir { get; set; }

	public string WgmHome { get; set; }

	public string WmdtDir { get; set; }

	public string WmdtDirCustom { get; set; }

	public string WmdtProfile { get; set; }

	public int ColorIndex { get; set; }

	public string HelpText { get; set; }

	public string LastError { get; set; }

	/// <summary>
	/// Uses GTYesNo instead of bool, so code setting or testing it must use that enum's values.
	/// </summary>
	public GTYesNo IsActive { get; set; }

	public IGTCedSystemEnvs SystemEnvs { get; set; }

	/// <summary>
	/// Position this project takes when a list sorts its entries; the class is marked IGTIsSortable
	/// for that.
	/// </summary>
	public int SortIndex { get; set; }

	/// <summary>
	/// The project's row id, kept apart from ProjectKey.
	/// </summary>
	public long ProjectRowId { get; set; }

	public string ProjectKey { get; set; }

	public string WorkDir { get; set; }
}
