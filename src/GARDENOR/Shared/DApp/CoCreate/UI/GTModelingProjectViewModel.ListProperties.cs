/*
 * Adds plain auto-implemented properties to the partial project view model; none validates its
 * value or depends on another, so callers may set them in any order.
 */
using System.Collections.ObjectModel;
using Database.Model.Templates.System;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
{
	public int ColorIndex { get; set; }

	public string HelpText { get; set; }

	public string LastError { get; set; }

	public GTYesNo IsActive { get; set; }

	public IGTCedSystemEnvs SystemEnvs { get; set; }

	/// <summary>
	/// Any caller can set this, and nothing here keeps it unique or in range.
	/// </summary>
	public int SortIndex { get; set; }

	public long ProjectRowId { get; set; }

	public string ProjectKey { get; set; }
}
