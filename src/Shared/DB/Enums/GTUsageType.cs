namespace Shared.DB.Enums {
    //!!AUTOGEN-START   CONSTANTS 
    // ReSharper disable InconsistentNaming
    public enum GTUsageType {
        /// <summary>
        /// Values are explicit; 0 marks a system environment usage, 1 a project.
        /// </summary>
        SysEnv = 0,
        Project = 1,
    }
    // ReSharper restore InconsistentNaming
    //!!AUTOGEN-STOP   CONSTANTS 
}
