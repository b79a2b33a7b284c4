/*
 * Tracks edit-mode display state and toggles IsEnabled as the AdminReadOnly app state comes and
 * goes.
 */
using System.Windows;

using Shared.AppStatus;
using Shared.Messages;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel;

public class GTEditModeViewModel : GTBindableBaseNoValidation
{
    public Visibility AutoCheckIn { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsHelpExpanded { get; set; }

    /// <summary>
    /// Only removal of AdminReadOnly re-enables editing; other removed states leave IsEnabled
    /// unchanged.
    /// </summary>
    private void CheckIsEnabled(object recipient, GTRemoveAppStatus message)
    {
        if (message.RemoveState == GTAppStates.AdminReadOnly)
        {
            IsEnabled = true;
        }
    }

    /// <summary>
    /// Adding AdminReadOnly disables editing; any other added state is ignored.
    /// </summary>
    private void CheckIsEnabled(object recipient, GTAddAppStatus message)
    {
        if (message.NewState == GTAppStates.AdminReadOnly)
        {
            IsEnabled = false;
        }
    }
}
