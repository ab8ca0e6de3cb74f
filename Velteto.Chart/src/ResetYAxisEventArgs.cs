/*
 * Event data holding a BaseSweep and a flag for resetting all Y axes; the sweep can be replaced
 * after construction, but the flag cannot.
 */
using System;

namespace Velteto.Chart
{
  public class ResetYAxisEventArgs : EventArgs
  {
    public ResetYAxisEventArgs( BaseSweep baseSweep, bool resetAllYAxis )
    {
      this.baseSweep = baseSweep;
      this.resetAllYAxis = resetAllYAxis;
    }

    private BaseSweep baseSweep;
    public BaseSweep Sweep
    {
      get { return baseSweep; }
      set { baseSweep = value; }
    }

    private bool resetAllYAxis;
    public bool ResetAllYAxis
    {
      get { return resetAllYAxis; }
    }
  }
}
