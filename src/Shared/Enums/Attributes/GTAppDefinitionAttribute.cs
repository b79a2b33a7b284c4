/*
 * Marks an enum field with a Type that GetDefinitionAttribute in GTEnumHelperUtil reads back,
 * deriving straight from Attribute instead of GTGenericAttribute.
 */
using System;

namespace Shared.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class GTAppDefinitionAttribute : Attribute
    {
        #region Public Constructors

        public GTAppDefinitionAttribute(Type value)
        {
            Value = value;
        }

        #endregion Public Constructors

        #region Public Properties

        public Type Value { get; }

        #endregion Public Properties
    }
}
