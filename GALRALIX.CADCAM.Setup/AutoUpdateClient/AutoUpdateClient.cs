/*
 * Makes HTTP calls to an update portal: a health check, an update request, and the download of a
 * package on a background thread. RequestUpdate must come first, because its UpdateContext carries
 * the package location, the target file and the expected size that StartDownload and
 * ResumeDownload use. RequestUpdate takes the location from the portal's redirect and the size
 * from a HEAD request. Begin, the worker thread and SuspendDownload share the transfer fields.
 * SuspendDownload sets the suspend flag, aborts the request and waits for the worker, and
 * ResumeDownload goes on from the bytes already in the file. Unless it was suspended, the worker
 * reports progress at each whole percent and ends with DownloadCompleted or DownloadErrorOccured.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client.Interface;
using Microsoft.Extensions.Logging;

namespace GALRALIX.ConnectCaseCenter.AutoUpdate.Client
{
    /// <summary>
    /// Talks to the update portal: its health, update requests, and the download of a package
    /// on a worker thread that can be suspended and resumed.
    /// </summary>
    public class AutoUpdateClient : IAutoUpdateClient
    {
        private const int BufferSize = 81920;

        private readonly ILogger _logger;
        private readonly Uri _portalUri;
        /// <summary>
        /// Guards _transfer, _request, _clock and the reset of _bytesReceived between the calling
        /// thread and the worker's finally block.
        /// </summary>
        private readonly object _sync = new object();
        private Thread _transfer;
        private HttpWebRequest _request;
        private Stopwatch _clock;
        /// <summary>
        /// Counts only the bytes of the current transfer, because Begin resets it to 0. The worker
        /// adds with Interlocked.Add and GetDownloadSpeed reads with Interlocked.Read.
        /// </summary>
        private long _bytesReceived;
        /// <summary>
        /// Volatile, so the worker's read loop sees a suspend set on another thread without taking
        /// the lock.
        /// </summary>
        private volatile bool _suspended;

        public AutoUpdateClient(ILogger logger, string portalUrl)
        {
            _logger = logger;
            _portalUri = new Uri(portalUrl.TrimEnd('/') + "/");
        }

        /// <summary>
        /// Raised while bytes arrive, with the percentage of the package on disk.
        /// </summary>
        public event ProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>
        /// Raised when the package file is whole.
        /// </summary>
        public event EventHandler DownloadCompleted;

        /// <summary>
        /// Raised when the transfer fails.
        /// </summary>
        public event EventHandler DownloadErrorOccured;

        public bool IsServerAvailable()
        {
            try
            {
                // GetResponse throws a WebException for error statuses and failed connections, and
                // the catch turns that into false. A success other than 200 reaches the comparison
                // and also gives false.
                using (var response = (HttpWebResponse) CreateRequest(new Uri(_portalUri, "api/health"), "GET").GetResponse())
                {
                    _logger?.LogInformation("Portal {Portal} health: {Status}", _portalUri, response.StatusCode);
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception exc)
            {
                _logger?.LogWarning("Portal {Portal} not available: {Message}", _portalUri, exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the portal where the package of the application is for the region, and how large it is.
        /// </summary>
        /// <exception cref="NullReferenceException">The portal gives no package location (a region it does not serve).</exception>
        /// <exception cref="FileNotFoundException">There is no package at the location.</exception>
        public UpdateContext RequestUpdate(UpdateRequestInfo info, DirectoryInfo destination)
        {
            var query = string.Format("api/update?application={0}&version={1}&region={2}",
                Uri.EscapeDataString(info.Application.Name), info.Application.Version,
                Uri.EscapeDataString(info.RegionIsoThreeLettersName));
            var request = CreateRequest(new Uri(_portalUri, query), "GET");
            // Not following the redirect lets the Location header of the portal's own answer be
            // read; following it would fetch the package itself.
            request.AllowAutoRedirect = false;

            string location;
            using (var response = request.GetResponse())
            {
                location = response.Headers[HttpResponseHeader.Location];
            }
            if (location == null)
            {
                throw new NullReferenceException("The portal gave no package location for region " + info.RegionIsoThreeLettersName + ".");
            }

            // Resolving against the portal base accepts an absolute Location as it is and places a
            // relative one under the portal.
            var packageLocation = new Uri(_portalUri, location);
            long size;
            try
            {
                using (var response = CreateRequest(packageLocation, "HEAD").GetResponse())
                {
                    // This length becomes FileSizeInBytes, which the worker uses for the
                    // percentage and for the final size check.
                    size = response.ContentLength;
                }
            }
            catch (WebException exc) when ((exc.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                throw new FileNotFoundException("The portal holds no package at " + packageLocation + ".", exc);
            }

            // The file is named after the last segment of the unescaped path:
            // ".../packages/DEU/App_1.0.zip" becomes "App_1.0.zip" in the destination folder.
            var file = new FileInfo(Path.Combine(destination.FullName, Path.GetFileName(Uri.UnescapeDataString(packageLocation.AbsolutePath))));
            _logger?.LogInformation("Package {Location} ({Size} bytes) goes to {File}", packageLocation, size, file.FullName);
            return new UpdateContext(packageLocation, file, size);
        }

        /// <summary>
        /// Starts the transfer of the package into a new file and returns at once.
        /// </summary>
        public void StartDownload(ref UpdateContext context)
        {
            Begin(context, 0);
        }

        /// <summary>
        /// Continues the transfer after the bytes already on disk and returns at once.
        /// </summary>
        public void ResumeDownload(ref UpdateContext context)
        {
            // FileInfo keeps Exists and Length from when it last read them, so Refresh is needed
            // for a current offset. A missing file gives offset 0, which makes a full download
            // into a new file.
            context.File.Refresh();
            Begin(context, context.File.Exists ? context.File.Length : 0);
        }

        /// <summary>
        /// Stops the transfer; the partial file stays.
        /// </summary>
        public void SuspendDownload(ref UpdateContext context)
        {
            Thread transfer;
            lock (_sync)
            {
                // The flag is set before the abort so the worker treats the exception the abort
                // causes as a suspend, not as an error.
                _suspended = true;
                _request?.Abort();
                transfer = _transfer;
            }
            // The join happens outside the lock because the worker's finally block takes _sync;
            // joining while holding the lock would deadlock.
            transfer?.Join();
            _logger?.LogInformation("Download of {File} suspended", context.File.Name);
        }

        /// <summary>
        /// Bytes per second of the running transfer, 0 when none runs.
        /// </summary>
        public double GetDownloadSpeed()
        {
            lock (_sync)
            {
                if (_transfer == null || _suspended)
                {
                    return 0;
                }
                var seconds = _clock.Elapsed.TotalSeconds;
                // This is the average since Begin. For example, 5,242,880 bytes after 2.5 s gives
                // 2,097,152 bytes/s.
                return seconds > 0 ? Interlocked.Read(ref _bytesReceived) / seconds : 0;
            }
        }

        private void Begin(UpdateContext context, long offset)
        {
            var request = CreateRequest(context.PackageLocation, "GET");
            if (offset > 0)
            {
                // Asks for the bytes from offset to the end, which the worker appends to the
                // partial file.
                request.AddRange(offset);
            }
            lock (_sync)
            {
                // The fields are reset and the thread is started under the same lock, so
                // GetDownloadSpeed never pairs the new thread with the clock or counter of an
                // earlier transfer.
                _suspended = false;
                _request = request;
                _bytesReceived = 0;
                _clock = Stopwatch.StartNew();
                // The lambda captures this request and offset, so a later Begin that replaces the
                // fields doesn't change what this thread works on. IsBackground keeps the thread
                // from holding the process open.
                _transfer = new Thread(() => Transfer(context, request, offset)) { IsBackground = true };
                _transfer.Start();
            }
            _logger?.LogInformation("Download of {File} started at byte {Offset}", context.File.Name, offset);
        }

        private void Transfer(UpdateContext context, HttpWebRequest request, long offset)
        {
            bool whole;
            try
            {
                // The request is sent on the worker, which lets StartDownload and ResumeDownload
                // return at once.
                using (var response = request.GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = new FileStream(context.File.FullName, offset > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var buffer = new byte[BufferSize];
                    var percentage = -1;
                    int read;
                    // The flag is checked before each read, so a suspend ends the loop even when a
                    // read returns data after the abort.
                    while (!_suspended && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        // Flushing each chunk keeps the length on disk equal to what was written,
                        // which ResumeDownload takes as its offset.
                        output.Flush();
                        Interlocked.Add(ref _bytesReceived, read);
                        context.File.Refresh();
                        // output.Length includes bytes from an earlier run, so the percentage
                        // covers the whole package: 30 MB on disk of 120 MB gives 25. Multiplying
                        // before dividing, in long, keeps the whole-percent precision.
                        var current = (int) (output.Length * 100 / context.FileSizeInBytes);
                        if (current != percentage)
                        {
                            percentage = current;
                            // The event is raised on the worker thread, with the context as user
                            // state.
                            DownloadProgressChanged?.Invoke(this, new ProgressChangedEventArgs(current, context));
                        }
                    }
                }
                // A suspend raises no event and leaves the partial file for ResumeDownload.
                if (_suspended)
                {
                    return;
                }
                context.File.Refresh();
                // Only an exact match with the size from RequestUpdate counts as whole; a file
                // that is short or too long raises the error event.
                whole = context.File.Length == context.FileSizeInBytes;
                _logger?.LogInformation("Transfer of {File} ended with {Length} of {Size} bytes", context.File.Name, context.File.Length, context.FileSizeInBytes);
            }
            catch (Exception exc)
            {
                // After a suspend, the exception comes from Abort and is dropped without an event.
                if (_suspended)
                {
                    return;
                }
                _logger?.LogError("Transfer of {File} failed: {Message}", context.File.Name, exc.Message);
                whole = false;
            }
            finally
            {
                lock (_sync)
                {
                    // A newer Begin may already have put its own thread here, and clearing that
                    // would make GetDownloadSpeed report 0 for the running transfer.
                    if (_transfer == Thread.CurrentThread)
                    {
                        _transfer = null;
                    }
                }
            }

            // The events are raised after _transfer is cleared. A handler that starts a new
            // download therefore keeps its thread in the field.
            if (whole)
            {
                DownloadCompleted?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                DownloadErrorOccured?.Invoke(this, EventArgs.Empty);
            }
        }

        private static HttpWebRequest CreateRequest(Uri uri, string method)
        {
            var request = (HttpWebRequest) WebRequest.Create(uri);
            request.Method = method;
            return request;
        }
    }
}
