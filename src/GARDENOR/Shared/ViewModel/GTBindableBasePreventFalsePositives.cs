/*
 * Abstract bindable base whose column indexer reports no message and whose setting-change hook
 * does nothing; property notification comes from the PostSharp aspect.
 */
using System.Windows;
using System.Windows.Controls;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.ViewModel.Base;

namespace GARDENOR.Shared.ViewModel
{
    /// <summary>
    /// PreventFalsePositives makes the aspect skip notifications when a property's value did not
    /// actually change.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true, PreventFalsePositives = true)]
    public abstract class GTBindableBasePreventFalsePositives : GTAbstractBindableBase
    {
        string error;

        public override string Error => error;

        /// <summary>
        /// Returns an empty string for every column name.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string message = string.Empty;
                return message;
            }
        }

        protected override void ChangeSetting(string propertyName)
        {
        }
    }
}
