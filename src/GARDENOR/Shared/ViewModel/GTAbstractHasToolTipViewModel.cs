/*
 * Builds per-property tooltips for a derived view-model by reflecting over its public properties
 * and handing each property's name and string value to a tooltip object of type T. InitToolTips
 * stores the global flag and fills every tooltip once on a background task. GenerateToolTips has
 * the PropertyChanged handler shape and refreshes only the changed property's tooltip, reusing
 * that stored flag, so InitToolTips should run first. GetToolTip reads an entry back by parameter
 * name.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.ViewModel;
using System.ComponentModel;
using System.Windows;
using GARDENOR.ViewModel;
using System.Threading.Tasks;

namespace GARDENOR.Shared.ViewModel
{
    public abstract class GTAbstractHasToolTipViewModel<T> : GTGenericProjectAdminViewModel, IGTHasToolTip where T : GTAbstractToolTipViewModel
    {
        #region fields
        private bool _isGlobal;
        /// <summary>
        /// Created through T's parameterless constructor, so a T without one fails when the
        /// view-model is constructed.
        /// </summary>
        private T _toolTips = Activator.CreateInstance<T>();

        #endregion fields

        #region properties

        public T ToolTips
        {
            get => _toolTips;
            set => SetProperty(ref _toolTips, value);
        }

        #endregion properties

        #region methods

        public GTAdminParameterToolTip GetToolTip(string parameterName)
        {
            return ToolTips.GetToolTip(parameterName);
        }

        #endregion methods

        #region event handler

        protected void GenerateToolTips(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Changes to ToolTips itself are skipped so that swapping the tooltip object
                // doesn't generate a tooltip for it.
                if (e.PropertyName == nameof(ToolTips))
                    return;
                // If the changed name isn't a property of the runtime type, the ?. chain passes a
                // null value instead of throwing.
                ToolTips.GenerateTooltip(e.PropertyName, GetType().GetProperty(e.PropertyName)?.GetValue(this)?.ToString(), _isGlobal);
            }
            catch
            {
                // ignored
            }
        }

        #endregion event handler

        #region helper methods

        protected void InitToolTips(bool isGlobal)
        {
            _isGlobal = isGlobal;

            // The task is started but not awaited, so InitToolTips returns before the tooltips
            // exist. Each property is wrapped in its own try, so one failing getter doesn't stop
            // the rest.
            var task = new Task(() =>
            {
                foreach (var item in GetType().GetProperties())
                {
                    try
                    {
                        ToolTips.GenerateTooltip(item.Name, item.GetValue(this)?.ToString(), _isGlobal);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            });

            task.Start();
        }

        #endregion helper methods
    }
}
