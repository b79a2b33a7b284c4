using DB.Classes.SystemEnvs;
using Shared.Classes;
using Shared.Enums.SUT;
using Shared.Enums.UT;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Functions;
using GARDENOR.Model.DTO.Builders;
using GARDENOR.Shared.BaseComponents;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Functions;
using GARDENOR.Shared.ViewModel;
using ModelLib.Functions;
using Database.Model.Entity;
using Database.Model.Templates.System;
using Entities.Model.Entity;
using Entities.Model.Templates;
using Entities.Model.Templates.System;
using Native.Mapping;
using PostSharp.Patterns.Model;
using Utils.Model.Enums.System;

namespace GARDENOR.ViewModel;

public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs
{
    #region Constructor
    
    /// <summary>
    /// Runs this class's own setup after construction; sealed so deeper types cannot replace the
    /// hook and skip it.
    /// </summary>
    protected override sealed void OnInstanceConstructed()
    {
        // PreConfig runs before the base hook, so whatever the shared construction does already
        // sees these settings.
        PreConfig();

        // Generic construction for all inheritance level.
        base.OnInstanceConstructed();
    }
    #endregion
}
