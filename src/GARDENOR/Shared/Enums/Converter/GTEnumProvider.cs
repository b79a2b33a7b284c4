/*
 * Filters the members of an enum type into the subsets offered for different lists, always
 * dropping members that IsDeprecated reports. Each filter unboxes members as int, so it needs an
 * enum whose underlying type is int, or enumeration throws InvalidCastException. Filtering is
 * deferred and runs when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Enums;

namespace GARDENOR.Shared.Enums.Converter;

internal static class GTEnumProvider
{
    public static IEnumerable<Enum> GetValuesDrafting(Type enumType)
    {
        var enums = Enum.GetValues(enumType).Cast<Enum>().ToList();
        // Keeps odd values plus zero. For members 0, 1, 2 and 3, this returns 0, 1 and 3. A
        // negative odd value has a remainder of -1, so it also counts as odd.
        var xxx = enums.Where(x => !x.IsDeprecated() && (((int)(object)x % 2) != 0 || (int)(object)x == 0));
        return xxx;
    }

    public static IEnumerable<Enum> GetValuesModeling(Type enumType)
    {
        var enums = Enum.GetValues(enumType).Cast<Enum>().ToList();
        // Keeps even values, zero included. For 0, 1, 2 and 3, this returns 0 and 2.
        var xxx = enums.Where(x => !x.IsDeprecated() && ((int)(object)x % 2) == 0);
        return xxx;
    }

    public static IEnumerable<Enum> GetValuesOldCreo(Type enumType)
    {
        var enums = Enum.GetValues(enumType).Cast<Enum>().ToList();
        // Keeps values below 13, so 12 is included and 13 is not.
        var xxx = enums.Where(x => !x.IsDeprecated() && (int)(object)x < 13);
        return xxx;
    }

    public static IEnumerable<Enum> GetValuesWithoutDepreciated(Type enumType)
    {
        var enums = Enum.GetValues(enumType).Cast<Enum>().ToList();
        var xxx = enums.Where(x => !x.IsDeprecated());
        return xxx;
    }
}
