namespace GARDENOR {
    /// <summary>
    /// The ids of the role rights as stored in the RightId column of the role-right table.
    /// </summary>
    public enum GTRightId : long {
        CanEnterProjectConfigurator = 0,
        CanPauseSync = 1,
        IsGtfcAdmin = 2,
        CanWorkOnServer = 3,
        CanBorrowLicenses = 4,
        CanSeeConfigs = 5,
        CanDisableConfigs = 6,
        CanDisableUserConfigs = 7,
        CanSeeLicenses = 8,
        CanSeeAutoProject = 9,
        CanSeeAnalyze = 10,
        CanSeeUserCustomUi = 11,
        CanCreateProjectReport = 12,
        CanSeeProjectInformation = 13,
        CanOpenConfigs = 14,
        CanSavePrivateConfig = 15
    }
}
