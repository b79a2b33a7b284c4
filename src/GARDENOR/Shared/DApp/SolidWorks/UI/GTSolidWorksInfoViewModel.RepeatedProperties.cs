/*
 * Holds the bindable state of a partial view model, and PostSharp's NotifyPropertyChanged aspect
 * on the class raises change notifications whenever these auto-properties are assigned.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using App_SolidWorks.DApp.SolidWorks.Enums;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Extensions;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.SolidWorks.Enums;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;

#endregion

namespace GARDENOR.Shared.DApp.SolidWorks.UI;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
{
    /// <summary>
    /// Only this class can assign it, but bound views are still notified when it does.
    /// </summary>
    public string LicServers { get; private set; }

    public string InstallDir { get; set; }


    public ObservableCollection<GTSolidWorksLang> InstalledLang { get; set; }

    /// <summary>
    /// Only the dictionary reference is private-set, so any caller holding it can still add or
    /// remove entries.
    /// </summary>
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSldregViewModel { get; private set; }

    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmSldregViewModel { get; private set; }


    public ObservableCollection<GTProjectOptionsInfo>
        SelectableConfigProViewModelAllFiltered { get; private set; }

    public ObservableCollection<GTProjectOptionsInfo>
        SelectableConfigProViewModelAll { get; set; }

    /// <summary>
    /// The outer collection notifies only when whole inner collections are added or removed, and
    /// changes inside an inner one raise only that inner collection's events.
    /// </summary>
    public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>
        SelectableConfigProsPaged { get; private set; }

    public GTGenericConfigViewModel ProjectSldregViewModel { get; private set; }

    public string ProjectDir { get; set; }

    public GTGenericConfigViewModel PrjPdmSldregViewModel { get; private set; }
    /// <summary>
    /// Getter-only and weak, so it is set during construction and does not keep the project alive;
    /// readers must use TryGetTarget and handle a collected target.
    /// </summary>
    public WeakReference<GTSolidWorksProject> Prj { get; }
    public GTGenericConfigViewModel PrivateSldregViewModel { get; private set; }

    public GTGenericConfigViewModel PdmSldregViewModel { get; private set; }

    public GTGenericConfigViewModel GlobalSldregViewModel { get; private set; }

    public string OrigLang { get; }

    public string Name { get; set; }
}
