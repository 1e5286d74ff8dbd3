/*
 * Tests the network parts against the local site server shared through the "web" collection, whose
 * fixture points the program's proxy settings at that server. Serve writes each page as a file. A
 * provider download, the version feed check, the news check and the external address lookup are
 * then run against those files.
 */
namespace BrineTor.Tests
{
    using System.IO;
    using System.Linq;
    using System.Net;
    using BrineTor.BL.Providers;
    using BrineTor.BL.Services;
    using BrineTor.Data;
    using BrineTor.Utils;
    using Xunit;

    [Collection("web")]
    public class WebTests
    {
        /// <summary>
        /// Shared by every test in the collection, so files served by one test stay for the others.
        /// </summary>
        private readonly WebFixture _web;

        public WebTests(WebFixture web)
        {
            _web = web;
        }

        [Fact]
        public void SiteDownloadSavesNewPicturesOfEnabledResolutions()
        {
            // The 1920x1080 pictures are served with no index page, while 1280x800 and 1600x900
            // have index pages linking their pictures.
            _web.Serve("http://www.goodfon.example/1920x1080/sea.jpg", "sea");
            _web.Serve("http://www.goodfon.example/1920x1080/hill.png", "hill");
            _web.Serve("http://www.goodfon.example/1920x1080/town.jpg", "town");
            _web.Serve("http://www.goodfon.example/1280x800/", "<a href=\"/1280x800/lake.jpg\">lake</a>");
            _web.Serve("http://www.goodfon.example/1280x800/lake.jpg", "lake");
            // The index holds a thumbnail image and an absolute link; among the saved files only
            // dune.jpg is expected.
            _web.Serve("http://www.goodfon.example/1600x900/", "<img src=\"/thumbs/dune.jpg\"><a href=\"http://www.goodfon.example/1600x900/dune.jpg\">");
            _web.Serve("http://www.goodfon.example/1600x900/dune.jpg", "dune");
            var folder = Path.Combine(TestFiles.NewFolder(), "GoodFon");
            // town.jpg is excluded by its full path in the target folder, so it must not be saved.
            WallPaperServices.addExcludeWallPaper(Path.Combine(folder, "town.jpg"));
            var disabled = ResolutionServices.GetResolutions().Cast<Resolution>().Single(r => r.Name == "1280x800");
            // Disabling 1280x800 drops lake.jpg from the expected files.
            disabled.Enabled = false;
            ResolutionServices.UpdateResolutions(new[] { disabled });
            try
            {
                var provider = new SiteProvider(Providers.GoodFon);
                var saved = provider.Download(ResolutionServices.GetEnabledResolutions(), folder);

                var expected = new[] { "dune.jpg", "hill.png", "sea.jpg" }.Select(name => Path.Combine(folder, name));
                // Saved paths may come back in any order, so they are sorted before comparing with
                // dune, hill and sea.
                Assert.Equal(expected, saved.OrderBy(f => f));
                Assert.Equal("sea", File.ReadAllText(Path.Combine(folder, "sea.jpg")));
                Assert.Equal(3, Directory.GetFiles(folder).Length);
                // A second download into the same folder returns nothing, since each picture is
                // already there.
                Assert.Empty(provider.Download(ResolutionServices.GetEnabledResolutions(), folder));
            }
            finally
            {
                disabled.Enabled = true;
                ResolutionServices.UpdateResolutions(new[] { disabled });
            }
        }

        [Fact]
        public void NewVersionIsOnlyOfferedWhenAboveTheInstalledOne()
        {
            var installed = Util.GetAppVersion();
            var above = new System.Version(installed.Major, installed.Minor, installed.Build, installed.Revision + 1);
            var systemProxy = WebRequest.DefaultWebProxy;
            // For the feed check the default proxy is pointed at the local server, then restored
            // in finally.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _web.Port);
            try
            {
                // When the higher version is the first entry, its title comes back; with the
                // entries swapped the result is null.
                _web.Serve(FeedUrl, Feed(above.ToString(), installed.ToString()));
                Assert.Equal(above.ToString(), NewsService.CheckVersion().Title.Text);

                _web.Serve(FeedUrl, Feed(installed.ToString(), above.ToString()));
                Assert.Null(NewsService.CheckVersion());
            }
            finally
            {
                WebRequest.DefaultWebProxy = systemProxy;
            }
        }

        [Fact]
        public void NewsIsGivenOnlyWhenNewerThanTheLastShown()
        {
            _web.Serve("http://www.wallpaper-app.example/news.xml",
                "<News><Id>5</Id><Ip></Ip><Title>Spring</Title><Message>New sites</Message></News>");

            // Id 5 is newer than 4, so the news is given; equal to 5 gives null; a value that is
            // not a number still yields the news.
            Assert.Equal("New sites", NewsService.GetLastNews("4").Message);
            Assert.Null(NewsService.GetLastNews("5"));
            Assert.Equal(5, NewsService.GetLastNews("none").Id);
        }

        [Fact]
        public void ExternalAddressIsFetchedOnceAndCached()
        {
            // Before any page is served, the lookup gives an empty string.
            Assert.Equal(string.Empty, DatabaseServices.GetIp());
            _web.Serve("http://checkip.dyndns.org/", "<html><body>Current IP Address: 198.51.100.7</body></html>");
            Assert.Equal("198.51.100.7", DatabaseServices.GetIp());

            _web.Serve("http://checkip.dyndns.org/", "<html><body>Current IP Address: 198.51.100.9</body></html>");
            // The changed page is ignored, because the first address found is cached.
            Assert.Equal("198.51.100.7", DatabaseServices.GetIp());
        }

        private const string FeedUrl = "http://wallpaper-news.example/feeds/posts/default";

        /// <summary>
        /// Builds an Atom feed with one entry per title in the given order, each titled with its
        /// version string.
        /// </summary>
        private static string Feed(params string[] titles)
        {
            var entries = titles.Select(title => "<entry><id>urn:" + title + "</id><title>" + title
                + "</title><updated>2026-01-01T00:00:00Z</updated><content type=\"html\">&lt;p&gt;Notes&lt;/p&gt;</content></entry>");
            return "<feed xmlns=\"http://www.w3.org/2005/Atom\"><id>urn:news</id><title>News</title>"
                + "<updated>2026-01-01T00:00:00Z</updated>" + string.Concat(entries) + "</feed>";
        }
    }
}
