using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using JALRIVIO.JpegMini.UI.AppStates;
using ServerStandIn;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The state and the server address are process-wide: the test classes built on this base run in the
    /// "Application state" collection, keep the settings file (and the server stand-in's data) in a folder of the
    /// test's own, and put the settings file and the server address back afterwards.
    /// </summary>
    public abstract class StateTestBase : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "JPEGminiTests-" + Guid.NewGuid().ToString("N"));
        private readonly string previousStatePath = FullApplicationState.StateFilePath;
        private readonly string previousServer = SharedServices.SharedServices.ServerBaseUrl;
        private StandInServer server;

        protected StateTestBase()
        {
            Directory.CreateDirectory(folder);
            FullApplicationState.StateFilePath = Path.Combine(folder, "Settings.json");
        }

        public virtual void Dispose()
        {
            server?.Dispose();
            SharedServices.SharedServices.ServerBaseUrl = previousServer;
            FullApplicationState.StateFilePath = previousStatePath;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The server stand-in on a free port, with its data in the test's folder; the program is pointed at it.
        /// </summary>
        protected StandInServer StartServer()
        {
            var port = FreePort();
            server = new StandInServer(port, folder);
            server.Start();
            SharedServices.SharedServices.ServerBaseUrl = "http://127.0.0.1:" + port + "/";
            return server;
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
