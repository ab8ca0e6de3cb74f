namespace Velteto.BodeAnalyzer.HWConfig
{
    /// <summary>
    /// Side of an element where a connector attaches. The diagram panels in Velteto.BodeAnalyzer name the sides
    /// Left/Right/Top/Bottom (Bode 200) and Above/Below (Bode 100); those names stand for the same sides.
    /// </summary>
    public enum ConnectorLocation { left, right, top, bottom,
        Left = left, Right = right, Top = top, Bottom = bottom, Above = top, Below = bottom };

}
