/*
 * Attaches a string to an enum field; GetCreoLangCmdArg returns it, or null if missing.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTCreoLangCmdArgAttribute : GTGenericAttribute
    {
        public GTCreoLangCmdArgAttribute(string value)
            : base(value)
        {
        }
    }
}
