/*
 * Part of a partial view model that holds private state for project options, add-ons, config
 * dictionaries and display text, plus a project validation routine. The routine gets the project
 * from Prj, clears licenses through the UI dispatcher helper, and on full validation reruns the
 * project checks and copies their error and warning state into this view model.
 */
using AutoMapper;
using GARDENOR.Core.DApp;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region Properties

        private ObservableCollection<GTProjectOptionsInfo> ProjectOptions2 { get; set; }
        private ObservableCollection<GTProjectOptionsInfo> ProjectOptionsAlt { get; set; }
        private string SelectedName { get; set; }
        /// <summary>
        /// Starts as an empty list, so Notes2 is non-null before anything assigns it.
        /// </summary>
        private List<string> Notes2 { get; set; } = new List<string>();
        private bool IsValidated { get; set; }
        private int SelectedIndex2 { get; set; }
        private string Description2 { get; set; }

        private ObservableCollection<GTPsfKeyUsageDto> KeyUsages { get; set; }
        private ObservableCollection<GTAddOnViewModel> AddOns { get; set; }
        private ObservableCollection<GTAddOnViewModel> PendingAddOns { get; set; }
        private GTProjectOptionsInfo SelectedOptions { get; set; }
        private ObservableCollection<GTAddOnViewModel> AddOnSelection { get; set; }
        private ObservableCollection<GTAddOnViewModel> AddOnCatalog { get; set; }
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> Configs { get; set; }
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> Presets { get; set; }
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> Templates { get; set; }
        private GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> Overrides { get; set; }
        private GTGenericConfigViewModel SelectedConfig { get; set; }
        private GTGenericConfigViewModel ActiveConfig { get; set; }
        private string Heading { get; set; }
        private string Subtitle2 { get; set; }
        private string Footer { get; set; }
        private string Caption { get; set; }
        private string Label2 { get; set; }
        private string Hint2 { get; set; }
        private string Tooltip { get; set; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// With fullValidation false, only the license list is cleared; with true, validations also
        /// rerun and the error and warning fields are refreshed.
        /// </summary>
        private void ValidateProject(bool fullValidation) {
            GARDENOR.Core.DApp.Creo.GTCreoProject prj;
            Prj.TryGetTarget(out prj);
            // If Prj yields no project, nothing is cleared or validated.
            if (prj == null)
                return;

            // The license clearing goes through the dispatcher helper rather than a direct call;
            // the null-conditional skips it when there is no license view model.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
                this.LicenseViewModel?.ClearLics(false);
            });

            if (!fullValidation)
                return;

            // Both validation passes run before the flags below are read, so HasErrors and
            // HasWarnings reflect these results.
            prj.DoValidate(prj.App);
            prj.DoStarterValidations(prj.App, prj.Prj);
            prj.ProjectInfoUi?.SetNewLicenseContext();

            this.HasErrors = prj.App.HasErrors();
            this.HasWarnings = prj.App.HasWarnings();
            // The flags come from prj.App, but the messages are gated on the project's own flags,
            // and both messages read ErrorObject.Error. For example, with ErrorObject set,
            // prj.HasErrors true and prj.HasWarnings false, ErrorMsg gets the text and WarningMsg
            // becomes "".
            this.ErrorMsg = prj.ErrorObject != null && prj.HasErrors ? prj.ErrorObject.Error : "";
            this.WarningMsg = prj.ErrorObject != null && prj.HasWarnings ? prj.ErrorObject.Error : "";
        }

        #endregion //Methods
    }
}
