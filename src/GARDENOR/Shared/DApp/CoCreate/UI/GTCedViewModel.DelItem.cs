/*
 * Nests in the partial view model a bindable class that holds an integer Id together with a Path
 * string.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.ViewModel;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI {
    public sealed partial class GTCedViewModel : GTAbstractProjectViewModel<GTCedToolTipViewModel>,
                                                 IGTCedSystemEnvs {
        public class GTCedDelItem : GTBindableBaseNoValidation {
            /// <summary>
            /// Neither property is checked here: Path may stay null and Id may be any integer.
            /// </summary>
            public int Id { get; set; }
            public string Path { get; set; }
        }
    }
}
