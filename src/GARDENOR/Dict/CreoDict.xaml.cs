/*
 * Code-behind for a resource dictionary's template events, acting only when the clicked element's
 * data context is a project. An error button publishes an information message and a telemetry
 * story line for that project, and a double-click calls the project's ExecuteSaveFav.
 */
using GARDENOR.Context;
using GARDENOR.Messages;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Dict
{
    public partial class GTCreoDict : ResourceDictionary
    {
        public GTCreoDict() => InitializeComponent();

        private void Error_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn || btn.DataContext is not IGTGenericProject prj)
                return;

            // The second argument is 0 when the project has errors and 1 otherwise.
            GTMessenger.Send(new GTShowAppInformation(true, prj.HasErrors ? 0 : 1));
            var p = $"Name: {prj.PrjName} Type: {GTEnumHelperUtil.GetDisplayNameAttribute(prj.ProjectType)}";
            GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendStoryLine("Prj_Error_Btn_Click", p);
            e.Handled = true;
        }

        private void FavDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marked handled before the type check, so the double-click stops routing even when no
            // project is bound.
            e.Handled = true;
            if (e.OriginalSource is not FrameworkElement f || f.DataContext is not IGTGenericProject p)
                return;

            p.ExecuteSaveFav();
        }
    }
}
