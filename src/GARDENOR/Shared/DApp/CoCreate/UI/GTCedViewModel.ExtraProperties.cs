/*
 * Adds plain auto-properties to the GTCedViewModel partial class: yes/no choices, text values,
 * optional integers and two observable lists, each read and written straight through a hidden
 * backing field with no checks or side effects in this part.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using System.Collections.ObjectModel;
using static Database.Model.Templates.System.IGTCedSystemEnvs;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    using global::Shared.Enums.SUT;
    using System;
    using static IGTCedSystemEnvs;

    public sealed partial class GTCedViewModel : GTAbstractProjectViewModel<GTCedToolTipViewModel>, IGTCedSystemEnvs
    {
        public GTYesNo yesNoFlagOne
        {
            get; set;
        }

        /// <summary>
        /// Adding or removing items raises collection-change notifications, but assigning a new
        /// collection through this setter swaps the instance, so subscribers to the old one stop
        /// seeing changes; it stays null until assigned.
        /// </summary>
        public ObservableCollection<string> labels
        {
            get; set;
        }

        public string stringValueSix
        {
            get; set;
        }

        /// <summary>
        /// Being nullable, null can mean "no value" apart from zero; it starts as null.
        /// </summary>
        public int? optionalIndex
        {
            get; set;
        }

        public int? optionalIntValue
        {
            get; set;
        }

        public GTYesNo yesNoFlag
        {
            get; set;
        }

        public string stringValueOne
        {
            get; set;
        }


        /// <summary>
        /// It starts null, so it must be assigned before items are added.
        /// </summary>
        public ObservableCollection<GTCedDelItem> delFileItems
        {
            get; set;
        }

        public GTYesNo choice1
        {
            get; set;
        }

        public GTYesNo choice2
        {
            get; set;
        }

        public GTYesNo choice4
        {
            get; set;
        }

        public GTYesNo choice7
        {
            get; set;
        }

        public string stringValueFour
        {
            get; set;
        }

        public string stringValueFive
        {
            get; set;
        }
    }
}
