/*
 * Shows the time of the last successful sync in the status bar, wrapped in the localized
 * LAST_SUCCESS_SYNC text. The constructor registers the handler, so each instance starts listening
 * as soon as it is built.
 */
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Shared.ViewModel.StatusBar;
using PostSharp.Patterns.Model;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows;

namespace GARDENOR.ViewModel {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTStatusBarStarterModelView : GTAbstractClientStatusBarViewModel {

        public GTStatusBarStarterModelView() {
            GTMessenger.Register<GTSuccessSyncMessage>(this, LastSuccessSyncMessage);
        }

        protected override void ChangeSetting(string propertyName) {

        }

        private void LastSuccessSyncMessage(object recipient, GTSuccessSyncMessage obj) {
            SetLastSync(obj.SyncTime);
        }


        private void SetLastSync(string time) {
            // The time string goes to the translation lookup along with the key, rather than being
            // shown on its own as in the admin view model.
            InfoMessage = GTLangUtil.GetTranslation("LAST_SUCCESS_SYNC", time);
            
        }
    }
}
