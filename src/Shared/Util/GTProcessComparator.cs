/*
 * Treats two Process objects as equal when their Ids match. A null on either side makes them
 * unequal, and hashing a null throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Shared.Util;

internal sealed class GTProcessComparator : IEqualityComparer<Process>
{
    public bool Equals(Process x, Process y)
    {
        return y != null && x != null && x.Id == y.Id;
    }

    public int GetHashCode(Process obj)
    {
        if (obj == null) throw new ArgumentNullException(nameof(obj));
        return obj.Id.GetHashCode();
    }
}
