/*
 * Tags an enum field with a string that GetAppStatusVoterAttribute returns, or null when absent.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTAppStatusVoterAttribute : GTGenericAttribute
    {
        public GTAppStatusVoterAttribute(string value)
            : base(value)
        {
        }
    }
}
