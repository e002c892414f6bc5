// Stand-in for the vendor's servers: runs StandInServer (see there) until Enter is pressed.
// usage: ServerStandIn.exe [port (default 8765)] [data folder (default "data" beside the program)]
using System;
using System.IO;

namespace ServerStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            var dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var server = new StandInServer(port, dataFolder))
            {
                server.Start();
                Console.WriteLine("Server stand-in on http://127.0.0.1:" + port + "/, data in " + dataFolder + ". Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
