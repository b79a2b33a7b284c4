namespace Shared.DB.DTO {
    /// <summary>
    /// None is -1 so every real group kind starts at zero; AllUsers is 0.
    /// </summary>
    public enum GTGroupType {
        None = -1,      // undefined
        AllUsers,       // alle Benutzer
        AllComputer,    // alle PCs
        User,           // ein Benutzer
        Computer,       // ein PC
        Ldap,           // LDAP Ordner
        Project,        // GT- System Projektgruppen
        Unit,           // GT- System Units
        AuthorizationGroup,
        CreoPsfKey,
        CreoLicServer,
        SyncServer,
        ProjectGrouping,
        ProjectAutoGrouping
    }
}
