/*
 * Keeps an in-memory list of file records stored in SQL tables and grouped by level and sub-level,
 * then writes all edits back in one batch. LoadFilesFromLevel fills the list from a
 * stored-procedure reader, the CreateFile overloads add new records, and the delete methods move
 * records into a pending list. ApplyChanges first sends the deletes, then inserts or updates each
 * changed record. File content is loaded only on demand: each record's RawDataNeeded event is
 * wired to a handler that reads its blob. Nothing reaches the database until ApplyChanges runs,
 * except the DeleteFileImmediately calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;
using System.Data.SqlClient;
using Interfaces.GraphicsCtrls;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;

namespace Quaretix.InShop.Designer.SQLFS
{
    #region SQLFS

    /// <summary>
    /// Trida pro existence a praci se soubory v inShopu
    /// </summary>
    public class SQLFileSystem
    {
        /// <summary>
        /// Gateway for every database call in this class; it is set once by the constructor and
        /// never replaced.
        /// </summary>
        private DBEngine dbEngine;
        /// <summary>
        /// Live records, both loaded and newly created; lookups, deletions and ApplyChanges all
        /// walk this list.
        /// </summary>
        private List<SQLFile> files;
        /// <summary>
        /// Records taken out of files that ApplyChanges will delete by ID before it empties this
        /// list.
        /// </summary>
        private List<SQLFile> deletedFiles;

        public SQLFileSystem(DBEngine dbEngine)
        {
            this.dbEngine = dbEngine;            
            files = new List<SQLFile>();
            deletedFiles = new List<SQLFile>();            
        }

        #region Lookup
        /// <summary>
        /// Vraci Soubor dle ID
        /// </summary>
        /// <param name="fileID">ID souboru</param>
        /// <returns>Vrati Soubor se zadanym ID</returns>
        public SQLFile GetFileByID(string fileID)
        {
            SQLFile result = null;
            foreach (SQLFile fileItem in files)
            {
                // Guid.ToString() gives the lowercase hyphenated form, so fileID must be in that
                // exact form to match; the first match is returned, or null if none.
                if (fileItem.ID.ToString().CompareTo(fileID) == 0)
                {
                    result = fileItem;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Vraci Soubor dle ID
        /// </summary>
        /// <param name="subLevelID">ID souboru</param>
        /// <returns>Vrati Soubor se zadanym ID</returns>
        public SQLFile GetFileBySubLevel(int subLevelID)
        {
            SQLFile result = null;
            foreach (SQLFile fileItem in files)
            {
                // Level is ignored here, so when two levels use the same sub-level ID the record
                // that was added to the list first is returned.
                if (fileItem.SubLevelID.CompareTo(subLevelID) == 0)
                {
                    result = fileItem;
                    break;
                }
            }

            return result;
        }
        #endregion

        #region Load and Delete

        /// <summary>
        /// Nacte soubory daneho prototypu
        /// </summary> 
        public void LoadFilesFromLevel(SQLLevels level, int subLevelID)
        {
            // Defaults to replacing the records already held for this level and sub-level before
            // reading.
            LoadFilesFromLevel(level, subLevelID, true);
        }

        public void LoadFilesFromLevel(SQLLevels level, int subLevelID, bool ClearOld)
        {
            // Old records are dropped without queueing them in deletedFiles, so a reload never
            // deletes anything from the database. With ClearOld false, the reader's rows are
            // appended, and a record already loaded can then appear twice.
            if (ClearOld)
            {
                // A sub-level of -1 clears every record of the level; any other value clears only
                // that sub-level.
                if (subLevelID == -1)
                {
                    internalDeleteFiles(level);
                }
                else
                {
                    internalDeleteFiles(level, subLevelID);
                }
            }
            
            // The using block closes the reader even if a conversion below throws partway through
            // a row.
            using (SqlDataReader dr = dbEngine.ExecuteReader("DSG_SQLFS_Files_Get", level, subLevelID))
            {
                while (dr.Read())
                {
                    SQLFile file = new SQLFile();
                    file.IsNew = false;
                    file.ID = new Guid(Convert.ToString(dr["guidID"]));
                    file.Level = (SQLLevels)Convert.ToInt32(dr["intLevelID"]);
                    file.SubLevelID = Convert.ToInt32(dr["intSubLevelID"]);
                    file.OriginalFileName = Convert.ToString(dr["strOriginalFileName"]);
                    file.OriginalExtension = Convert.ToString(dr["strOriginalExtension"]);
                    file.OriginalPath = Convert.ToString(dr["strOriginalPath"]);
                    file.Size = Convert.ToInt32(dr["intSize"]);
                    // A missing width or height becomes int.MinValue, and ApplyChanges sends that
                    // value back unchanged.
                    file.DataWidth = ((dr["intDataWidth"] != DBNull.Value) ? Convert.ToInt32(dr["intDataWidth"]) : int.MinValue);
                    file.DataHeight = ((dr["intDataHeight"] != DBNull.Value) ? Convert.ToInt32(dr["intDataHeight"]) : int.MinValue);
                    file.ImageType = Convert.ToInt32(dr["intType"]);

                    SHFILEINFO shfi = new SHFILEINFO();
                    // Only the extension is passed, for example ".png" gives "*.png"; with
                    // SHGFI_USEFILEATTRIBUTES the shell answers from the file type alone, without
                    // looking for a file on disk.
                    SHFileInfo.SHGetFileInfo("*" + file.OriginalExtension, 0, ref shfi, (uint)Marshal.SizeOf(shfi), (SHFileInfo.SHGFI_TYPENAME | SHFileInfo.SHGFI_USEFILEATTRIBUTES));
                    file.FileDescription = shfi.szTypeName;
                    file.DataAssigned = true;                    
                    
                    if (dr["blobThumbnail"] != DBNull.Value)
                    {
                        using (MemoryStream thumbStream = new MemoryStream())
                        {
                            // The thumbnail is read by column ordinal 10, so this depends on the
                            // stored procedure keeping blobThumbnail at that position.
                            SaveBlobToStream(dr, 10, thumbStream);                            
                            file.AssignThumbnailFromStream(thumbStream);
                        }
                    }

                    // Cleared after every assignment above, so a freshly loaded record counts as
                    // unchanged and ApplyChanges skips it until it is edited.
                    file.Changed = false;

                    // Content is not read here; the handler fetches it by ID when the record
                    // raises RawDataNeeded.
                    file.RawDataNeeded += new EventHandler(file_RawDataNeeded);

                    files.Add(file);

                    // These fields are read after the record is already in the list. If the date
                    // conversion throws, the hash is not read, and the record keeps its earlier
                    // values for both.
                    try
                    {
                        file.ChangedOn = Convert.ToDateTime(dr["datChangedOn"]);
                        // A stored SQL minimum date is mapped to DateTime.MinValue here, and
                        // ApplyChanges maps it back before saving.
                        if(file.ChangedOn == SqlDateTime.MinValue)
                            file.ChangedOn = System.DateTime.MinValue;

                        file.DataHashCode = (dr["intDataHashCode"] != DBNull.Value) ? Convert.ToInt64(dr["intDataHashCode"]) : Int64.MinValue;
                    }
                    catch { }                    	   
                }
            }
        }

        /// <summary>
        /// Smaze soubory daneho leveli
        /// </summary>
        /// <param name="level"></param>
        /// <param name="subLevelID"></param>
        public void DeleteFileImmediately(SQLLevels level, int subLevelID)
        {
            // Runs at once and does not touch files or deletedFiles, so records of that level that
            // are already loaded stay in memory.
            dbEngine.ExecuteSP("DSG_SQLFS_File_Delete_Ex", (int)level, subLevelID);
        }

        /// <summary>
        /// Smaze soubor dle ID
        /// </summary>
        /// <param name="id"></param>
        public void DeleteFileImmediately(Guid id)
        {
            // Deletes one row by ID at once; the in-memory lists are left as they are.
            dbEngine.ExecuteSP("DSG_SQLFS_File_Delete", id);
        }        
        #endregion

        #region Private        
        /// <summary>
        /// Copies a blob column into str in 32 KB pieces using offset reads. For a 70,000-byte blob
        /// the reads return 32768, 32768 and then 4464; the short read ends the loop and is written
        /// below. For exactly 65,536 bytes the third read returns 0 and nothing more is written.
        /// </summary>
        private void SaveBlobToStream(SqlDataReader dr, int colIndex, Stream str)
        {
            byte[] buffer = new byte[32768];
            long dataIndex = 0;

            long bytesRead = dr.GetBytes(colIndex, dataIndex, buffer, 0, buffer.Length);
            while (bytesRead == buffer.Length)
            {
                str.Write(buffer, 0, (int)bytesRead);
                // The offset grows by a whole buffer, because the loop only goes on after a full
                // read.
                dataIndex += buffer.Length;

                bytesRead = dr.GetBytes(colIndex, dataIndex, buffer, 0, buffer.Length);
            }

            // Posledni cast
            if (bytesRead > 0)
                str.Write(buffer, 0, (int)bytesRead);
        }

        /// <summary>
        /// Lazy loader for content: it reads column 0 for the sender's ID, and if no row comes back
        /// or the value is null, the file's data is left unassigned.
        /// </summary>
        private void file_RawDataNeeded(object sender, EventArgs e)
        {
            SQLFile changedFile = (SQLFile)sender;
            using (SqlDataReader dr = dbEngine.ExecuteReader("DSG_SQLFS_File_GetRawData", changedFile.ID))
            {
                if (dr.Read())
                    if (dr[0] != DBNull.Value)
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            SaveBlobToStream(dr, 0, stream);
                            changedFile.AssignDataFromStream(stream);
                        }
                    }
            }
        }


        #endregion

        /// <summary>
        /// Vymaze data ve filesystemu
        /// </summary>
        public void Clear()
        {
            // Only memory is cleared; pending deletes are thrown away and will never reach the
            // database.
            files.Clear();
            deletedFiles.Clear();
        }

        #region Files

        /// <summary>
        ///  Kolekce Souboru
        /// </summary>
        public List<SQLFile> Files
        {
            // Returns the live list itself, so adding or removing items through it bypasses
            // deletedFiles and the RawDataNeeded wiring.
            get { return files; }
        }

        /// <summary>
        /// Smazani souboru podle ID
        /// </summary>
        /// <param name="fileID"></param>
        public void DeleteFile(string fileID)
        {
            SQLFile fileItem = GetFileByID(fileID);

            // An ID that matches no record is ignored.
            if (fileItem != null)
                deleteFile(fileItem);
        }

        private void deleteFile(SQLFile fileItem)
        {
            files.Remove(fileItem);
            // Only records that already exist in the database are queued; a new record simply
            // drops out of the list.
            if (fileItem.ID != Guid.Empty && !fileItem.IsNew)                
                deletedFiles.Add(fileItem);
        }

        /// <summary>
        /// Smazani souboru podle levelu
        /// </summary>
        /// <param name="level"></param>
        public void DeleteFiles(SQLLevels level)
        {
            // Walks backwards so that each removal does not shift entries that are still to be
            // visited.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                if (files[i].Level == level)
                    deleteFile(files[i]);
            }
        }

        public void DeleteFiles(SQLLevels level, int subLevelID)
        {
            for (int i = files.Count - 1; i >= 0; i--)
            {
                if (files[i].Level == level && files[i].SubLevelID == subLevelID)                
                    deleteFile(files[i]);
            }
        }
             

        /// <summary>
        /// Smazani souboru podle levelu BEZ DELETEDFILES.
        /// </summary>
        /// <param name="level"></param>
        private void internalDeleteFiles(SQLLevels level)
        {
            // Removal without queueing, used by LoadFilesFromLevel before a reload.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                if (files[i].Level == level)
                    files.RemoveAt(i);
            }
        }
        
        /// <summary>
        /// Smazani vsech filu
        /// </summary>
        public void DeleteFiles()
        {
            // Unlike deleteFile, every record is queued without the ID and IsNew check, so
            // ApplyChanges calls the delete procedure for each one.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                deletedFiles.Add(files[i]);
                files.RemoveAt(i);
            }
        }

        /// <summary>
        /// Smazani souboru podle levelu a sublevelu BEZ DELETEDFILES.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="subLevelID"></param>
        private void internalDeleteFiles(SQLLevels level, int subLevelID)
        {
            for (int i = files.Count - 1; i >= 0; i--)
            {
                if (files[i].Level == level && files[i].SubLevelID == subLevelID)
                    files.RemoveAt(i);
            }
        }

        /// <summary>
        /// Vymaze vsechny soubory bez ukladani do DeletedFiles
        /// </summary>
        public void InternalDeleteFiles()
        {
            // Memory only; whatever deletedFiles already holds stays queued.
            files.Clear();
        }

        #endregion

        #region filesystem operations

        /// <summary>
        /// Vytvoreni souboru pod danym levelem a sublevelem
        /// </summary>
        /// <param name="level"></param>
        /// <param name="subLevelID"></param>
        /// <returns>Vraci Soubor</returns>
        public SQLFile CreateFile(SQLLevels level, int subLevelID)
        {
            // The record joins files at once, but ApplyChanges writes it only when both its
            // Changed and DataAssigned flags are true.
            SQLFile file = new SQLFile();
            file.Level = level;
            file.SubLevelID = subLevelID;
            file.RawDataNeeded += new EventHandler(file_RawDataNeeded);

            files.Add(file);

            // The change time is stamped in local time, and ApplyChanges stores it as is.
            file.ChangedOn = System.DateTime.Now;

            return file;
        }

        /// <summary>
        /// A new file under the level and sublevel that belongs to the owner.
        /// </summary>
        public SQLFile CreateFile(SQLLevels level, int subLevelID, int idOwner, IDSQLFileType fileType)
        {
            // The base overload has already added the record to files, so the owner and type are
            // set on a record that is already listed.
            SQLFile file = CreateFile(level, subLevelID);
            file.IDOwner = idOwner;
            file.FileType = fileType;
            return file;
        }

        /// <summary>
        /// Vytvoreni souboru pod danym levelem a sublevelem
        /// </summary>
        /// <param name="level"></param>
        /// <param name="subLevelID"></param>
        /// <returns>Vraci Soubor</returns>
        public SQLFile CreateFile(string fileName, string fileExt, string filePath, SQLLevels level, int subLevelID)
        {
            // Repeats the steps of the basic overload instead of calling it, and also sets the
            // shell type description from fileExt.
            SQLFile file = new SQLFile();
            file.OriginalFileName = fileName;
            file.OriginalExtension = fileExt;
            file.OriginalPath = filePath;
            file.Level = level;
            file.SubLevelID = subLevelID;
            file.ChangedOn = System.DateTime.Now;

            SHFILEINFO shfi = new SHFILEINFO();
            SHFileInfo.SHGetFileInfo("*" + fileExt, 0, ref shfi, (uint)Marshal.SizeOf(shfi), (SHFileInfo.SHGFI_TYPENAME | SHFileInfo.SHGFI_USEFILEATTRIBUTES));
            file.FileDescription = shfi.szTypeName;

            file.RawDataNeeded += new EventHandler(file_RawDataNeeded);

            files.Add(file);

            return file;
        }

        /// <summary>
        /// A new file of the given name under the level and sublevel that belongs to the owner.
        /// </summary>
        public SQLFile CreateFile(string fileName, string fileExt, string filePath, SQLLevels level, int subLevelID, int idOwner)
        {
            // An owner of int.MinValue means none; ApplyChanges writes the owner only when it has
            // another value.
            SQLFile file = CreateFile(fileName, fileExt, filePath, level, subLevelID);
            file.IDOwner = idOwner;
            return file;
        }

        /// <summary>
        /// The same shell lookup as at load and creation, for use after a record's extension
        /// changes.
        /// </summary>
        public void SetFileDescription(SQLFile file, string fileExt)
        {
            SHFILEINFO shfi = new SHFILEINFO();
            SHFileInfo.SHGetFileInfo("*" + fileExt, 0, ref shfi, (uint)Marshal.SizeOf(shfi), (SHFileInfo.SHGFI_TYPENAME | SHFileInfo.SHGFI_USEFILEATTRIBUTES));
            file.FileDescription = shfi.szTypeName;
        }

        /// <summary>
        /// Nahrani zmen do DB
        /// </summary>
        public void ApplyChanges()
        {            
            // Smazat to, co bylo odstraneno
            foreach (SQLFile file in deletedFiles)
            {                
                // Deletes are sent first, and the queue is cleared only after the loop ends; if
                // one call throws, all entries stay queued, including those already deleted.
                dbEngine.ExecuteSP("DSG_SQLFS_File_Delete", file.ID);
            }
            deletedFiles.Clear();

            // Uloz nebo aktualizuj to, co je v seznamu
            foreach (SQLFile file in files)
            {
                // Records that are unchanged or have no data are skipped completely, including the
                // owner update below.
                if (file.Changed && file.DataAssigned)                
                {
                    #region Sestaveni od souboru
                    SqlParameter pLevelID = new SqlParameter("@intLevelID", (int)file.Level);
                    SqlParameter pSubLevelID = new SqlParameter("@intSubLevelID", file.SubLevelID);
                    SqlParameter pFileName = new SqlParameter("@strOriginalFileName", file.OriginalFileName);
                    SqlParameter pExtension = new SqlParameter("@strOriginalExtension", file.OriginalExtension);
                    SqlParameter pPath = new SqlParameter("@strOriginalPath", file.OriginalPath);
                    SqlParameter pSize = new SqlParameter("@intSize", file.Size);
                    SqlParameter pWidth = new SqlParameter("@intDataWidth", file.DataWidth);                    
                    SqlParameter pHeight = new SqlParameter("@intDataHeight", file.DataHeight);
                    SqlParameter pInType = new SqlParameter("@intType", file.ImageType);

                   
                    DateTime datetime = file.ChangedOn;                                         

                    // The SQL datetime range starts later than DateTime.MinValue, so earlier
                    // values, such as the one the loader maps in, are raised to
                    // SqlDateTime.MinValue.
                    if (file.ChangedOn <= SqlDateTime.MinValue.Value )
                    {
                        datetime = SqlDateTime.MinValue.Value;                       
                    }

                    
                    SqlParameter pChanged = new SqlParameter("@datChangedOn", datetime);
                    SqlParameter pHash = new SqlParameter("@intDataHashCode", file.DataHashCode);

                    // Both blobs are sent as Image-typed parameters, with DBNull when absent.
                    SqlParameter pThumbnail = new SqlParameter("@blobThumbnail", SqlDbType.Image);
                    if (file.IsThumbnailAssigned())
                    {
                        using (MemoryStream thumbStream = new MemoryStream())
                        {
                            file.WriteThumbnailToStream(thumbStream);
                            thumbStream.Position = 0;

                            // Ok, a dame ho do SP                                   
                            pThumbnail.Value = thumbStream.ToArray();
                            thumbStream.Close();
                        }
                    }
                    else
                        pThumbnail.Value = DBNull.Value;

                    SqlParameter pData = new SqlParameter("@blobData", SqlDbType.Image);
                    if (file.IsDataAssigned())
                        pData.Value = file.Data;
                    else
                        pData.Value = DBNull.Value;
                    #endregion

                    // A record that has an ID and is not new gets an update; everything else is
                    // inserted.
                    if (file.ID != Guid.Empty && !file.IsNew)
                    {
                        SqlParameter pID = new SqlParameter("@guidID", file.ID);
                        dbEngine.ExecuteScalar(System.Data.CommandType.StoredProcedure,
                                                "DSG_SQLFS_File_Update",
                                                pID,
                                                pLevelID,
                                                pSubLevelID,
                                                pFileName,
                                                pExtension,
                                                pPath,
                                                pSize,
                                                pWidth,
                                                pHeight,
                                                pInType,
                                                pThumbnail,
                                                pData,
                                                pChanged,
                                                pHash);
                    }
                    else
                    {
                        SqlParameter pID;

                        // An empty ID is sent as NULL. The insert's scalar result is cast to Guid
                        // and stored, so a null or non-Guid result throws at the cast.
                        if (file.ID == Guid.Empty)                        
                            pID = new SqlParameter("@guidID", DBNull.Value);                        
                        else                                                    
                            pID = new SqlParameter("@guidID", file.ID);                                                    

                        file.ID = (Guid)dbEngine.ExecuteScalar(System.Data.CommandType.StoredProcedure,
                                                "DSG_SQLFS_File_Insert",
                                                pID,
                                                pLevelID,
                                                pSubLevelID,
                                                pFileName,
                                                pExtension,
                                                pPath,
                                                pSize,
                                                pWidth,
                                                pHeight,
                                                pInType,
                                                pThumbnail,
                                                pData,
                                                pChanged,
                                                pHash);
                    }

                    // The owner is written by a separate statement after the insert or update, so
                    // it uses the record's final ID.
                    if (file.IDOwner != int.MinValue)
                        dbEngine.ExecuteNonQuery(CommandType.Text, "UPDATE DSG_SQLFS_File SET intIDOwner = @intIDOwner WHERE guidID = @guidID",
                            new SqlParameter("@intIDOwner", file.IDOwner), new SqlParameter("@guidID", file.ID));

                    // Both flags are reset only after every database call for this record has
                    // succeeded; if one fails, the record stays marked as changed for the next
                    // ApplyChanges.
                    file.Changed = false;
                    file.IsNew = false;
                }
            }
        }               

        #endregion
    }
    

    #region SHFileInfo

    /// <summary>
    /// Platform call into shell32's SHGetFileInfo, used in this file only to get a file type's
    /// display name from an extension.
    /// </summary>
    public class SHFileInfo
    {
        /// <summary>
        /// Win32 flag values: TYPENAME fills szTypeName, and USEFILEATTRIBUTES makes the call work
        /// from the name alone, without a real file.
        /// </summary>
        public const uint SHGFI_TYPENAME = 0x000000400;        
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;

        [DllImport("Shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes,ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

    }

    #endregion
    #endregion
}
