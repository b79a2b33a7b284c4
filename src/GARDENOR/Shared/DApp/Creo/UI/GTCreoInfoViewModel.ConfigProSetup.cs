/*
 * Builds the Creo option lists that this view model exposes and holds the descriptive properties
 * of the opened Creo object. SetupViewModel first stores a weak reference to the project, and then
 * SetupSelectableConfigProViewModel reads the project back through that reference, so the call
 * order matters. The selectable options are filtered by a shared rule: an entry stays if one of
 * its semicolon-separated file names has exactly one dot, or if it contains the tag of an enabled
 * project tag. The other option sets come from the project's App, keyed by GTConfigProType,
 * through either GetViewModel or GetUnitViewModel. The two helper methods flatten dictionaries of
 * config view models into one option sequence.
 */
using CommunityToolkit.Mvvm.Input;
using Creo_GARDENOR.Utilities;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.API.Dto;
using GARDENOR.Shared.DApp.Creo.API.Dto;
using GARDENOR.Shared.DApp.Creo.Api.ViewModel;
using GARDENOR.Shared.DApp.Creo.Enums;
using GARDENOR.Shared.DApp.Generic.API.Dto;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.Resource;
using GARDENOR.Shared.DApp.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DApp.ViewModel.Configurator;
using GARDENOR.Shared.DApp.ViewModel.File;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.UI.DApp.Constants;
using GARDENOR.ViewModel;
using GARDENOR.ViewModel.DB;
using GARDENOR.ViewModel.MSCTL;
using MSCTL;
using PostSharp.Patterns.Model;
using CG.Common.Win;
using CG.ViewModel.Res;
using GARDENOR.ViewModel.Res;
using GARDENOR.Shared.CTL;
using GARDENOR.Shared.CTL.Res;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json.Serialization;
using System.Windows;
using Api.Enums.SUT;
using CreoApp.DApp.Creo;
using GARDENOR.Core.DApp.Creo.SUT;
using GARDENOR.Shared.DApp.Creo.File;
using GARDENOR.Shared.DApp.Export;
using GARDENOR.Shared.DApp.Files;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.ViewModel.DB.Creo;
using GARDENOR.ViewModel.Res.Creo;
using GARDENOR.ViewModel.Res.Form;
using GARDENOR.UI.DApp.Creo.Dialog;
using CG.Common.Extension;
using GARDENOR.Shared.DApp.File;
using GARDENOR.Shared.DApp.Files.Renderer;
using GARDENOR.ViewModel.DB.Config;
using static Api.Enums.GTCommonExceptions;
using GARDENOR.Shared.DApp.Exceptions;
using Creo_GARDENOR.Cmd;

namespace GARDENOR.Shared.DApp.Creo.UI;

