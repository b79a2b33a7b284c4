/*
 * Configuration group types that carry display-name keys and default sort positions as attributes.
 * By sort position Global comes first at 1, then Unit, Computer, User and Project at 5, which
 * differs from the numeric order.
 */
using Shared.Enums.Attributes;

namespace Shared.DB.Enums {
    //!!AUTOGEN-START   CONSTANTS 
    // ReSharper disable InconsistentNaming
    public enum GTConfigType {
        [GTDisplayName("Group_Type_Computer")][GTDefaultSortPos(3)]
        Computer = 0,
        [GTDisplayName("Group_Type_User")][GTDefaultSortPos(4)]
        User = 1,
        [GTDisplayName("Group_Type_Standard")][GTDefaultSortPos(1)]
        Global = 2,
        /// <summary>
        /// Create carries no display name or default sort position.
        /// </summary>
        Create = 3,
        [GTDisplayName("Group_Type_Unit")][GTDefaultSortPos(2)]
        Unit = 4,
        [GTDisplayName("Group_Type_Project")][GTDefaultSortPos(5)]
        Project = 5,
    }
    // ReSharper restore InconsistentNaming
    //!!AUTOGEN-STOP   CONSTANTS 
}
