/*
 * Exposes to COM automation clients the one setting of a single-frequency gain/phase measurement,
 * its source frequency.
 */
#region NameSpaces
using System.Runtime.InteropServices;
#endregion

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true), Guid("3FDE60B4-6A8C-49b5-98A7-27ABC174CAEE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoSingleFreqGainPhaseSetting : IAutomationObject
    {
        #region Methods
        #region Public
        /// <summary>
        /// Late-bound clients reach this property through DispId 1.
        /// </summary>
        [DispId(1)]
        double SourceFrequency
        {
            get;
            set;
        }
        #endregion
        #endregion
    }
}
