/*
 * Tags an enum field with a string returned by GetExecAttribute, or null when absent.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTExecAttribute : GTGenericAttribute
    {
        public GTExecAttribute(string value)
            : base(value)
        {
        }
    }
}
