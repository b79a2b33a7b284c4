/*
 * View model for editing a single unit record. FetchData copies a GTUnitDto into bindable
 * properties and fills the unit-type and access-group choices, with change handling turned off
 * until loading ends. After that, ChangeSetting receives a changed property name. It either saves
 * the access group on its own, or writes every field back to the DTO and saves it. When the type
 * moves into or out of Last, it also restructures the unit tree in the database and reloads both
 * tree view models. The command lets the user pick a config folder.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Extensions.Configuration;
using Microsoft.WindowsAPICodePack.Dialogs;
using NLog;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;
using WinInterop = System.Windows.Interop;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.ViewModel.Group;
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTUnitViewModel : GTBindableBaseNoValidation
{
    private static readonly NLog.Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// Stays false while FetchData assigns properties, so ChangeSetting ignores those assignments
    /// instead of saving a half-loaded unit; it becomes true again even if loading throws.
    /// </summary>
    private bool _isInit;
    /// <summary>
    /// The DTO being edited; ChangeSetting writes into it, so FetchData must run before any change
    /// is handled.
    /// </summary>
    private GTUnitDto _unit;


    public GTTblAccessGroupDto AccessGroup { get; set; }

    public ObservableCollection<GTTblAccessGroupDto> AccessGroups { get; set; }

    public ObservableCollection<string> AllUnitTyps { get; set; }
    public long IntId { get; set; }

    public bool IsMultiUnit { get; set; }

    public bool Locked { get; set; }

    public ICommand TxTBoxButtonCmdWithParameter;
    public ICommand TextBoxButtonCmdWithParameter
    {
        get
        {
            // Created once on first access and cached in the public field; only the "ConfigDir"
            // parameter does anything, and other strings or non-string parameters are ignored.
            if (TxTBoxButtonCmdWithParameter == null)
                TxTBoxButtonCmdWithParameter = new GTSimpleCommand
                {
                    CanExecuteDelegate = x => true,
                    ExecuteDelegate = x =>
                    {
                        if (x is not string s)
                            return;

                        if (s.Equals("ConfigDir"))
                            ChangeConfigDir();
                    }
                };
            return TxTBoxButtonCmdWithParameter;
        }
    }

    public string TxtComment { get; set; }

    public string TxtConfigPath { get; set; }

    public string TxtUnitName { get; set; }

    public string UnitTyp { get; set; }

    protected override void ChangeSetting(string propertyName)
    {
        if (!_isInit || propertyName == nameof(IsValid))
            return;

        // An access group change is saved through its own call and returns early, so the unit
        // fields are not rewritten.
        if (propertyName == nameof(AccessGroup))
        {
            SaveAccessGroup();
            return;
        }

        // Captured before the DTO is overwritten so the type change can be detected after saving.
        var old = _unit.UnitTyp;
        var isAlwaysLast = false;

        // Only a switch from another type into Last is checked. If the database refuses, the user
        // is warned and UnitTyp is restored to the stored type, so the save below keeps the old
        // type.
        if (_unit.UnitTyp != nameof(GTUnitTyp.Last) && UnitTyp == nameof(GTUnitTyp.Last))
        {
            isAlwaysLast = SutDbContext.Db.GetCanBeAlwaysLastUnit(_unit.IntId);

            if (isAlwaysLast == false)
            {
                GTMessenger.Send(new GTAskUserMessage("Global_Error", "Unit_NoAlwaysLast_Error", MessageDialogStyle.Affirmative) { });
                UnitTyp = _unit.UnitTyp;                
            }
        }

        _unit.BlnLocked = Locked ? GTYesNo.Yes : GTYesNo.No;
        _unit.TxtUnitName = TxtUnitName;
        _unit.TxtComment = TxtComment;
        _unit.TxtConfigPath = TxtConfigPath;
        _unit.UnitTyp = UnitTyp;

        SutDbContext.Db.SaveUnitGroup(_unit);

        // A change Last→X calls ChangeToDefaultUnit, and X→Last calls ChangeToAlwaysLastUnit if it
        // was approved; a refused switch was reverted above, so old equals UnitTyp and neither
        // runs.
        if (old != UnitTyp)
        {
            if (old == nameof(GTUnitTyp.Last))
                ChangeToDefaultUnit();
            else if (UnitTyp == nameof(GTUnitTyp.Last) && isAlwaysLast)
                ChangeToAlwaysLastUnit();
        }

        GTMessenger.Send(new GTReloadSelectedUnitMessage(_unit));
    }

    public void FetchData(GTUnitDto unit)
    {
        _isInit = false;

        try
        {
            FetchAllUnitTypsForAutoComplete();

            _unit = unit;

            IntId = unit.IntId;
            Locked = unit.BlnLocked == GTYesNo.Yes;
            TxtUnitName = unit.TxtUnitName;
            TxtComment = unit.TxtComment;
            TxtConfigPath = unit.TxtConfigPath;
            UnitTyp = unit.UnitTyp;

            if (AccessGroups == null)
                AccessGroups = [];
            else
                AccessGroups.Clear();
            // An entry with IntId -1 is always placed first, ahead of the groups read from the
            // database.
            AccessGroups.Add(new GTTblAccessGroupDto { IntId = -1 });
            foreach (var v in SutDbContext.Db.GetAllAuthorizationGroupViewModel())
                AccessGroups.Add(v);

            AccessGroup = SutDbContext.Db.GetAccessGroupForGroup(unit.IntId, GTAccessGroupType.Unit);
        }
        catch (Exception ex)
        {
            // Failures are only logged at debug level, and any properties already assigned keep
            // their values.
            Logger.Debug(ex);
        }

        _isInit = true;
    }

    private void ChangeConfigDir()
    {
        // Only the picked folder's name is stored, not its full path: choosing …\parametric\A sets
        // "A". Cancelling returns null and leaves the path unchanged.
        var dir = OpenFolderDialog(GTAppUtil.GetUnitsFolder("parametric"));

        if (dir != null)
            TxtConfigPath = dir;
    }

    private void ChangeToAlwaysLastUnit()
    {
        // After the database change, both trees are reloaded if their services are registered.
        SutDbContext.Db.UpdateUnitToAlwaysLast(_unit.IntId);

        var unitVm = Ioc.Default.GetService<GTUnitTreeViewModel>();
        unitVm?.Reload();

        var prjVm = Ioc.Default.GetService<GTPrjTreeViewModel>();
        prjVm?.Reload();
    }

    private void ChangeToDefaultUnit()
    {
        SutDbContext.Db.AddAlwaysLastUnitsAsChildForUnit(_unit.IntId);

        var unitVm = Ioc.Default.GetService<GTUnitTreeViewModel>();
        unitVm?.Reload();

        var prjVm = Ioc.Default.GetService<GTPrjTreeViewModel>();
        prjVm?.Reload();
    }

    private void FetchAllUnitTypsForAutoComplete()
    {
        if (AllUnitTyps == null)
            AllUnitTyps = [];
        else
            AllUnitTyps.Clear();

        // Last always comes first; database types that are empty or equal to Last are skipped, so
        // it appears once.
        AllUnitTyps.Add(nameof(GTUnitTyp.Last));

        foreach (var x in SutDbContext
                     .Db
                     .GetAllUnitTypes()
                     .Where(x => !x.IsEmpty() && x != nameof(GTUnitTyp.Last)))
        {
            AllUnitTyps.Add(x);
        }
    }

    private static String OpenFolderDialog(String rootDir, Boolean folderNameOnly = true)
    {
        CommonOpenFileDialog dialog = new CommonOpenFileDialog();
        dialog.InitialDirectory = rootDir;
        dialog.IsFolderPicker = true;
        dialog.Multiselect = false;

        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
            // For a folder path, GetFileName returns its last segment.
            return folderNameOnly ? Path.GetFileName(dialog.FileName) : dialog.FileName;
        }

        return null;
    }

    private void SaveAccessGroup()
    {
        SutDbContext.Db.SaveAccessGroupForGroup(_unit.IntId, AccessGroup, GTAccessGroupType.Unit);
    }
}
