/*
 * Tags an enum field with a string, read back through GetApplicationTypeAttribute; unmarked fields
 * yield null.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTApplicationTypeAttribute : GTGenericAttribute
    {
        public GTApplicationTypeAttribute(string value)
            : base(value)
        {
        }
    }
}
