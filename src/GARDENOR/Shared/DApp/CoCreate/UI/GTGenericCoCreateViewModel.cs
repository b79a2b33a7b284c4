/*
 * Base view model for CoCreate screens that adds a license list to the generic info view model,
 * with PostSharp's NotifyPropertyChanged aspect supplying change notification for its properties.
 */
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public abstract class GTGenericCoCreateViewModel : GTGenericInfoViewModel
    {
        public GTCoCreateLicenseList LicenseList { get; set; }

        protected override void ChangeSetting(string propertyName)
        {
            switch (propertyName)
            {
            }
        }
    }
}
