/*
 * Keeps the included picture folders and the excluded wallpaper files through the Dal singleton.
 * GetRandomWallpaper scans every included folder recursively for png, jpg and jpeg files. It draws
 * files at random until it finds one with no exclusion record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace BrineTor.BL.Services
{
    using Data;

    internal class WallPaperServices
    {
        /// <summary>
        /// A zero from GetIncludedFolder counts as not yet stored, so adding an existing folder
        /// again does nothing.
        /// </summary>
        public static void AddIncludeFolder(string folderPath)
        {
            if (GetIncludedFolder(folderPath) == 0)
            {
                Dal.GetInstance.AddIncludeFolder(folderPath);
            }
        }

        public static void DeleteIncludedFolder(string folderPath)
        {
            Dal.GetInstance.DeleteIncludeFolder(folderPath);
        }

        public static void addExcludeWallPaper(string filePath)
        {
            Dal.GetInstance.AddExcludeWallpaper(filePath);
        }

        /// <summary>
        /// A non-zero result means the file is excluded, which GetRandomWallpaper relies on.
        /// </summary>
        public static int getExcludeWallPaper(string filePath)
        {
            return Dal.GetInstance.GetExcludeWallPaper(filePath);
        }

        private static int GetIncludedFolder(string folderPath)
        {
            return Dal.GetInstance.GetIncludeFolder(folderPath);
        }

        public static IList<string> GetIncludedFolders()
        {
            return Dal.GetInstance.GetIncludeFolders();
        }

        /// <summary>
        /// Throws when no folders are configured. A configured folder that no longer exists makes
        /// GetFiles throw, and that exception is not caught here.
        /// </summary>
        public static string GetRandomWallpaper()
        {
            ArrayList files = new ArrayList();
            var folders = GetIncludedFolders();
            if (folders == null || folders.Count == 0)
            {
                throw new Exception("No Picure Folder Found." + Environment.NewLine
                                         + "Please go to Options -> Manage Selection Folders");
            }

            foreach (String source in folders)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(source);
                files.AddRange(dirInfo.GetFiles("*.png", SearchOption.AllDirectories));
                files.AddRange(dirInfo.GetFiles("*.jpg", SearchOption.AllDirectories));
                files.AddRange(dirInfo.GetFiles("*.jpeg", SearchOption.AllDirectories));
            }

            Random r = new Random();
            while (files.Count > 0)
            {
                // The upper bound of Next is exclusive, so pick is always a valid index. Example:
                // with 3 files it is 0, 1 or 2.
                int pick = r.Next(0, files.Count);
                var ret = ((FileInfo)files[pick]).FullName;
                if (getExcludeWallPaper(ret) == 0)
                {
                    return ret;
                }

                // Retries without the excluded file, until none of the scanned files is left.
                files.RemoveAt(pick);
            }

            // Empty means folders exist but hold no png, jpg or jpeg files that are not excluded.
            return string.Empty;
        }
    }
}
