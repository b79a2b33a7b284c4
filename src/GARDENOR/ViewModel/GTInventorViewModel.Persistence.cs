/*
 * Loads one inventor system-environment record from the database into this view model, lets the
 * user pick folders through dialogs chosen by a string key, and writes the record back when a
 * setting changes. FetchData copies every stored field while IsInit is false, so ChangeSetting
 * ignores those assignments and only later edits are saved. Saving also requires that the change
 * is not to IsValid and that Validate passes. Equality and the hash code depend on Id alone.
 */
using System.ComponentModel;
using System.IO;
using Shared.Extensions;
using Path = System.IO.Path;
using GARDENOR.Shared.ViewModel;
using Database.Model.Templates.System;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.System;
using GARDENOR.Shared.DApp.Inventor.UI.ToolTips;
using PostSharp.Patterns.Model;
using Shared.DB;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Util;

namespace GARDENOR.ViewModel;

public sealed partial class GTInventorViewModel : GTAbstractProjectViewModel<GTInventorToolTipViewModel>, IGTInvSystemEnvs
{
	public string UiPath { get; set; }

	public string UserApplConfig { get; set; }

	public string UserConfigDir { get; set; }

	public string UserCustomFile { get; set; }


	/// <summary>
	/// Returns the same instance without changing any value.
	/// </summary>
	public IGTInvSystemEnvs SetToDefault()
	{
		return this;
	}

	protected override void ChangeSetting(string propertyName)
	{
		// IsValid is excluded because Validate assigns it on every call, and an invalid InstallDir
		// blocks the write entirely.
		if (IsInit == false || propertyName == nameof(IsValid) || Validate() == false)
		{
			return;
		}

		SutDbContext.Db.Save(this.AsInterface());
	}

	/// <summary>
	/// Does nothing; in this class the database write happens in ChangeSetting.
	/// </summary>
	protected override void Save(object? sender, PropertyChangedEventArgs e)
	{
	}

	/// <summary>
	/// Two instances with the same Id are equal even if other values differ; GetHashCode also uses
	/// only Id, so the two stay consistent.
	/// </summary>
	public override bool Equals(object? obj)
	{
		return obj is IGTInvSystemEnvs e && Id == e.Id;
	}

	public void FetchData(long id, GTAccessGroupType type)
	{
		// If no record is found, IsInit stays false and later changes are never saved.
		IsInit = false;
		var sysEnv = SutDbContext.Db.GetSystemEnv<IGTInvSystemEnvs>(id);
		if (sysEnv != null)
		{
			Id = sysEnv.Id;
			SystemEnvId = sysEnv.SystemEnvId;
			StandardSystemEnvs = sysEnv.StandardSystemEnvs;
			InstallDir = sysEnv.InstallDir;
			UserConfigDir = sysEnv.UserConfigDir;
			EnableStopBatches = sysEnv.EnableStopBatches;
			Lang = sysEnv.Lang;
			StartupFolder = sysEnv.StartupFolder;
			SyncBeforeProjectStart = sysEnv.SyncBeforeProjectStart;
			Data = sysEnv.Data;
			CopyApplConfig = sysEnv.CopyApplConfig;
			CopyCustomFile = sysEnv.CopyCustomFile;
			CopyPrjFile = sysEnv.CopyPrjFile;
			DelApplConfig = sysEnv.DelApplConfig;
			DelCustomFile = sysEnv.DelCustomFile;
			DelPrjFile = sysEnv.DelPrjFile;
			UserApplConfig = sysEnv.UserApplConfig;
			UserCustomFile = sysEnv.UserCustomFile;
			ConfigPath = sysEnv.ConfigPath;
			ConfigLocation = sysEnv.ConfigLocation;
			UiPath = sysEnv.UiPath;
			UiLocation = sysEnv.UiLocation;
			AddInLocation = sysEnv.AddInLocation;
			CopyAddIns = sysEnv.CopyAddIns;
			DelAddInsDependent = sysEnv.DelAddInsDependent;
			DelAddInsIndependent = sysEnv.DelAddInsIndependent;
			CanSelectMode = sysEnv.CanSelectMode;
			FilterLang = sysEnv.FilterLang;
			DefaultLicBorrowDuration = sysEnv.DefaultLicBorrowDuration;
			MaxLicBorrowDuration = sysEnv.MaxLicBorrowDuration;
			ContentCenterDir = sysEnv.ContentCenterDir;
			CopyContentCenterLibs = sysEnv.CopyContentCenterLibs;
			DelContentCenterLibs = sysEnv.DelContentCenterLibs;

			// Record 1 holds the global values: other records load it as GlobalValues, while
			// record 1 itself gets a new record reset by SetToDefault.
			if (id != 1)
			{
				GlobalValues = SutDbContext.Db.GetSystemEnv<IGTInvSystemEnvs>(1);
			}
			else
			{
				GlobalValues = new GTTblInvSystemEnv().AsInterface();
				GlobalValues.SetToDefault();
			}
			InitToolTips(id == 1);
			IsInit = true;
		}
	}
		
	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}
	private void ChangeConfigPath()
	{
		// The dialog opens at the current value, or at the user profile folder when it is null; a
		// null result leaves the value unchanged.
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(ConfigPath ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}

		ConfigPath = path;
	}
	private void ChangeContentCenterDir()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(ContentCenterDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}

		ContentCenterDir = path;
	}
	private void ChangeDataDir()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(GTAppUtil.GetDataFolder("inventor"));
		if (path == null)
		{
			return;
		}

		// A pick inside the data folder is stored by its last name only, so if that folder is X
		// and the pick is X\ProjA, Data becomes ProjA; any other pick keeps the full path. The
		// test is a plain string prefix check.
		Data = path.StartsWith(GTAppUtil.GetDataFolder("inventor")) ? Path.GetFileName(path) : path;
	}

	private void ChangeInstallDir()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(InstallDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}

		InstallDir = path;
	}

	private void ChangeStartupDir()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(StartupFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}
		StartupFolder = path;
	}
	private void ChangeUiPath()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(UiPath ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}

		UiPath = path;
	}
	private void ChangeUserConfigDir()
	{
		string? path = GTGenericProjectAdminViewModel.OpenFolderDialog(UserConfigDir ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		if (path == null)
		{
			return;
		}

		UserConfigDir = path;
	}
	private bool Validate()
	{
		IsValid = true;

		// An empty InstallDir counts as valid; no other field is checked.
		if (InstallDir.IsEmpty() == false && InstallDir.IsValidPath() == false)
		{
			IsValid = false;
		}
		return IsValid;
	}

	/// <summary>
	/// Non-string parameters and unknown keys do nothing. Most keys differ from the property they
	/// set, e.g. "StartupDir" sets StartupFolder and "ConfigFileLocation" sets ConfigPath.
	/// </summary>
	private void DispatchSettingChange(object? x)
	{
		if (x is not string xx)
		{
			return;
		}
		switch (xx)
		{
			case nameof(InstallDir):
				ChangeInstallDir();
				break;
			case "StartupDir":
				ChangeStartupDir();
				break;
			case "DataDir":
				ChangeDataDir();
				break;
			case "UserConfigDir":
				ChangeUserConfigDir();
				break;
			case "ConfigFileLocation":
				ChangeConfigPath();
				break;
			case "UiFileLocation":
				ChangeUiPath();
				break;
			case "ContentCenterDir":
				ChangeContentCenterDir();
				break;
		}
	}
}
