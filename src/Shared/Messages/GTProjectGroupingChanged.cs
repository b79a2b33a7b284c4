/*
 * A data-free message whose type is the only information it carries.
 */
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTProjectGroupingChanged
{
    public GTProjectGroupingChanged() { }
}
