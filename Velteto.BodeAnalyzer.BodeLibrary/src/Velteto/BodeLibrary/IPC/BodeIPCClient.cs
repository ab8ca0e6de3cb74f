using System;
using System.Diagnostics;
using System.Net.Security;
using System.ServiceModel;

namespace Velteto.BodeLibrary.IPC
{
    /// <summary>
    /// Client side of the IPC contract (IIPCServer with the callback IIPCClient): asks the other
    /// program instances, through the server, whether a file is in use, locks and releases files
    /// and tells them when this instance takes the Bode hardware.
    /// While not connected (no server, or Connect failed, e.g. because WCF duplex over named pipes
    /// is not available under Mono) the instance works alone: no file is in use elsewhere, every
    /// lock succeeds and nobody else is told about the hardware.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class BodeIPCClient : IIPCClient, IIPCHandler
    {
        private static readonly BodeIPCClient instance = new BodeIPCClient();

        private IIPCServer mServer;
        private DuplexChannelFactory<IIPCServer> mFactory;

        private BodeIPCClient()
        {
        }

        public static BodeIPCClient Instance
        {
            get { return instance; }
        }

        /// <summary> true while a server answers </summary>
        public bool IsConnected
        {
            get { return mServer != null; }
        }

        /// <summary>
        /// Raised (on a WCF thread) when another instance has taken the Bode hardware.
        /// </summary>
        public event EventHandler BodeHardwareIsInUse;

        /// <summary>
        /// Connects to the server at serverUrl and registers for its callbacks. Throws
        /// EndpointNotFoundException when no server can be reached (IPCManager then hosts the
        /// server itself); this instance then stays alone.
        /// </summary>
        public void Connect(string serverUrl)
        {
            Disconnect();
            try
            {
                NetNamedPipeBinding binding = new NetNamedPipeBinding();
                binding.Security.Mode = NetNamedPipeSecurityMode.None;
                binding.Security.Transport.ProtectionLevel = ProtectionLevel.None;
                mFactory = new DuplexChannelFactory<IIPCServer>(new InstanceContext(this), binding, new EndpointAddress(serverUrl));
                IIPCServer server = mFactory.CreateChannel();
                server.RegisterClient();
                mServer = server;
            }
            catch (EndpointNotFoundException)
            {
                Disconnect();
                throw;
            }
            catch (Exception e)
            {
                // e.g. NotImplementedException / PlatformNotSupportedException from Mono's WCF
                Disconnect();
                Trace.WriteLine("BodeIPCClient: no IPC server at " + serverUrl + ": " + e.Message);
                throw new EndpointNotFoundException("No IPC server at " + serverUrl, e);
            }
        }

        private void Disconnect()
        {
            mServer = null;
            if (mFactory != null)
            {
                try { mFactory.Abort(); }
                catch (Exception) { }
                mFactory = null;
            }
        }

        /// <summary>
        /// A failed call to the server drops the connection, so the instance goes on alone.
        /// </summary>
        private void ConnectionLost(Exception e)
        {
            Trace.WriteLine("BodeIPCClient: connection to the IPC server lost: " + e.Message);
            Disconnect();
        }

        /// <summary>
        /// Calls the server; without a connection, or when it is lost on the way, the program
        /// goes on alone and the call gives alone.
        /// </summary>
        private T Call<T>(Func<IIPCServer, T> call, T alone)
        {
            IIPCServer server = mServer;
            if (server == null)
                return alone;
            try { return call(server); }
            catch (CommunicationException e) { ConnectionLost(e); }
            catch (TimeoutException e) { ConnectionLost(e); }
            return alone;
        }

        #region IIPCHandler
        public bool IsFileInUse(string file)
        {
            return Call(s => s.IsFileInUse(file), false);
        }

        public bool LockFile(string file)
        {
            return Call(s => s.LockFile(file), true);
        }

        public void ReleaseFile(string file)
        {
            Call(s => { s.ReleaseFile(file); return true; }, true);
        }

        public void UseBodeHardware()
        {
            Call(s => { s.UseBodeHardware(); return true; }, true);
        }
        #endregion

        #region IIPCClient (callbacks from the server)
        public void Ping()
        {
        }

        public void FileLockedCallback(string file)
        {
            Trace.WriteLine("BodeIPCClient: file locked: " + file);
        }

        public void FileReleasedCallback(string file)
        {
            Trace.WriteLine("BodeIPCClient: file released: " + file);
        }

        public void BodeHardwareInUse()
        {
            EventHandler handler = BodeHardwareIsInUse;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
