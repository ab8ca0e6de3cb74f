/*
 * Names twelve legend placements: left, center or right in each of four bands, which are above,
 * below, top and bottom.
 */
namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options
{
    public enum LegendLocation
    {
        AboveLeft,
        AboveCenter,
        AboveRight,

        BelowLeft,
        BelowCenter,
        BelowRight,

        TopLeft,
        TopCenter,
        TopRight,

        BottomLeft,
        BottomCenter,
        BottomRight
    }

}
