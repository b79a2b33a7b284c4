/*
 * Holds one nullable GTAdminParameterToolTip slot for each Creo project setting on a partial
 * tool-tip view model, and tags each slot with a human-readable DescriptionAttribute text. The
 * properties are plain auto-properties with no logic of their own. Change notification and
 * UI-thread dispatch come from the PostSharp aspects on the class, so a setter needs no
 * hand-written event raising.
 */
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using PostSharp.Patterns.Xaml;
using PostSharp.Reflection;
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Schema;
using Environment = System.Environment;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    [UIThread]
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// The description string is metadata only, read through reflection or TypeDescriptor, and
        /// has no effect on the property's value.
        /// </summary>
        [Description("Creo Project Path")]
        public GTAdminParameterToolTip? ApplProjectDir
        {
            // Each slot stays null until something assigns it, so readers must handle a missing
            // tool tip.
            get;
            set;
        }

        [Description("Creo Application Type")]
        public GTAdminParameterToolTip? AppType
        {
            get;
            set;
        }

        [Description("Comment")]
        public GTAdminParameterToolTip? Comment
        {
            get;
            set;
        }

        [Description("Windchill Cad Doc Data Dir")]
        public GTAdminParameterToolTip? DataDir
        {
            get;
            set;
        }

        [Description("Default Borrow Duration")]
        public GTAdminParameterToolTip? DefaultBorrowDuration
        {
            get;
            set;
        }

        [Description("Display Name")]
        public GTAdminParameterToolTip? DisplayName
        {
            get;
            set;
        }

        [Description("Creo Extern Starting Command")]
        public GTAdminParameterToolTip? ExternStartCmd
        {
            get;
            set;
        }

        [Description("Creo Extern Starting Command Arguments")]
        public GTAdminParameterToolTip? ExternStartCmdArgs
        {
            get;
            set;
        }

        [Description("Hide in WGCNC-Application")]
        public GTAdminParameterToolTip? IsHidden
        {
            get;
            set;
        }

        [Description("Set Project Creo LOCK_FLAG To True When 3D Check Out")]
        public GTAdminParameterToolTip? IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// The description text is separate from the property name, so renaming the property does
        /// not change it.
        /// </summary>
        [Description("Default Language")]
        public GTAdminParameterToolTip? Lang
        {
            get;
            set;
        }
    }
}
