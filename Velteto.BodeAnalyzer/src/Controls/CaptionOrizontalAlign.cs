/*
 * Three horizontal caption positions, with implicit values 0, 1 and 2.
 */
namespace Velteto.BodeAnalyzer.Controls
{
    public enum CaptionOrizontalAlign
    {
        Left,
        Center,
        Right
    }
}
