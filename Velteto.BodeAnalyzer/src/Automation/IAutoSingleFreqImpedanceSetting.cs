/*
 * Exposes to COM automation clients the two settable values of a single-frequency impedance
 * setting: source frequency and reference resistance.
 */
#region NameSpaces
using System.Runtime.InteropServices;
#endregion

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true), Guid("3F830891-AB1B-4746-98D3-372727B6371B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoSingleFreqImpedanceSetting : IAutomationObject
    {
        #region Methods
        #region Public
        [DispId(1)]
        double SourceFrequency
        {
            get;
            set;
        }
        /// <summary>
        /// Late-bound clients reach reference resistance through DispId 2.
        /// </summary>
        [DispId(2)]
        double ReferenceResistance
        {
            get;
            set;
        }
        #endregion
        #endregion
    }
}
