/*
 * Returns all values of the GTYesNo enum as an Array.
 */
using System;
using Shared.Enums.SUT;

namespace Shared.Util;

public static class GTEnumDisplayUtil
{
    public static Array GetYesNoValues(long id)
    {
        return typeof(GTYesNo).GetEnumValues();
    }
}
