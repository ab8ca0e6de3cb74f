/*
 * Attaches named values to objects through MB.Tools.MetaPropertyExtender, storing each value
 * inside a private Object_Property wrapper and unwrapping it on read. The setters return their
 * source so calls can be chained, and the string and bool overloads keep the caller's static type.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeCommon.MetaProperties
{
    public static class Extensions
    {
        /// <summary>
        /// Wraps a stored value. Its Dispose methods do no work, so disposing it leaves the wrapped
        /// value untouched.
        /// </summary>
        private class Object_Property : IDisposable
        {
            public Object PropertyID { get; private set; }

            public override string ToString()
            {
                return String.Format("Property:{0}", PropertyID == null ? "<null>" : PropertyID.ToString());
            }

            public Object_Property(Object id)
            {
                this.PropertyID = id;
            }
            protected virtual void Dispose(bool disposing)
            {

            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~Object_Property()
            {
                Dispose(false);
            }
        }

        public static object SetMetaProperty(this object source, string name, object val)
        {
            MB.Tools.MetaPropertyExtender.SetMetaProperty(source, name, new Object_Property(val));
            return source;
        }

        public static string SetMetaProperty(this string source, string name, object val)
        {
            MB.Tools.MetaPropertyExtender.SetMetaProperty(source, name, new Object_Property(val));
            return source;
        }

        public static bool SetMetaProperty(this bool source, string name, object val)
        {
            MB.Tools.MetaPropertyExtender.SetMetaProperty(source, name, new Object_Property(val));
            return source;
        }

        public static Object GetMetaProperty(this object source, string name)
        {
            // A null wrapper yields null, and so does a wrapper holding null. The cast throws
            // InvalidCastException if the entry under this name is not an Object_Property.
            var val = (Object_Property)MB.Tools.MetaPropertyExtender.GetMetaProperty(source, name);
            if (val!=null) return val.PropertyID;
            else return null;
        }

        public static bool HasMetaProperty(this object source, string name)
        {
            return MB.Tools.MetaPropertyExtender.HasMetaProperty(source, name);
        }
    }
}
