/*
 * Decides at startup whether this process is a client or the host of the named-pipe IPC service.
 * It first tries to connect to a running service. If none answers, it hosts the service itself.
 * Outside the debugger, it then launches the entry assembly again as a client, waits for clients
 * to come and go, closes the host and exits. Handler is a BodeIPCServer in the host and a
 * BodeIPCClient in a client, which is what the two counters below check.
 */
using System;
using System.ServiceModel;
using System.Reflection;
using System.Diagnostics;
using System.Net.Security;
using System.Threading;
using System.Text;

namespace Velteto.BodeLibrary.IPC
{
    public static class IPCManager
    {
        static bool IPCrunning = false;
        internal static string UniqueChannelName = "BodeChannel";
        internal static string ServiceURL = "net.pipe://localhost/BodeAnalyzerIPC";
        internal static string ClientURL { get { return ServiceURL + "/" + UniqueChannelName; } }


        public static IIPCHandler Handler { get; private set; }
        static ServiceHost host;

        public static bool HasActiveClients
        {
            get
            {
                // In a client process Handler is a BodeIPCClient, so this reports false.
                if(!(Handler is BodeIPCServer))
                    return false;
                return (Handler as BodeIPCServer).ActiveClients > 0;
            }
        }

        public static int ActiveClients
        {
            get
            {
                if (!(Handler is BodeIPCServer))
                    return 0;
                return (Handler as BodeIPCServer).ActiveClients;
            }
        }

        public static void OpenIPCChannel(bool hostOnly = false, string[] args = null)
        {
            try { ConnectToServer(); }
            catch (EndpointNotFoundException)
            {
                // Under a debugger this one process is both host and client, and the method
                // returns normally.
                StartIPC();
                if (Debugger.IsAttached)
                {
                    ConnectToServer();
                    return;
                }
                if (!hostOnly)
                    Process.Start(Assembly.GetEntryAssembly().Location, string.Join(" ", args.EscapeIfNecessary()));
                // Waits about ten seconds (99 sleeps of 100 ms) for a first client, then polls
                // once a second until none are left; each poll pings clients and drops dead ones.
                int Waits = 0;
                while (!HasActiveClients && ++Waits < 100)
                    Thread.Sleep(100);
                do
                    Thread.Sleep(1000);
                while (HasActiveClients);
                EndIPC();
                // The host process ends here, so OpenIPCChannel only returns in a connected client
                // or under the debugger.
                Environment.Exit(-1);
            }
        }

        public static void StartIPC()
        {
            // A second call while the host is open does nothing.
            if (IPCrunning)
                return;
            Handler = new BodeIPCServer();
            host = new ServiceHost(Handler, new Uri(ServiceURL));

            //remove security
            NetNamedPipeBinding nb = new NetNamedPipeBinding();
            nb.Security.Mode = NetNamedPipeSecurityMode.None;
            nb.Security.Transport.ProtectionLevel = ProtectionLevel.None;
            //endpoint
            host.AddServiceEndpoint(typeof(IIPCServer), nb, UniqueChannelName);
            // The endpoint uses no transport security and no message protection.
            host.Open();
            IPCrunning = true;
        }

        public static void EndIPC()
        {
            if (!IPCrunning)
                return;
            host.Close();
            IPCrunning = false;
        }

        public static void ConnectToServer()
        {
            // Handler is set before Connect, so if Connect throws, StartIPC later replaces it with
            // the server.
            Handler = BodeIPCClient.Instance;
            (Handler as BodeIPCClient).Connect(ClientURL);
        }
    }
}
