/*
 * Gives twenty-four numbered private slots for parameter tooltips, each a property that reads or
 * writes one `GTAdminParameterToolTip` field of the class. Slots 1 through 9 map to fields with
 * descriptive names, and slots 10 through 24 map to fields numbered to match. Slots 17 through 24
 * also have Get and Set methods that go through the property rather than the field, so a value
 * written by one route is seen by every other. No slot shares a field with another slot, so
 * writing one never changes another.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Shared.Model.Communication;
using GARDENOR.Shared.Resources.Localization;
using GARDENOR.Shared.Util;
using GARDENOR.ViewModel;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.ViewModel.Project;
using GARDENOR.Shared.ViewModel.Project.Artwork.GTPads;
using GARDENOR.ViewModel.Admin;

using MahApps.Metro.Controls;

using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    public partial class GTCedProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        #region property ProjectParameterToolTip1
        /// <summary>
        /// Slot 1 maps to `commentToolTip`. Slots 1 to 9 follow the alphabetical order of their
        /// field names (comment, corpDir, displayName, installDir, isHidden, isLocked, projectDir,
        /// projectImage, projectName). Code that counts on this order must be updated if a field is
        /// added or renamed. The getter returns the field as stored, and the setter stores any
        /// value it is given, null included.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip1
        {
            get => commentToolTip;
            set => commentToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip2
        /// <summary>
        /// Slot 2 maps to `corpDirToolTip`. Writing through this slot and reading `corpDirToolTip`
        /// directly give the same instance.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip2
        {
            get => corpDirToolTip;
            set => corpDirToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip3
        private GTAdminParameterToolTip ProjectParameterToolTip3
        {
            get => displayNameToolTip;
            set => displayNameToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip4
        /// <summary>
        /// Slot 4 maps to `installDirToolTip`. Like every slot, it is private, so only members of
        /// this partial class can read or replace it.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip4
        {
            get => installDirToolTip;
            set => installDirToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip5
        /// <summary>
        /// Slots 5 and 6 map to the two flag-named fields, `isHiddenToolTip` and `isLockedToolTip`.
        /// They hold tooltip objects, not booleans.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip5
        {
            get => isHiddenToolTip;
            set => isHiddenToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip6
        private GTAdminParameterToolTip ProjectParameterToolTip6
        {
            get => isLockedToolTip;
            set => isLockedToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip7
        private GTAdminParameterToolTip ProjectParameterToolTip7
        {
            get => projectDirToolTip;
            set => projectDirToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip8
        private GTAdminParameterToolTip ProjectParameterToolTip8
        {
            get => projectImageToolTip;
            set => projectImageToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip9
        /// <summary>
        /// Slot 9 is the last slot backed by a descriptively named field. From slot 10 on, the
        /// field number matches the slot number.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip9
        {
            get => projectNameToolTip;
            set => projectNameToolTip = value;
        }
        #endregion

        #region property ProjectParameterToolTip10
        /// <summary>
        /// Slot 10 maps to `projectParameterToolTip10`. The same pattern holds through slot 24; for
        /// example, slot 15 reads and writes `projectParameterToolTip15`.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip10
        {
            get => projectParameterToolTip10;
            set => projectParameterToolTip10 = value;
        }
        #endregion

        #region property ProjectParameterToolTip11
        private GTAdminParameterToolTip ProjectParameterToolTip11
        {
            get => projectParameterToolTip11;
            set => projectParameterToolTip11 = value;
        }
        #endregion

        #region property ProjectParameterToolTip12
        private GTAdminParameterToolTip ProjectParameterToolTip12
        {
            get => projectParameterToolTip12;
            set => projectParameterToolTip12 = value;
        }
        #endregion

        #region property ProjectParameterToolTip13
        private GTAdminParameterToolTip ProjectParameterToolTip13
        {
            get => projectParameterToolTip13;
            set => projectParameterToolTip13 = value;
        }
        #endregion
        #region property ProjectParameterToolTip14
        private GTAdminParameterToolTip ProjectParameterToolTip14
        {
            get => projectParameterToolTip14;
            set => projectParameterToolTip14 = value;
        }
        #endregion

        #region property ProjectParameterToolTip15
        private GTAdminParameterToolTip ProjectParameterToolTip15
        {
            get => projectParameterToolTip15;
            set => projectParameterToolTip15 = value;
        }
        #endregion

        #region property ProjectParameterToolTip16
        /// <summary>
        /// Slots 16 and lower have no Get or Set method and are reached only through their
        /// properties or fields.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip16
        {
            get => projectParameterToolTip16;
            set => projectParameterToolTip16 = value;
        }
        #endregion

        #region property ProjectParameterToolTip17
        /// <summary>
        /// Slot 17 is the first slot that also has method accessors in the region below. Changing
        /// this property's body therefore changes what `GetProjectParameterToolTip17` and
        /// `SetProjectParameterToolTip17` do.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip17
        {
            get => projectParameterToolTip17;
            set => projectParameterToolTip17 = value;
        }
        #endregion

        #region property ProjectParameterToolTip18
        private GTAdminParameterToolTip ProjectParameterToolTip18
        {
            get => projectParameterToolTip18;
            set => projectParameterToolTip18 = value;
        }
        #endregion


        #region property ProjectParameterToolTip19
        private GTAdminParameterToolTip ProjectParameterToolTip19
        {
            get => projectParameterToolTip19;
            set => projectParameterToolTip19 = value;
        }
        #endregion

        #region property ProjectParameterToolTip20
        private GTAdminParameterToolTip ProjectParameterToolTip20
        {
            get => projectParameterToolTip20;
            set => projectParameterToolTip20 = value;
        }
        #endregion


        #region property ProjectParameterToolTip21
        private GTAdminParameterToolTip ProjectParameterToolTip21
        {
            get => projectParameterToolTip21;
            set => projectParameterToolTip21 = value;
        }
        #endregion

        #region property ProjectParameterToolTip22
        private GTAdminParameterToolTip ProjectParameterToolTip22
        {
            get => projectParameterToolTip22;
            set => projectParameterToolTip22 = value;
        }
        #endregion

        #region property ProjectParameterToolTip23
        private GTAdminParameterToolTip ProjectParameterToolTip23
        {
            get => projectParameterToolTip23;
            set => projectParameterToolTip23 = value;
        }
        #endregion

        #region property ProjectParameterToolTip24
        private GTAdminParameterToolTip ProjectParameterToolTip24
        {
            get => projectParameterToolTip24;
            set => projectParameterToolTip24 = value;
        }
        #endregion

        #region accessors ProjectParameterToolTip17 - ProjectParameterToolTip24
        /// <summary>
        /// Each getter in this region returns the numbered property, not the field. Any logic later
        /// added to a property's getter applies here too. For example,
        /// `GetProjectParameterToolTip20()` gives `ProjectParameterToolTip20`, which gives
        /// `projectParameterToolTip20`.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip17() => ProjectParameterToolTip17;

        /// <summary>
        /// Each setter in this region assigns through the numbered property, so the value ends up
        /// in the matching numbered field. A null argument is stored as it is.
        /// </summary>
        private void SetProjectParameterToolTip17(GTAdminParameterToolTip value) => ProjectParameterToolTip17 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip18() => ProjectParameterToolTip18;

        private void SetProjectParameterToolTip18(GTAdminParameterToolTip value) => ProjectParameterToolTip18 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip19() => ProjectParameterToolTip19;

        private void SetProjectParameterToolTip19(GTAdminParameterToolTip value) => ProjectParameterToolTip19 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip20() => ProjectParameterToolTip20;

        private void SetProjectParameterToolTip20(GTAdminParameterToolTip value) => ProjectParameterToolTip20 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip21() => ProjectParameterToolTip21;

        private void SetProjectParameterToolTip21(GTAdminParameterToolTip value) => ProjectParameterToolTip21 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip22() => ProjectParameterToolTip22;

        private void SetProjectParameterToolTip22(GTAdminParameterToolTip value) => ProjectParameterToolTip22 = value;

        private GTAdminParameterToolTip GetProjectParameterToolTip23() => ProjectParameterToolTip23;

        private void SetProjectParameterToolTip23(GTAdminParameterToolTip value) => ProjectParameterToolTip23 = value;

        /// <summary>
        /// The getter for slot 24 closes the range 17 to 24. A slot added after 24 needs its own
        /// property and field, and a method pair here if method access is wanted.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip24() => ProjectParameterToolTip24;

        /// <summary>
        /// The setter for slot 24 writes `projectParameterToolTip24` through
        /// `ProjectParameterToolTip24`, so `GetProjectParameterToolTip24()` returns the same value
        /// straight afterward.
        /// </summary>
        private void SetProjectParameterToolTip24(GTAdminParameterToolTip value) => ProjectParameterToolTip24 = value;
        #endregion
    }
}
