/*
 * Ties the generic view-model handler to GTInventorInfoViewModel for Inventor, adding no members
 * of its own.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.Logging;
using MahApps.Metro.Controls.Dialogs;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.Enums.SUT;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public class GTInventorViewModelHandler : GTGenericViewModelHandler<GTInventorInfoViewModel>
    {
    }
}
