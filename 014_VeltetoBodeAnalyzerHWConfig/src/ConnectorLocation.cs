namespace Velteto.BodeAnalyzer.HWConfig
{
    /// <summary>
    /// Side of an element where a connector attaches.
    /// </summary>
    public enum ConnectorLocation { left, right, top, bottom };

}
