/*
 * Edits one licence-server row for a system environment by mirroring its fields into bindable
 * properties. FetchData loads the row, or starts a new one, and copies its fields in with IsInit
 * cleared so that filling them triggers no save. It also reads environment 1's main servers as a
 * global reference. Once IsInit is set, ChangeSetting validates, copies the edited values back to
 * the row and saves it.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GARDENORLicServerViewModel: GTAbstractGardenorLicServerViewModel
{
    #region Properties
    public bool Active { get; set; }

    public string Comment { get; set; }

    public override string Error => string.Empty;

    public string GlobalMainServers { get; set; }

    public long Id { get; set; }

    /// <summary>
    /// Only active records are checked, and only the MainServers column; an empty value is an error
    /// just when SystemEnvId is 1. For example, active with SystemEnvId 2 and empty MainServers
    /// gives null.
    /// </summary>
    public override string this[string columnName]
    {
        get
        {
            if(!Active)
            {
                return null;
            }
            if(columnName != "MainServers")
            {
                return null;
            }
            if(!MainServers.IsEmpty() || SystemEnvId != 1)
            {
                return null;
            }
            return "Validation_Required".GetTranslation();
        }
    }

    public string MainServers { get; set; }
    public long SystemEnvId { get; set; }
    public string TenantId { get; set; }
    public string TenantShortName { get; set; }
    #endregion

    #region Methods
    protected override void ChangeSetting(string propertyName)
    {
        // Changes to IsValid itself are ignored, and nothing is saved before FetchData finishes or
        // while validation fails.
        if(!IsInit || propertyName == "IsValid" || !Validate())
        {
            return;
        }
        TblLicServer.Active = Active ? GTYesNo.Yes : GTYesNo.No;
        TblLicServer.Comment = Comment;
        TblLicServer.MainServers = MainServers;
        TblLicServer.TenantShortName = TenantShortName;
        TblLicServer.TenantId = TenantId;
        // Later saves work on the row this save returned.
        TblLicServer = SutDbContext.Db.SaveGardenorLicServer(TblLicServer);
    }
    #endregion

    #region Public methods
    public void FetchData(long id)
    {
        IsInit = false;
        TblLicServer = SutDbContext.Db.GetGardenorLicServer(id);

        if(TblLicServer == null)
        {
            // No row exists yet, so a new one is keyed by the requested id as its SystemEnvId.
            TblLicServer = new GARDENORLicServer {SystemEnvId = id};
        }
        Active = TblLicServer.Active == GTYesNo.Yes;
        Comment = TblLicServer.Comment;
        MainServers = TblLicServer.MainServers;
        SystemEnvId = TblLicServer.SystemEnvId;
        Id = TblLicServer.Id;
        TenantId = TblLicServer.TenantId;
        TenantShortName = TblLicServer.TenantShortName;

        var tempSystem = new GARDENORLicServer();
        tempSystem.SetToDefault();
        // Environment 1 shows defaults; others show environment 1's row, or defaults if that row
        // is missing.
        if(id != 1)
        {
            tempSystem = SutDbContext.Db.GetGardenorLicServer(1) ?? tempSystem;
        }
        GlobalMainServers = tempSystem.MainServers;
        IsInit = true;
    }
    #endregion

    #region Private methods
    private bool Validate()
    {
        // Stricter than the indexer: any active record needs non-empty MainServers, whatever its
        // environment.
        IsValid = true;
        if(!Active)
        {
            return IsValid;
        }
        if(MainServers.IsEmpty())
        {
            IsValid = false;
        }
        return IsValid;
    }
    #endregion
}
