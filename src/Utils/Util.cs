namespace BrineTor.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using BrineTor.BL.Services;
    using BrineTor.Data;
    using BrineTor.Properties;
    using Microsoft.Win32;

    /// <summary>
    /// Wallpaper, start-up, logging and web helpers shared by the windows, the services and the
    /// scheduler job. Nothing here names a WPF type.
    /// </summary>
    internal static class Util
    {
        private const int SpiSetDeskWallpaper = 20;
        private const int SpifUpdateIniFileAndSendChange = 3;
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string IpEchoUrl = "http://checkip.dyndns.org/";
        private const string NewsUrl = "http://www.wallpaper-app.example/news.xml";
        private const string StatsUrl = "http://www.wallpaper-app.example/stats?event=";
        private static readonly string[] PicturePatterns = { "*.png", "*.jpg", "*.jpeg" };

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        /// <summary>
        /// Appends the exception to BrineTor.log beside the program. Logging must never fail the
        /// caller, so its own errors are swallowed.
        /// </summary>
        public static void LogException(Exception ex, string info = null)
        {
            try
            {
                var logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrineTor.log");
                File.AppendAllText(logPath, DateTime.Now.ToString("s") + " " + (info ?? string.Empty) + Environment.NewLine + ex + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives the database path of a connection string of the form data source="folder\file".
        /// </summary>
        public static string ParseConnectionString(string connectionString)
        {
            return Regex.Match(connectionString, "data source=\"?([^\";]*)\"?", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public static Version GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static TimeSpan GetDuration(int value, Units unit)
        {
            switch (unit)
            {
                case Units.Hours:
                    return TimeSpan.FromHours(value);
                case Units.Days:
                    return TimeSpan.FromDays(value);
                default:
                    return TimeSpan.FromMinutes(value);
            }
        }

        public static TimeSpan GetDurationUpdate(int value, UpdateUnits unit)
        {
            switch (unit)
            {
                case UpdateUnits.Hours:
                    return TimeSpan.FromHours(value);
                case UpdateUnits.Weeks:
                    return TimeSpan.FromDays(7 * value);
                default:
                    return TimeSpan.FromDays(value);
            }
        }

        public static void AddToStartup(string name, string path)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.SetValue(name, "\"" + path + "\"");
            }
        }

        public static void RemoveToStartup(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.DeleteValue(name, false);
            }
        }

        /// <summary>
        /// Sets the desktop wallpaper and, when the desktop took it, remembers it as the current
        /// one. An empty path clears the wallpaper.
        /// </summary>
        public static bool ChangeWallPaper(string path)
        {
            var done = SystemParametersInfo(SpiSetDeskWallpaper, 0, path, SpifUpdateIniFileAndSendChange) != 0;
            if (done)
            {
                Settings.Default.CurrentWallPaper = path;
                Settings.Default.Save();
            }

            return done;
        }

        /// <summary>
        /// Lists the png, jpg and jpeg files of a provider: the included folders for Own, else the
        /// provider's folder under path. A folder that does not exist has no pictures.
        /// </summary>
        public static IList<string> LoadImage(Providers provider, string path)
        {
            IEnumerable<string> folders = provider == Providers.Own
                ? WallPaperServices.GetIncludedFolders() ?? new List<string>()
                : new List<string> { Path.Combine(path, provider.ToString()) };
            var files = new List<string>();
            foreach (var folder in folders)
            {
                var dirInfo = new DirectoryInfo(folder);
                if (!dirInfo.Exists)
                {
                    continue;
                }

                foreach (var pattern in PicturePatterns)
                {
                    files.AddRange(dirInfo.GetFiles(pattern, SearchOption.AllDirectories).Select(file => file.FullName));
                }
            }

            return files;
        }

        /// <summary>
        /// The one maker of web clients: it goes through the proxy of the Proxy tab when that is
        /// in use, else through the system's default proxy.
        /// </summary>
        public static WebClient CreateWebClient()
        {
            var settings = Settings.Default;
            var client = new WebClient();
            if (settings.UseProxy)
            {
                var proxy = new WebProxy(settings.ProxyIp + ":" + settings.ProxyPort);
                if (!string.IsNullOrEmpty(settings.ProxyLogin))
                {
                    proxy.Credentials = new NetworkCredential(settings.ProxyLogin, settings.ProxyPwd);
                }

                client.Proxy = proxy;
            }

            return client;
        }

        /// <summary>
        /// The machine's address as the IP echo service sees it, or empty when it can't be had.
        /// </summary>
        public static string GetExternalIp()
        {
            try
            {
                using (var client = CreateWebClient())
                {
                    var match = Regex.Match(client.DownloadString(IpEchoUrl), @"\b\d{1,3}(\.\d{1,3}){3}\b");
                    return match.Success ? match.Value : string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogException(ex, IpEchoUrl);
                return string.Empty;
            }
        }

        /// <summary>
        /// The news on the server when it is newer than lastId, else null.
        /// </summary>
        public static News GetLatestNews(int lastId)
        {
            try
            {
                using (var client = CreateWebClient())
                using (var reader = new StringReader(client.DownloadString(NewsUrl)))
                {
                    var news = (News)new XmlSerializer(typeof(News)).Deserialize(reader);
                    return news.Id > lastId ? news : null;
                }
            }
            catch (Exception ex)
            {
                LogException(ex, NewsUrl);
                return null;
            }
        }

        /// <summary>
        /// Tells the web site's statistics that an event happened; a failure is only logged.
        /// </summary>
        public static void NotifyEvent(string name)
        {
            try
            {
                using (var client = CreateWebClient())
                {
                    client.DownloadString(StatsUrl + Uri.EscapeDataString(name));
                }
            }
            catch (Exception ex)
            {
                LogException(ex, name);
            }
        }
    }
}
