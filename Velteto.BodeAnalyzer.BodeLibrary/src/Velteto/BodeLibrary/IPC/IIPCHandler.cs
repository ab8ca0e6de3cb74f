/*
 * Has the same file lock and hardware use calls as IIPCServer, without the WCF attributes.
 */
using System;

namespace Velteto.BodeLibrary.IPC
{
	public interface IIPCHandler
	{
		bool IsFileInUse(String file);

		bool LockFile(String file);

		void ReleaseFile(String file);

		void UseBodeHardware();
	}
}
