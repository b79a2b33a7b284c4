/*
 * Stores an int on an enum field; GetDefaultSortPos unboxes it and returns zero when absent.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTDefaultSortPos : GTGenericAttribute
    {
        public GTDefaultSortPos(int value)
            : base(value)
        {
        }
    }
}
