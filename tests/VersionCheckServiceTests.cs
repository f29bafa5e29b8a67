/*
 * Tests for VersionCheckService. They check when it reports an update against the running version,
 * and how it parses a version record fetched over HTTP. The fetch tests start a local HttpListener
 * that serves one canned response. They point the service at it through the process-wide
 * VERSION_URL environment variable and clear that variable afterwards.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Smart_Tool_Updata.Models;
using Smart_Tool_Updata.Services;
using Xunit;

namespace Smart_Tool_Updata.Tests
{
    public class VersionCheckServiceTests
    {
        [Fact]
        public void IsUpdateAvailable_OnlyForNewerVersion()
        {
            var service = new VersionCheckService();
            var current = service.GetCurrentVersion();

            // Uppercasing the current version must still not count as an update, so a difference
            // only in letter case is not treated as newer.
            Assert.False(service.IsUpdateAvailable(new VersionInfo { Version = current.ToUpperInvariant() }));
            Assert.True(service.IsUpdateAvailable(new VersionInfo { Version = "9.9.9" }));
            // An empty version string and a null record both give false rather than throwing.
            Assert.False(service.IsUpdateAvailable(new VersionInfo { Version = "" }));
            Assert.False(service.IsUpdateAvailable(null));
        }

        [Fact]
        public async Task GetLatestVersionAsync_ReadsRecordFromSetAddress()
        {
            // The downloadUrl value is wrapped in spaces and backticks, and the assertion on
            // DownloadUrl expects both to be stripped.
            var body = "{\"version\":\"3.3.0\",\"releaseNotes\":[\"一\",\"二\"],\"downloadUrl\":\" `https://example.com/a.zip` \",\"mandatory\":true,\"releaseDate\":\"2026-12-01\"}";

            var info = await FetchFrom(200, body);

            Assert.Equal("3.3.0", info.Version);
            Assert.Equal(new[] { "一", "二" }, info.ReleaseNotes);
            Assert.Equal("https://example.com/a.zip", info.DownloadUrl);
            Assert.True(info.Mandatory);
            Assert.Equal("2026-12-01", info.ReleaseDate);
        }

        [Fact]
        public async Task GetLatestVersionAsync_ErrorStatusOrBadBody_GivesNull()
        {
            // Valid JSON behind a 500 status still gives null, so the status code alone decides
            // failure.
            Assert.Null(await FetchFrom(500, "{\"version\":\"3.3.0\"}"));
            Assert.Null(await FetchFrom(200, "not json"));
        }

        /// <summary>
        /// Serves one response on 127.0.0.1 and fetches it through the VERSION_URL setting.
        /// </summary>
        private static async Task<VersionInfo> FetchFrom(int status, string body)
        {
            // Binding to port 0 lets the OS choose a free port, and the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = $"http://127.0.0.1:{port}/violet.json";
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Answers exactly one request and then closes the response.
            var serve = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            });

            Environment.SetEnvironmentVariable("VERSION_URL", url);
            try
            {
                var service = new VersionCheckService();
                var info = await service.GetLatestVersionAsync();
                service.Dispose();
                // The request must have reached this server, not the fixed address.
                Assert.Same(serve, await Task.WhenAny(serve, Task.Delay(5000)));
                return info;
            }
            finally
            {
                // Cleared in finally so later tests do not inherit the local address, even if the
                // fetch or assertion throws.
                Environment.SetEnvironmentVariable("VERSION_URL", null);
            }
        }
    }
}
