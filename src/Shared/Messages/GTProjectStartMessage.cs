/*
 * A message naming a project by id and type together with its group id; this constructor always
 * sets the nullable group id.
 */
using GARDENOR.Shared.DApp.Generic;

namespace Shared.Messages;

internal class GTProjectStartMessage
{
    public long Pid { get; }

    public long? PrjGroupId { get; }

    public GTProjectType PrjType { get; }

    public GTProjectStartMessage(long pid, GTProjectType prjType, long prjGroupId)
    {
        Pid = pid;
        PrjType = prjType;
        PrjGroupId = prjGroupId;
    }
}
