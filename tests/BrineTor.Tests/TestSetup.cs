namespace BrineTor.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using BrineTor.Properties;
    using WebSites;
    using Xunit;

    /// <summary>
    /// Temporary folders holding picture files; the user32 stand-in only needs them readable.
    /// </summary>
    internal static class TestFiles
    {
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "brinetor-" + Guid.NewGuid())).FullName;
        }

        public static IList<string> Pictures(string folder, params string[] names)
        {
            Directory.CreateDirectory(folder);
            var paths = names.Select(name => Path.Combine(folder, name)).ToList();
            paths.ForEach(path => File.WriteAllText(path, "picture"));
            return paths;
        }

        /// <summary>
        /// Runs a call that may never return on a thread of its own, and fails when it has not
        /// returned within 20 seconds.
        /// </summary>
        public static void Within(Action call)
        {
            Assert.True(Task.Run(call).Wait(TimeSpan.FromSeconds(20)), "the call did not return");
        }
    }

    /// <summary>
    /// Starts the web sites' stand-in on a loopback port and points the program's proxy settings
    /// at it.
    /// </summary>
    public sealed class WebFixture : IDisposable
    {
        private readonly SiteServer _server;
        private readonly string _root = TestFiles.NewFolder();

        public WebFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new SiteServer(_root, Port);
            Settings.Default.UseProxy = true;
            Settings.Default.ProxyIp = "127.0.0.1";
            Settings.Default.ProxyPort = Port.ToString();
            Settings.Default.ProxyLogin = string.Empty;
        }

        public int Port { get; private set; }

        /// <summary>
        /// Makes the site answer url with content; a url ending in / is a folder's index.html.
        /// </summary>
        public void Serve(string url, string content)
        {
            var uri = new Uri(url);
            var path = Path.Combine(_root, uri.Host, uri.AbsolutePath.TrimStart('/'));
            path = url.EndsWith("/") ? Path.Combine(path, "index.html") : path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Dispose()
        {
            _server.Dispose();
            Settings.Default.UseProxy = false;
        }
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebFixture>
    {
    }
}
