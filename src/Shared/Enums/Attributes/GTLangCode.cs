/*
 * Tags an enum field with a string that GetLangCode returns, else null.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTLangCode:GTGenericAttribute
    {
        public GTLangCode(string value)
            : base(value)
        {
        }
    }
}
