// Stand-in for PostSharp (PostSharp.Extensibility, PostSharp.Aspects.Configuration, PostSharp.Reflection): multicast options and reflection helpers; nothing is woven.
using System;
using System.Reflection;

namespace PostSharp.Extensibility
{
    [Flags]
    public enum MulticastTargets
    {
        Default = 0,
        Class = 1,
        Method = 2
    }

    public enum MulticastInheritance
    {
        None,
        Strict
    }

    public sealed class MulticastAttributeUsageAttribute : Attribute
    {
        /// <summary>
        /// validOn is ignored here, so nothing checks where the aspect is placed, unlike PostSharp,
        /// which checks this at build time.
        /// </summary>
        public MulticastAttributeUsageAttribute(MulticastTargets validOn)
        {
        }

        public MulticastInheritance Inheritance { get; set; }

        public bool PersistMetaData { get; set; }
    }

    public sealed class HasInheritedAttribute : Attribute
    {
    }
}

namespace PostSharp.Aspects.Configuration
{
    public sealed class LinesOfCodeAvoidedAttribute : Attribute
    {
        public LinesOfCodeAvoidedAttribute(int linesOfCodeAvoided)
        {
        }
    }
}

namespace PostSharp.Reflection
{
    public sealed class ObjectConstruction
    {
        public ObjectConstruction(CustomAttributeData customAttributeData)
        {
        }
    }
}
