/*
 * Settings base class that hands subclasses two delegates: one returns the current PropertyChanged
 * handlers, the other returns null, so a subclass can pick whether a change raises notification.
 */
using System;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer
{
  public class BodeBaseSettings : Velteto.BodeAnalyzer.UI.Globalization.GlobalizedObject, System.ComponentModel.INotifyPropertyChanged
  {
    protected Func<System.ComponentModel.PropertyChangedEventHandler> Notify;
    protected Func<System.ComponentModel.PropertyChangedEventHandler> DoNotNotify;

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public BodeBaseSettings(object owner, string resourceTable)
      : base(owner, resourceTable)
    {
      init();
    }

    private void init()
    {
      // The lambda reads the event field on each call, so handlers subscribed after construction
      // are still returned.
      Notify = () => this.PropertyChanged;
      DoNotNotify = () => null;
    }
  }
}
