/*
 * WCF callback contract that IIPCServer uses to reach its clients. Every operation is one-way, so
 * the server does not wait for a reply.
 */
using System;
using System.ServiceModel;

namespace Velteto.BodeLibrary.IPC
{
	public interface IIPCClient
	{
		[OperationContract(IsOneWay = true)]
		void Connect(String serverUrl);

		[OperationContract(IsOneWay = true)]
		void Ping();

		[OperationContract(IsOneWay = true)]
		void FileLockedCallback(String file);

		[OperationContract(IsOneWay = true)]
		void FileReleasedCallback(String file);

		[OperationContract(IsOneWay = true)]
		void BodeHardwareInUse();
	}
}
