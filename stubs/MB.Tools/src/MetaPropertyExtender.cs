// Stand-in for MB.Tools.MetaPropertyExtender, an outside library that attaches named values to
// any object. Only the members that Velteto's MetaProperties extensions call.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MB.Tools
{
    public static class MetaPropertyExtender
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> properties =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static void SetMetaProperty(object source, string name, object value)
        {
            var values = properties.GetOrCreateValue(source);
            lock (values) values[name] = value;
        }

        public static object GetMetaProperty(object source, string name)
        {
            Dictionary<string, object> values;
            object value = null;
            if (properties.TryGetValue(source, out values))
                lock (values) values.TryGetValue(name, out value);
            return value;
        }

        public static bool HasMetaProperty(object source, string name)
        {
            Dictionary<string, object> values;
            if (!properties.TryGetValue(source, out values))
                return false;
            lock (values) return values.ContainsKey(name);
        }
    }
}
