/*
 * Startup points the working directory at the program folder, loads the English resource
 * dictionary, builds the rotation timer from the saved settings, shows the tray icon and starts
 * the scheduler job. Exit disposes the icon and stops the job. Timer ticks and tray clicks reach
 * the window through Application.MainWindow, either cast to MainWindow or searched for the
 * TrayMenu resource, so they need that window to exist.
 */
namespace BrineTor
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;
    using BrineTor.AllTask;
    using BrineTor.Properties;
    using BrineTor.Utils;
    using Application = System.Windows.Application;
    using ContextMenu = System.Windows.Controls.ContextMenu;

    /// <summary>
    /// Lives in the tray: the icon's right click opens MainWindow's TrayMenu, a double click opens
    /// the window. The rotation timer and the scheduler job change the wallpaper.
    /// </summary>
    public partial class App : Application
    {
        private readonly AllJob _allJob = new AllJob();
        private NotifyIcon _notifyIcon;

        public ResourceDictionary LoadedLanguageResourceDictionary { get; private set; }

        public string Ip { get; set; }

        public DispatcherTimer Timer { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The database path is relative, and a start from the Run key is in another folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            LoadedLanguageResourceDictionary = new ResourceDictionary
            {
                Source = new Uri("/BrineTor;component/Languages/en-US.xaml", UriKind.Relative)
            };

            var settings = Settings.Default;
            Timer = new DispatcherTimer();
            Timer.Tick += Timer_Tick;
            // A blank RefreshUnit counts as minutes, and any other text must be a Units name or
            // Enum.Parse throws; for example, 2 with "Hours" gives a two-hour interval.
            Timer.Interval = Util.GetDuration(settings.RefreshIntervall, string.IsNullOrWhiteSpace(settings.RefreshUnit)
                ? Units.Minutes : (Units)Enum.Parse(typeof(Units), settings.RefreshUnit));
            // The timer is built and wired even when it is not started, so Timer is not null after
            // startup; an interval of zero or less leaves it stopped.
            if (settings.RefreshIntervall > 0)
                Timer.Start();

            _notifyIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = "BrineTor", Visible = true };
            _notifyIcon.MouseClick += NotifyIcon_MouseClick;
            _notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            _allJob.StartJob();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            _notifyIcon.Dispose();
            // False means the shutdown does not wait for a running job to finish.
            _allJob.Shutdown(false);
        }

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so the window can be used here directly.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ((MainWindow)MainWindow).ChangeWallpaper();
        }

        private void NotifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                ((ContextMenu)MainWindow.FindResource("TrayMenu")).IsOpen = true;
        }

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ApplicationCommands.Open.Execute(null, MainWindow);
        }
    }
}
