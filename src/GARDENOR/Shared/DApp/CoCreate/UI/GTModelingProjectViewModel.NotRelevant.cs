#region using

using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.ViewModel;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Enums.SUT;
using PostSharp.Patterns.Model;
using System.Runtime.CompilerServices;
using App_CED.DApp.CoCreate.Enum;
using Database.Model.Templates.System;

#endregion using

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
    {
        #region not-relevant
        #endregion not-relevant
    }
}
