namespace BrineTor.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BrineTor.BL.Providers;
    using BrineTor.BL.Services;
    using BrineTor.Utils;

    /// <summary>
    /// The thumbnails of one provider, named by the control's Name, with their context menu.
    /// </summary>
    public partial class UcProvider : UserControl
    {
        private readonly BackgroundWorker _downloadWorker = new BackgroundWorker();

        public UcProvider()
        {
            InitializeComponent();
            _downloadWorker.DoWork += _downloadWorker_DoWork;
            _downloadWorker.RunWorkerCompleted += _downloadWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Known once XAML has set the Name, not in the constructor.
        /// </summary>
        private Providers Provider
        {
            get { return (Providers)Enum.Parse(typeof(Providers), Name); }
        }

        /// <summary>
        /// A site downloads its enabled resolutions off the UI thread, then reloads; Own reloads.
        /// </summary>
        public void Update()
        {
            if (Provider == Providers.Own)
                LoadPictures();
            else if (!_downloadWorker.IsBusy)
                _downloadWorker.RunWorkerAsync(Provider);
        }

        /// <summary>
        /// An empty WallPapersPath falls back to the Personal folder, as AllJob does.
        /// </summary>
        private static string WallPapersPath()
        {
            var path = BrineTor.Properties.Settings.Default.WallPapersPath;
            return string.IsNullOrWhiteSpace(path) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : path;
        }

        private void LoadPictures()
        {
            lstImages.ItemsSource = Util.LoadImage(Provider, WallPapersPath());
        }

        private void UcProvider_Loaded(object sender, RoutedEventArgs e)
        {
            lblHeader.Text = Name;
            LoadPictures();
        }

        private void _downloadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var provider = (Providers)e.Argument;
            var resolutions = ResolutionServices.GetEnabledResolutions() ?? new List<string>();
            new SiteProvider(provider).Download(resolutions, Path.Combine(WallPapersPath(), provider.ToString()));
        }

        private void _downloadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                Util.LogException(e.Error, Name);
            LoadPictures();
        }

        private void SetWallPaper_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Util.ChangeWallPaper((string)e.Parameter);
        }

        private void Exclude_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WallPaperServices.addExcludeWallPaper((string)e.Parameter);
        }

        private void DeleteItem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            File.Delete((string)e.Parameter);
            LoadPictures();
        }
    }
}
