/*
 * Common contract for a project the application shows and starts: identity and naming, grouping
 * and sort positions, borrow and licence details, error and warning state, customizations and UI
 * areas, plus revalidation, saving and Start. Several values appear both as a property and as a
 * getter method: Name and GetName, Description and GetDescription, IsHidden and GetHidden,
 * IsLocked and GetLocked, Customizations and GetCustomizations, InformationUi and
 * GetInformationUi.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.Enums;
using Shared.License;

namespace Shared.DApp.Generic;

public interface IGTGenericProject
{
    /// <summary>
    /// ConfigArea, InformationUi, IsSyncRunning, PtcConfig and ProjectType are read-only; every
    /// other property can be set through the interface.
    /// </summary>
    string BasePrjName { get; set; }
    string BorrowEndDate { get; set; }
    UIElement ConfigArea { get; }
    long? CurrentSelectedPrjGroup { get; set; }
    List<GTTblProjectCustom> Customizations { get; set; }
    string Description { get; set; }
    Visibility DescriptionVisibility { get; set; }
    string DisplayName { get; set; }
    GTErrorObject ErrorObject { get; set; }
    string FreeLics { get; set; }
    int GroupPos { get; set; }
    bool HasErrors { get; set; }
    bool HasWarnings { get; set; }
    long Id { get; set; }
    UIElement InformationUi { get; }
    string InstallVersion { get; set; }
    bool IsBorrowed { get; set; }
    bool IsDebug { get; set; }
    bool IsHidden { get; set; }
    bool IsLocked { get; set; }
    bool IsSyncRunning { get; }
    string Name { get; set; }
    bool NeedsInstall { get; set; }
    string PrjCmdArgs { get; set; }
    string PrjName { get; set; }
    GTPtcConfig PtcConfig { get; }

    ObservableCollection<GTProjectOptionsInfo> ProjectChooseKeys
    {
        get; set;
    }

    GARDENOR.Shared.DApp.Generic.GTProjectType ProjectType { get; }
    Action ReassignTemplate { get; set; }
    string Release { get; set; }
    int SortPos { get; set; }
    int StarterGroupPos { get; set; }
    GTAbstractLicenseContext StarterLicenseContext { get; set; }
    CreoApp.DApp.Creo.GTTagList TagList { get; set; }
    bool UseGroups { get; set; }
    bool ContainsToCurrentGroup();
    void ExecuteSaveFav();
    List<GTTblProjectCustom> GetCustomizations();
    GTProjectGrouping GetDefaultGrouping();
    string GetDescription();
    GTProjectGroup GetGroup();
    bool GetHidden();
    UIElement GetInformationUi();
    long GetKey();
    bool GetLocked();
    string GetName();
    IGTIsSortable GetNewSortableViewModel();
    List<List<object>> GetSelectionPages();
    void RefreshCustomGroups();
    /// <summary>
    /// The first two ReValidate methods take a flag that chooses full validation;
    /// ReValidateSelectables takes none.
    /// </summary>
    void ReValidateModel(bool fullValidation);
    void ReValidateProject(bool fullValidation);
    void ReValidateSelectables();
    void SaveCustomPrj(string name, long id);
    void SendProgressDetail(string msg);
    void SetError(GTErrorObject error);
    /// <summary>
    /// Start receives a licence context as an argument, separate from the settable
    /// StarterLicenseContext property.
    /// </summary>
    void Start(GTAbstractLicenseContext starterContext);
}
