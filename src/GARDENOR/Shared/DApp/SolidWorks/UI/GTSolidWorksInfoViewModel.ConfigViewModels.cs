/*
 * Holds the configuration state of the SolidWorks info view model: a project directory, two
 * string-keyed dictionaries of config view models, and collections of project option entries, one
 * of them nested.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.SolidWorks.UI;
public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
{
    /// <summary>
    /// Starts as an empty string rather than null, so reads need no null check.
    /// </summary>
    public string ProjectDir { get; set; } = "";
    /// <summary>
    /// Starts empty and has a private setter, so only this class can replace the instance that
    /// outside code sees.
    /// </summary>
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSldregViewModel { get; private set; } = new();
    public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmSldregViewModel { get; private set; } = new();
    public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; private set; } = [];
    public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAll { get; set; } = [];
    public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; } = [];

}
