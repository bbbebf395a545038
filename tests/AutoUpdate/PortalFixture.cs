using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GALRALIX.UpdatePortal;

namespace GALRALIX.Tests.AutoUpdate
{
    /// <summary>
    /// The portal stand-in on a free loopback port, serving region DEU with the package of an application
    /// in version 5.2.0.0, and region FRA with none.
    /// </summary>
    public sealed class PortalFixture : IDisposable
    {
        public PortalFixture(string application, byte[] package)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(Folder, "FRA"));
            Package = package;
            PackageName = application + "_5.2.0.0.zip";
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(Folder, "DEU")).FullName, PackageName), Package);

            // Port 0 lets the system choose a free port. The probe is stopped at once, so
            // PortalServer can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
            probe.Stop();

            Server = new PortalServer(Url, Folder);
            Server.Start();
            // Downloads sits inside Folder, so the recursive delete in Dispose also removes the
            // files the client downloaded.
            Downloads = Directory.CreateDirectory(Path.Combine(Folder, "downloads"));
        }

        public string Folder { get; }

        public string PackageName { get; }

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
