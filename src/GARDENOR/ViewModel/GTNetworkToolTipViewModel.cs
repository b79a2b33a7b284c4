/*
 * Holds four tooltip objects for network settings and fills the one whose property name is given,
 * using either global defaults or stored group values. GenerateTooltip finds the tooltip by name,
 * clears its title and default value, then for global scope builds a fresh system-environment
 * record reset to defaults for GenerateGlobal, otherwise reads the stored record with key 1 for
 * GenerateGroup.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTNetworkToolTipViewModel : GTAbstractToolTipViewModel
    {
        private GTAdminParameterToolTip _connect;
        public GTAdminParameterToolTip Connect { get => _connect; set => _connect = value; }

        private GTAdminParameterToolTip _secondToolTip;
        public GTAdminParameterToolTip SecondToolTip { get => _secondToolTip; set => _secondToolTip = value; }

        private GTAdminParameterToolTip _reconnect;
        public GTAdminParameterToolTip Reconnect { get => _reconnect; set => _reconnect = value; }

        private GTAdminParameterToolTip _userServer;
        public GTAdminParameterToolTip UserServer { get => _userServer; set => _userServer = value; }

        internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
        {
            // Any exception raised while filling the tooltip is caught and discarded, so a cleared
            // title may remain.
            try
            {
                // The name must match one of the four property names exactly; an unknown name or
                // an unset property yields null and nothing is changed.
                var tooltip = GetType().GetProperty(propertyName)?.GetValue(this) as GTAdminParameterToolTip;
                if (tooltip == null) return;
                tooltip.SetTitle("");

                tooltip.SetDefaultValue(string.Empty, string.Empty);
                if (isGlobal)
                {
                    IGTStandardSystemEnvs env = new GTTblSystemEnv().AsInterface();
                    env.SetToDefault();
                    GenerateGlobal(tooltip, propertyName, projectValue, env);
                }
                else GenerateGroup(tooltip, propertyName, projectValue);
            }
            catch
            {
            }
        }

        internal override GTAdminParameterToolTip GetToolTip(string propertyName) => GetToolTip(this, propertyName);

        private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
        {
            GenerateGroup(tooltip, propertyName, projectValue, SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L), false);
        }
    }
}
