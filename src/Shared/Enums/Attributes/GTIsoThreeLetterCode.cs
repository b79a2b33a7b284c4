/*
 * Like the display-name attribute, stores the translated text unless the lookup result starts with
 * "No translation", then the raw text.
 */
using System;
using Shared.i18n;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTIsoThreeLetterCode : GTGenericAttribute
    {
        public GTIsoThreeLetterCode(string value)
            : base(GTLangUtil.GetTranslation(value).StartsWith("No translation") ? value : GTLangUtil.GetTranslation(value))
        {
        }
    }
}
