/*
 * Keeps the configuration view models of one app view model, one for each config scope, and builds
 * the paged grid of selectable entries. AddToConfigViewModel files each config file under the view
 * model for its GTConfigProType. The four unit scopes are dictionaries with one view model per
 * directory. The lookup methods route by the same type. AddToSelectableConfigViewModel and
 * AddToSelectableChooseKeys fill the selectable lists on the UI dispatcher and restore
 * EnabledConfig from the BeforeSync snapshots. FillPagedSelectables then spreads the filtered,
 * sorted entries over the pages. ClearViewModels empties everything so the cycle can run again.
 */
using CreoApp.DApp.Creo;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using NLog;
using Shared.DApp;
using Shared.Extensions;
using Shared.DApp.Generic;
using Shared.Sync;
using Shared.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;

namespace GARDENOR.Shared.DApp.Generic.ViewModel;

public abstract class GTGenericViewModelHandler<M> : IGTViewModelHandler where M : GTAppViewModel
{
    
    #region Fields

    /// <summary>
    /// The logger is named after the GARDENOR.App type, so entries from this handler appear under
    /// the application's logger rather than this class.
    /// </summary>
    private readonly Logger logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

    private readonly GTGenericConfigViewModel _globalAdminViewModel;

    private readonly GTGenericConfigViewModel _globalViewModel;

    private readonly GTGenericConfigViewModel _pdmAdminViewModel;

    private readonly GTGenericConfigViewModel _pdmViewModel;

    private readonly GTGenericConfigViewModel _privateViewModel;

    private readonly GTGenericConfigViewModel _prjPdmAdminViewModel;

    private readonly GTGenericConfigViewModel _prjPdmViewModel;

    private readonly GTGenericConfigViewModel _projectAdminViewModel;

    private readonly GTGenericConfigViewModel _projectViewModel;

    /// <summary>
    /// Unit-level scopes are keyed by the directory of each config file, giving one view model per
    /// folder; the four unit dictionaries differ only in which GTConfigProType routes to them.
    /// </summary>
    private readonly GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> _unitAdminPdmViewModel;

    private readonly GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> _unitAdminViewModel;

    private readonly GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> _unitPdmViewModel;

    private readonly GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> _unitViewModel;

    private readonly GTGenericConfigViewModel _userFolderViewModel;

    private readonly GTGenericConfigViewModel _userPdmViewModel;

    /// <summary>
    /// Resolved on first access of ValidationContext; only FillPagedSelectables reads it, to get
    /// the items-per-page setting.
    /// </summary>
    private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    #endregion
    #region Properties

    public ObservableCollection<GTAddOnViewModel> AddOnNames { get; set; }

    public M AppViewModel { get; set; }

    /// <summary>
    /// Row limit per page; FillPagedSelectables recomputes it from the item count, capped at 10,
    /// and ClearViewModels resets it to the default of 8.
    /// </summary>
    public int RowsCount { get; set; } = 8;

    public ObservableCollection<GTProjectOptionsInfo> SelectableChooseKeys { get; }

    /// <summary>
    /// Snapshot from before a sync: when a choose key with the same FullName is added, its
    /// EnabledConfig value is copied over, so the user's checkbox state survives a reload. May be
    /// null; the readers use null-conditional access.
    /// </summary>
    public ObservableCollection<GTProjectOptionsInfo> SelectableChooseKeysBeforeSync { get; set; }

    public GTGenericConfigViewModel SelectableConfigProsAll { get; }

    /// <summary>
    /// Same role as SelectableChooseKeysBeforeSync, but for entries added through
    /// AddToSelectableConfigViewModel, and only copied when the new entry IsSelectable.
    /// </summary>
    public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProsBeforeSync { get; set; }

