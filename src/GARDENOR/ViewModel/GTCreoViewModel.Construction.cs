/*
 * Overrides the construction hook so that this view model's own pre-configuration runs before the
 * base construction shared by every inheritance level.
 */
using Shared.Enums.SUT;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Database.Model.Templates.System;
using Entities.Model.Templates;
using Entities.Model.Templates.System;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel;

public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs
{
    #region Constructor
    
    /// <summary>
    /// Sealing this override keeps derived types from changing the order of the two steps.
    /// </summary>
    protected override sealed void OnInstanceConstructed()
    {
        // Must run before the base call, so its setup is in place when the shared construction
        // starts.
        PreConfig();

        // Generic construction for all inheritance level.
        base.OnInstanceConstructed();
    }
    #endregion
}
