/*
 * Base for bindable view models that adds an IsValid flag, leaves IDataErrorInfo validation to
 * subclasses, and runs the ChangeSetting hook for every property change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GARDENOR.Shared.ViewModel.Base {
    public abstract class GTAbstractBindableBase : ObservableObject, IDataErrorInfo {
        private bool _isValid;

        public bool IsValid {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        public abstract string Error { get; }

        public abstract string this[string columnName] { get; }

        protected abstract void ChangeSetting(string propertyName);

        /// <summary>
        /// Hides the toolkit's string overload and forwards to it, so the notification still
        /// reaches the override below.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Every change notification, including IsValid's own through SetProperty, passes through
        /// here, so ChangeSetting runs before PropertyChanged subscribers are notified.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e) {
            ChangeSetting(e.PropertyName);
            base.OnPropertyChanged(e);
        }
    }
}
