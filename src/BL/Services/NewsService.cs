/*
 * Loads a syndication feed and reads the first item's title as a version string. CheckVersion
 * returns that item only when its version is newer than the installed one. GetLastNews turns an id
 * string into an int and delegates to Util.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml;

namespace BrineTor.BL.Services
{
    using BrineTor.Data;

    using Utils;

    using Version = System.Version;

    internal class NewsService
    {
        /// <summary>
        /// Network, XML and version-parsing failures are logged and give null. The finally block
        /// closes the reader on every path. Example: a title of "2.1.0" against an installed 2.0.5
        /// compares greater than zero, so the item is returned.
        /// </summary>
        public static SyndicationItem CheckVersion()
        {
            XmlReader newsReader = null;
            try
            {
                Version latestVersion = null;
                SyndicationItem lastItem = null;
                newsReader = XmlReader.Create("http://wallpaper-news.example/feeds/posts/default");
                var newsFeed = SyndicationFeed.Load(newsReader);
                if (newsFeed != null)
                {
                    // The loop reads only the first item, then breaks.
                    foreach (var item in newsFeed.Items)
                    {
                        latestVersion = new Version(item.Title.Text);
                        lastItem = item;
                        break;
                    }
                }

                var installedVersion = Util.GetAppVersion();
                if (latestVersion != null && installedVersion != null && (latestVersion.CompareTo(installedVersion) > 0))
                {
                    return lastItem;
                }

                return null;
            }
            catch (Exception ex)
            {
                Util.LogException(ex);
            }
            finally
            {
                if (newsReader != null)
                {
                    newsReader.Close();
                }
            }

            return null;
        }

        public static News GetLastNews(string id)
        {
            // A blank or non-numeric id leaves idInt at 0, because TryParse writes 0 when it
            // fails.
            int idInt = 0;
            if (!string.IsNullOrWhiteSpace(id))
            {
                int.TryParse(id, out idInt);
            }

            return Util.GetLatestNews(idInt);
        }
    }
}
