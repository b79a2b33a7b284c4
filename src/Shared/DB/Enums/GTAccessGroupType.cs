namespace Shared.DB.Enums {
    //!!AUTOGEN-START   CONSTANTS 
    // ReSharper disable InconsistentNaming
    public enum GTAccessGroupType {
        /// <summary>
        /// Standard is -1 so the remaining kinds keep explicit values from 0 to 6.
        /// </summary>
        Standard = -1,
        Computergroup = 0,
        Usergroup = 1,
        UserRights = 2,
        Filter = 3,
        Unit = 4,
        Role = 5,
        Project = 6,
        AllProjects = 7,
        ExData = 8,
    }
    // ReSharper restore InconsistentNaming
    //!!AUTOGEN-STOP   CONSTANTS 
}
