/*
 * A minimal ITypeDescriptorContext that carries only a PropertyDescriptor, for TypeConverter calls
 * that need a context.
 */
using System;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Helper
{
  public class TypeDescriptorContext : ITypeDescriptorContext
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeDescriptorContext"/> class.
    /// </summary>
    /// <param name="pd">The pd.</param>
    public TypeDescriptorContext(PropertyDescriptor pd)
    {
      m_PropertyDescriptor = pd;
    }

    private PropertyDescriptor m_PropertyDescriptor;

    #region ITypeDescriptorContext Members

    public void OnComponentChanged()
    {
    }

    /// <summary>
    /// No container, instance or services are offered, so a converter that asks for them gets null.
    /// </summary>
    public IContainer Container
    {
      get { return null; }
    }

    /// <summary>
    /// Returning false reports that the component cannot be changed.
    /// </summary>
    public bool OnComponentChanging()
    {
      return false;
    }

    public object Instance
    {
      get { return null; }
    }

    public PropertyDescriptor PropertyDescriptor
    {
      get { return m_PropertyDescriptor; }
    }

    #endregion

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
      return null;
    }

    #endregion
  }
}
