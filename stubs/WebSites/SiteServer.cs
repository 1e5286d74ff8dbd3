// Stand-in for the web sites BrineTor talks to: the wallpaper sites, the version feed, the IP echo
// service and the news server. It listens on a loopback port as the HTTP proxy that the program's
// proxy settings (or the system's default proxy) point at, and answers http://HOST/PATH from the
// file ROOT/HOST/PATH (query string ignored). A folder gives its index.html when there, else a page
// with one link per file in it; anything else is 404. It never reaches the internet.
namespace WebSites
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;

    public sealed class SiteServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;

        public SiteServer(string root, int port)
        {
            _root = root;
            _listener.Prefixes.Add("http://*:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new SiteServer(args[0], int.Parse(args[1])))
            {
                Console.WriteLine("Serving " + args[0] + " as a proxy on port " + args[1] + "; Enter stops.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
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
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var url = context.Request.Url;
            var path = Path.Combine(_root, url.Host, Uri.UnescapeDataString(url.AbsolutePath).TrimStart('/'));
            byte[] body = null;
            if (Directory.Exists(path))
            {
                var index = Path.Combine(path, "index.html");
                body = File.Exists(index) ? File.ReadAllBytes(index) : Encoding.UTF8.GetBytes(FolderPage(path));
            }
            else if (File.Exists(path))
            {
                body = File.ReadAllBytes(path);
            }

            using (var response = context.Response)
            {
                response.StatusCode = body == null ? 404 : 200;
                body = body ?? Encoding.UTF8.GetBytes("Not found");
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private static string FolderPage(string folder)
        {
            var links = Directory.GetFiles(folder).Select(Path.GetFileName)
                .Select(name => "<a href=\"" + Uri.EscapeDataString(name) + "\">" + WebUtility.HtmlEncode(name) + "</a><br>");
            return "<html><body>" + string.Concat(links) + "</body></html>";
        }
    }
}