/// <summary>
/// GTCreoInfoViewModel
/// </summary>
public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
{
    /// <summary>
    /// Each dictionary value is itself a sequence of GTProjectOptionsInfo, and SelectMany
    /// concatenates them in dictionary enumeration order while discarding the keys. The result is
    /// lazy, so it reflects the dictionary at the time of enumeration, and changing the dictionary
    /// during enumeration throws InvalidOperationException.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public IEnumerable<GTProjectOptionsInfo> GetCsupConfigPro(Dictionary<string, GTGenericConfigViewModel> models)
    {
        return models.SelectMany(models => models.Value);
    }

    /// <summary>
    /// This flattens exactly as GetCsupConfigPro does: all values are concatenated, keys are
    /// dropped, and an empty dictionary yields an empty sequence.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public IEnumerable<GTProjectOptionsInfo> GetConfigPro(Dictionary<string, GTGenericConfigViewModel> models)
    {
        return models.SelectMany(models => models.Value);
    }

    /// <summary>
    /// This rebuilds SelectableConfigProViewModelAll and its filtered subset from the current
    /// project, which is read through the weak reference set in SetupViewModel.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private void SetupSelectableConfigProViewModel()
    {
        // The filtered list is cleared before the project check. If the project has been
        // collected, the filtered list ends up empty while SelectableConfigProViewModelAll keeps
        // whatever it held before.
        SelectableConfigProViewModelAllFiltered.Clear();
        // TryGetTarget returns false when the project behind Prj no longer exists, and the method
        // then returns without touching the full list.
        if (!Prj.TryGetTarget(out var p)) return;
        // A new collection instance replaces the previous one. It starts with the App's
        // SelectableAll options, and the model's visible choose keys are then appended to it.
        SelectableConfigProViewModelAll =
            new ObservableCollection<GTProjectOptionsInfo>(p.App.GetViewModel(GTConfigProType.SelectableAll));
        // Only keys with IsVisible set are appended. Nothing checks for duplicates, so a key
        // already present in the App's list appears twice.
        foreach (GTProjectOptionsInfo o in p.Model.SelectableChooseKeys.Where(x => x.IsVisible))
        {
            SelectableConfigProViewModelAll.Add(o);
        }

        // The predicate is the same one used in GetVisibleConfigProViewModel. For example,
        // FileName "config.pro;a.b.c" passes because "config.pro" splits on '.' into 2 parts.
        // FileName "a.b.c" fails the dot test (3 parts) and passes only if an enabled tag such as
        // "b" occurs in it, compared in lowercase. Null options are skipped, but an option whose
        // FileName is null would throw when Split is called.
        foreach (GTProjectOptionsInfo opt in SelectableConfigProViewModelAll.Where(x =>
                     x != null && (Array.Exists(x.FileName.Split(';'),
                                       y => y.Split('.').Length == 2) ||
                                   p.TagList.Where(t => t.Enabled).Any(s =>
                                       Array.Exists(x.FileName.Split(';'),
                                           y => y.ToLower().Contains(s.Tag.ToLower()))))))
        {
            // Items are added one at a time to the existing filtered collection, so that instance
            // is kept, and each Add raises its own CollectionChanged notification.
            SelectableConfigProViewModelAllFiltered.Add(opt);
        }
    }

    /// <summary>
    /// SetupViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    public void SetupViewModel(GTCreoProject prj, bool onlySelectables = false)
    {
        // Prj must be set before the next call, because SetupSelectableConfigProViewModel reads
        // the project only through this reference.
        Prj = prj.WeakReference;
        SetupSelectableConfigProViewModel();
        // With onlySelectables set, only the selectable lists are refreshed. All the other view
        // model properties keep their earlier values, which are null if SetupViewModel has never
        // run fully.
        if (onlySelectables) return;
        // The support option sets are the global, search mode, unit search mode, project search
        // mode and project ones. Each is fetched by its GTConfigProType from the project's App.
        GlobalCsupViewModel = prj.App.GetViewModel(GTConfigProType.GlobalSup);
        SearchModeCsupViewModel = prj.App.GetViewModel(GTConfigProType.SearchmodeSup);
        // The unit-based types are fetched through GetUnitViewModel instead of GetViewModel. The
        // same split applies to Unit and UnitSearchmode below.
        UnitSearchModeCsupViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSupSearchmode);
        PrjSearchModeCsupViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup);
        PrjSearchModeCsupViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmodeSup);
        ProjectCsupViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSup);
        // From here on, the main option sets are loaded in the same way: global, search mode,
        // project search mode, project, user, unit, unit search mode, user folder and user search
        // mode.
        GlobalCproViewModel = prj.App.GetViewModel(GTConfigProType.Global);
        SearchModeCproViewModel = prj.App.GetViewModel(GTConfigProType.Searchmode);
        PrjSearchModeCproViewModel = prj.App.GetViewModel(GTConfigProType.ProjectSearchmode);
        ProjectCproViewModel = prj.App.GetViewModel(GTConfigProType.Project);
        PrivateCproViewModel = prj.App.GetViewModel(GTConfigProType.User);
        UnitCproViewModel = prj.App.GetUnitViewModel(GTConfigProType.Unit);
        UnitSearchmodeCproViewModel = prj.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
        UserFolderCproViewModel = prj.App.GetViewModel(GTConfigProType.UserFolder);
        UserSearchmodeCproViewModel = prj.App.GetViewModel(GTConfigProType.UserSearchmode);
    }

    /// <summary>
    /// The caller passes the project explicitly, so this works without Prj being set. Input that is
    /// empty, or that holds only nulls or non-matching entries, gives an empty collection.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public ObservableCollection<GTProjectOptionsInfo> GetVisibleConfigProViewModel(IEnumerable<GTProjectOptionsInfo> viewModel, GTCreoProject p)
    {
        // Where is evaluated eagerly by the ObservableCollection constructor. The result is
        // therefore a snapshot, and later changes to viewModel or to the project's tags do not
        // reach it. Lowercasing uses the current culture on both the file name and the tag.
        var ret = new ObservableCollection<GTProjectOptionsInfo>(viewModel.Where(x =>
            x != null && (Array.Exists(x.FileName.Split(';'),
                              y => y.Split('.').Length == 2) ||
                          p.TagList.Where(t => t.Enabled).Any(s =>
                              Array.Exists(x.FileName.Split(';'),
                                  y => y.ToLower().Contains(s.Tag.ToLower()))))));
        // Each call returns a new instance, so callers holding an earlier result keep the old
        // filtered contents.
        return ret;
    }
    /// <summary>
    /// Prj
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DataType(DataType.Text)]
    [Visibility(Visibility.Hidden)]
    [Browsable(false)]
    [Category("9. Engineering Associations")]
    [IsReadOnly]
    [DisplayName("Project (Proe)")]
    [Description("Creo project")]
    [Display(GroupName = "Common", Name = "Project (Proe)",
        Description = "Creo project")]
    [JsonIgnore]
    [Aggregation]
    public WeakReference<GTCreoProject> Prj { get; set; } = null!;

    /// <summary>
    /// Origlang : Original Creo/Windchill Language
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DataType(DataType.Text)]
    [Category("14. Creo Version Asspciations")]
    [IsReadOnly]
    [DisplayName("Original Language")]
    [Description("Original Language of the created Creo/Windchill Object")]
    [PropertyOrder(0)]
    [Display(GroupName = "Common", Name = "Original Language",
        Description = "Original Language of the created Creo/Windchill Object")]
    public required string OrigLang { get; set; }

    /// <summary>
    /// PrivateCproViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName("Private")]
    [Description("Contains values for all private pro keys")]
    [DataType(DataType.Text)]
    [JsonIgnore]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = "Private",
        Description = "Contains values for all private pro keys")]
    [Aggregation]
    public GTGenericConfigViewModel PrivateCproViewModel { get; set; } = null!;

    /// <summary>
    /// Contains config.pro _from_proe variant
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName("Project (Proe)")]
    [Description("Contains all informations from proe")]
    [DataType(DataType.Text)]
    [JsonIgnore]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = "Project (Proe)",
        Description = "Contains all informations from proe")]
    [Aggregation]
    public GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel GlobalCsupViewModel { get; set; } = null!;

    /// <summary>
    /// OrigProeStartKey
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DataType(DataType.Text)]
    [Category("14. Creo Version Asspciations")]
    [IsReadOnly]
    [DisplayName("Original Kernel Startkey")]
    [Description("Original Kernel Startkey of the created Creo/Windchill Object")]
    [PropertyOrder(0)]
    [Display(GroupName = "Common", Name = "Original Kernel Startkey",
        Description = "Original Kernel Startkey of the created Creo/Windchill Object")]
    
    public required string OrigProeStartKey { get; set; }

    /// <summary>
    /// Name
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DataType(DataType.Text)]
    [Category("14. Creo Version Asspciations")]
    [IsReadOnly]
    [DisplayName(@"Name")]
    [Description("Name of the object")]
    [PropertyOrder(0)]
    [Display(GroupName = "Common", Name = "Name",
        Description = "Name of the object")]
    public required string Name { get; set; }

    /// <summary>
    /// LicServers
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DataType(DataType.Text)]
    [Category("4. Mapkey")]
    [IsReadOnly]
    [DisplayName(@"Used License Servers")]
    [Description("License servers used by creo parametric")]
    [PropertyOrder(0)]
    [Display(GroupName = "Common", Name = "Used License Servers",
        Description = "License servers used by creo parametric")]
    
    public required string LicServers { get; set; }

    /// <summary>
    /// LicenseViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName(@"Licenses")]
    [Description("Contains all license features")]
    [DataType(DataType.Text)]
    [JsonIgnore]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Licenses",
        Description = "Contains all license features")]
    [Aggregation]
    public GTLicenseContextViewModel LicenseViewModel { get; set; } = null!;

    /// <summary>
    /// InstalledLang
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("6. Creo UI")]
    [DisplayName(@"Available Languages")]
    [Description("Contains all License installed Languages")]
    [DataType(DataType.Text)]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Available Languages",
        Description = "Contains all License installed Languages")]
    [IgnorePropertyDB]
    public ObservableCollection<GTCreoLangId> InstalledLang { get; set; } = null!;

    /// <summary>
    /// Information
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName(@"Creo Information Tooltip")]
    [Description("Contains the Creo Information Text")]
    [DataType(DataType.Text)]
    [JsonIgnore]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Creo Information Tooltip",
        Description = "Contains the Creo Information Text")]
    [IgnorePropertyDB]
    public string Information { get; set; } = null!;

    /// <summary>
    /// GlobalCproViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName(@"Creo Parametric Setting")]
    [Description("Contains all creo parametric settings")]
    [DataType(DataType.Text)]
    [JsonIgnore]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Creo Parametric Setting",
        Description = "Contains all creo parametric settings")]
    [Aggregation]
    public GARDENOR.Shared.DApp.ViewModel.GTGenericConfigViewModel GlobalCproViewModel { get; set; } = null!;

    /// <summary>
    /// Features
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("1. Status Common")]
    [DisplayName(@"Featuers")]
    [Description("Contains all activated features")]
    [DataType(DataType.Text)]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Featuers",
        Description = "Contains all activated features")]
    [IgnorePropertyDB]
    public List<string> Features { get; set; } = null!;

    /// <summary>
    /// Dir
    /// </summary>
    [ExcludeFromCodeCoverage]

    [Browsable(false)]
    [ReadOnly(true)]
    [Category("2. Directories")]
    [DisplayName(@"Current Directory")]
    [DataType(DataType.Text)]
    [Description("Directory of current opened Creo/Windchill Object")]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Current Directory",
        Description = "Directory of current opened Creo/Windchill Object")]
    public required string Dir { get; set; }

    /// <summary>
    /// DataDir
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("2. Directories")]
    [DisplayName(@"Physical Data Directory")]
    [Description("Physical data directory of the created objects")]
    [DataType(DataType.Text)]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = @"Physical Data Directory",
        Description = "Physical data directory of the created objects")]
    public required string DataDir { get; set; }

    /// <summary>
    /// CurrentStartKey
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("14. Creo Version Asspciations")]
    [DisplayName("Kernel Startkey")]
    [Description("Currently used Creo kernel startkey to open the object")]
    [DataType(DataType.Text)]
    [PropertyOrder(0)]
    [Display(GroupName = "Common",
        Name = "Kernel Startkey",
        Description = "Currently used Creo kernel startkey to open the object")]
    public required string CurrentStartKey { get; set; }
}
