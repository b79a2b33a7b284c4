/*
 * Holds the shared state of one selectable project: its app, configuration, system environment and
 * license context, plus display data such as name, description, favourite, hidden and locked
 * flags. The constructor stores the injected objects, then asks the derived class for key, name,
 * description, hidden and locked values, and looks up the favourite flag from the user's
 * customizations by that key. Positions are kept per grouping in a dictionary, and the current
 * grouping id selects which entry GroupPos reads and writes. It also subscribes to app status and
 * grouping selection messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.ViewModel;
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;


// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace GARDENOR.Shared.DApp.Generic;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public abstract partial class GTAbstractProject<A, P, S, M, Lc>
    : GTBindableBase,
        IGTProject<P, S, M, Lc>
    where A : class, IGTApp<P, S, M, Lc>
    where P : class, IGTProjectConfiguration
    where S : class, IGTHasStandardSystemEnvs
    where M : class, IGTViewModelHandler
    where Lc : GTAbstractLicenseContext
{
    /// <summary>
    /// Maps a grouping id to this project's position within that grouping; an id with no entry
    /// reads as int.MaxValue.
    /// </summary>
    protected readonly Dictionary<long, int> GroupPosHolder;
    protected readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Selects the GroupPosHolder entry used by GroupPos.
    /// </summary>
    private long _currentGroupingId;
    private List<GTTblProjectCustom> _customizations;
    private string _description;
    private GTErrorObject _errorObject;
    private int _starterGroupPos;

    /// <summary>
    /// Derived overrides called here run before the derived constructor body, so they can rely only
    /// on state this constructor has already set, such as App, Prj, SysEnv and LicenseContext.
    /// </summary>
    protected GTAbstractProject(A app, P prj, S sysEnv, Lc licenseContext)
    {
        App = app;
        Prj = prj;
        SysEnv = sysEnv;
        LicenseContext = licenseContext;
        GroupPosHolder = new Dictionary<long, int>();
        ProjectChooseKeys = new ObservableCollection<GTProjectOptionsInfo>();
        SaveFav = new GTDelegateCommand(ExecuteSaveFav);
        // Id must be set first because the favourite lookup on the next line uses it.
        Id = GetKey();
        IsFav = UserContext.UserCustomization.GetFav(Id, ProjectType) != null;
        // Name and PrjName receive the same GetName result.
        Name = PrjName = GetName();
        Description = GetDescription();
        IsHidden = GetHidden();
        IsLocked = GetLocked();
        GTMessenger.Register<GTAppStatusChangedMessage>(this, OnPropertyIsChangeing);
        GTMessenger.Register<GTGroupingSelectionChanged>(this, GroupingSelectionChanged);
    }

    public abstract string BorrowEndDate { get; set; }

    public abstract UIElement ConfigArea { get; }
    public abstract UIElement CustomizationUi { get; set; }
    public abstract string DisplayName { get; set; }

    public abstract GTProjectType ProjectType { get; }

    public abstract string Release { get; set; }

    public A App { get; protected set; }

    public string BasePrjName { get; set; }

    public long? CurrentSelectedPrjGroup { get; set; }

    public List<GTTblProjectCustom> Customizations
    {
        // The fetched list is not stored, so every read while the field is null calls
        // GetCustomizations again.
        get => _customizations ?? GetCustomizations();
        set => _customizations = value;
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            // Visibility is recomputed on every assignment, so it always matches the last
            // description set.
            DescriptionVisibility = _description.IsEmpty() ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    public Visibility DescriptionVisibility { get; set; }

    public override string Error => string.Empty;

    public GTErrorObject ErrorObject
    {
        get => _errorObject;
        set
        {
            // After storing the value, the setter raises a change for ErrorObject and calls
            // CheckHasErrors.
            SetProperty(ref _errorObject, value);
            OnPropertyChanged(nameof(ErrorObject));
            CheckHasErrors();
        }
    }

    public abstract string GetDescription();

    public abstract UIElement GetInformationUi();

    public abstract long GetKey();

    public abstract string GetName();

    public string FreeLics { get; set; }

    public GTProjectGroup Group { get; set; }

    public int GroupPos
    {
        // Returns int.MaxValue when the current grouping has no entry.
        get => !GroupPosHolder.ContainsKey(_currentGroupingId) ? int.MaxValue : GroupPosHolder[_currentGroupingId];
        set
        {
            // The refresh runs before the check, so entries it adds can receive the value.
            RefreshCustomGroups();
            // Only an existing entry is updated. Assigning a position for a grouping without an
            // entry changes nothing.
            if (GroupPosHolder.ContainsKey(_currentGroupingId))
            {
                GroupPosHolder[_currentGroupingId] = value;
            }
        }
    }

    public abstract IGTIsSortable GetNewSortableViewModel();

    public bool HasErrors { get; set; }
    
    public bool HasWarnings { get; set; }
    
    public long Id { get; set; }

    public string Img { get; protected set; }

    public UIElement InformationUi => GetInformationUi();

    public string InstallVersion { get; set; }

    public bool IsBorrowed { get; set; } // Indicate if project is borrowed

    public bool IsDebug { get; set; } // Debug version of project

    public bool IsFav { get; set; } // Indicates that this is a favorite project

    public bool IsHidden { get; set; }

    public bool IsLocked { get; set; }

    public bool IsSyncRunning { get; set; }

    public abstract void ReValidateModel(bool fullValidation);

    public override string this[string columnName] => null;

    public Lc LicenseContext { get; }

    public bool NeedsInstall { get; set; }

    public P Prj { get; protected set; }

    public GTPtcConfig PtcConfig { get; } = new();

    public Action ReassignTemplate { get; set; }

    public int SortPos { get; set; }

    public int StarterGroupPos
    {
        get => _starterGroupPos;
        // The assigned value is treated as a grouping id, not a position. For example, assigning 5
        // when GroupPosHolder maps 5 to 2 stores 2, and assigning an unknown id stores
        // int.MaxValue.
        set =>
            // set and fire property change
            SetProperty(ref _starterGroupPos, GroupPosHolder.ContainsKey(value) ? GroupPosHolder[value] : int.MaxValue);
    }

    public GTAbstractLicenseContext StarterLicenseContext { get; set; }

    public S SysEnv { get; }

    public abstract bool GetHidden();

    public abstract bool GetLocked();

    public abstract GTProjectGrouping GetDefaultGrouping();

    public abstract void RefreshCustomGroups();
}
