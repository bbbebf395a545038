using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client;
using Xunit;

namespace GALRALIX.Tests.AutoUpdate
{
    public sealed class AutoUpdateClientTests : IDisposable
    {
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

        private readonly PortalFixture _portal = new PortalFixture("CEREC", RandomPackage());
        private readonly AutoUpdateClient _client;
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _failed = new ManualResetEventSlim();

        public AutoUpdateClientTests()
        {
            _client = new AutoUpdateClient(null, _portal.Url);
            // Tests wait on these events instead of checking state right after StartDownload,
            // because the test expects completion or failure to be reported later.
            _client.DownloadCompleted += (s, e) => _completed.Set();
            _client.DownloadErrorOccured += (s, e) => _failed.Set();
        }

        public void Dispose()
        {
            _portal.Dispose();
        }

        /// <summary>
        /// Larger than the socket buffers, so that a transfer can be caught halfway.
        /// </summary>
        private static byte[] RandomPackage()
        {
            // This is 16 × 1024 × 1024 = 16,777,216 bytes.
            var package = new byte[16 * 1024 * 1024];
            // The fixed seed 7 gives the same bytes on every run, so a failed content comparison
            // can be repeated.
            new Random(7).NextBytes(package);
            return package;
        }

        private UpdateContext Request(string region)
        {
            var info = new UpdateRequestInfo
            {
                Application = new Application("CEREC", new Version("5.2.0.0")),
                RegionIsoThreeLettersName = region
            };
            return _client.RequestUpdate(info, _portal.Downloads);
        }

        /// <summary>
        /// Holds the transfer at its first progress until <paramref name="release"/> is true.
        /// </summary>
        private ManualResetEventSlim HoldAtFirstProgress(Func<bool> release)
        {
            var reached = new ManualResetEventSlim();
            _client.DownloadProgressChanged += (s, e) =>
            {
                // Only the first call blocks. Later progress calls pass straight through, so the
                // transfer goes on normally once it is released.
                if (!reached.IsSet)
                {
                    // This is set before the spin, so the test thread can act while the handler is
                    // still held.
                    reached.Set();
                    // SpinUntil gives up after Patience, so a release condition that never becomes
                    // true costs at most 30 seconds instead of hanging the test.
                    SpinWait.SpinUntil(release, Patience);
                }
            };
            return reached;
        }

        [Fact]
        public void PortalIsAvailableUntilItStops()
        {
            Assert.True(_client.IsServerAvailable());

            _portal.Server.Stop();

            Assert.False(_client.IsServerAvailable());
        }

        [Fact]
        public void ServedRegionGivesThePackageFileAndSize()
        {
            var context = Request("DEU");

            // The test expects the path to be in the downloads folder under the package's own
            // name, with the size taken from the portal before anything is fetched.
            Assert.Equal(Path.Combine(_portal.Downloads.FullName, _portal.PackageName), context.File.FullName);
            Assert.Equal(_portal.Package.Length, context.FileSizeInBytes);
            Assert.False(context.File.Exists);
        }

        [Fact]
        public void UnservedRegionGivesNoLocation()
        {
            // The fixture has no USA folder at all, and the test expects this case to end in a
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => Request("USA"));
        }

        [Fact]
        public void LocationWithoutPackageIsNotFound()
        {
            // FRA is an empty folder, so a location exists but holds no package.
            Assert.Throws<FileNotFoundException>(() => Request("FRA"));
        }

        [Fact]
        public void DownloadReportsRisingProgressAndCompletesWithThePackage()
        {
            var progress = new List<int>();
            var context = Request("DEU");
            // The handler is attached after the request and before the start, so it records every
            // progress report of this download.
            _client.DownloadProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);

            _client.StartDownload(ref context);

            Assert.True(_completed.Wait(Patience));
            Assert.False(_failed.IsSet);
            Assert.Equal(100, progress.Last());
            // This pairs each value with the next one. For example, [3, 50, 100] gives (3, 50) and
            // (50, 100), both rising, while a repeated value would fail.
            Assert.True(progress.Zip(progress.Skip(1), (a, b) => a < b).All(rising => rising));
            Assert.True(_portal.Package.SequenceEqual(File.ReadAllBytes(context.File.FullName)));
            Assert.Equal(0, _client.GetDownloadSpeed());
        }

        [Fact]
        public void SuspendKeepsThePartialFileAndResumeCompletesIt()
        {
            var context = Request("DEU");
            // The held handler is released only once the speed drops to 0, which the test expects
            // after the suspend below.
            var reached = HoldAtFirstProgress(() => _client.GetDownloadSpeed() == 0);
            _client.StartDownload(ref context);
            Assert.True(reached.Wait(Patience));

            _client.SuspendDownload(ref context);

            context.File.Refresh();
            // The file must hold at least 1 byte and must miss at least the last byte. This proves
            // the suspend kept a real partial file.
            Assert.InRange(context.File.Length, 1, _portal.Package.Length - 1);
            Assert.False(_completed.IsSet);

            _client.ResumeDownload(ref context);

            Assert.True(_completed.Wait(Patience));
            Assert.False(_failed.IsSet);
            // Resuming from the partial file must still give the whole package byte for byte.
            Assert.True(_portal.Package.SequenceEqual(File.ReadAllBytes(context.File.FullName)));
        }

        [Fact]
        public void PortalStoppingMidTransferRaisesTheError()
        {
            var stopped = false;
            var context = Request("DEU");
            // The flag is read inside SpinUntil on the thread that raised the event, so it is read
            // and written with Volatile.
            var reached = HoldAtFirstProgress(() => Volatile.Read(ref stopped));
            _client.StartDownload(ref context);
            Assert.True(reached.Wait(Patience));

            // The portal stops before the held transfer is released, so the transfer meets a
            // closed server when it continues.
            _portal.Server.Stop();
            Volatile.Write(ref stopped, true);

            Assert.True(_failed.Wait(Patience));
            Assert.False(_completed.IsSet);
        }
    }
}
