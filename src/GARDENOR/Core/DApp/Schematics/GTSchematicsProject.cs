/*
 * A Schematics project built on the generic project. It takes its model from the app's view-model
 * handler and creates the Schematics view model on first use. Its default grouping is Schematics.
 */
namespace GARDENOR.Core.DApp.Schematics;

using System.Xml.Serialization;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DApp.Schematics.UI;

#nullable enable

[PostSharp.Patterns.Model.NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed class GTSchematicsProject : GTGenericProject<GTCreoProjectDto, GTSchematicsApp, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTSchematicsViewModelHandler, GTSchematicsUiCreator, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
{
    public GTSchematicsProject(GTSchematicsApp app, GTCreoProjectDto prj, Database.Model.Templates.System.IGTAutoProjectSystemEnvs sysEnv, AutoProjectApp.DApp.GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
    {
    }

    #region Public methods

    public override void CreateViewModel(GTSchematicsApp app)
    {
        // An existing Model is kept; otherwise the project uses the app's shared handler.
        Model ??= app.ViewModelHandler;

        // The view model is created only once, so repeated calls keep the first GTSchematicsModel.
        Model.AppViewModel ??= new GTSchematicsModel(this, app);
    }

    public override global::Shared.Enums.GTProjectGrouping GetDefaultGrouping()
    {
        return global::Shared.Enums.GTProjectGrouping.Schematics;
    }

    /// <summary>
    ///     Might be extended
    /// </summary>
    public override void ReValidateModel(bool fullValidation)
    {
    }
    #endregion Public methods
}
