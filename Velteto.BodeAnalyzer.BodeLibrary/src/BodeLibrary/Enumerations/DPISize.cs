/*
 * Offers three display scale choices named S100, S125 and S150.
 */
namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations
{
    public enum DPISize
    {
        S100,
        S125,
        S150
    }
}
