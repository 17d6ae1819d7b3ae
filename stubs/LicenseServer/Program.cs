// Starts the licence server stand-in (LicenseServerStandIn) on 127.0.0.1.
using System;
using System.Threading;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>
        /// Usage: LicenseServer.exe [port] (default 8642). Runs until the process is ended (Ctrl+C,
        /// kill), so that it also runs in the background, where it has no input.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 8642;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: LicenseServer.exe [port]");
                return -1;
            }

            using (var server = new LicenseServerStandIn(port))
            {
                Console.Out.WriteLine("Licence server stand-in refusing every request at {0}", server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
