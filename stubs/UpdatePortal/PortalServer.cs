// Stand-in for the GALRALIX update portal (the real one is not to be had): a small HTTP server on a
// loopback URL that answers the health request, the update request and the package download with
// range requests, from a folder that holds one subfolder per served region with the package zips.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace GALRALIX.UpdatePortal
{
    /// <summary>
    /// Serves <c>api/health</c>, <c>api/update?application=&amp;version=&amp;region=</c> and
    /// <c>packages/REGION/APPLICATION_VERSION.zip</c> out of <c>packageFolder/REGION/</c>.
    /// </summary>
    public class PortalServer
    {
        private const int BufferSize = 81920;

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _packageFolder;

        public PortalServer(string prefix, string packageFolder)
        {
            _listener.Prefixes.Add(prefix);
            _packageFolder = packageFolder;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops the open connections.
        /// </summary>
        public void Stop()
        {
            _listener.Abort();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                new Thread(() => Serve(context)) { IsBackground = true }.Start();
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                if (segments.Length == 2 && segments[0] == "api" && segments[1] == "health")
                {
                    response.StatusCode = (int) HttpStatusCode.OK;
                }
                else if (segments.Length == 2 && segments[0] == "api" && segments[1] == "update")
                {
                    AnswerUpdate(context.Request, response);
                }
                else if (segments.Length == 3 && segments[0] == "packages" && IsName(segments[1]) && IsName(segments[2]))
                {
                    AnswerPackage(context.Request, response, Path.Combine(_packageFolder, segments[1], segments[2]));
                }
                else
                {
                    response.StatusCode = (int) HttpStatusCode.NotFound;
                }
                response.Close();
            }
            catch (Exception)
            {
                response.Abort(); // the client or the listener went away
            }
        }

        /// <summary>
        /// Redirects to the package's location where the region is served; no location otherwise.
        /// </summary>
        private void AnswerUpdate(HttpListenerRequest request, HttpListenerResponse response)
        {
            var application = request.QueryString["application"];
            var version = request.QueryString["version"];
            var region = request.QueryString["region"];
            if (!IsName(application) || !IsName(version) || !IsName(region) || !Directory.Exists(Path.Combine(_packageFolder, region)))
            {
                response.StatusCode = (int) HttpStatusCode.NoContent;
                return;
            }
            response.StatusCode = (int) HttpStatusCode.Found;
            response.RedirectLocation = string.Format("{0}://{1}/packages/{2}/{3}_{4}.zip",
                request.Url.Scheme, request.Url.Authority, region, application, version);
        }

        private static void AnswerPackage(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            if (!File.Exists(path))
            {
                response.StatusCode = (int) HttpStatusCode.NotFound;
                return;
            }
            using (var package = File.OpenRead(path))
            {
                long start = 0;
                var end = package.Length - 1;
                var range = Regex.Match(request.Headers["Range"] ?? "", @"^bytes=(\d+)-(\d*)$");
                if (range.Success)
                {
                    start = long.Parse(range.Groups[1].Value);
                    if (range.Groups[2].Length > 0)
                    {
                        end = Math.Min(end, long.Parse(range.Groups[2].Value));
                    }
                    response.StatusCode = (int) HttpStatusCode.PartialContent;
                    response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, end, package.Length));
                }
                response.AddHeader("Accept-Ranges", "bytes");
                response.ContentType = "application/zip";
                response.ContentLength64 = end - start + 1;
                if (request.HttpMethod == "HEAD")
                {
                    return;
                }

                package.Position = start;
                var buffer = new byte[BufferSize];
                var left = end - start + 1;
                int read;
                while (left > 0 && (read = package.Read(buffer, 0, (int) Math.Min(buffer.Length, left))) > 0)
                {
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
        }

        private static bool IsName(string value)
        {
            return !string.IsNullOrEmpty(value) && char.IsLetterOrDigit(value[0])
                && value.All(c => char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == '-');
        }
    }
}
