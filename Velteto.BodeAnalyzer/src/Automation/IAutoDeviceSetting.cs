/*
 * Exposes the device setup to COM automation clients: read-only access to the channel, receiver
 * and source objects, plus a readable and writable DUT delay and bandwidth.
 */
#region NameSpaces
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Device.Setup;
#endregion

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// As a dual interface, it lets scripting clients bind late through IDispatch by DispId while
    /// compiled clients call through the vtable, so changing the Guid or any DispId breaks clients
    /// built against the current values.
    /// </summary>
    [ComVisible(true), Guid("2A6D90AB-E97E-4ebd-AAD9-C2707CB49CBF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoDeviceSetting : IAutomationObject
    {
        #region Methods
        #region Public
        [DispId(1)]
        IAutoChannels   Channels
        {
            get;
        }
        [DispId(2)]
        IAutoReceivers  Receivers        
        {
            get;
        }
        [DispId(3)]
        IAutoSources    Sources          
        {
            get;
        }
        [DispId(4)]
        double            DUTDelay        
        {
            get;
            set;
        }
        [DispId(5)]
        Bandwidth         Bandwidth       
        {
            get;
            set;
        }
        #endregion
        #endregion
    }


}
