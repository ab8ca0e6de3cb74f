/*
 * Event signature for apply notifications, carrying the sender and ApplyEventArgs.
 */
namespace Velteto.BodeAnalyzer.Forms
{
    public delegate void OnApplyEventHandler(object sender, ApplyEventArgs e);
}
