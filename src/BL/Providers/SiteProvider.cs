namespace BrineTor.BL.Providers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using BrineTor.BL.Services;
    using BrineTor.Utils;

    /// <summary>
    /// Downloads from the site named by a Providers value: its page for each resolution lists the
    /// pictures of that resolution.
    /// </summary>
    internal class SiteProvider : IProvider
    {
        private static readonly Regex PictureLink = new Regex("(?:href|src)\\s*=\\s*[\"']([^\"']+\\.(?:jpe?g|png))[\"']", RegexOptions.IgnoreCase);
        private readonly Providers _provider;

        public SiteProvider(Providers provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// A picture already in the folder or excluded by the user is not downloaded again. A
        /// resolution whose page can't be had is logged and skipped.
        /// </summary>
        public IList<string> Download(IList<string> resolutions, string folder)
        {
            var saved = new List<string>();
            folder = Directory.CreateDirectory(folder).FullName;
            using (var client = Util.CreateWebClient())
            {
                foreach (var resolution in resolutions)
                {
                    var page = new Uri("http://www." + _provider.ToString().ToLowerInvariant() + ".example/" + resolution + "/");
                    string html;
                    try
                    {
                        html = client.DownloadString(page);
                    }
                    catch (WebException ex)
                    {
                        Util.LogException(ex, page.ToString());
                        continue;
                    }

                    foreach (Match link in PictureLink.Matches(html))
                    {
                        var address = new Uri(page, link.Groups[1].Value);
                        var file = Path.Combine(folder, Path.GetFileName(address.LocalPath));
                        if (!address.AbsoluteUri.Contains(resolution) || File.Exists(file) || WallPaperServices.getExcludeWallPaper(file) > 0)
                        {
                            continue;
                        }

                        client.DownloadFile(address, file);
                        saved.Add(file);
                    }
                }
            }

            return saved;
        }
    }
}
