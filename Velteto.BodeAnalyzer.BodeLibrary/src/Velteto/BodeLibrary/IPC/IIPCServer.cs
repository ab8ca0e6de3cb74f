/*
 * WCF service contract that requires a session and calls clients back through IIPCClient. Clients
 * register, check, lock and release files, and claim use of the hardware.
 */
using System;
using System.ServiceModel;

namespace Velteto.BodeLibrary.IPC
{
	[ServiceContract(SessionMode = SessionMode.Required,
					 CallbackContract = typeof(IIPCClient))]
	public
	interface IIPCServer
				{
					[OperationContract]
					void RegisterClient();

					[OperationContract]
					bool IsFileInUse(String file);

					[OperationContract]
					bool LockFile(String file);

					[OperationContract]
					void ReleaseFile(String file);

					[OperationContract]
					void UseBodeHardware();
				}
}
