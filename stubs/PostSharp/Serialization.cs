// Stand-in for PostSharp (PostSharp.Serialization): serializer attributes and base types used by the project's aspects.
using System;

namespace PostSharp.Serialization
{
    /// <summary>
    /// No serializer is generated for types marked with this, unlike PostSharp, which generates one
    /// at build time.
    /// </summary>
    public sealed class PSerializableAttribute : Attribute
    {
    }

    public sealed class SerializerAttribute : Attribute
    {
        public SerializerAttribute(Type serializerType)
        {
        }
    }

    public sealed class PortableFormatterConstructorContext
    {
    }

    public interface IArgumentsWriter
    {
        void SetValue(string name, object value, string scope = null);
    }

    public interface IArgumentsReader
    {
        T GetValue<T>(string name, string scope = null);
    }

    public abstract class ReferenceTypeSerializer
    {
        public abstract object CreateInstance(Type type, IArgumentsReader constructorArguments);

        public abstract void SerializeObject(object obj, IArgumentsWriter constructorArguments, IArgumentsWriter initializationArguments);

        public abstract void DeserializeFields(object obj, IArgumentsReader initializationArguments);
    }
}
