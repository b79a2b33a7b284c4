/*
 * Lists where a config file is placed, with a display name on each choice.
 */
using Shared.Enums.Attributes;
using System.ComponentModel;

namespace Api.Enums.SUT
{
    /// <summary>
    /// Inherit is both the declared default and the zero value.
    /// </summary>
    [DefaultValue(GTConfigFileLocation.Inherit)]
    public enum GTConfigFileLocation
    {
        [GTDisplayName("")]
        Inherit,
        [GTDisplayName("Text")]
        Txt,
        [GTDisplayName("Home")]
        HomeFolder,
        [GTDisplayName("Start")]
        Start,
    }
}
