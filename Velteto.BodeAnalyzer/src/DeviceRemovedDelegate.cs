/*
 * Declares a parameterless, void callback type named for device removal.
 */
namespace Velteto.BodeAnalyzer
{
    public delegate void DeviceRemovedDelegate();
}
