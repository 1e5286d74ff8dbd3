/*
 * Tests the wallpaper services against real temporary folders. Included folders form a list
 * without duplicates, and the own provider gathers pictures from them and their subfolders. Random
 * picks skip excluded files, and the scheduled job sets a picture taken from a provider folder
 * under the wallpaper path. Included folders live in shared stored state, so each test deletes the
 * folders it added in finally.
 */
namespace BrineTor.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using BrineTor.AllTask;
    using BrineTor.BL.Services;
    using BrineTor.Properties;
    using BrineTor.Utils;
    using Xunit;

    public class WallPaperTests
    {
        [Fact]
        public void IncludedFoldersAreStoredOnceAndRemoved()
        {
            var first = TestFiles.NewFolder();
            var second = TestFiles.NewFolder();
            try
            {
                WallPaperServices.AddIncludeFolder(first);
                // A second add of the same folder leaves one entry, and the list keeps the order
                // of first addition.
                WallPaperServices.AddIncludeFolder(first);
                WallPaperServices.AddIncludeFolder(second);
                Assert.Equal(new[] { first, second }, WallPaperServices.GetIncludedFolders());

                WallPaperServices.DeleteIncludedFolder(second);
                Assert.Equal(new[] { first }, WallPaperServices.GetIncludedFolders());
            }
            finally
            {
                WallPaperServices.DeleteIncludedFolder(first);
                WallPaperServices.DeleteIncludedFolder(second);
            }
        }

        [Fact]
        public void OwnPicturesAreThoseOfTheIncludedFolders()
        {
            // With no folder included, the own provider yields an empty list rather than failing.
            Assert.Empty(Util.LoadImage(Providers.Own, null));

            var folder = TestFiles.NewFolder();
            // Take(1) keeps only a.jpg, so notes.txt must not be listed; b.png sits in a
            // subfolder, so the search has to reach into subfolders.
            var pictures = TestFiles.Pictures(folder, "a.jpg", "notes.txt").Take(1)
                .Concat(TestFiles.Pictures(Path.Combine(folder, "sub"), "b.png"));
            WallPaperServices.AddIncludeFolder(folder);
            try
            {
                Assert.Equal(pictures.OrderBy(p => p), Util.LoadImage(Providers.Own, null).OrderBy(p => p));
            }
            finally
            {
                WallPaperServices.DeleteIncludedFolder(folder);
            }
        }

        [Fact]
        public void ChangeWallpaperSkipsExcludedPicturesAndNeedsAFolder()
        {
            // With no folder included, the random pick throws a plain Exception whose message
            // starts with this text.
            var error = Assert.Throws<Exception>(() => WallPaperServices.GetRandomWallpaper());
            Assert.StartsWith("No Picure Folder Found.", error.Message);

            var folder = TestFiles.NewFolder();
            var pictures = TestFiles.Pictures(folder, "a.jpg", "b.png", "c.jpeg");
            var desktop = Path.Combine(folder, "desktop.txt");
            // The loop expects the file named by this variable to hold the chosen path after each
            // change.
            Environment.SetEnvironmentVariable("DESKTOP_WALLPAPER", desktop);
            WallPaperServices.AddIncludeFolder(folder);
            WallPaperServices.addExcludeWallPaper(pictures[1]);
            try
            {
                // Twenty picks make it likely an excluded picture would show up if exclusion were
                // ignored; each pick must be a.jpg or c.jpeg.
                for (var i = 0; i < 20; i++)
                {
                    Assert.True(Util.ChangeWallPaper(WallPaperServices.GetRandomWallpaper()));
                    Assert.Contains(Settings.Default.CurrentWallPaper, new[] { pictures[0], pictures[2] });
                    Assert.Equal(Settings.Default.CurrentWallPaper, File.ReadAllText(desktop));
                }

                // A missing file returns false and leaves an earlier picture as the current
                // wallpaper.
                Assert.False(Util.ChangeWallPaper(Path.Combine(folder, "missing.jpg")));
                Assert.Contains(Settings.Default.CurrentWallPaper, pictures);

                WallPaperServices.addExcludeWallPaper(pictures[0]);
                WallPaperServices.addExcludeWallPaper(pictures[2]);
                string pick = null;
                // With all three pictures excluded, the pick must still return within 20 seconds
                // and give an empty string.
                TestFiles.Within(() => pick = WallPaperServices.GetRandomWallpaper());
                Assert.Equal(string.Empty, pick);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DESKTOP_WALLPAPER", null);
                WallPaperServices.DeleteIncludedFolder(folder);
            }
        }

        [Fact]
        public void SchedulerJobSetsAPictureOfTheSites()
        {
            // One site holds the pictures; the folders of the others do not exist yet.
            var root = TestFiles.NewFolder();
            // Only this provider's folder gets pictures; the other provider folders are created
            // further down.
            var pictures = TestFiles.Pictures(Path.Combine(root, Providers.SkinsBe.ToString()), "a.jpg", "b.png");
            Settings.Default.WallPapersPath = root;
            Settings.Default.CurrentWallPaper = string.Empty;
            Settings.Default.Save();

            var job = new AllJob();
            job.StartJob();
            // Polls up to 100 times at 100 ms, about 10 seconds, for the job to set a wallpaper
            // before shutting it down.
            for (var i = 0; i < 100 && Settings.Default.CurrentWallPaper == string.Empty; i++)
                System.Threading.Thread.Sleep(100);
            job.Shutdown(true);
            Assert.Contains(Settings.Default.CurrentWallPaper, pictures);

            // Each run finds the one site with pictures, whichever order it tries the sites in.
            for (var i = 0; i < 30; i++)
            {
                Settings.Default.CurrentWallPaper = string.Empty;
                // Clearing the setting before each run proves that this run set it, not an earlier
                // one.
                TestFiles.Within(() => new WallPaperChange().Execute(null));
                Assert.Contains(Settings.Default.CurrentWallPaper, pictures);
            }

            // With every site folder empty, a run ends without a wallpaper.
            File.Delete(pictures[0]);
            File.Delete(pictures[1]);
            // Every provider folder now exists but is empty, so a run finds folders yet no
            // picture, and it must still return.
            foreach (var provider in Enum.GetNames(typeof(Providers)))
                Directory.CreateDirectory(Path.Combine(root, provider));
            Settings.Default.CurrentWallPaper = string.Empty;
            TestFiles.Within(() => new WallPaperChange().Execute(null));
            Assert.Equal(string.Empty, Settings.Default.CurrentWallPaper);
        }
    }
}
