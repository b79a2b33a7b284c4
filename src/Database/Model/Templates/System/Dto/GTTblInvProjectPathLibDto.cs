using System;
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Database.Model.Templates.System.Dto;

/// <summary>Main class for database table: GTT_INV_PROJECT_PATH_LIB</summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTTblInvProjectPathLibDto : GTBindableBaseNoValidation, IGTInvLibDto, ICloneable
{
    public GTTblInvProjectPathLibDto()
    {
    }

    /// <summary>
    /// The blank row of a library list (see GTInvLibEntryViewModel).
    /// </summary>
    public GTTblInvProjectPathLibDto(string name, GTUsageType usageType, long usageId, GTInvLibType libType)
    {
        LibPath = name;
        UsageType = usageType;
        UsageId = usageId;
        PathType = libType;
    }

	#region Properties

	public string DisplayName => LibPath;

	/// <summary>Unique ID.</summary>
	public long Id
    {
        get;
        set;
    }

    /// <summary>
    /// Path to access the object, can also be a guid. 
    /// </summary>
    public string LibPath { get; set; }

    /// <summary>
    /// Type of the entry (part or assembly). 
    /// </summary>
    public GTInvLibType LibType => PathType;

    /// <summary>
    /// Id of the original entry of a copied entry (only for user added lib path).
    /// </summary>
    public long? OriginalId { get; set; }

    /// <summary>
    /// Name of the path. Can also be the same as the path. 
    /// </summary>
    public string PathName { get; set; }

    /// <summary>
    /// Type of the entry (part or assembly). 
    /// </summary>
    public GTInvLibType PathType { get; set; }

	public global::System.Windows.Input.ICommand TextBoxButtonCmdWithParameter
	{
		get
		{
			// Created once and reused for every binding.
			_textBoxButtonCmdWithParameter ??= new GTSimpleCommand()
			{
				CanExecuteDelegate = _ => true,
				ExecuteDelegate = ExecutePathBrowserCommand
			};
			return _textBoxButtonCmdWithParameter;
		}
	}
	private GTSimpleCommand _textBoxButtonCmdWithParameter;

    /// <summary>
    /// Id of the usage.
    /// </summary>
    public long UsageId { get; set; }

    /// <summary>
    /// Type of the usage.
    /// </summary>
    public GTUsageType UsageType { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// OriginalId is set only for SysEnv usages, and it keeps an existing OriginalId so a copy of a
    /// copy still points at the first entry; e.g. copying Id 7 with no OriginalId gives 7, copying
    /// that copy gives 7 again. Id stays at its default in the copy.
    /// </summary>
    public IGTInvLibDto Copy(long newId) => new GTTblInvProjectPathLibDto
	{
		UsageId = newId,
		PathType = PathType,
		LibPath = LibPath,
		PathName = PathName,
		UsageType = UsageType,
		OriginalId = UsageType == GTUsageType.SysEnv ? OriginalId ?? Id : null
	};

	/// <summary>
	/// Restores only path type, name and path; Id, usage and OriginalId are kept. Input of any
	/// other DTO type is ignored.
	/// </summary>
	public void ResetChangeableValues(IGTInvLibDto dto)
	{
		if (dto is not GTTblInvProjectPathLibDto old) return;
		PathType = old.PathType;
		PathName = old.PathName;
		LibPath = old.LibPath;
	}

	public object Clone()
	{
		// Shallow copy, so the cached browse command is shared with the clone.
		return MemberwiseClone();
	}

	private void ChangePath()
	{
		GTMessenger.Send(new GTTextBoxCommandTriggered(this));
		// An empty path starts the dialog in the "inventor" data folder, otherwise in the folder
		// containing the current path. A cancelled dialog leaves LibPath unchanged.
		if (OpenFolderDialog(LibPath.IsEmpty() ? GTAppUtil.GetDataFolder("inventor") : global::System.IO.Path.GetDirectoryName(LibPath)) is { } newPath)
		{
			LibPath = newPath;
		}
	}

	private static string OpenFolderDialog(string rootDir)
	{
		var dlg = new CommonOpenFileDialog
		{
			InitialDirectory = rootDir,
			IsFolderPicker = true,
			Multiselect = false
		};

		return dlg.ShowDialog() != CommonFileDialogResult.Ok ? null : dlg.FileName;
	}

	/// <summary>
	/// Only the string parameter "Path" opens the folder browser; anything else does nothing.
	/// </summary>
	private void ExecutePathBrowserCommand(object x)
	{
		if (x is not string param) return;
		if (param == "Path")
		{
			ChangePath();
		}
	}

	#endregion
}
