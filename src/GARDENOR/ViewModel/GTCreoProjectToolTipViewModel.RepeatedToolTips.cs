/*
 * Declares, in one part of a partial view model, eight settable automatic properties that each
 * hold a GTAdminParameterToolTip; the PostSharp NotifyPropertyChanged aspect on the class raises
 * change notifications when these automatic properties are assigned.
 */
namespace GARDENOR.ViewModel
{
    using JALTELIN.MessageBoxLib;
    using JALTELIN.MessageBoxLib.MessageBoxEnum;
    using GARDENOR.AppInterfaces;
    using GARDENOR.AppInterfaces.Interfaces;
    using GARDENOR.Clients;
    using GARDENOR.Clients.Model;
    using GARDENOR.Clients.Repositories;
    using GARDENOR.Clients.Repositories.Interfaces;
    using GARDENOR.Clients.Shared;
    using GARDENOR.Shared.Language;
    using GARDENOR.Shared.ViewModel;
    using PostSharp.Patterns.Model;
    using System;
    using static JALTELIN.Server.Shared.Enum.GTModuleEnums;

    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Each of these properties starts null until some code assigns it, since none has an
        /// initializer here.
        /// </summary>
        public GTAdminParameterToolTip ExternStartCmdArgs { get; set; }
        public GTAdminParameterToolTip ExternStartCmd { get; set; }
        public GTAdminParameterToolTip DisplayName { get; set; }
        public GTAdminParameterToolTip DefaultBorrowDuration { get; set; }
        public GTAdminParameterToolTip DataDir { get; set; }
        public GTAdminParameterToolTip Comment { get; set; }
        public GTAdminParameterToolTip AppType { get; set; }
        public GTAdminParameterToolTip ApplProjectDir { get; set; }

    }
}
