/*
 * Where a UI file is read from. Inherit is both the zero value and the DefaultValue, so an unset
 * field matches the declared default.
 */
using Shared.Enums.Attributes;
using System.ComponentModel;

namespace Api.Enums.SUT 
{
    [DefaultValue(GTUiFileLocation.Inherit)]
    public enum GTUiFileLocation
    {
        [GTDisplayName("")]
        Inherit = 0,
        [GTDisplayName("PTC_WF_ROOT")]
        AppData = 1,
        [GTDisplayName("Start")]
        Start = 2,
    }
}
