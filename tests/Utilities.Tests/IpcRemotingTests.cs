/*
 * Checks that a type registered on an IPC server can be called through a proxy fetched by port and
 * service name, and that asking again for the same port returns the existing server.
 */
using System;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    public class EchoService : MarshalByRefObject
    {
        public string Echo(string text) { return "echo:" + text; }
    }

    public class IpcRemotingTests
    {
        [Fact]
        public void RegisteredTypeIsReachedThroughItsPortAndService()
        {
            // A GUID in the port name keeps each run's channel distinct.
            string port = "UtilitiesTests" + Guid.NewGuid().ToString("N");
            IpcRemoting server = IpcRemoting.ServerInstance(port);
            server.AddType<EchoService>("EchoService");
            try
            {
                var proxy = IpcRemoting.GetObject<EchoService>(port, "EchoService");
                Assert.Equal("echo:hi", proxy.Echo("hi"));
                Assert.Same(server, IpcRemoting.ServerInstance(port));
            }
            finally { server.Close(); }
        }
    }
}
