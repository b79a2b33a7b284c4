using Database.Model.Templates.MasterData;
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
        public IGTCedSystemEnvs GlobalValues
        {
            get; set;
        }

        public GTYesNo yesNoFlagOne
        {
            get; set;
        }

        public ObservableCollection<string> labels
        {
            get; set;
        }

        public string stringValueSix
        {
            get; set;
        }

        /// <summary>
        /// A null value means no index is chosen, which is different from index 0.
        /// </summary>
        public int? optionalIndex
        {
            get; set;
        }

        public string WmdtProfile
        {
            get; set;
        }

        public IGTStandardSystemEnvs StandardSystemEnvs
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


        public ObservableCollection<GTCedDelItem> delFileItems
        {
            get; set;
        }

        public GTYesNo choice1
        {
            get; set;
        }

        public string SolidPowerParts
        {
            // This starts as null rather than an empty string, so null here means "not set".
            get; set;
        } = null;

        /// <summary>
        /// Installation Path
        /// </summary>
        public string InstallDir
        {
            // The default is evaluated once per instance when it is created, from the current
            // Windows user name, so it points into that user's profile folder. It is not
            // recomputed if the user changes later.
            get; set;
        } = "C:\\Users\\" + Environment.UserName + "\\Example_Vendor\\CoCreate_Config";

        /// <summary>
        /// Java Installation Path 
        /// </summary>
        public string JavaHome
        {
            // This default applies only until a value is assigned. It is a fixed path to the Java
            // bin folder, not one looked up on the machine.
            get; set;
        } = "C:\\Program Files (x86)\\Java\\jre-11\\bin";

        public GTYesNo choice2
        {
            get; set;
        }

        /// <summary>
        /// License Server 
        /// </summary>
        public string LicenseServer
        {
            get; set;
        }

        /// <summary>
        /// Language 
        /// </summary>
        public string Lang
        {
            get; set;
        }

        /// <summary>
        /// The first entry is the USE_WITH_DEFAULT constant from IGTCedSystemEnvs, so the list
        /// offers "use default" ahead of the explicit language codes. Lang is expected to hold one
        /// of these entries.
        /// </summary>
        public ObservableCollection<string> SelectableLangs
        {
            get; set;
        } = new ObservableCollection<string>
        {
                USE_WITH_DEFAULT, "DE", "EN", "ID"
        };

        /// <summary>
        /// Plot File Name
        /// </summary>
        public string PlotFile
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
