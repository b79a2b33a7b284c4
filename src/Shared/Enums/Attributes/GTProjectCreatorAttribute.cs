/*
 * Marks an enum field with a Type; deriving straight from Attribute, it cannot be read by the
 * generic string and int lookups in GTEnumHelperUtil.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTProjectCreatorAttribute : Attribute
    {
        #region Public Constructors

        public GTProjectCreatorAttribute(Type value)
        {
            Value = value;
        }

        #endregion Public Constructors

        #region Public Properties

        public Type Value { get; }

        #endregion Public Properties
    }
}