    /// <summary>
    /// Outer collection is the list of pages, filled round-robin; each inner collection holds at
    /// most RowsCount entries.
    /// </summary>
    public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; set; }

    public GTTagList TagList { get; set; }

    private GTValidationContext ValidationContext => _validationContextLazy.Value;

    #endregion
    #region Constructors

    /// <summary>
    /// AddOnNames is created first because every GTGenericConfigViewModel, including
    /// SelectableConfigProsAll, receives that same collection instance.
    /// </summary>
    protected GTGenericViewModelHandler()
    {
        AddOnNames = new ObservableCollection<GTAddOnViewModel>();
        SelectableConfigProsPaged = new ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>();
        SelectableChooseKeys = new ObservableCollection<GTProjectOptionsInfo>();
        SelectableConfigProsAll = new GTGenericConfigViewModel(AddOnNames);
        _projectViewModel = new GTGenericConfigViewModel(AddOnNames);
        _globalViewModel = new GTGenericConfigViewModel(AddOnNames);
        _pdmViewModel = new GTGenericConfigViewModel(AddOnNames);
        _privateViewModel = new GTGenericConfigViewModel(AddOnNames);
        _globalAdminViewModel = new GTGenericConfigViewModel(AddOnNames);
        _pdmAdminViewModel = new GTGenericConfigViewModel(AddOnNames);
        _prjPdmAdminViewModel = new GTGenericConfigViewModel(AddOnNames);
        _projectAdminViewModel = new GTGenericConfigViewModel(AddOnNames);
        _prjPdmViewModel = new GTGenericConfigViewModel(AddOnNames);
        _unitViewModel = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        _unitPdmViewModel = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        _unitAdminViewModel = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        _unitAdminPdmViewModel = new GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>();
        _userFolderViewModel = new GTGenericConfigViewModel(AddOnNames);
        _userPdmViewModel = new GTGenericConfigViewModel(AddOnNames);
        SelectableConfigProsBeforeSync = new ObservableCollection<GTProjectOptionsInfo>();
        SelectableChooseKeysBeforeSync = new ObservableCollection<GTProjectOptionsInfo>();
    }

    #endregion
    #region Methods

    /// <summary>
    /// Empties the contents but keeps the structure. Unit dictionary entries stay in place with
    /// empty view models, and existing inner pages are cleared rather than removed. The BeforeSync
    /// snapshots, AddOnNames and TagList are left untouched, so enabled states can still be
    /// restored after the next fill.
    /// </summary>
    public void ClearViewModels()
    {
        _globalViewModel.Clear();
        _globalAdminViewModel.Clear();
        _prjPdmViewModel.Clear();
        _prjPdmAdminViewModel.Clear();
        _projectViewModel.Clear();
        _projectAdminViewModel.Clear();
        _pdmViewModel.Clear();
        _pdmAdminViewModel.Clear();
        SelectableConfigProsAll.Clear();
        SelectableChooseKeys.Clear();
        _userFolderViewModel.Clear();
        _privateViewModel.Clear();
        foreach (var f in _unitViewModel)
        {
            f.Value.Clear();
        }

        foreach (var f in _unitPdmViewModel)
        {
            f.Value.Clear();
        }

        foreach (var f in _unitAdminViewModel)
        {
            f.Value.Clear();
        }

        foreach (var f in _unitAdminPdmViewModel)
        {
            f.Value.Clear();
        }

        _userPdmViewModel.Clear();
        RowsCount = 8;
        // SelectableConfigProsPaged has a public setter and can be set to null from outside; here
        // it is recreated empty, and there are then no inner pages to clear.
        if (SelectableConfigProsPaged == null)
        {
            SelectableConfigProsPaged = new ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>();
            return;
        }

        foreach (var collection in SelectableConfigProsPaged)
        {
            collection?.Clear();
        }
    }

    /// <summary>
    /// Returns the entry for a file in the scope named by type. Unit scopes search every
    /// directory's view model through SearchViewModel, and the other scopes call Get on their
    /// single view model. SelectableAll and any other unlisted type yield null.
    /// </summary>
    public GTProjectOptionsInfo GetCproViewModelForConfigFile(GTConfigProType type, string file)
    {
        GTProjectOptionsInfo f;
        switch (type)
        {
            case GTConfigProType.UnitSup:
                f = SearchViewModel(_unitAdminViewModel, file);
                break;
            case GTConfigProType.UnitSupSearchmode:
                f = SearchViewModel(_unitAdminPdmViewModel, file);
                break;
            case GTConfigProType.UnitSearchmode:
                f = SearchViewModel(_unitPdmViewModel, file);
                break;
            case GTConfigProType.Unit:
                f = SearchViewModel(_unitViewModel, file);
                break;
            case GTConfigProType.UserFolder:
                f = _userFolderViewModel.Get(file);
                break;
            case GTConfigProType.UserSearchmode:
                f = _userPdmViewModel.Get(file);
                break;
            case GTConfigProType.User:
                f = _privateViewModel.Get(file);
                break;
            case GTConfigProType.ProjectSup:
                f = _projectAdminViewModel.Get(file);
                break;
            case GTConfigProType.Project:
                f = _projectViewModel.Get(file);
                break;
            case GTConfigProType.ProjectSearchmodeSup:
                f = _prjPdmAdminViewModel.Get(file);
                break;
            case GTConfigProType.ProjectSearchmode:
                f = _prjPdmViewModel.Get(file);
                break;
            case GTConfigProType.SearchmodeSup:
                f = _pdmAdminViewModel.Get(file);
                break;
            case GTConfigProType.GlobalSup:
                f = _globalAdminViewModel.Get(file);
                break;
            case GTConfigProType.Searchmode:
                f = _pdmViewModel.Get(file);
                break;
            case GTConfigProType.Global:
                f = _globalViewModel.Get(file);
                break;
            default:
                f = null;
                break;
        }
        return f;
    }

    /// <summary>
    /// Gives direct access to one of the four per-directory dictionaries; any non-unit type throws
    /// ArgumentOutOfRangeException instead of returning null.
    /// </summary>
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetUnitViewModel(GTConfigProType type)
    {
        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> result;
        switch (type)
        {
            case GTConfigProType.UnitSupSearchmode:
                result = _unitAdminPdmViewModel;
                break;
            case GTConfigProType.UnitSup:
                result = _unitAdminViewModel;
                break;
            case GTConfigProType.UnitSearchmode:
                result = _unitPdmViewModel;
                break;
            case GTConfigProType.Unit:
                result = _unitViewModel;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
        return result;
    }

    /// <summary>
    /// Maps a non-unit type to its shared view model. For unit types, SelectableAll aside, and any
    /// unlisted type, it returns a fresh empty view model that the handler does not keep, so
    /// anything added to it is not seen by the other methods.
    /// </summary>
    public GTGenericConfigViewModel GetViewModel(GTConfigProType type)
    {
        GTGenericConfigViewModel result;
        switch (type)
        {
            case GTConfigProType.SelectableAll:
                result = SelectableConfigProsAll;
                break;
            case GTConfigProType.ProjectSup:
                result = _projectAdminViewModel;
                break;
            case GTConfigProType.Project:
                result = _projectViewModel;
                break;
            case GTConfigProType.ProjectSearchmodeSup:
                result = _prjPdmAdminViewModel;
                break;
            case GTConfigProType.ProjectSearchmode:
                result = _prjPdmViewModel;
                break;
            case GTConfigProType.SearchmodeSup:
                result = _pdmAdminViewModel;
                break;
            case GTConfigProType.GlobalSup:
                result = _globalAdminViewModel;
                break;
            case GTConfigProType.Searchmode:
                result = _pdmViewModel;
                break;
            case GTConfigProType.Global:
                result = _globalViewModel;
                break;
            case GTConfigProType.User:
                result = _privateViewModel;
                break;
            case GTConfigProType.UserSearchmode:
                result = _userPdmViewModel;
                break;
            case GTConfigProType.UserFolder:
                result = _userFolderViewModel;
                break;
            default:
                result = new GTGenericConfigViewModel(AddOnNames);
                break;
        }
        return result;
    }

    public IGTAppViewModel GetAppViewModel()
    {
        return AppViewModel;
    }

    /// <summary>
    /// Registers a config file under the scope's view model and returns what Add yields; unlisted
    /// types return null. Folder is overwritten on every call, so it holds the directory of the
    /// most recently added file.
    /// </summary>
    public GTProjectOptionsInfo AddToConfigViewModel(IGTGenericProject prj, GTConfigProType type, string file, GTProjectOptionsCustomizationContext customizationContext)
    {
        switch (type)
        {
            case GTConfigProType.UnitSup:
                {
                    var dir = Path.GetDirectoryName(file);
                    if (dir == null)
                    {
                        return null;
                    }
                    // The per-directory view model is created lazily on the first file from that
                    // folder and reused for later files from the same folder.
                    if (!_unitAdminViewModel.ContainsKey(dir))
                    {
                        _unitAdminViewModel[dir] = new GTGenericConfigViewModel(AddOnNames);
                    }
                    var unitViewModel = _unitAdminViewModel[dir];
                    unitViewModel.Folder = Path.GetDirectoryName(file);
                    return unitViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
            case GTConfigProType.UnitSupSearchmode:
                {
                    var dir = Path.GetDirectoryName(file);
                    if (dir == null)
                    {
                        return null;
                    }

                    if (!_unitAdminPdmViewModel.ContainsKey(dir))
                    {
                        _unitAdminPdmViewModel[dir] = new GTGenericConfigViewModel(AddOnNames);
                    }

                    var unitViewModel = _unitAdminPdmViewModel[dir];
                    unitViewModel.Folder = Path.GetDirectoryName(file);
                    return unitViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
            case GTConfigProType.UnitSearchmode:
                {
                    var dir = Path.GetDirectoryName(file);
                    if (dir == null)
                    {
                        return null;
                    }
                    if (!_unitPdmViewModel.ContainsKey(dir))
                    {
                        _unitPdmViewModel[dir] = new GTGenericConfigViewModel(AddOnNames);
                    }
                    var unitViewModel = _unitPdmViewModel[dir];
                    unitViewModel.Folder = Path.GetDirectoryName(file);
                    return unitViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
            case GTConfigProType.Unit:
                {
                    var dir = Path.GetDirectoryName(file);
                    if (dir == null)
                    {
                        return null;
                    }
                    if (!_unitViewModel.ContainsKey(dir))
                    {
                        _unitViewModel[dir] = new GTGenericConfigViewModel(AddOnNames);
                    }
                    var unitViewModel = _unitViewModel[dir];
                    unitViewModel.Folder = Path.GetDirectoryName(file);
                    return unitViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
                }
            // Non-unit scopes have a single view model, so no directory null check is made here;
            // the directory only sets Folder, and FileInfo is built from the full path.
            case GTConfigProType.User:
                _privateViewModel.Folder = Path.GetDirectoryName(file);
                return _privateViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.UserSearchmode:
                _userPdmViewModel.Folder = Path.GetDirectoryName(file);
                return _userPdmViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.UserFolder:
                _userFolderViewModel.Folder = Path.GetDirectoryName(file);
                return _userFolderViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.ProjectSup:
                _projectAdminViewModel.Folder = Path.GetDirectoryName(file);
                return _projectAdminViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.Project:
                _projectViewModel.Folder = Path.GetDirectoryName(file);
                return _projectViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.ProjectSearchmodeSup:
                _prjPdmAdminViewModel.Folder = Path.GetDirectoryName(file);
                return _prjPdmAdminViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.ProjectSearchmode:
                _prjPdmViewModel.Folder = Path.GetDirectoryName(file);
                return _prjPdmViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.SearchmodeSup:
                _pdmAdminViewModel.Folder = Path.GetDirectoryName(file);
                return _pdmAdminViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.GlobalSup:
                _globalAdminViewModel.Folder = Path.GetDirectoryName(file);
                return _globalAdminViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.Searchmode:
                _pdmViewModel.Folder = Path.GetDirectoryName(file);
                return _pdmViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            case GTConfigProType.Global:
                _globalViewModel.Folder = Path.GetDirectoryName(file);
                return _globalViewModel.Add(prj, new GTFileInfo(new FileInfo(file)), customizationContext);
            default:
                return null;
        }
    }

    /// <summary>
    /// Dispatches to Find on the scope's view model with the same routing as
    /// GetCproViewModelForConfigFile. Unit scopes go through the static overload, which scans every
    /// directory entry; unlisted types return null.
    /// </summary>
    public GTProjectOptionsInfo FindInfoModel(string file, FileInfo fileInfo, GTConfigProType type)
    {
        switch (type)
        {
            case GTConfigProType.UnitSup:
                return FindInfoModel(_unitAdminViewModel, file, fileInfo);
            case GTConfigProType.UnitSupSearchmode:
                return FindInfoModel(_unitAdminPdmViewModel, file, fileInfo);
            case GTConfigProType.UnitSearchmode:
                return FindInfoModel(_unitPdmViewModel, file, fileInfo);
            case GTConfigProType.Unit:
                return FindInfoModel(_unitViewModel, file, fileInfo);
            case GTConfigProType.UserFolder:
                return _userFolderViewModel.Find(file, fileInfo);
            case GTConfigProType.UserSearchmode:
                return _userPdmViewModel.Find(file, fileInfo);
            case GTConfigProType.User:
                return _privateViewModel.Find(file, fileInfo);
            case GTConfigProType.ProjectSup:
                return _projectAdminViewModel.Find(file, fileInfo);
            case GTConfigProType.Project:
                return _projectViewModel.Find(file, fileInfo);
            case GTConfigProType.ProjectSearchmodeSup:
                return _prjPdmAdminViewModel.Find(file, fileInfo);
            case GTConfigProType.ProjectSearchmode:
                return _prjPdmViewModel.Find(file, fileInfo);
            case GTConfigProType.SearchmodeSup:
                return _pdmAdminViewModel.Find(file, fileInfo);
            case GTConfigProType.GlobalSup:
                return _globalAdminViewModel.Find(file, fileInfo);
            case GTConfigProType.Searchmode:
                return _pdmViewModel.Find(file, fileInfo);
            case GTConfigProType.Global:
                return _globalViewModel.Find(file, fileInfo);
            default:
                return null;
        }
    }

    /// <summary>
    /// Copies each page into a new List&lt;object&gt;, giving a snapshot: later changes to
    /// SelectableConfigProsPaged are not reflected in the returned lists.
    /// </summary>
    public List<List<object>> GetSelectionPages()
    {
        var checksPages = new List<List<object>>();
        foreach (var page in SelectableConfigProsPaged)
        {
            var checks = page.Cast<object>().ToList();
            checksPages.Add(checks);
        }

        return checksPages;
    }

    /// <summary>
    /// The pages are cleared before refilling; the fill then adds empty pages back up to the
    /// items-per-page count. Any exception caught here is logged and not rethrown, so the pages may
    /// stay empty.
    /// </summary>
    public void ReValidateSelectables()
    {
        SelectableConfigProsPaged.Clear();
        try
        {
            FillPagedSelectables();
        }
        catch (Exception ex)
        {
            logger.Error<Exception>(ex);
        }
    }

    /// <summary>
    /// Runs on the UI dispatcher because SelectableChooseKeys is an ObservableCollection that may
    /// be bound to the view.
    /// </summary>
    public void AddToSelectableChooseKeys(ObservableCollection<GTProjectOptionsInfo> keys)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            foreach (var projectChooseKey in keys)
            {
                // Deduplicates by ChooseKey against the collection as it grows, so a repeated key
                // within the same input is also skipped after its first occurrence.
                if (SelectableChooseKeys.Any(x => x.ChooseKey == projectChooseKey.ChooseKey)) continue;
                var temp = SelectableChooseKeysBeforeSync?.FirstOrDefault(x => x.FullName == projectChooseKey.FullName);
                if (temp != null)
                {
                    projectChooseKey.EnabledConfig = temp.EnabledConfig;
                }
                SelectableChooseKeys.Add(projectChooseKey);
            }
        });
    }

    /// <summary>
    /// Unlike AddToSelectableChooseKeys, this performs no duplicate check of its own; it adds the
    /// model to SelectableConfigProsAll after optionally restoring EnabledConfig.
    /// </summary>
    public void AddToSelectableConfigViewModel(GTProjectOptionsInfo model)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            var temp = SelectableConfigProsBeforeSync?.FirstOrDefault(x => x.FullName == model.FullName);
            if (temp != null && model.IsSelectable)
            {
                model.EnabledConfig = temp.EnabledConfig;
            }

            SelectableConfigProsAll.Add(model);
        });
    }

    /// <summary>
    /// Lays the filtered selectables out across pages on the UI dispatcher. It first ensures at
    /// least itemsPerPage inner pages exist and then derives RowsCount from the total count. Sorted
    /// entries are dealt one per page in turn, wrapping back to the first page.
    /// </summary>
    public void FillPagedSelectables()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // A null ItemsPerPage setting falls back to 4; a value of 0 returns early, before the
            // division below and before any page is created.
            var itemsPerPage = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().ItemsPerPage ?? 4;
            if (itemsPerPage == 0)
            {
                return;
            }

            while (SelectableConfigProsPaged.Count < itemsPerPage)
            {
                SelectableConfigProsPaged.Add(new ObservableCollection<GTProjectOptionsInfo>());
            }
            // RowsCount is based on the unfiltered counts of both lists, so it can exceed what the
            // filtered items actually need. Example: 10 selectables plus 3 choose keys with 4
            // items per page give 13/4 = 3.25, which rounds up to RowsCount 4; a quotient of 12 is
            // capped at 10.
            var value = SelectableConfigProsAll.Count == 0 && SelectableChooseKeys.Count == 0 ? decimal.Zero : (decimal)(SelectableConfigProsAll.Count + SelectableChooseKeys.Count) / itemsPerPage;
            RowsCount = value < 10 ? (int)Math.Ceiling(value) : 10;
            var cpCounter = 0;
            // A selectable is kept if its FileName ends with ".addin", contains exactly one dot
            // (for example "a.b" splits into two parts), or contains any enabled tag ignoring
            // case. TagList is only read when the first two tests fail.
            var sortedKeys = new ObservableCollection<GTProjectOptionsInfo>(SelectableConfigProsAll.Where(x => x.FileName.EndsWith(".addin") || x.FileName.Split('.').Length == 2 || TagList.Where(t => t.Enabled).Any(s => x.FileName.ToLower().Contains(s.Tag.ToLower()))));
            // Choose keys must be visible, and their FileName is a ';'-separated list; a key is
            // kept if any listed name has exactly one dot or contains an enabled tag ignoring
            // case.
            foreach (var f in SelectableChooseKeys.Where(x => x.IsVisible && (Array.Exists(x.FileName.Split(';'), y => y.Split('.').Length == 2) || TagList.Where(t => t.Enabled).Any(s => Array.Exists(x.FileName.Split(';'), y => y.ToLower().Contains(s.Tag.ToLower()))))))
            {
                sortedKeys.Add(f);
            }
            // Order is Position, then SelectionName, then FullName, so entries with the same
            // Position are laid out alphabetically and the layout is stable between fills.
            foreach (var cpro in sortedKeys.OrderBy(x => x.Position).ThenBy(x => x.SelectionName).ThenBy(x => x.FullName))
            {
                // An entry whose target page already holds RowsCount items is not placed, but the
                // counter still advances to the next page.
                if (SelectableConfigProsPaged[cpCounter].Count < RowsCount)
                {
                    SelectableConfigProsPaged[cpCounter].Add(cpro);
                }

                // Wrapping at itemsPerPage deals entries round-robin. With 4 pages, items 0 to 3
                // land on pages 0 to 3 and item 4 returns to page 0.
                cpCounter++;
                if (cpCounter >= itemsPerPage)
                {
                    cpCounter = 0;
                }
            }
        });
    }

    /// <summary>
    /// Only visible entries change, so hidden choose keys and selectables keep their EnabledConfig.
    /// This runs on the calling thread, not through the dispatcher.
    /// </summary>
    public void SetAllSelectables(bool state)
    {
        foreach (var key in SelectableChooseKeys.Where(key => key.IsVisible))
        {
            key.EnabledConfig = state;
        }

        foreach (var cpro in SelectableConfigProsAll.Where(cpro => cpro.IsVisible))
        {
            cpro.EnabledConfig = state;
        }
    }
    #endregion
    #region Static-Methods

    /// <summary>
    /// Takes the first result in the dictionary's enumeration order that is not null and whose
    /// FullName IsEmpty does not report as empty, since a null result makes the comparison with
    /// false fail. Returns null if no directory has a match.
    /// </summary>
    private static GTProjectOptionsInfo FindInfoModel(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> viewModels, string file, FileInfo fileInfo)
    {
        return viewModels.Select(kvp => kvp.Value.Find(file, fileInfo)).FirstOrDefault(f => f?.FullName.IsEmpty() == false);
    }

    /// <summary>
    /// Uses the same first-match rule as the FindInfoModel overload, but looks up by file name
    /// through Get instead of Find.
    /// </summary>
    private static GTProjectOptionsInfo SearchViewModel(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> unitProViewModel, string file)
    {
        return unitProViewModel.Select(model => model.Value.Get(file)).FirstOrDefault(f => f?.FullName.IsEmpty() == false);
    }

    #endregion
}
