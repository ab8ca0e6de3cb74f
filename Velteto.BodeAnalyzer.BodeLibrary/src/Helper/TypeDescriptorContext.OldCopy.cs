/*
 * Supplies a minimal ITypeDescriptorContext that carries only a PropertyDescriptor, so a
 * TypeConverter called with this context can see which property it is converting. Container,
 * Instance and GetService return null, OnComponentChanging returns false and OnComponentChanged
 * does nothing.
 */
using System;
using System.ComponentModel;

using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Helper
{
    public class TypeDescriptorContext : ITypeDescriptorContext
    {
        public TypeDescriptorContext( PropertyDescriptor pd )
        {
            m_PropertyDescriptor = pd;
        }

#region ITypeDescriptorContext Members

        public void OnComponentChanged()
        {
        }

        public System.ComponentModel.IContainer Container
        {
            get
            {
                return null;
            }
        }

        public bool OnComponentChanging()
        {
            return false;
        }

        public object Instance
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This is the one member that passes information on to the converter.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return m_PropertyDescriptor;
            }
        }

#endregion

#region IServiceProvider Members

        public object GetService( Type serviceType )
        {
            return null;
        }

#endregion

        private PropertyDescriptor m_PropertyDescriptor;
    }
}
