/*
 * Keeps the names of a friendly names tree in dbo.ContinuityURL so older names still resolve.
 * CreateContinuityURL writes the tree to a binary file with the waiting suffix, named after the
 * current time, and starts a background thread. The thread runs DoWork, which stores waiting files
 * oldest first through ProcessFile. ProcessFile upserts each name with the file's time and deletes
 * rows older than TimeContinuity days. It then renames the file to processed or corrupted, writes
 * a log file and trims old files. _filesLock orders file writing, listing and renaming between
 * callers and the thread, and TryGetValueFromDB reads the table back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Threading;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Modules.FriendlyURL.ContinuityURL
{
    /// <summary>
    /// Keeps every name of the friendly names tree in the table dbo.ContinuityURL for
    /// TimeContinuity days after it was last seen, so an address built from an earlier name still
    /// finds its item. Each loaded tree is written to a CDataTree_*.waiting file; a background
    /// thread stores the waiting files into the table.
    /// </summary>
    internal class ContinuityURLItemsTree
    {
        /// <summary>
        /// The key (parent, custom-names flag, name) allows one item per name under a parent for
        /// each flag.
        /// </summary>
        private const string EnsureTable =
            "if not exists (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[ContinuityURL]') AND type = N'U') " +
            "CREATE TABLE dbo.ContinuityURL (strName nvarchar(400) NOT NULL, intParentID int NOT NULL, bitPreferCustomNames bit NOT NULL, " +
            "intID int NOT NULL, intItemType int NOT NULL, intIDLanguage int NOT NULL, strLanguageIDs nvarchar(400) NULL, datChangedOn datetime NOT NULL, " +
            "CONSTRAINT PK_ContinuityURL PRIMARY KEY (intParentID, bitPreferCustomNames, strName))";

        /// <summary>
        /// An upsert: the row is inserted when the update matched nothing. Each store sets
        /// datChangedOn to the file's time, which keeps the name alive.
        /// </summary>
        private const string SaveItem =
            "UPDATE dbo.ContinuityURL SET intID = @intID, intItemType = @intItemType, intIDLanguage = @intIDLanguage, strLanguageIDs = @strLanguageIDs, datChangedOn = @datChangedOn " +
            "WHERE strName = @strName AND intParentID = @intParentID AND bitPreferCustomNames = @bitPreferCustomNames; " +
            "IF @@ROWCOUNT = 0 " +
            "INSERT INTO dbo.ContinuityURL (strName, intParentID, bitPreferCustomNames, intID, intItemType, intIDLanguage, strLanguageIDs, datChangedOn) " +
            "VALUES (@strName, @intParentID, @bitPreferCustomNames, @intID, @intItemType, @intIDLanguage, @strLanguageIDs, @datChangedOn)";

        private const string DeleteExpired = "DELETE FROM dbo.ContinuityURL WHERE datChangedOn < @datChangedOn";

        /// <summary>
        /// When the table does not exist the batch returns no rows, so the lookup reports not
        /// found.
        /// </summary>
        private const string SelectItem =
            "IF OBJECT_ID(N'[dbo].[ContinuityURL]', N'U') IS NOT NULL " +
            "SELECT strName, intID, intItemType, intIDLanguage, strLanguageIDs FROM dbo.ContinuityURL " +
            "WHERE strName = @strName AND intParentID = @intParentID AND bitPreferCustomNames = @bitPreferCustomNames";

        private readonly ContinuityURLSettings _settings;
        private readonly ContinuityIISThread _thread;
        private readonly object _filesLock = new object();

        public ContinuityURLItemsTree(ContinuityURLSettings Settings)
        {
            _settings = Settings;
            _thread = new ContinuityIISThread(Settings, DoWork);
        }

        public bool Enabled
        {
            get { return _settings.Enabled; }
        }

        public DBEngine CreateDBEngine()
        {
            return new DBEngine(_settings.DBConnectionString);
        }

        /// <summary>
        /// Writes the tree to a waiting file and starts the thread that stores it into the table.
        /// </summary>
        public void CreateContinuityURL(ItemsTree Tree, ThreadPriority Priority)
        {
            if (!Enabled || Tree == null)
                return;
            try
            {
                lock (_filesLock)
                {
                    Directory.CreateDirectory(_settings.DirectoryPath);
                    // The time in the name is later parsed back as datChangedOn, so
                    // FileNameDateFormat must round-trip through DateTime.ParseExact.
                    string fileName = Path.Combine(_settings.DirectoryPath, _settings.FileNamePrefix + DateTime.Now.ToString(_settings.FileNameDateFormat, CultureInfo.InvariantCulture) + _settings.FileNameSuffixWhenNotProcessed);
                    Dictionary<ItemsTreeKey, ItemsTreeValue> items = Tree.GetItemsDictionary();
                    using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
                    {
                        // Layout: the count, then for each item the name, parent ID, flag, ID,
                        // type as a byte, language ID, and the language IDs joined by ";" (empty
                        // if none). ProcessFile reads the same order, so the two must change
                        // together.
                        writer.Write(items.Count);
                        foreach (KeyValuePair<ItemsTreeKey, ItemsTreeValue> pair in items)
                        {
                            ItemsTreeValueSerializable value = (ItemsTreeValueSerializable)pair.Value.GetSerializableData();
                            writer.Write(pair.Key.Name);
                            writer.Write(pair.Key.ParentID);
                            writer.Write(pair.Key.PreferCustomNames);
                            writer.Write(value.ID);
                            writer.Write((byte)value.ItemType);
                            writer.Write(value.LanguageID);
                            writer.Write(value.LanguageIDsEmpty ? string.Empty : string.Join(";", value.LanguageIDs));
                        }
                    }
                }
                // The thread is started after the lock is released, because DoWork takes the same
                // lock to list files.
                _thread.Start(null, Priority);
            }
            catch (Exception e)
            {
                // Errors are only logged, and that tree is not stored.
                if (_settings.DebugLog != null)
                    _settings.DebugLog.Write("ERROR! ContinuityURL: ulozeni stromu se nezdarilo: " + e.ToString(), LoggingPriority.ERROR);
            }
        }

        /// <summary>
        /// Looks the key up among the names stored in the table; the letter case is compared here,
        /// the database compares without it.
        /// </summary>
        public bool TryGetValueFromDB(DBEngine DB, ItemsTreeKey Key, out ItemsTreeValue Value, out bool LetterCaseMatches)
        {
            Value = null;
            LetterCaseMatches = false;
            // The database match ignores letter case, so the stored name may differ in case from
            // the key; LetterCaseMatches compares them exactly.
            using (SqlDataReader reader = DB.ExecuteReader(CommandType.Text, SelectItem,
                new SqlParameter("@strName", Key.Name), new SqlParameter("@intParentID", Key.ParentID), new SqlParameter("@bitPreferCustomNames", Key.PreferCustomNames)))
            {
                if (reader == null || !reader.Read())
                    return false;
                ItemsTreeValueSerializable data = new ItemsTreeValueSerializable();
                data.Name = reader.GetString(0);
                data.ID = reader.GetInt32(1);
                data.ItemType = (ItemTypes)reader.GetInt32(2);
                data.LanguageID = reader.GetInt32(3);
                // A NULL column means no language IDs; otherwise the ";"-separated IDs are parsed.
                data.LanguageIDsEmpty = reader.IsDBNull(4);
                data.LanguageIDs = new List<int>();
                if (!data.LanguageIDsEmpty)
                    foreach (string id in reader.GetString(4).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        data.LanguageIDs.Add(int.Parse(id));
                Value = new ItemsTreeValue(data);
                LetterCaseMatches = data.Name == Key.Name;
                return true;
            }
        }

        /// <summary>
        /// Stores the waiting files, oldest first, until none is left or the thread is asked to stop.
        /// </summary>
        private void DoWork(object O, ContinuityURLSettings Settings, ContinuityIISThread.d_Stopped Stopped)
        {
            // Files are listed again on each round, so files written meanwhile are picked up. The
            // loop ends when the directory or the files are gone, or when ProcessFile returns
            // false.
            while (!Stopped())
            {
                string[] files;
                lock (_filesLock)
                {
                    if (!Directory.Exists(Settings.DirectoryPath))
                        return;
                    files = Directory.GetFiles(Settings.DirectoryPath, Settings.FileNamePrefix + "*" + Settings.FileNameSuffixWhenNotProcessed);
                }
                if (files.Length == 0)
                    return;
                // Names differ only by their time, so with a sortable date format the ordinal sort
                // puts the oldest first.
                Array.Sort(files, StringComparer.Ordinal);
                // On false the file keeps its waiting suffix and this run ends.
                if (!ProcessFile(files[0], Settings, Stopped))
                    return;
            }
        }

        /// <summary>
        /// Returns false when the file was left waiting (stop requested or database error).
        /// </summary>
        private bool ProcessFile(string fileName, ContinuityURLSettings Settings, ContinuityIISThread.d_Stopped Stopped)
        {
            // The name without the waiting suffix is the base for the log, processed and corrupted
            // names.
            string baseName = fileName.Substring(0, fileName.Length - Settings.FileNameSuffixWhenNotProcessed.Length);
            DateTime seenOn;
            List<SqlParameter[]> rows = new List<SqlParameter[]>();
            try
            {
                // The time after the prefix becomes datChangedOn for every row of the file.
                seenOn = DateTime.ParseExact(Path.GetFileName(baseName).Substring(Settings.FileNamePrefix.Length), Settings.FileNameDateFormat, CultureInfo.InvariantCulture);
                using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string name = reader.ReadString();
                        int parentID = reader.ReadInt32();
                        bool preferCustomNames = reader.ReadBoolean();
                        int id = reader.ReadInt32();
                        byte itemType = reader.ReadByte();
                        int languageID = reader.ReadInt32();
                        string languageIDs = reader.ReadString();
                        // An empty language list is stored as NULL, which TryGetValueFromDB reads
                        // back as no IDs.
                        rows.Add(new SqlParameter[] {
                            new SqlParameter("@strName", name), new SqlParameter("@intParentID", parentID), new SqlParameter("@bitPreferCustomNames", preferCustomNames),
                            new SqlParameter("@intID", id), new SqlParameter("@intItemType", (int)itemType), new SqlParameter("@intIDLanguage", languageID),
                            new SqlParameter("@strLanguageIDs", languageIDs.Length == 0 ? (object)DBNull.Value : languageIDs), new SqlParameter("@datChangedOn", seenOn) });
                    }
                }
            }
            catch (Exception e)
            {
                // An unreadable file is renamed to corrupted, so it no longer matches the waiting
                // pattern. Returning true lets the loop go on to the next file.
                lock (_filesLock)
                {
                    File.WriteAllText(baseName + Settings.FileNameSuffixLog, e.ToString());
                    File.Move(fileName, baseName + Settings.FileNameSuffixWhenCorrupted);
                    RemoveOldFiles(Settings, Settings.FileNameSuffixWhenCorrupted, Settings.CorruptedFileCount);
                }
                if (Settings.DebugLog != null)
                    Settings.DebugLog.Write("ERROR! ContinuityURL: soubor " + fileName + " nelze nacist: " + e.Message, LoggingPriority.ERROR);
                return true;
            }

            try
            {
                using (DBEngine db = new DBEngine(Settings.DBConnectionString))
                {
                    // If a stop interrupts the rows, the file stays waiting, and the rows already
                    // stored are upserted again on the next run.
                    db.ExecuteNonQuery(CommandType.Text, EnsureTable);
                    foreach (SqlParameter[] row in rows)
                    {
                        if (Stopped())
                            return false;
                        db.ExecuteNonQuery(CommandType.Text, SaveItem, row);
                    }
                    // With TimeContinuity 30, rows last seen more than 30 days before this file's
                    // time are deleted.
                    db.ExecuteNonQuery(CommandType.Text, DeleteExpired, new SqlParameter("@datChangedOn", seenOn.AddDays(-Settings.TimeContinuity)));
                }
            }
            catch (Exception e)
            {
                if (Settings.DebugLog != null)
                    Settings.DebugLog.Write("ERROR! ContinuityURL: ulozeni souboru " + fileName + " do databaze selhalo: " + e.ToString(), LoggingPriority.ERROR);
                // After a database error the file stays waiting, and the loop ends.
                return false;
            }

            lock (_filesLock)
            {
                File.WriteAllText(baseName + Settings.FileNameSuffixLog, rows.Count + " names stored " + DateTime.Now.ToString(Settings.FileNameDateFormat, CultureInfo.InvariantCulture));
                File.Move(fileName, baseName + Settings.FileNameSuffixWhenProcessed);
                RemoveOldFiles(Settings, Settings.FileNameSuffixWhenProcessed, Settings.ProcessedFileCount);
            }
            if (Settings.DebugLog != null)
                Settings.DebugLog.Write("ContinuityURL: ulozeno " + rows.Count + " nazvu ze souboru " + fileName, LoggingPriority.NORMAL);
            return true;
        }

        /// <summary>
        /// Keeps the newest files with the suffix (and their logs), deletes the rest.
        /// </summary>
        private static void RemoveOldFiles(ContinuityURLSettings Settings, string Suffix, int KeepCount)
        {
            // The oldest come first. With 5 files and KeepCount 3, the first 2 are deleted, along
            // with their log files.
            string[] files = Directory.GetFiles(Settings.DirectoryPath, Settings.FileNamePrefix + "*" + Suffix);
            Array.Sort(files, StringComparer.Ordinal);
            for (int i = 0; i < files.Length - KeepCount; i++)
            {
                File.Delete(files[i]);
                File.Delete(files[i].Substring(0, files[i].Length - Suffix.Length) + Settings.FileNameSuffixLog);
            }
        }
    }
}
