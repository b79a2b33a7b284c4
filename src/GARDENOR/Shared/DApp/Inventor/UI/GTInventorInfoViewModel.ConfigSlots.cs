/*
 * Routes reads and writes of the inventor info view model's state through private accessors, so
 * code inside the class can reach a config slot, option list, add-on list or text value through a
 * uniform get/set pair. Each Get and Set method forwards straight to one property of the class,
 * with no checks or conversion. The private properties further down each wrap exactly one backing
 * field: the getter returns the field and the setter stores the value as given, with no validation
 * and no change event. Several property names differ from the fields they wrap, so the field name
 * is the better guide to which state a call touches. No accessor depends on call order or on any
 * other accessor.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using Shared.Enums.SUT;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

#pragma warning disable CS8625 // 無法將 Null 常值轉換為非 Null 的參考型別。
namespace GARDENOR.Shared.DApp.Inventor.UI
{
    /// <summary>
    /// 基本信息
    /// </summary>
    public partial class GTInventorInfoViewModel : GARDENOR.Shared.DApp.Generic.ViewModel.GTGenericInfoViewModel
    {
        /// <summary>
        /// The argument goes to QuaternaryConfig unchecked, so a null value is passed on as it is.
        /// </summary>
        private void SetConfigSlotM(GTGenericConfigViewModel value)
        { this.QuaternaryConfig = value; }

        /// <summary>
        /// Exposes SearchText through the same method pattern used for the config slots.
        /// </summary>
        private string GetTextSlotN()
        { return this.SearchText; }

        private void SetTextSlotN(string value)
        { this.SearchText = value; }

        /// <summary>
        /// The config slot methods from O through AD each pair with one numbered config property: O
        /// with SenaryConfig, P with SeptenaryConfig, AA with OctonaryConfig, AB with NonaryConfig,
        /// AC with DenaryConfig and AD with UndenaryConfig.
        /// </summary>
        private GTGenericConfigViewModel GetConfigSlotO()
        { return this.SenaryConfig; }

        private void SetConfigSlotO(GTGenericConfigViewModel value)
        { this.SenaryConfig = value; }

        private GTGenericConfigViewModel GetConfigSlotP()
        { return this.SeptenaryConfig; }

        private void SetConfigSlotP(GTGenericConfigViewModel value)
        { this.SeptenaryConfig = value; }

        /// <summary>
        /// Each element of GroupedProjectOptions is itself an option list, so one group maps to one
        /// inner collection.
        /// </summary>
        private ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> GetProjectOptionGroups()
        { return this.GroupedProjectOptions; }

        private void SetProjectOptionGroups(ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> value)
        { this.GroupedProjectOptions = value; }

        /// <summary>
        /// The option list methods read and write ProjectOptionsA, and the secondary option list
        /// methods read and write ProjectOptionsB.
        /// </summary>
        private ObservableCollection<GTProjectOptionsInfo> GetProjectOptionList()
        { return this.ProjectOptionsA; }

        private void SetProjectOptionList(ObservableCollection<GTProjectOptionsInfo> value)
        { this.ProjectOptionsA = value; }

        private ObservableCollection<GTProjectOptionsInfo> GetSecondaryOptionList()
        { return this.ProjectOptionsB; }

        private void SetSecondaryOptionList(ObservableCollection<GTProjectOptionsInfo> value)
        { this.ProjectOptionsB = value; }

        /// <summary>
        /// The config dictionary methods map the plain, secondary, tertiary and quaternary names to
        /// ConfigMapA, ConfigMapB, ConfigMapC and ConfigMapD in that order; each map is keyed by
        /// string.
        /// </summary>
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetConfigDictionary()
        { return this.ConfigMapA; }

        private void SetConfigDictionary(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        { this.ConfigMapA = value; }

        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetSecondaryConfigDictionary()
        { return this.ConfigMapB; }

        private void SetSecondaryConfigDictionary(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        { this.ConfigMapB = value; }

        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetTertiaryConfigDictionary()
        { return this.ConfigMapC; }

        private void SetTertiaryConfigDictionary(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        { this.ConfigMapC = value; }

        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetQuaternaryConfigDictionary()
        { return this.ConfigMapD; }

        private void SetQuaternaryConfigDictionary(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        { this.ConfigMapD = value; }

        /// <summary>
        /// The add-on slot methods read and write AddOns2.
        /// </summary>
        private ObservableCollection<GTAddOnViewModel> GetAddOnSlot()
        { return this.AddOns2; }

        private void SetAddOnSlot(ObservableCollection<GTAddOnViewModel> value)
        { this.AddOns2 = value; }

        /// <summary>
        /// Slot two reads and writes PendingAddOns, not AddOns2.
        /// </summary>
        private ObservableCollection<GTAddOnViewModel> GetAddOnSlotTwo()
        { return this.PendingAddOns; }

        private void SetAddOnSlotTwo(ObservableCollection<GTAddOnViewModel> value)
        { this.PendingAddOns = value; }

        private GTGenericConfigViewModel GetConfigSlotAA()
        { return this.OctonaryConfig; }

        private void SetConfigSlotAA(GTGenericConfigViewModel value)
        { this.OctonaryConfig = value; }

        private GTGenericConfigViewModel GetConfigSlotAB()
        { return this.NonaryConfig; }

        private void SetConfigSlotAB(GTGenericConfigViewModel value)
        { this.NonaryConfig = value; }

        private GTGenericConfigViewModel GetConfigSlotAC()
        { return this.DenaryConfig; }

        private void SetConfigSlotAC(GTGenericConfigViewModel value)
        { this.DenaryConfig = value; }

        private GTGenericConfigViewModel GetConfigSlotAD()
        { return this.UndenaryConfig; }

        private void SetConfigSlotAD(GTGenericConfigViewModel value)
        { this.UndenaryConfig = value; }

        /// <summary>
        /// Reads and writes canSelectModeValue directly, and nothing is raised when it changes.
        /// </summary>
        private GTYesNo
                StatusChoice
        { get { return canSelectModeValue; } set { canSelectModeValue = value; } }

        /// <summary>
        /// Label is backed by invStatusText.
        /// </summary>
        private string
                Label
        { get { return invStatusText; } set { invStatusText = value; } }

        private ObservableCollection<GTAddOnViewModel>
                AddOns
        { get { return addOnsValue; } set { addOnsValue = value; } }

        /// <summary>
        /// SelectedAddOns stores its list in independentAddIns.
        /// </summary>
        private ObservableCollection<GTAddOnViewModel>
                SelectedAddOns
        { get { return independentAddIns; } set { independentAddIns = value; } }

        private GTGenericConfigViewModel
                PrimaryConfig
        { get { return primaryConfigValue; } set { primaryConfigValue = value; } }

        private GTGenericConfigViewModel
                SecondaryConfig
        { get { return secondaryConfigValue; } set { secondaryConfigValue = value; } }

        private ObservableCollection<GTAddOnViewModel>
                ExtraAddOns
        { get { return extraAddOnsValue; } set { extraAddOnsValue = value; } }

        /// <summary>
        /// IsEnabled is backed by calcPending; the bool is stored exactly as given.
        /// </summary>
        private bool
                IsEnabled
        { get { return calcPending; } set { calcPending = value; } }

        /// <summary>
        /// Description reads and writes customizationPath.
        /// </summary>
        private string
                Description
        { get { return customizationPath; } set { customizationPath = value; } }

        private ObservableCollection<GTInventorLang>
                Languages
        { get { return availableLangs; } set { availableLangs = value; } }

        /// <summary>
        /// Version2 stores dataDirPath, and Vendor below stores installPathValue.
        /// </summary>
        private string
                Version2
        { get { return dataDirPath; } set { dataDirPath = value; } }

        private string
                Vendor
        { get { return installPathValue; } set { installPathValue = value; } }

        /// <summary>
        /// Owner holds loggedUserName.
        /// </summary>
        private string
                Owner
        { get { return loggedUserName; } set { loggedUserName = value; } }

        private string
                Region
        { get { return regionValue; } set { regionValue = value; } }

        /// <summary>
        /// Category wraps cacheKey, and Notes below wraps errorDetail.
        /// </summary>
        private string
                Category
        { get { return cacheKey; } set { cacheKey = value; } }

        private string
                Notes
        { get { return errorDetail; } set { errorDetail = value; } }

        private string
                Code
        { get { return codeValue; } set { codeValue = value; } }

        private string
                Address
        { get { return addressValue; } set { addressValue = value; } }

        /// <summary>
        /// Reference is backed by invLangCode.
        /// </summary>
        private string
                Reference
        { get { return invLangCode; } set { invLangCode = value; } }

        private string
                Comment
        { get { return commentValue; } set { commentValue = value; } }

        private GTYesNo
                ApprovalChoice
        { get { return approvalChoiceValue; } set { approvalChoiceValue = value; } }

        private bool
                IsVisible
        { get { return isVisibleValue; } set { isVisibleValue = value; } }

        /// <summary>
        /// Subtitle is backed by licenseHost, and Summary below is backed by licenseKey.
        /// </summary>
        private string
                Subtitle
        { get { return licenseHost; } set { licenseHost = value; } }

        private string
                Summary
        { get { return licenseKey; } set { licenseKey = value; } }

        private string
                Details
        { get { return detailsValue; } set { detailsValue = value; } }

        /// <summary>
        /// TertiaryConfig is backed by appConfig.
        /// </summary>
        private GTGenericConfigViewModel
                TertiaryConfig
        { get { return appConfig; } set { appConfig = value; } }

        /// <summary>
        /// Like every wrapper here, FallbackConfig keeps no copy and accepts null without a check.
        /// </summary>
        private GTGenericConfigViewModel
                FallbackConfig
        { get { return fallbackConfigValue; } set { fallbackConfigValue = value; } }
    }
}
#pragma warning restore
