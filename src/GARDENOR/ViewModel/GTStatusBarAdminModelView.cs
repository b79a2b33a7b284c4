/*
 * Keeps the status bar's info text in step with two messenger notifications. It shows the database
 * path when a database finishes loading and the sync time after a successful sync. Both handlers
 * overwrite the same InfoMessage, so whichever message arrived last is what is shown.
 */
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Shared.ViewModel.StatusBar;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    internal class GTStatusBarAdminModelView : GTAbstractClientStatusBarViewModel {

        public GTStatusBarAdminModelView() {
            global::Shared.Messages.Impl.GTMessenger.Register<global::Shared.Messages.GTDatabaseLoaded>(this, DbLoaded);
            global::Shared.Messages.Impl.GTMessenger.Register<global::Shared.Messages.GTSuccessSyncMessage>(this, LastSuccessSyncMessage);
        }

        private void DbLoaded(object recipient, global::Shared.Messages.GTDatabaseLoaded message) {
            InfoMessage = message.DbPath;
        }
        private void LastSuccessSyncMessage(object recipient, global::Shared.Messages.GTSuccessSyncMessage message) {
            // The time is shown as received, with no translation around it.
            InfoMessage = message.SyncTime;
        }
    }
}
