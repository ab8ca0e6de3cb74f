/*
 * Connecting to a pipe that has no server throws EndpointNotFoundException; the singleton client
 * then keeps working unconnected, reporting no file in use, granting the lock and allowing release
 * and hardware use.
 */
using System.ServiceModel;
using Velteto.BodeLibrary.IPC;
using Xunit;

namespace Library.Tests
{
    public class IpcTests
    {
        [Fact]
        public void WithoutServerConnectFailsAndTheInstanceGoesOnAlone()
        {
            var client = BodeIPCClient.Instance;
            Assert.Throws<EndpointNotFoundException>(() => client.Connect("net.pipe://localhost/LibraryTestsNoServer/BodeChannel"));
            Assert.False(client.IsConnected);
            Assert.False(client.IsFileInUse("a.bode"));
            Assert.True(client.LockFile("a.bode"));
            client.ReleaseFile("a.bode");
            client.UseBodeHardware();
        }
    }
}
