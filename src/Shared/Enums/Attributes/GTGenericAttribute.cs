/*
 * Base for the value-carrying enum attributes; the generic helper in GTEnumHelperUtil is
 * constrained to it so it can read Value as string or int.
 */
using System;

namespace Shared.Enums.Attributes
{
    public abstract class GTGenericAttribute : Attribute
    {
        #region Public Properties

        public object Value { get; }

        #endregion Public Properties

        #region Protected Constructors

        protected GTGenericAttribute(object value)
        {
            Value = value;
        }

        #endregion Protected Constructors
    }
}
