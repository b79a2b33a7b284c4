/*
 * Sync schedule kinds. Inherit is 4 and has an empty display name, so value 0 is Interval.
 */
using Shared.Enums.Attributes;

namespace Shared.Enums.SUT {
    public enum GTSyncCronType {
        [GTDisplayName("")] Inherit = 4,
        [GTDisplayName("Interval")] Interval = 0,
        [GTDisplayName("Daily")] Daily = 1,
        [GTDisplayName("GivenTime")] GivenTime = 2,
        [GTDisplayName("Cron")] Cron = 3,
    }
}
