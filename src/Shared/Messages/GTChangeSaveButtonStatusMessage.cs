/*
 * A message telling whether the save button should be active.
 */
namespace Shared.Messages;

internal class GTChangeSaveButtonStatusMessage
{
    public bool IsActive { get; }

    public GTChangeSaveButtonStatusMessage(bool isActive) => IsActive = isActive;
}
