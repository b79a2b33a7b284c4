/*
 * Holds fourteen tooltip entries for this view model as properties of the same tooltip type, one
 * per named setting or action. None of the properties keeps a backing field. Each getter reads
 * through the inherited GetValue and each setter writes through the inherited SetValue, so storage
 * and any change handling live in the base class and are shared by all fourteen.
 */
using PostSharp.Patterns.Model;
using GARDENOR.ViewModel;
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    public partial class GTCedToolTipViewModel : GTAbstractToolTipViewModel
    {

        #region propertys
        public GTAdminParameterToolTip PlotFile
        {
            // The type argument is the declared property type, the same type the setter passes in,
            // so the value read back has the type that was stored.
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                // The assigned value goes to SetValue unchanged, with no null check in this class,
                // so assigning null reaches the base storage as is.
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip StoreLayoutFile
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// The Del-prefixed entries use the same get and set pattern as the others. To add a
        /// tooltip entry, copy one of these blocks under a new property name of the same type.
        /// </summary>
        public GTAdminParameterToolTip DelDefaultSettings
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip DelFiles
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip DelPlotdefs
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip DelSolidPowerDir
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip GetUsedBy
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip HpglPlotten
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip InstallDir
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip Lang
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip LicenseServer
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip ShowLics
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip SolidPowerParts
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                SetValue(value);
            }
        }
        public GTAdminParameterToolTip SyncBeforeProjectStart
        {
            get { return GetValue<GTAdminParameterToolTip>(); }
            set
            {
                // Like every other entry here, this setter only forwards the value and has no side
                // effects in this class.
                SetValue(value);
            }
        }
        #endregion
    }
}
