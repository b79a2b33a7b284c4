/*
 * Keeps one tooltip view-model reference per numbered admin-parameter slot in private fields, and
 * reads or overwrites slots 20 to 25 through private get and set methods that touch those fields
 * directly. Each slot's field name is the slot number with a 2 appended, so slot 21 is stored in
 * AdminParameterToolTip212. No field has an initializer, so a getter returns null until its setter
 * has run, and a later set simply replaces the earlier reference.
 */
namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    using GARDENOR.ViewModel;

    public partial class GTInventorToolTipViewModel : GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Backing store for slot 20. The fields below follow the same slot-plus-2 naming and, like
        /// this one, start as null.
        /// </summary>
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip202;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip212;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip222;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip232;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip242;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip252;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip012;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip022;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip032;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip042;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip052;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip062;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip072;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip082;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip092;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip102;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip112;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip122;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip132;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip142;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip152;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip162;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip172;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip182;
        GARDENOR.ViewModel.GTAdminParameterToolTip AdminParameterToolTip192;

        /// <summary>
        /// Plain assignment with no null check and no property-change event. Passing null clears
        /// slot 20, and anything bound to it is not told of the new value by this method.
        /// </summary>
        private void SetAdminParameterToolTip20(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip202 = value;
        }

        /// <summary>
        /// Returns the stored reference as is. Callers must handle null when
        /// SetAdminParameterToolTip21 has not yet run or was given null.
        /// </summary>
        private GARDENOR.ViewModel.GTAdminParameterToolTip GetAdminParameterToolTip21()
        {
            return AdminParameterToolTip212;
        }

        private void SetAdminParameterToolTip21(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip212 = value;
        }

        private GARDENOR.ViewModel.GTAdminParameterToolTip GetAdminParameterToolTip22()
        {
            return AdminParameterToolTip222;
        }

        private void SetAdminParameterToolTip22(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip222 = value;
        }

        private GARDENOR.ViewModel.GTAdminParameterToolTip GetAdminParameterToolTip23()
        {
            return AdminParameterToolTip232;
        }

        /// <summary>
        /// Overwrites slot 23. The previous reference is simply replaced, and nothing here releases
        /// or detaches it.
        /// </summary>
        private void SetAdminParameterToolTip23(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip232 = value;
        }

        private GARDENOR.ViewModel.GTAdminParameterToolTip GetAdminParameterToolTip24()
        {
            return AdminParameterToolTip242;
        }

        private void SetAdminParameterToolTip24(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip242 = value;
        }

        private GARDENOR.ViewModel.GTAdminParameterToolTip GetAdminParameterToolTip25()
        {
            return AdminParameterToolTip252;
        }

        /// <summary>
        /// Stores slot 25 in AdminParameterToolTip252, which GetAdminParameterToolTip25 then
        /// returns.
        /// </summary>
        private void SetAdminParameterToolTip25(GARDENOR.ViewModel.GTAdminParameterToolTip value)
        {
            AdminParameterToolTip252 = value;
        }
    }
}
