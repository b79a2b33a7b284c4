namespace Shared.DB.Enums {
    //!!AUTOGEN-START   CONSTANTS 
    // ReSharper disable InconsistentNaming

    public enum GTGardenorStatus
    {
        /// <summary>
        /// Values are explicit, so adding members must not reuse 0 to 2.
        /// </summary>
        AdvancedExt = 0,
        AutoCheckin = 1,
        Telemetry = 2,
    }
    // ReSharper restore InconsistentNaming
    //!!AUTOGEN-STOP   CONSTANTS 
}
