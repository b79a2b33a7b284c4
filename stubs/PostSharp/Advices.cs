// Stand-in for PostSharp (PostSharp.Aspects.Advices): introduction attributes, read by the generator in stubs/PostSharp/Generator.
using System;

namespace PostSharp.Aspects.Advices
{
    public enum MemberOverrideAction
    {
        Default,
        Ignore
    }

    public enum CustomAttributeOverrideAction
    {
        Default,
        MergeReplaceProperty,
        MergeAddProperty
    }

    public enum Visibility
    {
        Default,
        Public
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntroduceInterfaceAttribute : Attribute
    {
        /// <summary>
        /// The type is discarded here, so this attribute adds no interface by itself, unlike
        /// PostSharp. stubs/PostSharp/Generator reads the type from the constructor argument
        /// instead.
        /// </summary>
        public IntroduceInterfaceAttribute(Type interfaceType)
        {
        }
    }

    public sealed class IntroduceMemberAttribute : Attribute
    {
        public MemberOverrideAction OverrideAction { get; set; }

        public Visibility Visibility { get; set; }
    }

    public sealed class CopyCustomAttributesAttribute : Attribute
    {
        public CopyCustomAttributesAttribute()
        {
        }

        public CopyCustomAttributesAttribute(Type attributeType)
        {
        }

        public CustomAttributeOverrideAction OverrideAction { get; set; }
    }
}
