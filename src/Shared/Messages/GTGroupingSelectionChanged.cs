/*
 * A message carrying the id of the selected grouping; the id can be reassigned later.
 */
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTGroupingSelectionChanged
{
    public long CurrentGroupingId { get; set; }

    public GTGroupingSelectionChanged(long currentGroupingId) =>
        CurrentGroupingId = currentGroupingId;
}
