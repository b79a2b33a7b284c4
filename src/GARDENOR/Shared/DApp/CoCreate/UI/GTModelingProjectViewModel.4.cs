#region using

using GARDENOR.Clock.Model.DAppSystem;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using GARDENOR.Shared.ViewModel;
using Shared.DApp.Generic;
using Shared.DApp.Generic.IO.FilesAndFolders;
using Shared.DataAccess;
using Shared.Enums;
using Shared.Enums.SUT;
using PostSharp.Patterns.Model;
using SimpleRESTFULL.Core.Extension;
using System.Runtime.CompilerServices;
using VerifyTS.DApp.Shared;
using VerifyTS.DApp.Shared.AutoSynch.Profiles;
using WPF_Commons.SimpleDialogBox.ViewModels;
using Shared.DApp.Generic.IO;
using WPF_Commons.ViewModels;
using Shared.Renderer.Objects.Base.Triangle_3D;
using Shared.Interfaces.Instrument;
using WPF_Commons.Styles.CorpIcons;
using App_CED.DApp.CoCreate.Enum;
using App_CED.DApp.CoCreate.Model;
using App_CED.DApp.CoCreate.UI.ToolTips;
using Database.Model.Templates.CoCreate;
using Database.Model.Templates.RenameRules;
using Database.Model.Templates.System;
using DataAccessLayer;

#endregion using

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    public partial class GTModelingProjectViewModel : GTAbstractProjectViewModel<GTCedProjectToolTipViewModel>, IGTIsSortable
    {
        #region not-relevant
        #endregion not-relevant
    }
}
