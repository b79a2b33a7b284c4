/*
 * Attaches a string to an enum field, returned by GetInventorLangProductCode or null if absent.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTInventorLangProductCodeAttribute : GTGenericAttribute
    {
        public GTInventorLangProductCodeAttribute(string value)
            : base(value)
        {
        }
    }
}
