/*
 * View model base that exposes an application menu, a hamburger options menu and a selected page
 * index. Both menu collections are static, so every instance of any derived class shares the same
 * two lists. Only the page index belongs to each instance.
 */
using PostSharp.Patterns.Model;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using System.Windows;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Generic;
using Shared.DB;

namespace Shared.ViewModel {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public abstract class GTMenuViewModelBase : GTBindableBaseNoValidation {
        #region Props
        private int _selectedPage;
        #endregion

        #region Props
        /// <summary>
        /// Application menu
        /// </summary>
        private static readonly ObservableCollection<GTMenuItem> AppMenu = new ObservableCollection<GTMenuItem>();
        /// <summary>
        /// Returns the shared static collection itself, so items added through one view model
        /// appear in every other.
        /// </summary>
        public ObservableCollection<GTMenuItem> Menu {
            get { return AppMenu; }
        }

        /// <summary>
        /// Hamburger options menu
        /// </summary>
        private static readonly ObservableCollection<HamburgerMenuItem> AppOptionsMenu = new ObservableCollection<HamburgerMenuItem>();
        public ObservableCollection<HamburgerMenuItem> OptionsMenu {
            get { return AppOptionsMenu; }
        }

        public int SelectedPage {
            get { return _selectedPage; }
            set {
                // Negative values are dropped without notification, so setting -1 keeps the
                // previously selected page.
                if (value >= 0)
                    SetProperty(ref _selectedPage, value);
            }
        }
        #endregion
    }
}
