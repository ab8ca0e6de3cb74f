/*
 * Lists the calibration frequency step sizes, each with Description text for display.
 */
using System;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations
{
  [Flags]
  public enum CalibrationFrequencyMode : int
  {
    [Description("1Hz per Point")]
    Hz_1 = 0,
    [Description("10Hz per Point")]
    Hz_10 = 1,
  }
}
