/*
 * View model for editing access groups: it loads every group from SutDbContext.Db, keeps one
 * selected, and writes edits of that selected group back to the database. Changing CurrentGroup
 * detaches the change handler from the old group, reloads the three member controls and broadcasts
 * the new group id, then attaches the handler to the new group. Create and delete go to the
 * database first and then reload the whole list, so selection is always recovered from fresh
 * instances matched by Equals. Choosing a group image copies the file into the projects image
 * folder and stores its path relative to that folder.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GARDENOR.Configurator.UI.Controls;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using NLog;
using PostSharp.Aspects;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Xaml;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// PostSharp raises PropertyChanged for the automatic properties; CurrentGroup is excluded
    /// because its setter raises the event itself.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTAuthorizationGroupViewModel : GTBindableBaseNoValidation, IGTHasFetch
    {
        #region Static Fields

        /// <summary>
        /// The logger is named after the App type, not this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger($"{typeof(App).ToString()}");

        #endregion Static Fields

        #region Fields

        /// <summary>
        /// Backing field of CurrentGroup; FetchData reads it directly to tell whether a group was
        /// selected before the reload.
        /// </summary>
        private GTTblAccessGroupDto _currentGroup;

        private GTSimpleCommand _txtBoxButtonCmdWithParameter;

        #endregion Fields

        public GTAuthorizationGroupViewModel()
        {
            // The collection must exist before FetchData, which clears and refills it.
            AccessGroups = new ObservableCollection<GTTblAccessGroupDto>();
            // LdpaContent, UserContent and ComputerContent are still null here, so the selection
            // made during construction only sends GTCurrentGroupChanged.
            FetchData();
        }

        #region Properties

        public ObservableCollection<GTTblAccessGroupDto> AccessGroups { get; set; }

        /// <summary>Gets or sets the computer content.</summary>
        public GTNamedComputerGrid ComputerContent { get; set; }

        /// <summary>Gets or sets the current group.</summary>
        public GTTblAccessGroupDto CurrentGroup
        {
            get => _currentGroup;
            set
            {
                // The handler is removed before the swap, so later edits to the old group no
                // longer update the database.
                if (CurrentGroup != null)
                {
                    WeakEventManager<GTTblAccessGroupDto, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(CurrentGroup, "PropertyChanged", CurrentGroup_PropertyChanged);
                }

                SetProperty(ref _currentGroup, value);
                // A null group passes id 0 to every member control and to the message.
                FetchMembers();
                OnPropertyChanged(nameof(CurrentGroup));

                if (CurrentGroup != null)
                {
                    // WeakEventManager holds no strong reference to this view model, so the group
                    // object does not keep it alive.
                    WeakEventManager<GTTblAccessGroupDto, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(CurrentGroup, "PropertyChanged", CurrentGroup_PropertyChanged);
                }
            }
        }

        /// <summary>Gets or sets the ldpa content.</summary>
        public GTAuthMemberControl LdpaContent { get; set; }

        /// <summary>
        /// Created on first access and reused; only a string parameter triggers the image change,
        /// and its value is ignored.
        /// </summary>
        public ICommand TextBoxButtonCmdWithParameter =>
            _txtBoxButtonCmdWithParameter ??=
                new GTSimpleCommand
                {
                    CanExecuteDelegate = _ => true,
                    ExecuteDelegate = x =>
                    {
                        if (x is string)
                        {
                            ChangeImage();
                        }
                    }
                };

        /// <summary>Gets or sets the user content.</summary>
        public GTNamedUserGrid UserContent { get; set; }

        #endregion Properties

        #region Public Methods

        public void FetchData()
        {
            AccessGroups.Clear();

            // Each reload yields new DTO instances, so reselection below depends on the DTO's
            // Equals, not on reference identity.
            foreach (var group in SutDbContext.Db.GetAllAuthorizationGroupViewModel())
            {
                AccessGroups.Add(group);
            }

            if (_currentGroup != null)
            {
                try
                {
                    // First throws when the previous group is gone, for example after a delete;
                    // the catch then falls back to the first group, or null if the list is empty.
                    CurrentGroup = AccessGroups.First(x => x.Equals(CurrentGroup));
                } catch
                {
                    CurrentGroup = AccessGroups.Count > 0 ? AccessGroups[0] : null;
                }
            } else
            {
                CurrentGroup = AccessGroups.Count > 0 ? AccessGroups[0] : null;
            }
        }

        public void CreateNewGroup()
        {
            // The new row is created with a null argument; after the reload FirstOrDefault leaves
            // CurrentGroup null if no fetched group equals it.
            var newEntity = SutDbContext.Db.CreateAccessGroup(null);

            FetchData();

            CurrentGroup = AccessGroups.FirstOrDefault(x => x.Equals(newEntity));
        }

        public void OnDelete(GTTblAccessGroupDto groupToDelete)
        {
            SutDbContext.Db.DeleteAccessGroup(groupToDelete);
            FetchData();

            // FetchData has usually reselected already; this only covers a CurrentGroup that is
            // not in the reloaded list.
            if (!AccessGroups.Contains(CurrentGroup))
            {
                SelectFirstMember();
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void ChangeImage()
        {
            var p = OpenFileDialogForImg();

            // An empty path, from a cancelled dialog or a failed folder creation, keeps the old
            // image.
            CurrentGroup.Img = p.IsEmpty() ? CurrentGroup.Img : p;
        }

        private void CurrentGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Edits that leave the name empty are neither saved nor broadcast.
            if (CurrentGroup.TxtGroupName.IsEmpty())
            {
                return;
            }

            // Every property change of the selected group is saved immediately, including Img set
            // by ChangeImage, as long as the group raises PropertyChanged for it.
            SutDbContext.Db.UpdateAccessGroup(CurrentGroup);
            GTMessenger.Send(new GTReloadSelectedRoleMessage(CurrentGroup));
        }

        private void FetchMembers()
        {
            LdpaContent?.Fetch(CurrentGroup?.IntId ?? 0);
            UserContent?.Fetch(CurrentGroup?.IntId ?? 0);
            ComputerContent?.Fetch(CurrentGroup?.IntId ?? 0);
            GTMessenger.Send(new GTCurrentGroupChanged(CurrentGroup?.IntId ?? 0));
        }

        private string OpenFileDialogForImg()
        {
            // Sync server 1 is used only when it has a path and is marked active.
            var syncServerActiv     = SutDbContext.Db.GetSyncServer(1);
            var projectsImageFolder = GTAppUtil.GetProjectsImageFolder();

            if (syncServerActiv?.TxtPath != null && syncServerActiv.Active == GTYesNo.Yes)
            {
                // The sync-server folder replaces the default one unless the app states contain
                // both Local and Network.
                if (!AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Local) ||
                    !AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Network))
                {
                    projectsImageFolder = GTAppUtil.GetProjectsImageFolder(syncServerActiv.TxtPath, true);
                }
            }

            if (!GTFileUtil.DirectoryExists(projectsImageFolder))
            {
                try
                {
                    Directory.CreateDirectory(projectsImageFolder);
                } catch
                {
                    MessageBox.Show($"Can not create folder {projectsImageFolder}. Please check permissions.");

                    return string.Empty;
                }
            }

            var dialog = new OpenFileDialog { InitialDirectory = projectsImageFolder, Filter = "Image files (*.jpg, *.png, *.svg) | *.jpg; *.png; *.svg" };

            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool; null and false both count as cancel.
            if (!result.GetValueOrDefault())
            {
                return string.Empty;
            }

            string chosenFile = dialog.FileName;
            var    chosenDir  = Path.GetFullPath(GTPathUtil.GetParentDirectory(chosenFile) ?? string.Empty);
            var    targetDir  = Path.GetFullPath(projectsImageFolder);

            // A file already inside the target folder is not copied. With folder C:\img and file
            // C:\img\a.png the result is a.png.
            if (string.Equals(chosenDir, targetDir, StringComparison.OrdinalIgnoreCase))
            {
                // The relative name is cut after the folder length plus one separator character,
                // so it assumes the folder string has no trailing separator.
                return chosenFile.Substring(projectsImageFolder.Length + 1);
            }

            var destFileName = GTFileUtil.PathCombine(projectsImageFolder, Path.GetFileName(chosenFile));

            if (File.Exists(destFileName))
            {
                // Overwriting an existing name needs the user's answer, which arrives in the
                // callback; a negative answer copies nothing.
                GTMessenger.Send(new GTAskUserMessage("Dialog_File_Already_Exists",
                                                      "Dialog_File_Already_Exists_Overwrite",
                                                      MessageDialogStyle.AffirmativeAndNegative,
                                                      ret =>
                                                      {
                                                          if (ret == MessageDialogResult.Affirmative)
                                                          {
                                                              try
                                                              {
                                                                  File.Copy(chosenFile, destFileName, true);
                                                                  chosenFile = destFileName;
                                                                  // A second copy goes to the folder
                                                                  // GetProjectsImageFolder returns without arguments,
                                                                  // under the same relative name.
                                                                  File.Copy(chosenFile,
                                                                            GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(),
                                                                                                   chosenFile.Substring(projectsImageFolder.Length + 1)),
                                                                            true);
                                                              } catch (Exception e)
                                                              {
                                                                  // Copy failures are only logged; the relative name
                                                                  // is still returned.
                                                                  Logger.Error(e.Message);
                                                              }
                                                          }
                                                      },
                                                      GTAskUserMessage.YesNoDialogSettings));
            } else
            {
                try
                {
                    // The overwrite flag is set although the destination was checked to be absent.
                    File.Copy(chosenFile, destFileName, true);
                    chosenFile = destFileName;
                    File.Copy(chosenFile,
                              GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(),
                                                     chosenFile.Substring(projectsImageFolder.Length + 1)),
                              true);
                } catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }

            // Returns the name relative to the image folder, e.g. C:\img\a.png gives a.png.
            return destFileName.Substring(projectsImageFolder.Length + 1);
        }

        private void SelectFirstMember()
        {
            try
            {
                // Indexing an empty list throws, and the catch selects a blank, unsaved group
                // instead of null.
                CurrentGroup = AccessGroups[0];
            } catch
            {
                // just put someone here
                CurrentGroup = new GTTblAccessGroupDto();
            }
        }

        #endregion Private Methods
    }
}
