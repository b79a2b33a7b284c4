/*
 * A message carrying a single flag telling whether support should be shown.
 */
namespace Shared.Messages;

internal class GTShowSupport
{
    public bool Show { get; }

    public GTShowSupport(bool show) => Show = show;
}
