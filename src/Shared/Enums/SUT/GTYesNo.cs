/*
 * Yes/No/Inherit flag. The attribute names Inherit, but an unset enum field is 0, which is No.
 */
using System.ComponentModel;
using Shared.Enums.Attributes;

namespace Shared.Enums.SUT {
    [DefaultValue(GTYesNo.Inherit)]
    public enum GTYesNo {
        [GTDisplayName("")] Inherit = 2,
        [GTDisplayName("Global_Yes")] Yes = 1,
        [GTDisplayName("Global_No")] No = 0,
    }
}
