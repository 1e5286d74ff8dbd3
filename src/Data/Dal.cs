/*
 * Stores this program's settings in a SQLite database file: key/value configuration, included
 * folders, excluded files and screen resolutions. The static constructor builds the one instance,
 * which copies the "BrineTorContext" connection string into a static field and checks that the
 * database file exists. Every method opens its own connection from that string, runs its
 * statements and disposes it, so no connection is kept between calls. Some getters write a default
 * row for a missing configuration key (Donate, Launch, IP), and the matching update methods only
 * change rows that already exist. CreateConfigurationTable and the two upgrade methods set up the
 * schema, and the upgrade methods record the Version value that GetDbVersion reads.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using BrineTor.Utils;
using MessageBox = System.Windows.Forms.MessageBox;

namespace BrineTor.Data
{
    /// <summary>
    /// Singleton reached through GetInstance, since the constructor is private. It holds no
    /// connection of its own, so calls need no setup beyond the type initializer succeeding.
    /// </summary>
    public class Dal : IDisposable
    {
        /// <summary>
        /// Assigned once by the static constructor and never replaced.
        /// </summary>
        private static readonly Dal DalInstance;
        /// <summary>
        /// Static, so the static ConnectionString property can return it without going through the
        /// instance. Every method builds its SQLiteConnection from this value.
        /// </summary>
        private static String _connectionString;

        private Dal()
        {
            // Fails with a NullReferenceException if the config file has no "BrineTorContext"
            // entry. The string is stored statically so the static ConnectionString property can
            // read it.
            _connectionString = ConfigurationManager.ConnectionStrings["BrineTorContext"].ConnectionString;


            // The path returned by Util.ParseConnectionString is made absolute, so a relative
            // value resolves against the process's current directory.
            var path = Path.GetFullPath(Util.ParseConnectionString(_connectionString));
            if (!File.Exists(path))
            {
                // Thrown inside the type initializer, so any code touching Dal gets a
                // TypeInitializationException that wraps this one. The type stays unusable for the
                // rest of the AppDomain, even if the file appears later.
                throw new FileNotFoundException("Can't find Database : " + path + ". Please go to options to change it");
            }

        }


        /// <summary>
        /// Runs before the first access to any static member, including ConnectionString. If the
        /// instance constructor throws, the failure is recorded for the type and no instance ever
        /// exists.
        /// </summary>
        static Dal()
        {
            DalInstance = new Dal();
        }


        public static Dal GetInstance
        {
            get { return DalInstance; }
        }


        /// <summary>
        /// Makes the key/value table that the Get/Insert/Update configuration methods use. It must
        /// run before those methods and before either upgrade method, since both insert a Version
        /// row here. CREATE TABLE without IF NOT EXISTS throws if the table already exists. Key is
        /// not unique, so nothing in the schema stops duplicate keys.
        /// </summary>
        public void CreateConfigurationTable()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "CREATE TABLE Configuration (Key VARCHAR(50) NOT NULL, Value VARCHAR(50) NOT NULL)";
                connection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the stored Version value as a string. It returns "0" when there is no Version
        /// row or the stored value is empty, so a fresh database reads as version 0.
        /// </summary>
        public string GetDbVersion()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"Select Value from Configuration where Key='Version'";

            connection.Open();
            // SingleRow means at most one row is read. If duplicate Version keys exist, only one
            // of them counts, and the query does not choose which.
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var version = String.Empty;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                version = sqLiteDataReader.GetString(0);
            }
            if (version == String.Empty)
                version = "0";
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return version;
        }

        public static String ConnectionString
        {
            get { return _connectionString; }
        }

        /// <summary>
        /// Each call adds a row with a new GUID string as Id and does not check for an existing
        /// path. Adding the same path twice leaves two rows, and GetExcludeWallPaper then returns 2
        /// for it.
        /// </summary>
        public void AddExcludeWallpaper(String filePath)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO ExcludedFiles (Id,FilePath)VALUES(@id,@filePath)";
            cmd.Parameters.AddWithValue("@id", Guid.NewGuid().ToString());
            // A null path is stored as an empty string, which the NOT NULL schema needs. The
            // lookup methods map null the same way, so a null lookup matches rows stored this way.
            cmd.Parameters.AddWithValue("@filePath", filePath ?? String.Empty);
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Adds an included folder with a new GUID Id. Duplicates are not checked, and
        /// GetIncludeFolder can be used first to test whether the path is already there.
        /// </summary>
        public void AddIncludeFolder(String folderPath)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO IncludedFolder (Id,FolderPath)VALUES(@id,@folderPath)";
            cmd.Parameters.AddWithValue("@id", Guid.NewGuid().ToString());
            cmd.Parameters.AddWithValue("@folderPath", folderPath ?? String.Empty);
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Removes every row whose FolderPath equals the argument exactly, duplicates included. The
        /// match is a plain string comparison, so a different trailing slash or different casing
        /// leaves the row in place.
        /// </summary>
        public void DeleteIncludeFolder(String folderPath)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Delete from IncludedFolder where FolderPath=@folderPath";
            cmd.Parameters.AddWithValue("@folderPath", folderPath ?? String.Empty);
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Returns how many rows store exactly this path. COUNT(*) always gives one row, so the
        /// HasRows branch is always taken and the result is 0 when nothing matches. For example, a
        /// path added twice returns 2.
        /// </summary>
        public int GetIncludeFolder(String folderPath)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Select Count(*) from IncludedFolder where FolderPath=@folderPath";
            cmd.Parameters.AddWithValue("@folderPath", folderPath ?? String.Empty);
            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var count = 0;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                count = sqLiteDataReader.GetInt32(0);
            }
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return count;
        }

        /// <summary>
        /// Reads the Donate flag. A missing or blank value inserts Donate='False' and returns
        /// false, which creates the row that UpdateDonate later sets to 'True'.
        /// </summary>
        public bool GetDonate()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"Select Value from Configuration where Key='Donate'";

            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var donate = String.Empty;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                donate = sqLiteDataReader.GetString(0);
            }
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();

            // The reader and connection are closed before InsertDonate opens its own connection,
            // so the two connections never overlap.
            if (String.IsNullOrWhiteSpace(donate))
            {
                InsertDonate();
                return false;
            }
            // The comparison is exact and case-sensitive: only "False" gives false. Any other
            // non-blank text, such as "True" or "false", returns true.
            if (donate == "False")
                return false;
            return true;
        }

        /// <summary>
        /// Returns the Name values of rows whose Enabled column is 1. When no row matches it
        /// returns null rather than an empty list, so callers must check for null before iterating.
        /// </summary>
        public IList<String> GetEnabledResolutions()
        {
            List<String> resolutions = null;
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Select Name from Resolution where Enabled=1";
            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader();
            if (sqLiteDataReader.HasRows)
            {
                resolutions = new List<String>();
                while (sqLiteDataReader.Read())
                    resolutions.Add(sqLiteDataReader.GetString(0));

            }

            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return resolutions;
        }

        /// <summary>
        /// Counts rows in ExcludedFiles whose FilePath equals the argument exactly. A result
        /// greater than 0 means the path is excluded, and the count can exceed 1 because
        /// AddExcludeWallpaper allows duplicates.
        /// </summary>
        public int GetExcludeWallPaper(String filepath)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Select Count(*) from ExcludedFiles where FilePath=@filePath";
            cmd.Parameters.AddWithValue("@filePath", filepath ?? String.Empty);
            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var count = 0;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                count = sqLiteDataReader.GetInt32(0);
            }
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return count;
        }


        /// <summary>
        /// Returns every stored folder path, duplicates included, in the order SQLite returns them.
        /// It returns null when the table is empty.
        /// </summary>
        public IList<String> GetIncludeFolders()
        {
            List<String> paths = null;
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Select FolderPath from IncludedFolder";
            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader();
            if (sqLiteDataReader.HasRows)
            {
                paths = new List<String>();
                while (sqLiteDataReader.Read())
                    paths.Add(sqLiteDataReader.GetString(0));

            }

            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return paths;
        }

        /// <summary>
        /// Returns the stored IP value when one exists. Otherwise it asks Util.GetExternalIp,
        /// stores a non-blank result with InsertIp so later calls read it from the table, and
        /// returns String.Empty when that result is also blank.
        /// </summary>
        public String GetIp()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"Select Value from Configuration where Key='IP'";

            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var ip = String.Empty;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                ip = sqLiteDataReader.GetString(0);
            }
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();

            if (String.IsNullOrWhiteSpace(ip))
            {
                var extIp = Util.GetExternalIp();
                if (!String.IsNullOrWhiteSpace(extIp))
                {
                    // Only a blank or missing row reaches here, so the insert does not normally
                    // duplicate the key. If a stored value is whitespace, though, a second IP row
                    // is added beside it.
                    InsertIp(extIp);
                    return extIp;
                }
                return String.Empty;
            }
            return ip;
        }

        /// <summary>
        /// Returns the Launch count as an int. When no value is stored, it inserts Launch='1' and
        /// returns 1, which also creates the row that UpdateCount needs.
        /// </summary>
        public int GetLaunch()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"Select Value from Configuration where Key='Launch'";

            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            var launch = String.Empty;
            if (sqLiteDataReader.HasRows)
            {
                sqLiteDataReader.Read();
                launch = sqLiteDataReader.GetString(0);
            }
            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            if (String.IsNullOrWhiteSpace(launch))
            {
                InsertLaunchCount();
                return 1;
            }
            // Convert.ToInt32 throws FormatException when the text is not an integer and
            // OverflowException when it is outside the int range. For example, "7" returns 7.
            return Convert.ToInt32(launch);
        }

        /// <summary>
        /// Loads every Resolution row as a Resolution object and returns them through the
        /// non-generic IList, which suits data binding. It returns null when the table has no rows.
        /// </summary>
        public System.Collections.IList GetResolutions()
        {
            List<Resolution> resolutions = null;
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "Select Id,Name,Enabled from Resolution";
            connection.Open();
            var sqLiteDataReader = cmd.ExecuteReader();
            if (sqLiteDataReader.HasRows)
            {
                resolutions = new List<Resolution>();
                while (sqLiteDataReader.Read())
                {
                    var resolution = new Resolution();
                    resolution.Id = sqLiteDataReader.GetString(0);
                    resolution.Name = sqLiteDataReader.GetString(1);
                    // GetBoolean reads the Enabled column, which UpgradeDb0To1 and UpgradeDb0To2
                    // write as '1' and UpdateResolution writes as a Boolean parameter.
                    resolution.Enabled = sqLiteDataReader.GetBoolean(2);
                    resolutions.Add(resolution);
                }

            }

            sqLiteDataReader.Close();
            sqLiteDataReader.Dispose();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
            return resolutions;
        }

        /// <summary>
        /// Called only from GetDonate when the key is missing or blank.
        /// </summary>
        private void InsertDonate()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"INSERT INTO Configuration (Key,Value)VALUES('Donate','False')";
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Called only from GetIp, with a value GetIp has already checked is not blank.
        /// </summary>
        private void InsertIp(String ip)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"INSERT INTO Configuration (Key,Value)VALUES('IP',@ip)";
            cmd.Parameters.AddWithValue("@ip", ip ?? String.Empty);
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Seeds the Launch key at 1 so that GetLaunch and UpdateCount have a row to work with.
        /// </summary>
        private void InsertLaunchCount()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"INSERT INTO Configuration (Key,Value)VALUES('Launch','1')";
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Sets Donate to 'True' and makes no other change. If GetDonate has not yet created the
        /// row, the UPDATE matches nothing and nothing is stored, so GetDonate keeps returning
        /// false.
        /// </summary>
        public void UpdateDonate()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            connection.Open();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"UPDATE Configuration SET Value='True' WHERE Key='Donate';";
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Stores count as the new Launch value. The int is written into the SQL as text, for
        /// example 5 becomes Value='5', which GetLaunch reads back as 5. Like UpdateDonate, it
        /// changes nothing unless the Launch row already exists.
        /// </summary>
        public void UpdateCount(int count)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            connection.Open();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"UPDATE Configuration SET Value='" + count + "' WHERE Key='Launch';";
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Writes only the Enabled flag of the row whose Id matches. Name is never changed here,
        /// and a null or unknown Id matches no row, since stored Ids are GUID strings.
        /// </summary>
        public void UpdateResolution(Resolution resolution)
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE Resolution Set Enabled=@param1 Where Id=@id";
            // The parameter is typed DbType.Boolean so the bool value is bound as a boolean, not
            // as the text "True" or "False".
            var paramEnabled = new SQLiteParameter("@param1", DbType.Boolean);
            paramEnabled.Value = resolution.Enabled;
            cmd.Parameters.Add(paramEnabled);
            cmd.Parameters.AddWithValue("@id", resolution.Id ?? String.Empty);
            connection.Open();
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Moves a database with no Resolution table to version 1. It creates the table, adds 19
        /// preset resolutions that all start enabled, each with a new GUID Id, and then records
        /// Version='1'. The Configuration table must already exist, and because CREATE TABLE has no
        /// IF NOT EXISTS, running this, or UpgradeDb0To2, a second time throws at the first
        /// statement.
        /// </summary>
        public void UpgradeDb0To1()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            connection.Open();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = UpgradeScripts.createResolutionsTable;
            cmd.ExecuteNonQuery();
            // The Name values go through String.Format, so they have to stay unique: the Name
            // column is declared UNIQUE and a duplicate makes that INSERT throw.
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "2560x1600");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "2560x1440");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1920x1200");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1920x1080");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1680x1050");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1600x1200");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1600x900");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1440x900");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1366x768");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1280x1024");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1280x960");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1280x800");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1280x768");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1152x864");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1024x768");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "1024x600");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "800x600");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "640x960");
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "320x480");
            cmd.ExecuteNonQuery();
            // This insert runs last, so the Version row is added only after the table and every
            // preset row have been written.
            cmd.CommandText = @"INSERT INTO Configuration (Key,Value)VALUES('Version','1')";
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();

        }

        /// <summary>
        /// Creates the same Resolution table as UpgradeDb0To1, but adds only the 3402x2268 preset
        /// and records Version='2'. Both methods create the table, so only one of them can run
        /// against a given database.
        /// </summary>
        public void UpgradeDb0To2()
        {
            var connection = new SQLiteConnection(_connectionString);
            var cmd = connection.CreateCommand();
            connection.Open();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = UpgradeScripts.createResolutionsTable;
            cmd.ExecuteNonQuery();
            cmd.CommandText = String.Format(@"INSERT INTO Resolution (Id,Name,Enabled)VALUES('{0}','{1}','1')",
                Guid.NewGuid().ToString(), "3402x2268");
            cmd.ExecuteNonQuery();
            cmd.CommandText = @"INSERT INTO Configuration (Key,Value)VALUES('Version','2')";
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
            connection.Dispose();

        }

        /// <summary>
        /// Only stops finalization. Nothing is held between calls, so nothing is released here, and
        /// the singleton keeps working after Dispose.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Holds the schema text for the Resolution table. Id is the primary key and Name is unique, so
    /// an INSERT that repeats either one throws.
    /// </summary>
    class UpgradeScripts
    {
        public const String createResolutionsTable = "CREATE TABLE Resolution (\r\n                                                          Id       varchar(50) PRIMARY KEY NOT NULL,\r\n                                                          Name     varchar(50) NOT NULL UNIQUE,\r\n                                                          Enabled  boolean NOT NULL\r\n                                                        );";
    }
}
