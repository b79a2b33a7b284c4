/*
 * Keeps one public, settable GTAdminParameterToolTip per project setting as plain auto-properties
 * with no logic of their own, in this part of the partial tool-tip view model.
 */
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// None of these properties has an initializer in this part, so each one reads as null
        /// until something assigns it.
        /// </summary>
        public GTAdminParameterToolTip ProeUserDir
        {
            get; set;
        }

        public GTAdminParameterToolTip ProeStdKey
        {
            get; set;
        }

        public GTAdminParameterToolTip ProeDir
        {
            get; set;
        }

        public GTAdminParameterToolTip ProjectImage
        {
            get; set;
        }

        public GTAdminParameterToolTip ProjectName
        {
            get; set;
        }

        public GTAdminParameterToolTip PtcWfCache
        {
            get; set;
        }

        public GTAdminParameterToolTip PtcWfRoot
        {
            get; set;
        }

        public GTAdminParameterToolTip Release
        {
            get; set;
        }

        public GTAdminParameterToolTip SortPos
        {
            get; set;
        }

        public GTAdminParameterToolTip SyncBeforeProjectStart
        {
            get; set;
        }

        public GTAdminParameterToolTip SyncKey
        {
            get; set;
        }

        public GTAdminParameterToolTip LicServer
        {
            get; set;
        }

        public GTAdminParameterToolTip Lang
        {
            get; set;
        }

        /// <summary>
        /// Auto-property setters raise no change notification, so a binding that has already read
        /// one of these values won't pick up a replacement object assigned later.
        /// </summary>
        public GTAdminParameterToolTip IsLocked
        {
            get; set;
        }

        public GTAdminParameterToolTip IsHidden
        {
            get; set;
        }
    }
}
