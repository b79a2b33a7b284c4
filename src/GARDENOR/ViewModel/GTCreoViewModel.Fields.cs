/*
 * Holds this view model's project settings as auto-properties, with the language, label, license
 * servers, sync and install options, and source path.
 */
using Api.Enums.SUT;
using Database.Model.Templates.System;
using Entities.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.ViewModel;
using Shared.Enums.SUT;
using CreoApp.Install.Enum;
using Newtonsoft.Json;
using System.Windows;
using Shared.Enums;

namespace GARDENOR.ViewModel;

public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs
{
    public GTCreoLangId langId { get; set; }

    /// <summary>
    /// Starts as a new object, so its members can be read right after construction without a null
    /// check, until something assigns null.
    /// </summary>
    public GTCreoLicServerDto LicServer { get; set; } = new GTCreoLicServerDto();

    public string label { get; set; }

    public string identifier { get; set; }

    public GTYesNo enableWcSync { get; set; }

    public string observedText { get; set; }

    /// <summary>
    /// Kept separate from LicServer and initialized the same way.
    /// </summary>
    public GTCreoLicServerDto GlobalLicServer { get; set; } = new GTCreoLicServerDto();

    public GTCreoInstallType installType { get; set; }

    public GTYesNo enableOfflineInstall { get; set; }

    public string installSourcePath { get; set; }

    public GTYesNo enableEncryption { get; set; }

    /// <summary>
    /// Starts as Yes, while the other GTYesNo properties start at their enum's default value.
    /// </summary>
    public GTYesNo enableCompression { get; set; } = GTYesNo.Yes;
}
