/*
 * Declares a void, parameterless callback type for requesting a panel update.
 */
using System.Diagnostics.CodeAnalysis;

namespace Velteto.BodeAnalyzer.Measurement.Intermodulation
{
    #region Delegates
    public delegate void UpdatePanel();
    #endregion
}
