/*
 * Runs a wallpaper application's main window. The constructor starts one background worker that
 * checks for a new version or the latest news, and a second that updates a launch counter and can
 * lead to a donate page. It also registers a Windows+W hotkey and fills every settings control
 * from Settings.Default. Minimizing or closing only hides the window; a real close happens only
 * through the context menu, which sets _isClose. Wallpapers change through random picks from
 * WallPaperServices, and downloads run through the visible provider controls in mainStack. Each
 * Apply button writes one group of controls back to the settings and saves them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceModel.Syndication;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using BrineTor.BL.Services;
using BrineTor.Data;
using BrineTor.Properties;
using BrineTor.Utils;
using BrineTor.Windows;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace BrineTor
{
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        private const string StartUpKeyName = "BrineTor";
        /// <summary>
        /// Does the client IP lookup, the version check and the news fetch off the UI thread; its
        /// completion handler displays whatever those calls stored in _objNewVersion and _news.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Reads and updates the launch counter; it is started only after DatabaseServices.Upgrade
        /// has run in the constructor.
        /// </summary>
        private readonly BackgroundWorker _backgroundCount = new BackgroundWorker();
        /// <summary>
        /// Non-null when the version check returned an item; in that case news is neither fetched
        /// nor shown.
        /// </summary>
        private SyndicationItem _objNewVersion;
        /// <summary>
        /// Last state other than Minimized, restored by ShowMain because minimizing hides the
        /// window.
        /// </summary>
        private WindowState _currentWindowState = WindowState.Normal;
        /// <summary>
        /// Set only by the context-menu close; while false, MainPage_Closing cancels the close and
        /// hides instead.
        /// </summary>
        private bool _isClose;
        private KeyboardHook _keyBoardHook;
        /// <summary>
        /// Polls every 10 minutes; each tick compares the time since LastUpdate with the configured
        /// download interval, so this interval is a check rate, not the download period.
        /// </summary>
        private readonly DispatcherTimer _downloadTimer = new DispatcherTimer();
        /// <summary>
        /// Written by the count worker on its thread and read, then cleared, on the UI thread in
        /// the completion handler.
        /// </summary>
        private bool _showDonateMessage;
        private News _news;

        public MainWindow()
        {
            InitializeComponent();
            // The startup worker is launched before the rest of the setup; its completed handler
            // runs on the UI thread once DoWork ends, even if DoWork logged an exception.
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.RunWorkerAsync();

            _backgroundCount.DoWork += _backgroundCount_DoWork;
            _backgroundCount.RunWorkerCompleted += _backgroundCount_RunWorkerCompleted;

            _keyBoardHook = new KeyboardHook(ModifierKeys.Windows, System.Windows.Forms.Keys.W, this);
            _keyBoardHook.HotKeyPressed += _keyBoardHook_HotKeyPressed;
            _downloadTimer.Tick += _downloadTimer_Tick;
            _downloadTimer.Interval = TimeSpan.FromMinutes(10);

            var userSettings = BrineTor.Properties.Settings.Default;
            lblVersion.Text += " " + Util.GetAppVersion();
            if (userSettings.AutoUpdate)
                _downloadTimer.Start();
            Title += " " + Util.GetAppVersion();
            ShowHideProviders();
            // Upgrade returns a version only when the database was upgraded; null means no dialog.
            int? version = DatabaseServices.Upgrade();
            if(version!=null)
                new MessageBoxYesNo(((App)Application.Current).LoadedLanguageResourceDictionary["DBUpgradeSucess"] +version.ToString(), false, false).ShowDialog();

            _backgroundCount.RunWorkerAsync();
            lstResults.DataContext = WallPaperServices.GetIncludedFolders();

            IList resolutions = ResolutionServices.GetResolutions();
            if (resolutions != null)
            {
                // One checkbox per stored resolution, with Content set to its Name; ApplyRes_Click
                // matches on that text to write Enabled back.
                foreach (Resolution item in resolutions)
                {
                    CheckBox chk = new CheckBox();
                    chk.Content = item.Name;
                    chk.IsChecked = item.Enabled;
                    chk.Margin = new Thickness(5,0,0,0);
                    wrpResolutions.Children.Add(chk);
                }
            }

            chkBing.IsChecked = userSettings.Bing;
            chkInterfaceLIFT.IsChecked = userSettings.InterfaceLIFT;
            chkRandomizer.IsChecked = userSettings.Randomizer;
            chkreWalls.IsChecked = userSettings.reWalls;
            chkSkinsBe.IsChecked = userSettings.SkinsBe;
            chkwallBase.IsChecked = userSettings.wallBase;
            chkGoodFon.IsChecked = userSettings.GoodFon;
            // Both combo boxes list the enum values, so SelectedValue below must be an enum
            // member, not a string.
            cboRefreshUnit.DataContext = Enum.GetValues(typeof(Units));
            cboUpdateUnits.DataContext = Enum.GetValues(typeof(UpdateUnits));
            chkAutoStart.IsChecked = userSettings.AutoSart;
            // Mirrors what chkAutoUpdate_Checked and chkAutoUpdate_Unchecked do, since setting
            // IsChecked here may not raise those handlers before the controls are ready.
            if (userSettings.AutoUpdate)
            {
                chkAutoUpdate.IsChecked = true;
                txtUpdateIntervall.IsEnabled = true;
                cboUpdateUnits.IsEnabled = true;
                lblAutoDownload.IsEnabled = true;
            }
            else
            {
                chkAutoUpdate.IsChecked = false;
                txtUpdateIntervall.IsEnabled = false;
                cboUpdateUnits.IsEnabled = false;
                lblAutoDownload.IsEnabled = false;
            }
            
            txtRefreshTime.Text = userSettings.RefreshIntervall.ToString(CultureInfo.InvariantCulture);
            // Units are stored as text and parsed back; an empty value falls back to Minutes here
            // and Days below, and an unknown name makes Enum.Parse throw.
            if (!string.IsNullOrWhiteSpace(userSettings.RefreshUnit))
                cboRefreshUnit.SelectedValue = Enum.Parse(typeof(Units), userSettings.RefreshUnit);
            else
                cboRefreshUnit.SelectedValue = Units.Minutes;

            txtUpdateIntervall.Text = userSettings.UpdateIntervall.ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(userSettings.UpdateUnit))
                cboUpdateUnits.SelectedValue = Enum.Parse(typeof(UpdateUnits), userSettings.UpdateUnit);
            else
                cboUpdateUnits.SelectedValue = UpdateUnits.Days;
            // An empty path shows the user's Documents folder; it is only displayed and is not
            // saved until Preferences are applied.
            if (string.IsNullOrWhiteSpace(userSettings.WallPapersPath))
                txtFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            else
                txtFolder.Text = userSettings.WallPapersPath;


            GboUseProxy.IsChecked = userSettings.UseProxy;
            // Proxy text boxes are enabled only while the proxy option is on.
            EnableControl(userSettings.UseProxy);
            TxtIp.Text = userSettings.ProxyIp;
            TxtLogin.Text = userSettings.ProxyLogin;
            TxtPort.Text = userSettings.ProxyPort;
            TxtPwd.Text = userSettings.ProxyPwd;
        }

        private void _keyBoardHook_HotKeyPressed(KeyboardHook obj)
        {
            ChangeWallpaper();
        }

        private void _downloadTimer_Tick(object sender, EventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;

            // For example, with an update duration of 2 days and LastUpdate 3 days ago, ts exceeds
            // objDuration and a download runs; DownloadImages then resets LastUpdate, so later
            // ticks skip until the interval passes again.
            TimeSpan ts = DateTime.Now.Subtract(settings.LastUpdate);
            TimeSpan objDuration = Util.GetDurationUpdate(settings.UpdateIntervall,
                string.IsNullOrWhiteSpace(settings.UpdateUnit) ? UpdateUnits.Days
                    : (UpdateUnits)Enum.Parse(typeof(UpdateUnits), settings.UpdateUnit));
            if (ts > objDuration)
                DownloadImages();
        }

        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The IP is cached on App and fetched only when none is stored yet.
                if (string.IsNullOrWhiteSpace(((App)Application.Current).Ip))
                    ((App)Application.Current).Ip = DatabaseServices.GetIp();
                _objNewVersion = NewsService.CheckVersion();
                // News is looked up only when no new version was found, starting from the last
                // message id saved in settings.
                if (_objNewVersion==null)
                    _news = NewsService.GetLastNews(BrineTor.Properties.Settings.Default.LastMessage);

                Util.NotifyEvent("Start");
            }
            catch (Exception ex)
            {
                Util.LogException(ex);
            }
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_objNewVersion != null)
            {
                // The version item's content is read as TextSyndicationContent, converted from
                // HTML to XAML and parsed into a FlowDocument for the viewer.
                string xaml = HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(((TextSyndicationContent)_objNewVersion.Content).Text, true);
                var fd = (FlowDocument)XamlReader.Parse(xaml);
                var viewer = new NewsViewer { DataContext = new News { Title = _objNewVersion.Title.Text } };
                viewer.docViewer.Document = fd;
                viewer.ShowDialog();
            }
            if (_news != null && _objNewVersion==null )
            {
                // News with no Ip is shown to everyone; otherwise it is shown only when its Ip
                // equals this client's cached IP.
                if (string.IsNullOrWhiteSpace(_news.Ip) || _news.Ip ==((App)Application.Current).Ip )
                {
                    new NewsViewer()
                    {

                        DataContext = _news
                    }.ShowDialog();
                }

                // The id is saved whether or not the news was shown, and it is the value passed to
                // GetLastNews at the next start.
                BrineTor.Properties.Settings.Default.LastMessage = _news.Id.ToString(CultureInfo.InvariantCulture);
                BrineTor.Properties.Settings.Default.Save();
            }
        }


        private void _backgroundCount_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int count = DatabaseServices.GetCount();
                // Example: with no donation recorded and a stored count of 10, the flag is set,
                // the event sent, the count reset to 0 and then stored as 1; a count of 4 is
                // simply stored as 5. After a donation the count keeps rising and no page appears.
                if (!DatabaseServices.GetDonate() && count >= 10)
                {
                    _showDonateMessage = true;
                    Util.NotifyEvent("Count"+count.ToString(CultureInfo.InvariantCulture));
                    count = 0;
                }
                count++;
                DatabaseServices.UpdateCount(count);
            }
            catch (Exception ex)
            {
                Util.LogException(ex);
            }
        }

        private void _backgroundCount_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_showDonateMessage)
            {
                new DonatePage().Show();
                _showDonateMessage = false;
            }
        }

        /// <summary>
        /// Opens the donation page through the shell and records the donation, which stops the
        /// count worker from showing DonatePage.
        /// </summary>
        private void cmdDonate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(
                "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
            DatabaseServices.UpdateDonate();
        }

        private void CatchException(Exception ex)
        {
            // Logging runs on a thread-pool task so the modal error dialog is not delayed by it.
            Task.Factory.StartNew(() => Util.LogException(ex));
            new MessageBoxYesNo(ex.Message, false, true).ShowDialog();
        }

        private void MainPage_SourceInitialized(object sender, EventArgs e)
        {
            // The window starts hidden; it appears only through ShowMain.
            Visibility = Visibility.Hidden;
        }

        private void OpenApp(object sender, ExecutedRoutedEventArgs e)
        {
            ShowMain();
        }

        private void ctxOpenApp_Click(object sender, RoutedEventArgs e)
        {
            ShowMain();
        }

        private void ShowMain()
        {
            Show();
            Activate();
            Visibility = Visibility.Visible;
            // Restores the state saved before minimizing, so a window that was maximized comes
            // back maximized.
            WindowState = _currentWindowState;
        }

        private void MainPage_StateChanged(object sender, EventArgs e)
        {
            // Minimizing hides the window rather than leaving it on the taskbar; any other state
            // is remembered for ShowMain.
            if (WindowState == WindowState.Minimized)
                Hide();
            else
                _currentWindowState = WindowState;
        }

        private void ctxChangeWallpaper_Click(object sender, RoutedEventArgs e)
        {
            ChangeWallpaper();
        }

        /// <summary>
        /// Called from the hotkey and from several context-menu items. It draws a new random
        /// wallpaper on each pass until Util.ChangeWallPaper returns true; an exception from either
        /// call ends the loop and is reported through CatchException.
        /// </summary>
        internal void ChangeWallpaper()
        {
            try
            {
                bool isDone = false;
                while (!isDone)
                {
                    isDone = Util.ChangeWallPaper(WallPaperServices.GetRandomWallpaper());
                }
            }
            catch (Exception ex)
            {
                CatchException(ex);
            }
        }

        private void ctxExcludeCurrent_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            // The current wallpaper is added to the exclusion list before the next one is picked.
            WallPaperServices.addExcludeWallPaper(settings.CurrentWallPaper);
            ChangeWallpaper();
        }
        private void ctxDeleteCurrent_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            // The file, when one is stored, is deleted before a new wallpaper is chosen.
            if (!string.IsNullOrWhiteSpace(settings.CurrentWallPaper))
                File.Delete(settings.CurrentWallPaper);
            ChangeWallpaper();
        }
        private void ctxShowCurrent_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            // Opens the current wallpaper file with the shell's default program; nothing happens
            // when none is stored.
            if (!string.IsNullOrWhiteSpace(settings.CurrentWallPaper))
                Process.Start(settings.CurrentWallPaper);
        }

        private void ctxClose_Click(object sender, RoutedEventArgs e)
        {
            // _isClose must be set before Close so MainPage_Closing lets the close go through
            // instead of hiding.
            _isClose = true;
            _keyBoardHook = null;
            Close();
        }

        private void MainPage_Closing(object sender, CancelEventArgs e)
        {
            if (!_isClose)
            {
                e.Cancel = true;
                Hide();
            }
            else
            {
                // Only a real close reaches this branch, so the "Stop" event is sent once per
                // exit.
                Util.NotifyEvent("Stop");
            }
        }

        private void ShowHideProviders()
        {
            var settings = BrineTor.Properties.Settings.Default;
            // Each provider panel is named like its setting and is collapsed when that setting is
            // off. In this file the method runs only from the constructor, so site choices saved
            // by ApplySites_Click change panel visibility only at the next start.
            if (!settings.Bing)
                Bing.Visibility = Visibility.Collapsed;
            else
                Bing.Visibility = Visibility.Visible;
            if (!settings.GoodFon)
                GoodFon.Visibility = Visibility.Collapsed;
            else
                GoodFon.Visibility = Visibility.Visible;
            if (!settings.InterfaceLIFT)
                InterfaceLIFT.Visibility = Visibility.Collapsed;
            else
                InterfaceLIFT.Visibility = Visibility.Visible;
            if (!settings.Randomizer)
                Randomizer.Visibility = Visibility.Collapsed;
            else
                Randomizer.Visibility = Visibility.Visible;
            if (!settings.reWalls)
                reWalls.Visibility = Visibility.Collapsed;
            else
                reWalls.Visibility = Visibility.Visible;
            if (!settings.SkinsBe)
                SkinsBe.Visibility = Visibility.Collapsed;
            else
                SkinsBe.Visibility = Visibility.Visible;
            if (!settings.wallBase)
                wallBase.Visibility = Visibility.Collapsed;
            else
                wallBase.Visibility = Visibility.Visible;
   
        }

        private void ctxDownload_Click(object sender, RoutedEventArgs e)
        {
            DownloadImages();
        }

        private void DownloadImages()
        {
            var settings = BrineTor.Properties.Settings.Default;
            // LastUpdate is saved before any provider runs, so the download-timer check restarts
            // its interval even if an update fails.
            settings.LastUpdate = DateTime.Now;
            settings.Save();
            // Every child of mainStack is cast to UcProvider, so the panel must hold only provider
            // controls; collapsed ones are skipped.
            foreach (UserControls.UcProvider provider in mainStack.Children)
            {
                if (provider.Visibility==Visibility.Visible)
                    provider.Update();
            }
        }


        private void hypMail_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = e.OriginalSource as Hyperlink;
            // Launches the link using the shell.. ie, your web-browser for http/https, or the mail client for mailto
            if (link != null) Process.Start(link.NavigateUri.ToString());
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                // After a folder is added, the list is re-bound to a fresh query so it shows the
                // stored set.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    WallPaperServices.AddIncludeFolder(dialog.SelectedPath);
                    lstResults.DataContext = WallPaperServices.GetIncludedFolders();
                }
            }
            catch (Exception ex)
            {
                CatchException(ex);
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // Each selected item is a folder path string; the list is re-bound once after all
            // deletions.
            foreach (string item in lstResults.SelectedItems)
                WallPaperServices.DeleteIncludedFolder(item);

            lstResults.DataContext = WallPaperServices.GetIncludedFolders();
        }

        private void useProxy_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) check state counts as unchecked.
            EnableControl(GboUseProxy.IsChecked != null && GboUseProxy.IsChecked.Value);
        }

        private void EnableControl(bool isChecked)
        {

            TxtIp.IsEnabled = isChecked;
            TxtLogin.IsEnabled = isChecked;
            TxtPort.IsEnabled = isChecked;
            TxtPwd.IsEnabled = isChecked;
        }

        private void chkAutoUpdate_Checked(object sender, RoutedEventArgs e)
        {
            txtUpdateIntervall.IsEnabled = true;
            cboUpdateUnits.IsEnabled = true;
            lblAutoDownload.IsEnabled = true;
        }

        private void chkAutoUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            txtUpdateIntervall.IsEnabled = false;
            cboUpdateUnits.IsEnabled = false;
            lblAutoDownload.IsEnabled = false;
        }

        private void cmdBrowseFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Browsing starts at the computer root; the chosen path is only shown until
            // Preferences are applied.
            dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(dialog.SelectedPath))
                    txtFolder.Text = dialog.SelectedPath;
            }
        }

        private void ApplyRes_Click(object sender, RoutedEventArgs e)
        {
            IList resolutions = ResolutionServices.GetResolutions();
            // Example: a stored resolution whose Name matches a checkbox's text takes that box's
            // state; a stored one with no matching box keeps its Enabled value. All of them are
            // then written back in one call.
            foreach (Resolution resolution in resolutions)
            {
                foreach (CheckBox item in wrpResolutions.Children)
                {
                    if (resolution.Name == item.Content.ToString())
                    {
                        if (item.IsChecked != null)
                            resolution.Enabled = item.IsChecked.Value; 
                        break;
                    }
                }
            }
            ResolutionServices.UpdateResolutions(resolutions);
        }

        private void ApplySites_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            // A null check state leaves the matching setting unchanged.
            if (chkBing.IsChecked != null)
                settings.Bing = chkBing.IsChecked.Value;
            if (chkInterfaceLIFT.IsChecked != null)
                settings.InterfaceLIFT = chkInterfaceLIFT.IsChecked.Value;
            if (chkRandomizer.IsChecked != null)
                settings.Randomizer = chkRandomizer.IsChecked.Value;
            if (chkreWalls.IsChecked != null)
                settings.reWalls = chkreWalls.IsChecked.Value;
            if (chkSkinsBe.IsChecked != null)
                settings.SkinsBe = chkSkinsBe.IsChecked.Value;
            if (chkwallBase.IsChecked != null)
                settings.wallBase = chkwallBase.IsChecked.Value;
            if (chkGoodFon.IsChecked != null)
                settings.GoodFon = chkGoodFon.IsChecked.Value;
            settings.Save();
        }

        private void ApplyPreferences_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
           
            if (chkAutoStart.IsChecked != null)
                settings.AutoSart = chkAutoStart.IsChecked.Value;


            // Units are stored as the combo box's display text, which the constructor and the
            // timers parse back with Enum.Parse.
            settings.RefreshUnit = cboRefreshUnit.Text;
            settings.UpdateUnit = cboUpdateUnits.Text;
            settings.WallPapersPath = txtFolder.Text;
            settings.Save();
            // The startup entry is added under StartUpKeyName with this assembly's location, or
            // removed when auto-start is off.
            if (chkAutoStart.IsChecked!=null && chkAutoStart.IsChecked.Value)
                Util.AddToStartup(StartUpKeyName, Assembly.GetExecutingAssembly().Location);
            else
                Util.RemoveToStartup(StartUpKeyName);

        }

        /// <summary>
        /// Saves both intervals, and non-numeric text becomes 0. The unit is read from
        /// settings.RefreshUnit (empty counts as Minutes), which only changes when Preferences are
        /// applied, so a new unit must be applied there first.
        /// </summary>
        private void ApplyAutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            if (chkAutoUpdate.IsChecked != null)
                settings.AutoUpdate = chkAutoUpdate.IsChecked.Value;
            int value;
            if (int.TryParse(txtRefreshTime.Text, out value))
                settings.RefreshIntervall = value;
            else
                settings.RefreshIntervall = 0;

            if (int.TryParse(txtUpdateIntervall.Text, out value))
                settings.UpdateIntervall = value;
            else
                settings.UpdateIntervall = 0;

            // The wallpaper refresh timer belongs to App; it is stopped before its interval
            // changes and restarted, and an interval of 0 or less leaves it stopped.
            DispatcherTimer dt = ((App)Application.Current).Timer;

            if (settings.RefreshIntervall > 0)
            {
                dt.Stop();


                dt.Interval = Util.GetDuration(settings.RefreshIntervall, string.IsNullOrWhiteSpace(settings.RefreshUnit)
                    ? Units.Minutes : (Units)Enum.Parse(typeof(Units), settings.RefreshUnit));

                dt.Start();
            }
            else
                dt.Stop();
            settings.Save();

            // The download timer is started or stopped to match AutoUpdate, and the IsEnabled
            // checks make each call happen only when the state actually changes.
            if (settings.AutoUpdate)
            {
                if (!_downloadTimer.IsEnabled)
                    _downloadTimer.Start();
            }
            else
            {
                if(_downloadTimer.IsEnabled)
                    _downloadTimer.Stop();
            }

        }

        private void ApplyProxy_Click(object sender, RoutedEventArgs e)
        {
            var settings = BrineTor.Properties.Settings.Default;
            if (GboUseProxy.IsChecked != null)
                settings.UseProxy = GboUseProxy.IsChecked.Value;
            // The proxy fields, the password included, are stored as typed, with no checks on
            // their format.
            settings.ProxyIp = TxtIp.Text;
            settings.ProxyLogin = TxtLogin.Text;
            settings.ProxyPort = TxtPort.Text;
            settings.ProxyPwd = TxtPwd.Text;
            settings.Save();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // The options window opens modally, so this window waits until it closes.
            Option win = new Option();
            win.ShowDialog();
        }
    }
}
