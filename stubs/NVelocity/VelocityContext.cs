// Stand-in for NVelocity: the template context (named values the template refers to as $name).
using System.Collections.Generic;
using NVelocity.Context;

namespace NVelocity.Context
{
    public interface IContext
    {
        object Put(string key, object value);
        object Get(string key);
    }
}

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> _values = new();

        public object Put(string key, object value)
        {
            _values.TryGetValue(key, out var old);
            _values[key] = value;
            return old;
        }

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }
}
