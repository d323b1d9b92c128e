/*
 * Exports picture files stored as database blobs to a local folder tree, packs that tree into a
 * zip, uploads it through the transporter and asks the remote shop to unpack it. ProcessAction
 * drives the whole run as a chain of steps reported through the calls inherited from
 * BaseExchangeAction (Next, RunNext, Progress, RunFinishSubAction), and checks Cancel between the
 * steps. SaveFile builds each target path and calls SaveFileData, which streams the blob from the
 * DSG_SQLFS_File table to disk. DataTransporter and DataPacking call back through event handlers
 * that open their own step on the first callback and report progress after that, passing the
 * shared _Cancel answer back to the caller. A FileExportException for one file only marks the run
 * as a warning, while any other exception ends the export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Quaretix.InShop.BusinessLayer;

using Fs = System.IO.Win32.FileFunctions;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class DBFileExportAction : BaseExchangeAction
    {
        /// <summary>
        /// Base type for export failures that ProcessAction counts as per-file warnings instead of
        /// stopping the run.
        /// </summary>
        public class FileExportException: Exception
        {
            public FileExportException(string Message): base(Message) 
            {
            }
            public FileExportException(string Message, Exception InnerException): base(Message,InnerException) 
            {
            }
        }

        /// <summary>
        /// Keeps the GUID of the stored file; the message passed in is a format string whose {0} is
        /// replaced by that GUID.
        /// </summary>
        public class SQLFSException: FileExportException 
        {
            public readonly string GUID;
            public SQLFSException(string GUID, string Message): base(string.Format(Message,GUID)) 
            {
                this.GUID=GUID;
            }
        }
        public class FileNotFoundInSQLFSException: SQLFSException 
        {
            public FileNotFoundInSQLFSException(string GUID): base(GUID,"Soubor {0} nebyl v databázi nalezen!") 
            {
            }
        }
        public class FileContentNullInSQLFSException: SQLFSException 
        {
            public FileContentNullInSQLFSException(string GUID): base(GUID,"Nepodařilo se přečíst obsah souboru {0}, hodnota je NULL!") 
            {
            }
        }
        public class FileSizeNullInSQLFSException: SQLFSException 
        {
            public FileSizeNullInSQLFSException(string GUID): base(GUID,"Nepodařilo se přečíst velikost souboru {0}, hodnota je NULL!") 
            {
            }
        }
        public class InvalidFileSizeInSQLFSException: SQLFSException 
        {
            public readonly int FileSize;
            /// <summary>
            /// Thrown when intSize reads below zero; the size is joined into the message text
            /// before formatting and is also kept in FileSize.
            /// </summary>
            public InvalidFileSizeInSQLFSException(string GUID, int FileSize): base(GUID,"Soubor {0} hlásí neplatnou velikost souboru "+FileSize+" B!") 
            {
                this.FileSize=FileSize;
            }
        }
        /// <summary>
        /// Wraps the validation error from Fs.IsValidPath together with the rejected path.
        /// </summary>
        public class InvalidPathException: FileExportException
        {
            public readonly string Path;
            public InvalidPathException(string Path, Exception InnerException): base("Invalid Path: "+Path,InnerException) 
            {
                this.Path=Path;
            }
        }

        /// <summary>
        /// Step count given to the base class in Load: export, packing, remote directory, upload,
        /// login and unpacking make six, with packing and upload opened from the event handlers.
        /// </summary>
        private const int MAX_STEPS = 6;

         protected UserData _UserData;  
         protected BusinessCore _Core;
         protected DataTransporter _Transfer;
        /// <summary>
        /// Reset before each packing run so that the first packer callback opens the packing step
        /// instead of reporting progress.
        /// </summary>
        bool isInitializePacking = false;
         public DBFileExportAction(UserData userData, BusinessCore Core)
        {
            _UserData = userData;
            _Core = Core;
            // The transporter is created and owned here, and its upload events are routed into the
            // step progress below.
            _Transfer = new DataTransporter(_UserData); 
            _Transfer.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_Transfer_OnInitUploadFiles);
            _Transfer.OnUploadingFiles += new DataTransporter.UploadingFiles(_Transfer_OnUploadingFiles);
        }
        
         /// <summary>
         /// Raised when the upload begins; opens the upload step sized by the count the transporter
         /// reports and stores the cancel answer in _Cancel.
         /// </summary>
         public void _Transfer_OnInitUploadFiles(long Count)
        {
            RunNext(EnumAction.UPLOADDATA.ToString(), Count, out _Cancel, EnumFinishState.End);
        }

         /// <summary>
         /// The cancel answer is copied to the out parameter so the transporter can stop uploading.
         /// </summary>
         public void _Transfer_OnUploadingFiles(long Position, out bool Cancel, string Name)
        {
            Progress(Position, Name, out _Cancel);
            Cancel = _Cancel;
        }

        protected override void Load()
        {
            _Count = MAX_STEPS;      
            base.Load();
        }
        /// <summary>
        /// Lets subclasses run BaseExchangeAction.Load without the step count that this class's
        /// Load override sets.
        /// </summary>
        protected void BaseLoad()
        {
            base.Load();
        }

        /// <summary>
        /// Wraps a failure with the index and the fields of the picture being exported, stored as
        /// strings in Exception.Data for the protocol; i must be a valid index into Files.
        /// </summary>
        protected Exception PrepareException(List<PictureInfo> Files, int i, Exception ex)
        {
            Exception e = new Exception("Export picture failed.", ex);
            e.Data.Add("_Files.Count", Files.Count.ToString());
            e.Data.Add("i", i.ToString());
            e.Data.Add("File.ExternalID", Files[i].ExternalID);
            e.Data.Add("File.ObjectDef", Files[i].ObjectDef);
            e.Data.Add("File.Path", Files[i].Path);
            e.Data.Add("File.PictureID", Files[i].PictureID);
            e.Data.Add("File.Property", Files[i].Property);
            e.Data.Add("File.PropertyInPath", Files[i].PropertyInPath.ToString());
            e.Data.Add("File.ThubsEnabled", Files[i].ThubsEnabled.ToString());
            // Copies the non-null entries of the inner exception's Data, with the prefix
            // "InnerException.", into the Data of ex.
            if (ex.InnerException != null) foreach (object key in ex.InnerException.Data.Keys) if (ex.InnerException.Data[key] != null) ex.Data.Add("InnerException."+key.ToString(), ex.InnerException.Data[key].ToString());
            return e;
        }
        protected override EnumFinishState ProcessAction()
        {
            // The as-cast yields null if DBFileInfos is not a List<PictureInfo>, and _Files.Count
            // would then throw.
            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;

            // Opens the export step with one unit per file; Empty is passed here, where the later
            // steps pass End.
            Next(EnumAction.EXPORTPICTURESFROMDB.ToString(), _Files.Count, out _Cancel, EnumFinishState.Empty);          
            
            if (Cancel) 
                return EnumFinishState.Cancel;
            bool warnings = false;

            for (int i = 0;i< _Files.Count;i++)
            {
                      
                try
                {                    
                    string FileStage = SaveFile(_Files, i);
                    if (Cancel) return EnumFinishState.Cancel;
                }   
                catch (FileExportException ex)
                {
                    // The failure is written only when a protocol is attached; the loop then goes
                    // on with the next file.
                    if (Protocol != null) 
                    {
                        Exception e=PrepareException(_Files, i, ex);
                        Protocol.WriteException(e);
                    }
                    warnings = true;
                }
                catch (Exception ex)
                {
                    // Any other error gets the file details added and ends the whole action.
                    Exception e=PrepareException(_Files, i, ex);
                    throw e;
                }
            }

            System.GC.Collect();

            // The export step closes as Warning if at least one file failed, and as End otherwise.
            if (warnings) 
                RunFinishSubAction(EnumFinishState.Warning);
            else 
                RunFinishSubAction(EnumFinishState.End);
            
            // FilesFullPath is OutputDir\FILES; SaveFile writes under FILES\FILES inside it, and
            // that is the folder PackingData packs.
            string FilesFullPath = System.IO.Path.Combine(_UserData.OutputDir, AppConstants.DefData.FILES);

            if (Cancel) 
                return EnumFinishState.Cancel;
           
            //packing files        
            PackingData(FilesFullPath);
                    
            // Closes the packing step that packing_OnOperation opened on the first packer
            // callback.
            RunFinishSubAction(EnumFinishState.End);


            //verify export files dir existence
            Next(EnumAction.REMOTEMAKEDIRECTORY.ToString(), _Files.Count, out _Cancel, EnumFinishState.End);

            // Returns RemoteInDir\FILES, which is where the files are uploaded.
            string RemoteDir = MakeDirectories();

            RunFinishSubAction(EnumFinishState.End);
            if (Cancel) 
                return EnumFinishState.Cancel;

            //send files
            _Transfer.SendFiles(FilesFullPath, RemoteDir);
            
           // Closes the upload step opened by _Transfer_OnInitUploadFiles.
           RunFinishSubAction(EnumFinishState.End);
            Next(EnumAction.LOGIN.ToString(), _Files.Count, out _Cancel, EnumFinishState.End);
            if (Cancel)
                return EnumFinishState.Cancel;
            // The shop login is done before the unpack request is sent.
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN, null);
            
            RunFinishSubAction(EnumFinishState.End);            
            
            Hashtable Pars=new Hashtable();
            // The unpack source is the remote folder MakeDirectories created and the upload went
            // to; Destination stays empty.
            Pars.Add("Source", _UserData.RemoteInDir + "\\" + AppConstants.DefData.FILES);
            Pars.Add("Destination", string.Empty);

            Next(EnumAction.UNPACKING.ToString(), _Files.Count, out _Cancel, EnumFinishState.End);
            if (Cancel)
                return EnumFinishState.Cancel;

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACKINGDATAEX, Pars);

            RunFinishSubAction(EnumFinishState.End);
            return EnumFinishState.End;
        }

         /// <summary>
         /// Writes one picture to disk and returns its local path. It returns an empty string when
         /// the file is skipped as unchanged, and the stored Path as it is for web references,
         /// which get no local file.
         /// </summary>
         protected virtual string SaveFile(List<PictureInfo> _Files, int i)
        {
            string fPath;
            PictureInfo _File = _Files[i];
            if (!_File.IsWebRef)
            {
                // A file is skipped only when exporting changed files only, both timestamps are
                // set and ChangedOn is earlier than ObjectServerUpdating, for example ChangedOn at
                // 10:00 against 11:00. The DBFileExportToDir subclass always writes every file.
                bool newFile = !(_UserData.OnlyChangedFiles && _UserData.ExchangeMode == DataTransfer.EnumExchangeMode.Export &&
                    _File.ObjectServerUpdating > DateTime.MinValue && _File.ChangedOn > DateTime.MinValue && _File.ChangedOn < _File.ObjectServerUpdating) ||
                    (this is DBFileExportToDir) ;
                    

                if (!newFile)
                {
                    return string.Empty;     //skip existing file
                }

                // The path is OutputDir\FILES\FILES, then ObjectDef with slashes turned into
                // backslashes, then Property if PropertyInPath is set, then the picture's Path;
                // ObjectDef "a/b", Property "img" and Path "x/1.jpg" give
                // ...\FILES\FILES\a\b\img\x\1.jpg.
                fPath = System.IO.Path.Combine(_UserData.OutputDir, AppConstants.DefData.FILES + "\\" + AppConstants.DefData.FILES);
                fPath = System.IO.Path.Combine(fPath, _File.ObjectDef.Replace('/', '\\'));

                if (_File.PropertyInPath)
                    fPath = System.IO.Path.Combine(fPath, _File.Property);

                System.IO.Win32.DirectoryFunctions.CreateDirectory(fPath, _UserData.AllowLongPathNames);

                fPath = System.IO.Path.Combine(fPath, _Files[i].Path.Replace('/', '\\'));

                string Dir = string.Empty;
                // Path can contain subfolders, so the parent of the full path is created here; the
                // folder created above covers only the part before Path.
                if (Fs.IsValidPath(fPath, _UserData.AllowLongPathNames, out Exception ex))
                {
                    Dir = System.IO.Win32.PathFunctions.GetDirectoryName(fPath, _UserData.AllowLongPathNames);

                    try
                    {
                        if (!string.IsNullOrEmpty(Dir) && !System.IO.Win32.DirectoryFunctions.Exists(Dir, _UserData.AllowLongPathNames))
                            System.IO.Win32.DirectoryFunctions.CreateDirectory(Dir, _UserData.AllowLongPathNames);
                    }
                    catch (Exception e)
                    {
                        // Adds both paths to the exception data and rethrows the same exception.
                        e.Data.Add("Dir", Dir);
                        e.Data.Add("fPath", fPath);
                        throw;
                    }
                }

                // Checked again so that an invalid path ends as an InvalidPathException, which
                // ProcessAction counts as a warning, with the validation error as its inner
                // exception.
                if (Fs.IsValidPath(fPath, _UserData.AllowLongPathNames, out ex))
                {
                    SaveFileData(fPath, _Files[i].PictureID);
                    // Progress is reported with the file index, so skipped files and web
                    // references report no progress.
                    Progress((long)i, _Files[i].Path, out _Cancel);
                    return fPath;
                }
                else
                    throw new InvalidPathException(fPath, ex);
            }
            return _Files[i].Path;
        }

         /// <summary>
         /// Creates the remote in-folder and its FILES subfolder through the transporter and
         /// returns the subfolder path. A failure on the in-folder is only recorded, and only a
         /// failure on the subfolder throws, with both messages in the text.
         /// </summary>
         public string MakeDirectories()
        {
            string FTPSystemErrorMessage = string.Empty;

            try
            {
                _Transfer.MakeDirectory(_UserData.RemoteInDir);
            }

             catch (System.Net.WebException ex)
            {
                FTPSystemErrorMessage = ex.Message;
                // For FTP failures the server status description and code replace the plain
                // message, and the response is closed.
                if (ex.Response is System.Net.FtpWebResponse)
                {
                    System.Net.FtpWebResponse rs = ex.Response as System.Net.FtpWebResponse;
                    FTPSystemErrorMessage = "WebException: " + rs.StatusDescription + ", status code: " + rs.StatusCode.ToString();
                    rs.Close();
                }
            }
            catch (Exception ex)
            {
                FTPSystemErrorMessage = ex.Message;
            }

             // The in-folder is tried a second time only when the first message contains "System
             // error", and the outcome of that try replaces the recorded message.
             if (!string.IsNullOrEmpty(FTPSystemErrorMessage) && FTPSystemErrorMessage.Contains("System error"))  
             {
                try
                {
                    _Transfer.MakeDirectory(_UserData.RemoteInDir);
                }
                 catch (System.Net.WebException ex)
                {
                    FTPSystemErrorMessage = ex.Message;
                    if (ex.Response is System.Net.FtpWebResponse)
                    {
                        System.Net.FtpWebResponse rs = ex.Response as System.Net.FtpWebResponse;
                        FTPSystemErrorMessage = "WebException2: " + rs.StatusDescription + ", status code: " + rs.StatusCode.ToString();
                        rs.Close();
                    }
                }
                catch (Exception ex)
                {
                    FTPSystemErrorMessage = "2.pokus: " + ex.Message;
                }
            }

             string FTPFilesDir = _UserData.RemoteInDir; string ftpNewError = string.Empty;

             // A failure here throws with the first recorded message next to the current one, and
             // the original exception as inner.
             FTPFilesDir = _UserData.RemoteInDir + "\\" + AppConstants.DefData.FILES;
            try
            {
                _Transfer.MakeDirectory(FTPFilesDir);
            
            }
            catch (System.Net.WebException ex)
            {
                ftpNewError = ex.Message;
                if (ex.Response is System.Net.FtpWebResponse)
                {
                    System.Net.FtpWebResponse rs = ex.Response as System.Net.FtpWebResponse;                    
                    ftpNewError = rs.StatusDescription;
                    rs.Close();
                }
                throw new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", FTPFilesDir, FTPSystemErrorMessage, ftpNewError ), ex);
            }
            catch (Exception ex)
            {                
              throw  new Exception(string.Format("Error creating directory \"{0}\", first error: \"{1}\", current error: \"{2}\"", FTPFilesDir, FTPSystemErrorMessage, ex.Message ), ex);
            }

            return FTPFilesDir;
        }

        /// <summary>
        /// Packs fPath\FILES, the folder SaveFile filled, into fPath\output.zip with Comprime set
        /// to false and the size limit from ZipMaxSize; progress comes back through
        /// packing_OnOperation. The folder is created first, so it exists even when no file was
        /// written.
        /// </summary>
        public void PackingData(string fPath)
        {
            isInitializePacking = false;
            DataPacking dataPacking = new DataPacking();
            dataPacking.AllowLongPathNames = _UserData.AllowLongPathNames;
            dataPacking.OnOperation += new DataPacking.RunOperation(packing_OnOperation);
            dataPacking.Comprime = false;
            dataPacking.Directory = System.IO.Path.Combine(fPath, AppConstants.DefData.FILES);
            System.IO.Win32.DirectoryFunctions.CreateDirectory(dataPacking.Directory, _UserData.AllowLongPathNames);
            dataPacking.MaxSize = _UserData.ConfigTable.ZipMaxSize;
            dataPacking.ZipFile = System.IO.Path.Combine(fPath, "output.zip");
            dataPacking.RecursivePack();
        }

        private void TransferData(string Source, string Destination)
        {
            Hashtable Params = new Hashtable();
            Params.Add("Source", @"data\in\" + _UserData.ExchangerID + @"\" + AppConstants.DefData.FILES);
            Params.Add("Destination", "files");
        }

        /// <summary>
        /// The first callback only opens the DATAPACKING step with the count it reports, and later
        /// callbacks report position and file name; in both cases the cancel answer goes back to
        /// the packer.
        /// </summary>
        public void packing_OnOperation(long position, long count, string filename, out bool cancel)
        {
            if (!isInitializePacking)
            {
                RunNext(EnumAction.DATAPACKING.ToString(), count, out _Cancel, EnumFinishState.End);
                isInitializePacking = true;
            }
            else
            {
                FileProgressInfo Info = new FileProgressInfo(position);
                Progress(position, filename, Info, out _Cancel);
            }
            cancel = _Cancel;
        }

        /// <summary>
        /// Streams one blob from DSG_SQLFS_File into filename and returns the number of bytes
        /// written; an empty guid writes nothing and returns 0, and a guid that does not parse is
        /// treated as not found.
        /// </summary>
        protected long SaveFileData(string filename, string guid)
        {
            if (guid != string.Empty)
            {
                try
                {
                    Guid guidValue;
                    if (!Guid.TryParse(guid, out guidValue)) throw new FileNotFoundInSQLFSException(guid);
                    // The query text uses the parsed Guid value turned back into a string.
                    string query="SELECT intSize, blobData FROM [DSG_SQLFS_File] WHERE guidID = '" + guidValue.ToString() + "'";
                    // SequentialAccess needs the columns read in order, so intSize is checked
                    // before blobData, and GetBytes then streams the blob in chunks.
                    using (SqlDataReader reader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, query, CommandBehavior.SingleRow | CommandBehavior.SequentialAccess))
                    {
                        if (!reader.Read()) throw new FileNotFoundInSQLFSException(guid);
                        if (reader.IsDBNull(0)) throw new FileSizeNullInSQLFSException(guid);
                        int filesize = reader.GetInt32(0);
                        if (filesize < 0) throw new InvalidFileSizeInSQLFSException(guid, filesize);
                        if (reader.IsDBNull(1)) throw new FileContentNullInSQLFSException(guid);
                        // The buffer is the file size held between 256 B and 1 MB: 100 B gives
                        // 256, 300 KB gives 300 KB, and 5 MB gives 1 MB.
                        int bufferSize = Math.Max(256, Math.Min(filesize, 1024 * 1024));
                        using (FileStream writer = Fs.Create(filename,bufferSize,_UserData.AllowLongPathNames))
                        {
                            byte[] buffer = new byte[bufferSize];
                            long current, offset = 0;
                            // GetBytes returns 0 once offset is past the end of the blob, which
                            // ends the loop; the result counts the bytes actually read, not
                            // intSize.
                            while ((current = reader.GetBytes(1, offset, buffer, 0, bufferSize)) > 0)
                            {
                                writer.Write(buffer, 0, (int)current);
                                offset += current;
                            }
                            return offset;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the partly written file is deleted, with errors from the
                    // delete ignored, FileName is added to the data and the original exception is
                    // rethrown.
                    try
                    {
                        if (File.Exists(filename)) File.Delete(filename);
                    }
                    catch { }
                    ex.Data.Add("FileName", filename);
                    throw;
                }
            }
            else return 0L;
        }
    }
}
