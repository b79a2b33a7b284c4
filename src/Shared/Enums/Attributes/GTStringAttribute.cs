/*
 * Tags an enum field with a general string, returned by GetStringAttribute or null if absent.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTStringAttribute : GTGenericAttribute
    {
        public GTStringAttribute(string value)
            : base(value)
        {
        }
    }
}
