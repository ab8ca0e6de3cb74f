namespace Velteto.BodeAnalyzer.UI
{
    /// <summary>
    /// Page of the configuration dialog (formConfig.SelectTab): the device configuration (internal)
    /// or the connection setup (external).
    /// </summary>
    public enum SourceIndex
    {
        Internal = 0,
        External = 1
    }
}
