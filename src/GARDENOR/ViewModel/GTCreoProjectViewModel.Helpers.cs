/*
 * Nested helpers for the Creo project view model: a stateless filter whose methods accept every
 * item or only main sync servers, and a handler that writes a dialog's answer into the owner's
 * install-Creo setting and then raises its change notification.
 */
using GARDENOR.Shared.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using System;

namespace GARDENOR.ViewModel
{
    public partial class GTCreoProjectViewModel : GTAbstractProjectViewModel<GTCreoProjectToolTipViewModel>, IGTIsSortable
    {
        [Serializable]
        private sealed class SyncServerFilter
        {
            public static Predicate<object> AcceptAllCache;
            public static Func<GTSyncServerDto, bool> MainServerCache;
            public static readonly SyncServerFilter Default = new SyncServerFilter();

            internal bool AcceptAny(object item)
            {
                return true;
            }

            internal bool IsMainServer(GTSyncServerDto server)
            {
                return server.IsMain;
            }
        }

        private sealed class InstallCreoDialogHandler
        {
            public GTCreoProjectViewModel owner;
            public GTYesNo value;

            internal void ApplyInstallCreoResult(MessageDialogResult ret)
            {
                // Any result other than Affirmative, such as Negative, resets the setting to
                // Inherit instead of applying the chosen value.
                if (ret != MessageDialogResult.Affirmative)
                {
                    owner._installCreo = GTYesNo.Inherit;
                }
                else
                {
                    owner._installCreo = value;
                }
                // Raised on both branches, so bindings refresh even when the value falls back to
                // Inherit.
                owner.OnPropertyChanged("InstallCreo");
            }
        }
    }
}
