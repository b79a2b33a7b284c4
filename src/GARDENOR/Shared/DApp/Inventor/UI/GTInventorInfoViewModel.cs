/*
 * View model for an Inventor project's info panel, built on the generic info view model. Setting
 * the options or customization file path fills in that file's parent folder, size and last-write
 * time, and the same details for its ".old" sibling. Any detail that cannot be read is left blank.
 * The error and warning flags send a telemetry story line when set true and recompute the
 * show-error flag. Choosing a language stores a per-project user customization when it differs
 * from the original language.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Sync;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Inventor.UI;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
{
	private string _errorMsg;

	private bool _hasErrors;

	private bool _hasWarnings;

	private string _invAppOptions;

	private string _invCustomization;

	private GTInventorLang _lang;

	private int _selectedIndex;

	private string _warningMsg;

	public GTYesNo CanSelectMode { get; set; }

	public string DataDir { get; set; }

	public string ErrorMsg
	{
		get
		{
			// When the error text is empty by IsEmpty, the warning text is shown instead. For
			// example, an empty error with warning "x" gives "x".
			return (!_errorMsg.IsEmpty()) ? _errorMsg : _warningMsg;
		}
		set
		{
			SetProperty(ref _errorMsg, value, "ErrorMsg");
		}
	}

	public ObservableCollection<GTAddOnViewModel> GlobalAddInsDependent { get; private set; }

	public ObservableCollection<GTAddOnViewModel> GlobalAddInsIndependent { get; private set; }

	public GTGenericConfigViewModel GlobalUiXmlViewModel { get; private set; }

	public bool HasErrors
	{
		get
		{
			return _hasErrors;
		}
		set
		{
			SetProperty(ref _hasErrors, value, "HasErrors");
			OnPropertyChanged("HasErrors");
			if (value)
			{
				// The story line reads ErrorMsg at this moment, so the message must be set before
				// HasErrors is set true to be included.
				Globals.TelemetryProxy.SendStoryLine("Inv_Project_Error", "error: " + ErrorMsg);
			}
			// Runs on every set, true or false, so the show flag follows both HasErrors and
			// HasWarnings.
			CalcShowErrorFlag();
		}
	}

	public bool HasShowErrorFlag { get; set; }

	public bool HasWarnings
	{
		get
		{
			return _hasWarnings;
		}
		set
		{
			SetProperty(ref _hasWarnings, value, "HasWarnings");
			OnPropertyChanged("HasWarnings");
			if (value)
			{
				// WarningMsg is read here, so it should be set before HasWarnings.
				Globals.TelemetryProxy.SendStoryLine("Inv_Project_Warning", "warning: " + WarningMsg);
			}
			CalcShowErrorFlag();
		}
	}

	public string InstallDir { get; set; }

	public ObservableCollection<GTInventorLang> InstalledLang { get; set; }

	public string InvAppOptions
	{
		get
		{
			return _invAppOptions;
		}
		set
		{
			SetProperty(ref _invAppOptions, value, "InvAppOptions");
			// Each of the three lookups has its own catch, so a failure blanks only the fields of
			// that step and the others still run.
			try
			{
				// A null parent folder becomes an empty string.
				InvAppOptionsDestination = GTPathUtil.GetParentDirectory(_invAppOptions) ?? string.Empty;
			}
			catch
			{
				InvAppOptionsDestination = string.Empty;
			}
			try
			{
				// FileInfo throws on a null or malformed path, and Length throws when the file is
				// missing. Either case blanks both size and date.
				FileInfo fileInfo = new FileInfo(_invAppOptions);
				InvAppOptionsLength = GTSyncFileUtil.GetSizeWithUnit(fileInfo.Length);
				InvAppOptionsChangeDate = fileInfo.LastWriteTime.ToString();
			}
			catch
			{
				InvAppOptionsLength = string.Empty;
				InvAppOptionsChangeDate = string.Empty;
			}
			try
			{
				// The sibling is the same path with ".old" appended, e.g. "opts.xml" gives
				// "opts.xml.old".
				FileInfo fileInfo2 = new FileInfo(_invAppOptions + ".old");
				InvAppOptionsOldLength = GTSyncFileUtil.GetSizeWithUnit(fileInfo2.Length);
				InvAppOptionsOldChangeDate = fileInfo2.LastWriteTime.ToString();
			}
			catch
			{
				InvAppOptionsOldLength = string.Empty;
				InvAppOptionsOldChangeDate = string.Empty;
			}
		}
	}

	public string InvAppOptionsChangeDate { get; set; }

	public string InvAppOptionsDestination { get; set; }

	public string InvAppOptionsLength { get; set; }

	public string InvAppOptionsOldChangeDate { get; set; }

	public string InvAppOptionsOldLength { get; set; }

	public string InvCustomChangeDate { get; set; }

	public string InvCustomDestination { get; set; }

	public string InvCustomization
	{
		get
		{
			return _invCustomization;
		}
		set
		{
			SetProperty(ref _invCustomization, value, "InvCustomization");
			// Same three-step derivation as InvAppOptions, writing the InvCustom fields.
			try
			{
				InvCustomDestination = GTPathUtil.GetParentDirectory(_invCustomization) ?? string.Empty;
			}
			catch
			{
				InvCustomDestination = string.Empty;
			}
			try
			{
				FileInfo fileInfo = new FileInfo(_invCustomization);
				InvCustomLength = GTSyncFileUtil.GetSizeWithUnit(fileInfo.Length);
				InvCustomChangeDate = fileInfo.LastWriteTime.ToString();
			}
			catch
			{
				InvCustomLength = string.Empty;
				InvCustomChangeDate = string.Empty;
			}
			try
			{
				FileInfo fileInfo2 = new FileInfo(_invCustomization + ".old");
				InvCustomOldLength = GTSyncFileUtil.GetSizeWithUnit(fileInfo2.Length);
				InvCustomOldChangeDate = fileInfo2.LastWriteTime.ToString();
			}
			catch
			{
				InvCustomOldLength = string.Empty;
				InvCustomOldChangeDate = string.Empty;
			}
		}
	}

	public string InvCustomLength { get; set; }

	public string InvCustomOldChangeDate { get; set; }

	public string InvCustomOldLength { get; set; }

	public GTInventorLang Lang
	{
		get
		{
			return _lang;
		}
		set
		{
			SetProperty(ref _lang, value, "Lang");
			// ProjectRef is a weak reference. If its project is gone, the target is null and
			// nothing is recorded.
			ProjectRef.TryGetTarget(out var target);
			// Only a language whose string attribute differs from OrigLang is saved, under the key
			// "invLang" for this project.
			if (target != null && !string.Equals(GTEnumHelperUtil.GetStringAttribute(value), OrigLang))
			{
				UserContext.UserCustomization.AddUserCustomization(target.Id, GTProjectType.Inventor, "invLang", GTEnumHelperUtil.GetStringAttribute(value));
			}
		}
	}

	public GTYesNo LangIsSelectable { get; private set; }

	public bool LicCalc { get; set; }

	public string LicServers { get; private set; }
}
