/*
 * True stores the marker string DEPRECATED and false an empty string; IsDeprecated matches only
 * the marker.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTDeprecationTypeAttribute : GTGenericAttribute
    {
        public GTDeprecationTypeAttribute(bool value)
            : base(value ? "DEPRECATED" : string.Empty)
        {
        }
    }
}
