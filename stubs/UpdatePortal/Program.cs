// Starts the stand-in for the GALRALIX update portal (see PortalServer.cs).
using System;

namespace GALRALIX.UpdatePortal
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: UpdatePortal.exe http://127.0.0.1:PORT/ PACKAGE_FOLDER");
                return 2;
            }
            var server = new PortalServer(args[0], args[1]);
            server.Start();
            Console.WriteLine("Update portal stand-in on {0}, packages from {1}. Enter ends it.", args[0], args[1]);
            Console.ReadLine();
            server.Stop();
            return 0;
        }
    }
}
