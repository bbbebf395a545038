using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GALRALIX.UpdatePortal;

namespace GALRALIX.Tests.AutoUpdate
{
    /// <summary>
    /// The portal stand-in on a free loopback port, serving region DEU with one package and FRA with none.
    /// </summary>
    public sealed class PortalFixture : IDisposable
    {
        public const string PackageName = "CEREC_5.2.0.0.zip";

        public PortalFixture(int packageSize = 16 * 1024 * 1024)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(Folder, "FRA"));
            Package = new byte[packageSize];
            new Random(packageSize).NextBytes(Package);
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(Folder, "DEU")).FullName, PackageName), Package);

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
            probe.Stop();

            Server = new PortalServer(Url, Folder);
            Server.Start();
            Downloads = Directory.CreateDirectory(Path.Combine(Folder, "downloads"));
        }

        public string Folder { get; }

        public string Url { get; }

        public byte[] Package { get; }

        public PortalServer Server { get; }

        public DirectoryInfo Downloads { get; }

        public void Dispose()
        {
            Server.Stop();
            Directory.Delete(Folder, true);
        }
    }
}
