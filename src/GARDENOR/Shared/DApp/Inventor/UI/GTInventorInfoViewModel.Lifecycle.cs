/*
 * Keeps the Inventor info view model in step with the project reached through ProjectRef, whose
 * target may no longer exist. Calc and ReValidate run on the UI thread and copy names, folders,
 * per-level config view models, flags and messages from the project into bound properties.
 * ChangeSetting pushes the language and read-only choices back into the project. ResolveAddIns
 * reads every add-in file the app lists into five add-on collections, taking id and display name
 * from tag lines. ReValidateProject reruns project validation and refreshes the error and warning
 * state.
 */
using CreoApp.DApp.Creo;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.Threading;
using PostSharp.Patterns.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GARDENOR.ViewModel;
using System.IO;
using PostSharp.Patterns.Threading;
using Shared.Extensions;
using Shared.Enums;
using Shared.Enums.SUT;
using App_Inventor.DApp.Inventor.Enums;

namespace GARDENOR.Shared.DApp.Inventor.UI;

public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
{
    /// <summary>
    /// Handles only "Lang" and "UseReadOnlyMode"; other property names are ignored. A telemetry
    /// story line is sent before each value is written to the project.
    /// </summary>
    protected override void ChangeSetting(String propertyName)
    {
        // Nothing is written when ProjectRef is unset or its target is gone.
        if (ProjectRef != null && ProjectRef.TryGetTarget(out var prj) && prj != null)
        {
            if (propertyName == "Lang")
            {
                Globals.TelemetryProxy.SendStoryLine("Inv_Lang_Change", "lang: " + Lang.GetStringAttribute());
                prj.Prj.Lang = Lang;
            }
            if (propertyName == "UseReadOnlyMode")
            {
                Globals.TelemetryProxy.SendStoryLine("Inv_ReadOnlyMode_Change", "readOnly: " + UseReadOnlyMode);
                prj.Prj.UseReadOnlyMode = UseReadOnlyMode;
            }
        }
    }

    /// <summary>
    /// The body goes through CheckBeginInvokeOnUI, so the bound properties are set on the UI
    /// thread. When the project target is gone, nothing changes.
    /// </summary>
    public void Calc()
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            ProjectRef.TryGetTarget(out var prj);
            if (prj != null)
            {

                this.Name = prj.Prj.ProjectName;
                this.ProjectDir = prj.Prj.ProjectDir;
                this.DataDir = prj.Prj.DataDir;
                this.InstallDir = prj.SysEnv.InstallDir;
                // InstallDir precedence: the system environment value first, then the project's
                // own InstallDir when Version is Path and that value is non-empty, then
                // AppDefinition.InventorFolder if still empty. Example: an empty SysEnv value and
                // a non-Path version give InventorFolder.
                if (prj.Prj.Version == GTInventorVersion.Path && !prj.Prj.InstallDir.IsEmpty())
                    this.InstallDir = prj.Prj.InstallDir;
                if (this.InstallDir.IsEmpty())
                    this.InstallDir = prj.App.AppDefinition.InventorFolder;


                // Each config level gets both an XML view model and a UI view model, and the unit
                // levels use the separate unit getters. ReValidate repeats these same assignments.
                this.GlobalXmlViewModel = prj.App.GetViewModel(GTConfigProType.Global);
                this.PdmXmlViewModel =
                    prj.App.GetViewModel(GTConfigProType.Searchmode);
                this.PrjPdmXmlViewModel =
                    prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);
                this.ProjectXmlViewModel = prj.App.GetViewModel(GTConfigProType.Project);
                this.PrivateXmlViewModel = prj.App.GetViewModel(GTConfigProType.User);
                this.UnitXmlViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
                this.UnitPdmXmlViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
                this.UserFolderXmlViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
                this.UserPdmXmlViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);
                this.SelectableConfigProViewModelAll = prj.App.GetViewModel(GTConfigProType.SelectableAll);
                this.SelectableConfigProsPaged = prj.Model.SelectableConfigProsPaged;

                this.GlobalUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.Global);
                this.PdmUiXmlViewModel =
                    prj.App.GetUiViewModel(GTConfigProType.Searchmode);
                this.PrjPdmUiXmlViewModel =
                    prj.App.GetUiViewModel(GTConfigProType.ProjectSearchmode);
                this.ProjectUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.Project);
                this.PrivateUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.User);
                this.UnitUiXmlViewModel = prj.App.GetUnitUiViewModel(GTConfigProType.Unit);
                this.UnitPdmUiXmlViewModel = prj.App.GetUnitUiViewModel(GTConfigProType.UnitSearchmode);
                this.UserFolderUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.UserFolder);
                this.UserPdmUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.UserSearchmode);
                this.LicServers = prj.App.LicServers;
                this.CanSelectMode = prj.SysEnv.CanSelectMode;
                this.UseReadOnlyMode = prj.Prj.UseReadOnlyMode;
                LangIsSelectable = prj.SysEnv.StandardSystemEnvs.DisplayLangSel;
                this.Version = prj.Prj.Version;
                this.Lang = prj.Prj.Lang;

                // A message is shown only when both the error object and the flag are present.
                // Otherwise the empty string clears any text left from an earlier run.
                this.ErrorMsg = (prj.ErrorObject != null && prj.HasErrors) ? prj.ErrorObject.Error : "";
                this.WarningMsg = (prj.App.GetError() != null && prj.App.HasWarnings()) ? prj.App.GetError().Error : "";

                this.HasErrors = prj.HasErrors;
                this.HasWarnings = prj.HasWarnings;
            }
        });

    }

    /// <summary>
    /// Intentionally empty override; the id is ignored.
    /// </summary>
    public override void FetchData(Int64 id) { }

    /// <summary>
    /// Runs on the calling thread, not the dispatcher. FindName looks through the collections
    /// filled so far, so an add-in handled earlier can lend its display name to one with the same
    /// id handled later.
    /// </summary>
    public void ResolveAddIns()
    {
        this.ProjectRef.TryGetTarget(out var prj);
        if (prj != null)
        {
            ExtractNames(prj.App.AllUserAddInsDependent, GlobalAddInsDependent, prj);
            ExtractNames(prj.App.AllUserAddInsIndependent, GlobalAddInsIndependent, prj);
            ExtractNames(prj.App.UserAddInsDependent, UserAddInsDependent, prj);
            ExtractNames(prj.App.UserAddInsIndependent, UserAddInsIndependent, prj);
            ExtractNames(prj.App.GardenorAddIns, GardenorAddIns, prj);
        }
    }

    /// <summary>
    /// The filtered list is cleared first, so it stays empty when the project target is gone. With
    /// onlySelectables set, only the selectable lists are rebuilt and the config view models are
    /// left as they are.
    /// </summary>
    public void ReValidate(Boolean onlySelectables = false)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            SelectableConfigProViewModelAllFiltered.Clear();
            if (!ProjectRef.TryGetTarget(out var prj))
                return;

            // A fresh collection is built from the app's SelectableAll view model, and the visible
            // SelectableChooseKeys entries are then appended to it.
            SelectableConfigProViewModelAll = new ObservableCollection<GTProjectOptionsInfo>(prj.App.GetViewModel(GTConfigProType.SelectableAll));

            foreach (GTProjectOptionsInfo info in from x in prj.Model.SelectableChooseKeys where x.IsVisible select x)
            {
                SelectableConfigProViewModelAll.Add(info);
            }

            // An entry is kept when any ';'-separated part of its FileName has exactly one dot,
            // ends with ".addin" (case-sensitive), or contains the tag of an enabled TagList entry
            // (case-insensitive). Example: "a.pro;b.x.y" is kept because "a.pro" splits into two
            // parts. A null entry yields an empty array and is dropped.
            foreach (var s in from x in SelectableConfigProViewModelAll
                              where Array.Exists(x?.FileName.Split(';') ?? Array.Empty<string>(), y =>
                                  y.Split('.').Length == 2 ||
                                  y.EndsWith(".addin") ||
                                  prj.TagList.Where(t => t.Enabled).Any(s => y.ToLower().Contains(s.Tag.ToLower())))
                              select x)
            {
                SelectableConfigProViewModelAllFiltered.Add(s);
            }

            if (onlySelectables)
                return;

            // Same refresh as in Calc, but without the selectable, paged, licence, mode, language
            // and message properties.
            this.GlobalXmlViewModel = prj.App.GetViewModel(GTConfigProType.Global);
            this.PdmXmlViewModel =
                prj.App.GetViewModel(GTConfigProType.Searchmode);
            this.PrjPdmXmlViewModel =
                prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);
            this.ProjectXmlViewModel = prj.App.GetViewModel(GTConfigProType.Project);
            this.PrivateXmlViewModel = prj.App.GetViewModel(GTConfigProType.User);
            this.UnitXmlViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
            this.UnitPdmXmlViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
            this.UserFolderXmlViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
            this.UserPdmXmlViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);

            this.GlobalUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.Global);
            this.PdmUiXmlViewModel =
                prj.App.GetUiViewModel(GTConfigProType.Searchmode);
            this.PrjPdmUiXmlViewModel =
                prj.App.GetUiViewModel(GTConfigProType.ProjectSearchmode);
            this.ProjectUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.Project);
            this.PrivateUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.User);
            this.UnitUiXmlViewModel = prj.App.GetUnitUiViewModel(GTConfigProType.Unit);
            this.UnitPdmUiXmlViewModel = prj.App.GetUnitUiViewModel(GTConfigProType.UnitSearchmode);
            this.UserFolderUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.UserFolder);
            this.UserPdmUiXmlViewModel = prj.App.GetUiViewModel(GTConfigProType.UserSearchmode);
        });
    }

    /// <summary>
    /// Does nothing unless fullValidation is true. DoValidate runs before DoStarterValidations. The
    /// flags come from the app, while ErrorMsg is still gated on the project's own HasErrors.
    /// </summary>
    public void ReValidateProject(Boolean fullValidation)
    {
        this.ProjectRef.TryGetTarget(out var prj);
        if (prj == null)
            return;

        if (fullValidation)
        {
            prj.DoValidate(prj.App);
            prj.DoStarterValidations(prj.App, prj.Prj);
            this.HasErrors = prj.App.HasErrors();
            this.HasWarnings = prj.App.HasWarnings();

            this.ErrorMsg = (prj.ErrorObject != null && prj.HasErrors) ? prj.ErrorObject.Error : "";
            this.WarningMsg = (prj.App.GetError() != null && prj.App.HasWarnings()) ? prj.App.GetError().Error : "";
        }
    }

    /// <summary>
    /// Shows the error indicator when either errors or warnings are present.
    /// </summary>
    private void CalcShowErrorFlag()
    {
        this.HasShowErrorFlag = (this.HasErrors || this.HasWarnings);
    }

    /// <summary>
    /// For each add-in path the whole file is read. The id comes from the last line with
    /// &lt;ClassId&gt; and falls back to the file name. The display name is read for the project's
    /// language product code, or "1033" when that code is empty, then falls back to FindName and
    /// finally the file name. An entry is added only if no entry has the same file and id, compared
    /// case-insensitively.
    /// </summary>
    private void ExtractNames(List<String> addIns, ICollection<GTAddOnViewModel> collection, GTInventorProject prj)
    {
        foreach (var addIn in addIns)
        {
            try
            {
                var lines = File.ReadAllLines(addIn);

                var idLine = lines.LastOrDefault(x => x.Contains("<ClassId>"));
                // Example: "<ClassId>{A1}</ClassId>" yields "{A1}". If the closing tag is not on
                // that line, ExtractValue returns empty and the file name is used.
                var id = idLine.IsEmpty() ? Path.GetFileName(addIn) : ExtractValue(idLine, "<ClassId>", "</ClassId>");
                id = id.IsEmpty() ? Path.GetFileName(addIn) : id;

                var lang = prj.Prj.Lang.GetInventorLangProductCode();
                var name = this.GetDisplayName(lines, lang.IsEmpty() ? "1033" : lang);
                name = name.IsEmpty() ? FindName(id) : name;

                if (!collection.Any(x =>
                        string.Equals(x.File, addIn, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(x.Name, id, StringComparison.OrdinalIgnoreCase)))
                    collection.Add(new GTAddOnViewModel(addIn, id, name.IsEmpty() ? Path.GetFileName(addIn) : name, true));
            }
            catch
            {
                // Any failure, such as a missing or unreadable file, records a placeholder whose
                // text serves as both id and display name. The same file and text are not added
                // twice.
                var name = "Add-in not found  " + addIn;
                if (!collection.Any(x =>
                        string.Equals(x.File, addIn, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                    collection.Add(new GTAddOnViewModel(addIn, name, name, true));
            }
        }
    }

    /// <summary>
    /// Returns the text between the first occurrence of tag and the first occurrence of closingTag
    /// on one line. Example: "&lt;DisplayName&gt;Foo&lt;/DisplayName&gt;" gives start 0+13=13 and
    /// end 16, so Substring(13,3) is "Foo". It returns empty when closingTag is absent. If the
    /// closing tag comes before the value start, Substring throws, which ExtractNames catches.
    /// </summary>
    private String ExtractValue(String line, String tag, String closingTag)
    {
        var start = line.IndexOf(tag) + tag.Length;
        var end = line.IndexOf(closingTag);

        if (start > -1 && end > -1)
        {
            return line.Substring(start, end - start);
        }
        return string.Empty;
    }

    /// <summary>
    /// Searches the collections in a fixed order: Gardenor, user dependent, user independent,
    /// global dependent, global independent. It takes the first entry whose Name equals id
    /// (case-sensitive) and whose display name is not just its file name. It may return null when
    /// nothing matches.
    /// </summary>
    private string FindName(string id)
    {
        var name = this.GardenorAddIns.FirstOrDefault(x => x.Name == id && x.DisplayName != Path.GetFileName(x.File))
            ?.DisplayName;
        if (!name.IsEmpty())
            return name;
        name = this.UserAddInsDependent.FirstOrDefault(x => x.Name == id && x.DisplayName != Path.GetFileName(x.File))
            ?.DisplayName;
        if (!name.IsEmpty())
            return name;
        name = this.UserAddInsIndependent.FirstOrDefault(x => x.Name == id && x.DisplayName != Path.GetFileName(x.File))
            ?.DisplayName;
        if (!name.IsEmpty())
            return name;
        name = this.GlobalAddInsDependent.FirstOrDefault(x => x.Name == id && x.DisplayName != Path.GetFileName(x.File))
            ?.DisplayName;
        if (name.IsEmpty())
            return this.GlobalAddInsIndependent.FirstOrDefault(x =>
                    x.Name == id && x.DisplayName != Path.GetFileName(x.File))
                ?.DisplayName;
        return name;
    }

    /// <summary>
    /// A plain &lt;DisplayName&gt; line wins over a language-specific one. Only when none exists is
    /// the last line with DisplayName Language="lang"&gt; used; for lang "1033" it searches for
    /// DisplayName Language="1033"&gt;.
    /// </summary>
    private String GetDisplayName(String[] lines, String lang)
    {
        var displayNameLine = lines.LastOrDefault(x => x.Contains("<DisplayName>"));
        if (!displayNameLine.IsEmpty())
        {
            return ExtractValue(displayNameLine, "<DisplayName>", "</DisplayName>");
        }

        displayNameLine = lines.LastOrDefault(x => x.Contains($"DisplayName Language=\"{lang}\">"));
        if (!displayNameLine.IsEmpty())
        {
            return ExtractValue(displayNameLine, $"DisplayName Language=\"{lang}\">", "</DisplayName>");
        }

        return string.Empty;
    }
}
