/*
 * Passes the launch counter, donate flag, IP and schema upgrade through to the Dal singleton.
 * Upgrade reads the stored schema version and returns early if it is already "1". Otherwise it
 * copies the database file into a backup folder, and if that copy fails it asks the user whether
 * to continue. Only when no version is stored does it create the configuration table and migrate
 * from 0 to 1.
 */
using System;
using System.IO;

namespace BrineTor.BL.Services
{
    using Data;

    using Utils;

    internal static class DatabaseServices
    {
        /// <summary>
        /// Returns false on empty input or any exception, which is logged. Example: data
        /// source="db\app.sdf" gives the file db\app.sdf, the directory db, and a backup folder
        /// named dbBackup beside it. The "Backup" suffix is appended to the name, not added as a
        /// subfolder.
        /// </summary>
        private static bool BackupDb(string strConnectionString)
        {
            try
            {
                if (string.IsNullOrEmpty(strConnectionString))
                {
                    return false;
                }

                // The Replace is case-sensitive, so only the exact lowercase prefix is removed.
                String strDbPath = strConnectionString.Replace("data source=\"", "");
                strDbPath = strDbPath.Replace('"', ' ').Trim();
                // A path with no separator makes LastIndexOf return -1, so Substring throws and
                // the method returns false.
                var strPath = strDbPath.Substring(0, strDbPath.LastIndexOf(Path.DirectorySeparatorChar)).Trim();
                strPath = Path.Combine(Environment.CurrentDirectory, strPath);
                strPath = Path.GetFullPath(strPath);
                if (!Directory.Exists(strPath + "Backup"))
                {
                    Directory.CreateDirectory(strPath + "Backup");
                }

                // ToFileTime gives each backup a distinct numeric name, so earlier backups are
                // kept.
                File.Copy(strDbPath, strPath + "Backup\\dbBackup_" + DateTime.Now.ToFileTime() + ".bck", true);
                return true;
            }
            catch (Exception ex)
            {
                Util.LogException(ex, strConnectionString);
            }

            return false;
        }

        public static int GetCount()
        {
            return Dal.GetInstance.GetLaunch();
        }

        public static bool GetDonate()
        {
            return Dal.GetInstance.GetDonate();
        }

        public static string GetIp()
        {
            return Dal.GetInstance.GetIp();
        }

        public static void UpdateCount(int count)
        {
            Dal.GetInstance.UpdateCount(count);
        }

        public static void UpdateDonate()
        {
            Dal.GetInstance.UpdateDonate();
        }

        /// <summary>
        /// Returns 1 only after migrating. It returns null when the version is "1", when any other
        /// non-null version is stored, or when the user declines to continue without a backup.
        /// </summary>
        public static int? Upgrade()
        {
            var instance = Dal.GetInstance;
            var version = instance.GetDbVersion();
            if (version == "1")
            {
                return null;
            }

            var backupResult = BackupDb(Dal.ConnectionString);
            if (!backupResult)
            {
                // The prompt text comes from the app's loaded language dictionary. Answering Yes
                // continues the upgrade without a backup.
                var answer = System.Windows.MessageBox.Show(
                    ((App)System.Windows.Application.Current).LoadedLanguageResourceDictionary[
                        "BackupErrorMessageConfirmation"].ToString(),
                    "BrineTor",
                    System.Windows.MessageBoxButton.YesNo);
                if (answer == System.Windows.MessageBoxResult.No)
                {
                    return null;
                }
            }

            if (version == null)
            {
                instance.CreateConfigurationTable();
                instance.UpgradeDb0To1();
                return 1;
            }

            return null;
        }
    }
}
