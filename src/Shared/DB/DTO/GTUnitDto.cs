/*
 * Holds one unit record and works out how it is shown in a tree view. Setting the config path or
 * the unit name looks up an image file in the configuration image folder, and the two visibility
 * properties depend on whether one was found. The static helpers ask the database context for
 * child units to decide whether a unit is a leaf.
 */
using CommunityToolkit.Mvvm.Input;

using GARDENOR.Context;
using GARDENOR.Shared.Util;

using PostSharp.Patterns.Model;

using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using Shared.ViewModel;

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;

namespace Shared.DB.DTO;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTUnitDto : GTBindableBaseNoValidation
{
	private string _txtConfigPath = string.Empty;
	private string _txtUnitName = string.Empty;

	public GTUnitDto()
	{
	}

	/// <summary>
	/// Copies the backing fields directly, so no setter runs and no image lookup happens. A null
	/// source leaves every default in place.
	/// </summary>
	public GTUnitDto(GTUnitDto unit)
	{
		if (unit == null)
			return;
		BlnLocked = unit.BlnLocked;
		IntId = unit.IntId;
		IntSysEnvId = unit.IntSysEnvId;
		Level = unit.Level;
		TxtComment = unit.TxtComment;
		_txtConfigPath = unit._txtConfigPath;
		_txtUnitName = unit._txtUnitName;
		UnitImage = unit.UnitImage;
		UnitTyp = unit.UnitTyp;
	}
	public GTYesNo BlnLocked { get; set; } = GTYesNo.No;
	public long IntId { get; set; } = 0;

	public long? IntSysEnvId { get; set; }

	public int Level { get; set; } = 0;
	public string TxtComment { get; set; } = string.Empty;

	public string TxtConfigPath
	{
		get => _txtConfigPath;
		set
		{
            SetProperty(ref _txtConfigPath, value);
			// Runs after the field is stored because GetUnitImage reads TxtConfigPath. The image
			// depends only on the path, so changing the name checks the same files again.
			UnitImage = GetUnitImage();
			OnPropertyChanged(nameof(TxtConfigPath));
		}
	}

	public string TxtUnitName
	{
		get => _txtUnitName;
		set
		{
			SetProperty(ref _txtUnitName, value);
			UnitImage = GetUnitImage();
            OnPropertyChanged(nameof(TxtUnitName));
        }
	}

	public string UnitImage { get; set; } = string.Empty;
	public string UnitTyp { get; set; } = string.Empty;

	/// <summary>
	/// Shown only when no image file was found, the opposite of VisibilityImage.
	/// </summary>
	public Visibility VisibilityBackupIcon
	{
		get
		{
			if(!UnitImage.IsEmpty())
				return Visibility.Collapsed;
			return Visibility.Visible;
		}
	}
	public Visibility VisibilityImage
	{
		get
		{
			if(UnitImage.IsEmpty())
				return Visibility.Collapsed;
			return Visibility.Visible;
		}
	}

	public IEnumerable<GTTreeViewUnitItemDto> GetChildren(long ancestorId) => SutDbContext.Db.GetChildUnits(ancestorId);

	/// <summary>
	/// Returns false as soon as one child is visible, not locked and accessible to the user,
	/// computer or auth group. Any exception while loading children counts as a leaf.
	/// </summary>
	public static bool IsLeaf(long id)
	{
		try
		{
			foreach(GTTreeViewUnitItemDto unit in GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetChildUnits(id))
				if(unit.Unit.UserIsInGroup() && unit.Unit.BlnLocked != GTYesNo.Yes && unit.IsVisible)
					return false;
			return true;
		}
		catch
		{
			return true;
		}
	}

	/// <summary>
	/// An ancestor id of zero or below marks a top-level unit.
	/// </summary>
	public static bool IsRootUnit(GTTreeViewUnitItemDto treeViewItem) => treeViewItem.AncestorId <= 0;

	public bool UserIsInGroup()
	{
		return GTRightUtil.UserHasUnitRights(IntId) ||
						GTRightUtil.ComputerHasUnitRights(IntId) ||
						GTRightUtil.AuthGroupHasUnitRights(IntId);
	}

	/// <summary>
	/// Checks svg, then png, then jpg under configuration/_Images in the app root. For example,
	/// path "Pump" returns the Pump.png file when there is no Pump.svg.
	/// </summary>
	private string GetUnitImage()
	{
		if(TxtConfigPath.IsEmpty())
			return string.Empty;
		string imageDir = GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), "configuration", "_Images");
		string nameSvgImage = GTFileUtil.PathCombine(imageDir, $"{TxtConfigPath}.svg");
		string namePngImage = GTFileUtil.PathCombine(imageDir, $"{TxtConfigPath}.png");
		string nameJpgImage = GTFileUtil.PathCombine(imageDir, $"{TxtConfigPath}.jpg");
		if(File.Exists(nameSvgImage))
			return nameSvgImage;
		if(File.Exists(namePngImage))
			return namePngImage;
		if(File.Exists(nameJpgImage))
			return nameJpgImage;
		return string.Empty;
	}
}
