using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.SolidWorks.UI;
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
{
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string ProjectDir { get; set; } = "";
    public GTGenericConfigViewModel PrivateSldregViewModel { get; private set; } = null;
    public GTGenericConfigViewModel PdmSldregViewModel { get; private set; } = null;
    public GTGenericConfigViewModel ProjectSldregViewModel { get; private set; } = null;
    public GTGenericConfigViewModel PrjPdmSldregViewModel { get; private set; } = null;
    public GTGenericConfigViewModel UserFolderSldregViewModel { get; private set; } = null;
    /// <summary>
    /// Unit-scope settings, keyed by a string per unit.
    /// </summary>
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSldregViewModel { get; private set; } = new();
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmSldregViewModel { get; private set; } = new();
    /// <summary>
    /// Each inner collection is one page of the selectable options.
    /// </summary>
    public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; private set; } = [];
    public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAll { get; set; } = [];
    /// <summary>
    /// Filtered subset of SelectableConfigProViewModelAll.
    /// </summary>
    public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; } = [];
    /// <summary>
    /// Only ever null here: it has no setter and no constructor in this class assigns it, so
    /// callers must handle a missing project.
    /// </summary>
    public WeakReference<GTSolidWorksProject> Prj { get; } = null;

}
