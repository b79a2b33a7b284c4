/*
 * Stores the translation of the given text, or the text itself when the lookup result begins with
 * "No translation"; runs whenever reflection builds the attribute.
 */
using System;
using Shared.i18n;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class GTDisplayNameAttribute : GTGenericAttribute
    {
        public GTDisplayNameAttribute(string value)
            : base(GTLangUtil.GetTranslation(value).StartsWith("No translation") ? value : GTLangUtil.GetTranslation(value))
        {
        }
    }
}
