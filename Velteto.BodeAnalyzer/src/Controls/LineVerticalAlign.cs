/*
 * Three vertical line positions, Top, Middle and Bottom, valued 0 to 2.
 */
namespace Velteto.BodeAnalyzer.Controls
{
    public enum LineVerticalAlign
    {
        Top,
        Middle,
        Bottom
    }
}
