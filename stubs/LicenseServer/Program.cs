// Starts the licence server stand-in (LicenseServerStandIn) on 127.0.0.1.
using System;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>
        /// Usage: LicenseServer.exe [port] (default 8642). Runs until Enter or end of input.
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
                Console.In.ReadLine();
            }
            return 0;
        }
    }
}
