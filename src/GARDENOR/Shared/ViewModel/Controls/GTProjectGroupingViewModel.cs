/*
 * Lists the stored project groupings and the projects that belong to the selected grouping, lets
 * the user reorder both by drag and drop, and lets the user pick an image file for a grouping.
 * Groupings are read from SutDbContext.Db, with Favorite groupings excluded, and ordered by Pos,
 * then Name, then IntId. Projects come from the registry resolved in the constructor and are
 * copied into PrjList only when LoadProjects runs. Setting CurrentGrouping rebuilds FilterFunc for
 * the grouping's type and sends GTGroupingSelectionChanged. A drop is routed by the dragged item's
 * type: groupings get a new Pos, projects get a new per-grouping position or a new SortPos, and a
 * GTSortChangedMessage follows.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using MahApps.Metro.Controls.Dialogs;
using GARDENOR.Core;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using NLog;
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.FreeStyle;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.SolidWorks;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Xaml;
using Api.Enums.SUT;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.Controls
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTProjectGroupingViewModel : GTBindableBaseNoValidation, IGTHasFetch, IDropTarget
    {
        /// <summary>
        /// The logger is used only to record copy failures in OpenFileDialogForImg.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        private readonly GTProjectRegistry _registry;
        /// <summary>
        /// CurrentProjectGrouping forwards its value here, so both fields match after it is set.
        /// Setting CurrentGrouping directly leaves _currentProjectGrouping unchanged.
        /// </summary>
        private GTProjectGroupingDto _currentGrouping;
        private GTProjectGroupingDto _currentProjectGrouping;
        private ICommand _txTBoxButtonCmdWithParameter;
        private ObservableCollection<IGTGenericProject> _prjList;
        private ObservableCollection<GTProjectGroupingDto> _projectGroups;
        private IGTGenericProject _selectedPrj;

        /// <summary>
        /// Groupings load at once, but PrjList stays empty until LoadProjects is called, so project
        /// drops and filtering see no projects before that.
        /// </summary>
        public GTProjectGroupingViewModel()
        {
            _registry = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTProjectRegistry>();
            _projectGroups = new ObservableCollection<GTProjectGroupingDto>();
            _prjList = new ObservableCollection<IGTGenericProject>();
            FetchData();
        }

        public GTProjectGroupingDto CurrentGrouping
        {
            get => _currentGrouping;
            set
            {
                // SetProperty returns true only on a real change, so re-selecting the same
                // grouping does not rebuild the filter or send the message. With null,
                // FilterProjects returns early and the previous FilterFunc stays in place.
                if (SetProperty(ref _currentGrouping, value))
                {
                    FilterProjects();

                    if (value != null)
                    {
                        GTMessenger.Send<GTGroupingSelectionChanged>(new GTGroupingSelectionChanged(_currentGrouping.IntId));
                    }
                }
            }
        }

        public GTProjectGroupingDto CurrentProjectGrouping
        {
            get => _currentProjectGrouping;
            set
            {
                // The result of SetProperty is ignored here. A repeated value is still stopped by
                // the SetProperty check inside the CurrentGrouping setter.
                SetProperty(ref _currentProjectGrouping, value);

                CurrentGrouping = value;
            }
        }

        /// <summary>
        /// Null until a non-null grouping has been selected, because only FilterProjects assigns
        /// it.
        /// </summary>
        public Func<object, bool> FilterFunc { get; private set; }

        public ObservableCollection<IGTGenericProject> PrjList { get => _prjList; set => _prjList = value; }

        public ObservableCollection<GTProjectGroupingDto> ProjectGroups { get => _projectGroups; set => _projectGroups = value; }

        public IGTGenericProject SelectedPrj { get => _selectedPrj; set => _selectedPrj = value; }

        /// <summary>
        /// Created on first access and then reused. Any string parameter starts the image
        /// selection, and its content is not read.
        /// </summary>
        public ICommand TextBoxButtonCmdWithParameter => _txTBoxButtonCmdWithParameter ??= new GTSimpleCommand
        {
            CanExecuteDelegate = _ => true,
            ExecuteDelegate = x =>
            {
                if (x is not string)
                {
                    return;
                }

                ChangeImage();
            }
        };

        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Set for every drag, whatever the data is; Drop then ignores any type it does not
            // handle.
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            dropInfo.Effects = DragDropEffects.Move;
        }

        public void DragLeave(IDropInfo dropInfo)
        {
        }

        public void Drop(IDropInfo dropInfo)
        {
            switch (dropInfo.Data)
            {
                case GTProjectGroupingDto grp:
                    DoDrop(grp, dropInfo);
                    break;
                case IGTGenericProject grp:
                    DoDrop(grp, dropInfo);
                    break;
                default:
                    return;
            }
        }

        public void FetchData()
        {
            // The same collection instance is cleared and refilled, so bindings keep the same
            // object; the explicit notification below tells the view it changed.
            ProjectGroups.Clear();

            foreach (var grouping in SutDbContext.Db.GetProjectGrouping().OrderBy(x => x.Pos).ThenBy(x => x.Name).ThenBy(x => x.IntId).Where(g => g.GroupType != GTProjectGrouping.Favorite))
            {
                ProjectGroups.Add(grouping);
            }

            OnPropertyChanged(nameof(ProjectGroups));
        }

        public void CreateNew()
        {
            var newEntity = SutDbContext.Db.CreateProjectGrouping();

            FetchData();
            // First throws if the new grouping is missing from the refetched list, for example
            // when it has the Favorite type that FetchData filters out.
            CurrentProjectGrouping = ProjectGroups.First(x => x.IntId == newEntity.IntId);
        }

        public void LoadProjects()
        {
            PrjList.Clear();

            foreach (var prj in _registry)
            {
                PrjList.Add(prj);
            }
        }

        public void OnDelete(GTProjectGroupingDto key)
        {
            if (key == null)
            {
                return;
            }

            SutDbContext.Db.DeleteProjectGrouping(key);

            FetchData();

            // If the selected group was deleted, the first remaining group, if any, is selected.
            if (!ProjectGroups.Contains(CurrentGrouping))
            {
                // When no groupings are left this assigns null, so the filter is not rebuilt and
                // no selection message is sent.
                CurrentGrouping = ProjectGroups.FirstOrDefault();
            }
        }

        private void ChangeImage()
        {
            var destPath = OpenFileDialogForImg();

            // An empty result (dialog cancelled, or the folder could not be created) keeps the
            // current image. Otherwise the stored value is a path relative to the projects image
            // folder.
            CurrentGrouping.Image = destPath.IsEmpty() ? CurrentGrouping.Image : destPath;
        }

        private void DoDrop(GTProjectGroupingDto sourceItem, IDropInfo dropInfo)
        {
            // InsertIndex counts positions while the dragged item is still in the list, and its
            // removal shifts later positions down by one. Example: an item at Pos 1 dropped at
            // InsertIndex 4 is inserted at 3; dropped at 0, it stays at 0. This relies on Pos
            // matching the item's place in the sorted list.
            var insertIndex = dropInfo.InsertIndex > sourceItem.Pos ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;
            // Uses the same ordering as FetchData so that list indices match the displayed order.
            var source = ProjectGroups.Cast<object>().Select(o => o as GTProjectGroupingDto).OrderBy(x => x.Pos).ThenBy(x => x.Name).ThenBy(x => x.IntId).ToList();

            source.Remove(sourceItem);

            // -1 inserts at the front and anything past the end appends; an index equal to Count
            // also appends through Insert.
            if (insertIndex == -1)
            {
                source.Insert(0, sourceItem);
            }
            else if (insertIndex > source.Count)
            {
                source.Add(sourceItem);
            }
            else
            {
                source.Insert(insertIndex, sourceItem);
            }

            // Every grouping gets its index in the reordered list and is saved, so after each drop
            // Pos runs 0 to n-1 with no gaps or duplicates.
            foreach (var pd in ProjectGroups.Cast<object>().Select(o => o as GTProjectGroupingDto).OrderBy(x => x.Pos).ThenBy(x => x.Name).ThenBy(x => x.IntId))
            {
                pd.Pos = source.IndexOf(pd);

                SutDbContext.Db.SaveProjectGrouping(pd);
            }

            GTMessenger.Send<GTSortChangedMessage>();
        }

        /// <summary>
        /// For Custom groupings GTSortChangedMessage is sent inside DoSortCustomGrouping and again
        /// below, so such a drop sends it twice.
        /// </summary>
        private void DoDrop(IGTGenericProject sourceItem, IDropInfo dropInfo)
        {
            if (_currentGrouping.GroupType == GTProjectGrouping.Custom)
            {
                DoSortCustomGrouping(sourceItem, dropInfo);
            }
            else
            {
                DoSortStandardGrouping(sourceItem, dropInfo);
            }

            GTMessenger.Send<GTSortChangedMessage>();
        }

        private void DoSortCustomGrouping(IGTGenericProject sourceItem, IDropInfo dropInfo)
        {
            // The same off-by-one adjustment as for groupings, based on the project's GroupPos
            // within the current custom grouping.
            var insertIndex = dropInfo.InsertIndex > sourceItem.GroupPos ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;
            var source = PrjList.Cast<object>().Select(o => o as IGTGenericProject).Where(x =>
            {
                // Refreshes each project's custom-group membership before the check. The
                // renumbering loop below calls ContainsToCurrentGroup without refreshing and
                // relies on the refresh done here.
                x.RefreshCustomGroups();

                return x.ContainsToCurrentGroup();
            }).OrderBy(x => x.GroupPos).ThenBy(x => x.Name).ThenBy(x => x.Id).ToList();

            source.Remove(sourceItem);

            if (insertIndex == -1)
            {
                source.Insert(0, sourceItem);
            }
            else if (insertIndex > source.Count)
            {
                source.Add(sourceItem);
            }
            else
            {
                source.Insert(insertIndex, sourceItem);
            }

            foreach (var prj in PrjList.Cast<object>().Select(o => o as IGTGenericProject).OrderBy(x => x.GroupPos).ThenBy(x => x.Name).ThenBy(x => x.Id).Where(p => p.ContainsToCurrentGroup()))
            {
                // The new index is set on the project in memory and also saved for this project
                // id, project type and grouping id.
                prj.GroupPos = source.IndexOf(prj);

                SutDbContext.Db.SavePosToProjectGrouping(prj.Id, prj.ProjectType, _currentGrouping.IntId, source.IndexOf(prj));
            }

            GTMessenger.Send<GTSortChangedMessage>();
        }

        private void DoSortStandardGrouping(IGTGenericProject sourceItem, IDropInfo dropInfo)
        {
            // The adjustment is based on SortPos. Null entries sort last through int.MaxValue, and
            // projects with equal SortPos keep their PrjList order because OrderBy is stable.
            var insertIndex = dropInfo.InsertIndex > sourceItem.SortPos ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;
            var source = PrjList.Cast<object>().Select(o => o as IGTGenericProject).Where(GetForCurrentGroup).OrderBy(x => x?.SortPos ?? int.MaxValue).ToList();

            source.Remove(sourceItem);

            if (insertIndex == -1)
            {
                source.Insert(0, sourceItem);
            }
            else if (insertIndex > source.Count)
            {
                source.Add(sourceItem);
            }
            else
            {
                source.Insert(insertIndex, sourceItem);
            }

            // One sortable view model taken from the dragged project is reused for every project.
            // It is reloaded for each project id and then given that project's new SortPos.
            var model = sourceItem.GetNewSortableViewModel();

            foreach (var prj in PrjList.Cast<object>().Select(prj => prj as IGTGenericProject).Where(GetForCurrentGroup).Where(p => p != null))
            {
                prj.SortPos = source.IndexOf(prj);

                model.FetchData(prj.Id);

                model.SortPos = prj.SortPos;
            }

            GTMessenger.Send<GTSortChangedMessage>();
        }

        private void FilterCustomGroup()
        {
            FilterFunc = o =>
            {
                // The association query runs each time FilterFunc is evaluated, that is once per
                // filtered object, and reads CurrentGrouping at that moment, using -1 when it is
                // null.
                var assocs = SutDbContext.Db.GetProjectsForCustomGroup(CurrentGrouping?.IntId ?? -1);

                if (o is not IGTGenericProject model)
                {
                    return false;
                }

                // Associations are matched by project id only, and each stored project type is
                // mapped to a Type for the comparison below.
                var types = assocs.Where(x => x.PrjId == model.Id)
                    .Select(assoc => assoc.PrjType.GetProjectType())
                    .ToList();

                // Passes when the object's runtime type is the association's type or a base of it.
                return types.Any(t => model.GetType().IsAssignableFrom(t));
            };
        }

        private void FilterProjects()
        {
            if (CurrentGrouping == null)
            {
                return;
            }

            switch (CurrentGrouping.GroupType)
            {
                case GTProjectGrouping.Custom:
                    FilterCustomGroup();

                    break;
                case GTProjectGrouping.Parametric:
                    // Creo and AutoCAD groupings also check the application id, because one
                    // project class covers several applications; the other groupings check only
                    // the type.
                    FilterFunc = o => o is GTCreoProject model && model.App.AppDefinition.AppId == GTCreoAppId.Parametric;

                    break;
                case GTProjectGrouping.DirectModeling:
                    FilterFunc = o => o is GTModelingProject;

                    break;
                case GTProjectGrouping.SolidWorks:
                    FilterFunc = o => o is GTSolidWorksProject;

                    break;
                case GTProjectGrouping.Inventor:
                    FilterFunc = o => o is GTInventorProject;

                    break;
                case GTProjectGrouping.AutoCad:
                    FilterFunc = o => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.AutoCad;

                    break;
                case GTProjectGrouping.AutoCadArchitecture:
                    FilterFunc = o => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.Architecture;

                    break;
                case GTProjectGrouping.AutoCadMechanical:
                    FilterFunc = o => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.Mechanical;

                    break;
                case GTProjectGrouping.AutoCadLt:
                    FilterFunc = o => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.AutoCadLt;

                    break;
                case GTProjectGrouping.Apps:
                    // IsAssignableFrom is reversed here compared with "is": this passes when the
                    // object's type is GTFreeStyleProject or one of its base types.
                    FilterFunc = o => o.GetType().IsAssignableFrom(typeof(GTFreeStyleProject));

                    break;
                default:
                    // Any other group type, Favorite included, hides every project.
                    FilterFunc = _ => false;

                    break;
            }
        }

        /// <summary>
        /// The same checks as FilterProjects as a plain method, used by the standard-grouping sort.
        /// Custom falls through to false, so only DoSortCustomGrouping handles custom groupings.
        /// </summary>
        private bool GetForCurrentGroup(IGTGenericProject o)
        {
            if (CurrentGrouping == null)
            {
                return false;
            }

            return CurrentGrouping.GroupType switch
            {
                GTProjectGrouping.Parametric => o is GTCreoProject model && model.App.AppDefinition.AppId == GTCreoAppId.Parametric,
                GTProjectGrouping.DirectModeling => o is GTModelingProject,
                GTProjectGrouping.SolidWorks => o is GTSolidWorksProject,
                GTProjectGrouping.Inventor => o is GTInventorProject,
                GTProjectGrouping.AutoCad => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.AutoCad,
                GTProjectGrouping.AutoCadArchitecture => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.Architecture,
                GTProjectGrouping.AutoCadMechanical => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.Mechanical,
                GTProjectGrouping.AutoCadLt => o is GTAutoCadProject model && model.App.AppDefinition.AppId == App_AutoCad.DApp.AutoCad.Enums.GTAutoCadAppId.AutoCadLt,
                GTProjectGrouping.Apps => o.GetType().IsAssignableFrom(typeof(GTFreeStyleProject)),
                _ => false
            };
        }

        private string OpenFileDialogForImg()
        {
            var dbContext = SutDbContext.Db;
            // Reads the sync server record with id 1; its path and Active flag decide which image
            // folder is used.
            var syncServer = dbContext.GetSyncServer(1);
            var projectsImageFolder = GTAppUtil.GetProjectsImageFolder();

            if (syncServer?.TxtPath != null && syncServer.Active == GTYesNo.Yes)
            {
                // The condition fails only when both Local and Network are present in AppStatus.
                // In every other case an active sync server with a path moves the image folder to
                // that server's path.
                if (!AppContext.AppStatus.Contains(GTAppStates.Local) || !AppContext.AppStatus.Contains(GTAppStates.Network))
                {
                    projectsImageFolder = GTAppUtil.GetProjectsImageFolder(syncServer.TxtPath, true);
                }
            }

            if (!projectsImageFolder.DirectoryExists())
            {
                try
                {
                    Directory.CreateDirectory(projectsImageFolder);
                }
                catch
                {
                    // When the folder cannot be created, the user is told and an empty string is
                    // returned, so ChangeImage keeps the old image.
                    MessageBox.Show(@$"Can not create folder {projectsImageFolder}. Please check permissions.");

                    return string.Empty;
                }
            }

            var dialog = new OpenFileDialog
            {
                InitialDirectory = projectsImageFolder,
                Filter = "Image files (*.jpg, *.png, *.svg) | *.jpg; *.png; *.svg"
            };

            var result = dialog.ShowDialog();

            if (result != true)
            {
                return string.Empty;
            }

            var chosenFile = dialog.FileName;
            var dir = Path.GetFullPath(GTPathUtil.GetParentDirectory(chosenFile) ?? string.Empty);
            var imageFolder = Path.GetFullPath(projectsImageFolder);

            // Both paths are made absolute and compared case-insensitively. A file already inside
            // the image folder is not copied. The slice removes the folder and the separator, so
            // folder C:\img with chosen file C:\img\a.png returns "a.png".
            if (string.Equals(dir, imageFolder, StringComparison.OrdinalIgnoreCase))
            {
                return chosenFile[(projectsImageFolder.Length + 1)..];
            }

            var destFileName = GTFileUtil.PathCombine(projectsImageFolder, Path.GetFileName(chosenFile));

            // A name clash is put to the user through the messenger, and the copy runs only after
            // an affirmative answer. Whatever the answer, the method still returns the
            // destination's relative name below.
            if (File.Exists(destFileName))
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_File_Already_Exists", "Dialog_File_Already_Exists_Overwrite", MessageDialogStyle.AffirmativeAndNegative, ret =>
                {
                    if (ret != MessageDialogResult.Affirmative)
                    {
                        return;
                    }

                    try
                    {
                        File.Copy(chosenFile, destFileName, true);

                        chosenFile = destFileName;

                        // A second copy goes into the default projects image folder under the same
                        // relative name, so that folder also holds the file when the sync-server
                        // folder was used.
                        File.Copy(chosenFile, GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), chosenFile[(projectsImageFolder.Length + 1)..]), true);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message);
                    }
                }, GTAskUserMessage.YesNoDialogSettings));
            }
            else
            {
                try
                {
                    File.Copy(chosenFile, destFileName, true);

                    chosenFile = destFileName;

                    File.Copy(chosenFile, GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), chosenFile[(projectsImageFolder.Length + 1)..]), true);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }

            // Returns the destination path relative to the image folder, even if a copy failed and
            // was only logged.
            return destFileName[(projectsImageFolder.Length + 1)..];
        }
    }
}
