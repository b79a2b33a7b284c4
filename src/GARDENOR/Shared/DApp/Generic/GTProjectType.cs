using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Core.DApp.FreeStyle;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.SolidWorks;
using Shared.Enums.Attributes;
using GTProjectTypeAttribute = Shared.Enums.Attributes.GTProjectTypeAttribute;

namespace GARDENOR.Shared.DApp.Generic;

/// <summary>
///     Enumr of all possible Project Types
///     Creo
///     FreeStyle
///     AutoProject
///     Modeling (Creo Elements / Direct Modeling)
///     SolidWorks
///     Inventor
///     AutoCad
/// </summary>
public enum GTProjectType
{
    /// <summary>
    ///     Project type for Creo Parametric (Pro Engineer)
    /// </summary>
    [GTProjectType(typeof(GTCreoProject))]
    [GTDisplayName("Creo Parametric")]
    Creo,

    /// <summary>
    ///     Project type for FreeStyle applications
    /// </summary>
    [GTProjectType(typeof(GTFreeStyleProject))]
    [GTDisplayName("Apps")]
    FreeStyle,

    /// <summary>
    ///     Project type for global settings, needed for Creo projects
    /// </summary>
    [GTProjectType(typeof(object))]
    [GTDisplayName("AutoProject")]
    AutoProject,

    /// <summary>
    ///     Project type for CoCreate
    /// </summary>
    [GTProjectType(typeof(GTModelingProject))]
    [GTDisplayName("Creo Elements/Direct Modeling")]
    Modeling,

    /// <summary>
    ///     Project type for Solidworks applications
    /// </summary>
    [GTProjectType(typeof(GTSolidWorksProject))]
    [GTDisplayName("SolidWorks")]
    SolidWorks,

    /// <summary>
    ///     Project type for Inventor
    /// </summary>
    [GTProjectType(typeof(GTInventorProject))]
    [GTDisplayName("Inventor")]
    Inventor,

    /// <summary>
    ///     Project type for AutoCAD
    /// </summary>
    [GTProjectType(typeof(GTAutoCadProject))]
    [GTDisplayName("AutoCAD")]
    AutoCad
}
