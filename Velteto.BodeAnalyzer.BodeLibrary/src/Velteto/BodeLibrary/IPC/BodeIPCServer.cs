/*
 * A WCF service, created once and shared by every call, that keeps the callback channels of
 * registered clients and a map from client to the file it has locked. Clients lock and release
 * files through it, and each change is pushed back to every registered client. Hardware use is
 * announced to all clients except the caller. Dead clients are only pruned when ActiveClients is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Diagnostics;

namespace Velteto.BodeLibrary.IPC
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class BodeIPCServer : IIPCHandler, IIPCServer
    {
        /// <summary>
        /// A client can own only one entry, so locking a second file replaces its earlier lock.
        /// </summary>
        protected Dictionary<IIPCClient, string> LockedFiles =
            new Dictionary<IIPCClient, string>();
        protected List<IIPCClient> Clients =
            new List<IIPCClient>();

        public int ActiveClients
        {
            get
            {
                // The list is copied so that clients can be removed while looping; a client whose
                // Ping throws loses both its registration and its lock.
                foreach(IIPCClient client in Clients.ToArray())
                    try { client.Ping(); }
                    catch 
                    { 
                        if(LockedFiles.ContainsKey(client))
                        LockedFiles.Remove(client);
                        Clients.Remove(client); 
                    }
                return Clients.Count;
            }
        }

        public void RegisterClient()
        {
            Clients.Add(OperationContext.Current.GetCallbackChannel<IIPCClient>());
            Console.WriteLine("New Client connected. {0} Clients connected.", Clients.Count);
            
        }

        public bool IsFileInUse(string file)
        {
            return LockedFiles.ContainsValue(file);
        }

        public bool LockFile(string file)
        {
            if (IsFileInUse(file))
                return false;
            // The caller is identified by its callback channel, which is also the dictionary key.
            LockedFiles[OperationContext.Current.GetCallbackChannel<IIPCClient>()] = file;

            // The caller is notified too; a failing callback is only traced, and that client stays
            // registered.
            Clients.ForEach(c => { try { c.FileLockedCallback(file); } catch (Exception e) { Trace.WriteLine(e.ToString()); } });
            return true;
        }

        public void ReleaseFile(string file)
        {
            if (!IsFileInUse(file))
                return;
            // The entry is removed whoever owns it, since only the file path is matched, not the
            // caller.
            LockedFiles.Remove(LockedFiles.First(e => e.Value == file).Key);
            Clients.ForEach(c => { try { c.FileReleasedCallback(file); } catch (Exception e) { Trace.WriteLine(e.ToString()); } });
        }

        public void UseBodeHardware()
        {
            Clients.ForEach(c => 
            {
                try
                {
                    // The caller is skipped by comparing its callback channel with each registered
                    // one.
                    if (c != OperationContext.Current.GetCallbackChannel<IIPCClient>())
                        c.BodeHardwareInUse();
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }
            });
        }
    }
}
