using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Api.Enums.SUT;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using Shared.Extensions;
using System.Text.Json.Serialization.Metadata;

namespace GARDENOR.Shared.DApp.Creo.UI;

[NotifyPropertyChanged]
public partial class GTCreoInfoViewModel : GTGenericInfoViewModel
{
    
    #region specific creo stuff

    /// <summary>
    /// Keyed by string, each entry holds a config view model for one configuration shown to the
    /// user.
    /// </summary>
    [Reactive] public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ProEConfigs
    {
        get; set;
    }

    [Reactive] public string ProE_Config
    {
        get; set;
    }

    /// <summary>
    /// True only while a task is registered under the "validate" key in TaskIds; the flag reads the
    /// key itself, not any progress.
    /// </summary>
    [Bindable(true)]
    public bool IsValidAppStart => TaskIds.ContainsKey("validate");

    /// <summary>
    /// Depends on the exact key "installAsync"; renaming the task key elsewhere silently turns this
    /// false.
    /// </summary>
    [Bindable(true)]
    public bool IsInstallAppStart => TaskIds.ContainsKey("installAsync");

    /// <summary>
    /// Checks the separate "validateFast" key, so a fast validation and a full validation are
    /// reported independently.
    /// </summary>
    [Bindable(true)]
    public bool IsFastValidationAppStart => TaskIds.ContainsKey("validateFast");

    [Bindable(true)]
    public GTGenericConfigViewModel Config
    {
        get; set;
    }

    [Bindable(true)]
    public GTGenericConfigViewModel PatchConfig
    {
        get; set;
    }

    /// <summary>
    /// Marked Owned, so the PostSharp model treats this value as a child of this view model.
    /// </summary>
    [Reactive]
    [Owned]
    public string Backup
    {
        get; set;
    }

    [Reactive] public string CommonFilesPath
    {
        get; set;
    } = string.Empty;

    [Reactive] public string UiLevel
    {
        get; set;
    } = string.Empty;

    [Reactive] public string UiFavorites
    {
        get; set;
    } = string.Empty;

    [Reactive] public string UiToolbar
    {
        get; set;
    } = string.Empty;

    [Reactive] public string UiToolbarPro
    {
        get; set;
    } = string.Empty;

    #endregion


    [Bindable(true)]
    public GTCreoConfigViewModel Viewer { get; set; } = new();

    #region validation stuff

    /// <summary>
    /// Reads progress from the task registered as "simulateAsync"; the key must match the one used
    /// when the task is started.
    /// </summary>
    public double GetSimulateProgress()
    {
        return GetProgress("simulateAsync");
    }

    /// <summary>
    /// Updates the progress of the validate task.
    /// </summary>
    /// <param name="feature"> feature (task) that has to be set as vald or invalid</param>
    /// <param name="success">true if valid</param>
    public void SetSimulateValid(GTCreoFeature feature, bool success)
    {
        // The feature enum's name is the task key, so the SetValid key and the SetFinished key for
        // one feature are the same.
        base.SetValid($"{feature}", success);
    }

    /// <summary>
    /// Updates the progress of the validate task.
    /// </summary>
    /// <param name="feature"> feature (task) that has to be set as vald or invalid</param>
    /// <param name="success">true if valid</param>
    public void SetSimulateFinished(GTCreoFeature feature, bool success)
    {
        // Uses the same feature-name key as SetSimulateValid, so both calls update one task entry.
        base.SetFinished($"{feature}", success);
    }

    #endregion
}
