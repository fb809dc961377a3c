using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in in this process on a free port and sends every request there, before any
    /// request is made. Tests that share UserInfo.Current run in this one collection.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        readonly HttpListener _listener;

        public StandInFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener = Server.StandIn.Start(port, Path.Combine(Path.GetTempPath(), "stand-in-" + Guid.NewGuid().ToString("N")));
            // HttpClient under Mono reads the proxy from the environment, HttpWebRequest from DefaultWebProxy.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
