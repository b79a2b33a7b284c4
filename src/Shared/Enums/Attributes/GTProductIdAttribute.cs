/*
 * Attaches a string to an enum field; GetProductId returns it, or null when missing.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTProductIdAttribute : GTGenericAttribute
    {
        public GTProductIdAttribute(string value)
            : base(value)
        {
        }
    }
}
