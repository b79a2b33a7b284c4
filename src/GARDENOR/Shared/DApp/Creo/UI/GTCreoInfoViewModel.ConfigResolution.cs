/*
 * Collects config option entries from the current project's app view models, grouped by scope
 * (global, project, supplementary, unit, user), into a list that the caller supplies. It also
 * builds add-on entries from toolkit DAT files and copies the project's state into the view
 * model's display properties. Each instance helper first resolves the project through
 * Prj.TryGetTarget and does nothing when no project is returned. RefreshFromProject clears _init
 * before assigning properties and sets it again only after the last assignment.
 */
#region using

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Api.Enums.SUT;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using Microsoft.Extensions.DependencyInjection;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using GARDENOR.ViewModel;
using Microsoft.AspNetCore.SignalR.Client;


#endregion

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region normal

        /// <summary>
        /// Appends Global entries, then Searchmode entries, in that order; AddRange does not remove
        /// duplicates, so the list keeps every entry from every model.
        /// </summary>
        private void AddGlobal(List<GTPtcConfigOption> list)
        {
            // Without a project the caller's list is left unchanged rather than cleared.
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.Global))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.Searchmode))
            {
                list.AddRange(model.CproEntry);
            }
        }

        /// <summary>
        /// Appends Project entries, then ProjectSearchmode entries, to the caller's list.
        /// </summary>
        private void AddProject(List<GTPtcConfigOption> list)
        {
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.Project))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.ProjectSearchmode))
            {
                list.AddRange(model.CproEntry);
            }
        }

        /// <summary>
        /// Appends supplementary entries in a fixed order: project search mode, project, unit, unit
        /// search mode, search mode, then global, so the caller gets them in that sequence.
        /// </summary>
        private void AddSups(List<GTPtcConfigOption> list)
        {
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.ProjectSup))
            {
                list.AddRange(model.CproEntry);
            }

            // Each item from GetUnitViewModel has a Value holding several models; SelectMany
            // flattens them across all units so every unit's entries are added.
            foreach (GTProjectOptionsInfo model in prj.App.GetUnitViewModel(GTConfigProType.UnitSup).SelectMany(models => models.Value))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in
                prj.App.GetUnitViewModel(GTConfigProType.UnitSupSearchmode).SelectMany(models => models.Value))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.SearchmodeSup))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.GlobalSup))
            {
                list.AddRange(model.CproEntry);
            }
        }

        /// <summary>
        /// Appends Unit entries, then UnitSearchmode entries, flattened across all units in the
        /// same way as AddSups.
        /// </summary>
        private void AddUnit(List<GTPtcConfigOption> list)
        {
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            foreach (GTProjectOptionsInfo model in prj.App.GetUnitViewModel(GTConfigProType.Unit).SelectMany(models => models.Value))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in
                prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode).SelectMany(models => models.Value))
            {
                list.AddRange(model.CproEntry);
            }
        }

        /// <summary>
        /// Appends UserFolder entries, then UserSearchmode entries; the plain User view model is
        /// not included here.
        /// </summary>
        private void AddUser(List<GTPtcConfigOption> list)
        {
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.UserFolder))
            {
                list.AddRange(model.CproEntry);
            }

            foreach (GTProjectOptionsInfo model in prj.App.GetViewModel(GTConfigProType.UserSearchmode))
            {
                list.AddRange(model.CproEntry);
            }
        }

        /// <summary>
        /// The flag is true when either errors or warnings are present, and false only when neither
        /// is.
        /// </summary>
        private void CalcShowErrorFlag()
        {
            HasShowErrorFlag = HasErrors || HasWarnings;
        }

        /// <summary>
        /// Reads the add-on's display name from its DAT file and adds it once per config file and
        /// name; any failure instead adds a placeholder entry reporting that the file was not
        /// found.
        /// </summary>
        private static void ExtractNames(GTCreoProject prj, GTToolkitEntryViewModel path, ICollection<GTAddOnViewModel> collection)
        {
            string toolkitName;
            string f = string.Empty;
            try
            {
                f = prj.App.ResolveSetting(path.ProtkDat);
                // A missing file is handled without throwing, and the same placeholder as the
                // catch block is added.
                if (!File.Exists(f))
                {
                    GenerateFileNotFound(f, path, collection);

                    return;
                }

                // Lines are trimmed first, so the NAME keyword may be indented and matched in any
                // case; First throws when no line matches, which the catch below turns into a
                // placeholder.
                string line = File.ReadAllLines(f).First(x => x.Trim().StartsWith("NAME", StringComparison.OrdinalIgnoreCase));
                // Substring(4) removes the four-letter keyword and the surrounding spaces are
                // trimmed, so a line "  NAME   tk1" yields "tk1".
                toolkitName = line.Trim().Substring(4).Trim();
                // The duplicate check compares the config file path and the name
                // case-insensitively, so repeated calls for the same entry add nothing.
                if (!collection.Any(x => string.Equals(x.File, path.ConfigProPath, StringComparison.OrdinalIgnoreCase) &&
                                         string.Equals(x.Name, toolkitName, StringComparison.OrdinalIgnoreCase)))
                {
                    collection.Add(new GTAddOnViewModel(path.ConfigProPath, toolkitName, toolkitName, path.IsActive));
                }
            }
            catch
            {
                GenerateFileNotFound(f, path, collection);
            }
        }

        /// <summary>
        /// Builds a placeholder add-on whose name and label are both the not-found message; it is
        /// deduplicated the same way as real entries.
        /// </summary>
        private static void GenerateFileNotFound(string p, GTToolkitEntryViewModel path, ICollection<GTAddOnViewModel> collection)
        {
            // The DAT setting from the entry is used only when the resolved path is null.
            string name = "DAT file not found:  " + (p ?? path.ProtkDat);
            if (!collection.Any(x => string.Equals(x.File, path.ConfigProPath, StringComparison.OrdinalIgnoreCase)
                                     && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                collection.Add(new GTAddOnViewModel(path.ConfigProPath, name, name, path.IsActive));
            }
        }

        /// <summary>
        /// Returns Setup while an install is pending; otherwise it returns the release alone when
        /// it equals the version, or "release version" when they differ.
        /// </summary>
        private string GenerateRelease(GTCreoProject prj)
        {
            string release;
            if (prj.NeedsInstall)
            {
                release = prj.App.Setup;
            }
            else
            {
                release = prj.App.GetRelease() == prj.App.GetVersion()
                              ? prj.App.GetRelease()
                              : prj.App.GetRelease() + " " + prj.App.GetVersion();
            }

            return release;
        }

        /// <summary>
        /// Compares against the numeric value of the current Lang enum.
        /// </summary>
        private bool IsLangMatch(int val)
        {
            return val == (int)Lang;
        }

        /// <summary>
        /// Copies the project's settings into the bound properties; with no project it returns
        /// early and _init stays false.
        /// </summary>
        private void RefreshFromProject()
        {
            _init = false;
            if (!Prj.TryGetTarget(out GTCreoProject prj)) return;

            LicServers = prj.App.LicServers;
            Features = prj.App.Features;

            Name = prj.Prj.TxtProjectName;
            Dir = prj.NeedsInstall ? prj.SysEnv.InstallTargetFolder : prj.App.AppDefinition.GetInstallDir();
            // An empty project key keeps whatever Startkey already holds instead of blanking it.
            Startkey = prj.Prj.TxtProeKey.IsEmpty()
                           ? Startkey
                           : prj.Prj.TxtProeKey;
            // No PSF file is looked up when there is no key or while an install is pending.
            CompleteStartkey = prj.Prj.TxtProeKey.IsEmpty() || prj.NeedsInstall
                                   ? string.Empty
                                   : prj.App.AppDefinition.GetPsfFile(prj.Prj.TxtProeKey);
            DataDir = prj.Prj.TxtSutData;
            ProjectDir = prj.Prj.TxtApplprojectdir;
            WorkingDir = prj.App.WorkingDir;
            Information = prj.Prj.TxtComment;
            string rel = GenerateRelease(prj);
            // When extern start is off the suffix is empty, so Release ends with a trailing space.
            string extern_start = prj.Prj.UseExternStart == 1 ? "(Extern)" : "";
            Release = $"Creo {prj.Prj.GetCreoType()} {rel} (64Bit) {extern_start}";
            Shipcode = prj.NeedsInstall ? prj.App.Setup : prj.App.GetVersion();
            // AppDefinition is null-checked before IsHigherThan; the && order keeps the version
            // check from running when it is null.
            ShowAltPath = prj.SysEnv.UseAltPath == GTYesNo.Yes && prj.App.AppDefinition != null &&
                          prj.App.AppDefinition.IsHigherThan("9.0.2.0");
            AltPath = prj.SysEnv.AltPath;
            InstalledLang = new ObservableCollection<GTCreoLangId>(prj.GetLangToShow());
            try
            {
                // A null, non-numeric or out-of-range language id throws in int.Parse and falls
                // back to None.
                Lang = (GTCreoLangId)int.Parse(prj.Prj.TxtLangId);
            }
            catch
            {
                Lang = GTCreoLangId.None;
            }

            // Both messages read the same ErrorObject.Error, and each is filled only when its own
            // flag is set.
            ErrorMsg = prj.ErrorObject != null && prj.HasErrors ? prj.ErrorObject.Error : "";
            WarningMsg = prj.ErrorObject != null && prj.HasWarnings ? prj.ErrorObject.Error : "";

            LangIsSelectable = prj.SysEnv.StandardSystemEnvs.DisplayLangSel;
            CreoIsSelectable = prj.SysEnv.DisplayCreoSel;

            // Supplementary (Csup) view models per scope; unit scopes come from GetUnitViewModel,
            // the others from GetViewModel.
            GlobalCsupViewModel = prj.App.GetViewModel(GTConfigProType.GlobalSup);
            SearchModeCsupViewModel = prj.App.GetViewModel(GTConfigProType.SearchmodeSup);
            UnitCsupViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSup);
            UnitSearchModeCsupViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSupSearchmode);
            PrjSearchModeCsupViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup);
            ProjectCsupViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSup);

            // Config view models per scope, including the user and selectable lists that the Add
            // helpers do not collect.
            GlobalCproViewModel = prj.App.GetViewModel(GTConfigProType.Global);
            SearchModeCproViewModel = prj.App.GetViewModel(GTConfigProType.Searchmode);
            PrjSearchModeCproViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);
            ProjectCproViewModel = prj.App.GetViewModel(GTConfigProType.Project);
            PrivateCproViewModel = prj.App.GetViewModel(GTConfigProType.User);
            UnitCproViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
            UnitSearchmodeCproViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
            UserFolderCproViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
            UserSearchmodeCproViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);
            SelectableConfigProViewModelAll = prj.App.GetViewModel(GTConfigProType.SelectableAll);
            SelectableConfigProsPaged = prj.Model.SelectableConfigProsPaged;

            TkInfoModel = prj.App.TkInfoModel;

            // Only the two flags are copied here; HasShowErrorFlag is not recomputed in this
            // method.
            HasErrors = prj.HasErrors;
            HasWarnings = prj.HasWarnings;

            GetUsedBy = prj.SysEnv.GetUsedBy == GTYesNo.Yes;
            LicCalc = prj.SysEnv.ShowLics == GTYesNo.Yes;
            // The list holds the project's active keys ordered by sort position, then display name;
            // the project's own key is selected without storing it as the user's choice.
            StartKeyList = new ObservableCollection<GTPsfKeyUsageDto>(prj.PsfKeyList.Where(o => o.Active)
                                                                               .OrderBy(o => o.SortPos)
                                                                               .ThenBy(o => o.DisplayName));
            // The match ignores case; if no active key matches, or the project key is inactive,
            // the selection becomes null.
            SetProperty(ref _selectedStartKey, StartKeyList.FirstOrDefault(x => string.Equals(x.PsfKey, prj.Prj.TxtProeKey, StringComparison.OrdinalIgnoreCase)), nameof(SelectedStartKey));

            // Set last so that code checking _init sees a fully populated view model.
            _init = true;
        }

        #endregion
    }
}
