/*
 * Exports pictures stored as SQL blobs to disk, packs them into a zip and uploads them through a
 * DataTransporter. Every stage is relayed to OnExporting as ExportEventArgs. ExportPicturesFromDB
 * writes each PictureInfo under Path\FILES\FILES\ObjectDef\Property\Path. PackingData then zips
 * Path\FILES\FILES into Path\FILES\output.zip. TransferData creates the remote directories, sends
 * the files and asks the web side to unpack them. The constructor subscribes to the transporter's
 * upload events, so upload progress arrives through the same OnExporting event, where a handler
 * can set Cancel.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Collections;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using System.Net;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Holds a byte count and formats it for display with a unit chosen by size.
    /// </summary>
    public class FileProgressInfo
    {
        public Int64 Size;
        public FileProgressInfo(Int64 position)
        {
            Size = position;
        }
        public override string ToString()
        {
            // Worked examples: 500 bytes gives 0.49 kB, so the raw "500" is returned with no unit.
            // 5120 bytes gives "5.0 kB", and 30720 gives "30 kB". Sizes from 900 MB upward switch
            // to GB, so 950 MB shows as "0.93 GB". The decimal separator follows the current
            // culture.
            double KiloBytes = Size / 1024.0;
            if (KiloBytes < 1)
                return Size.ToString();
            if (KiloBytes < 1024)
            {
                if (KiloBytes < 1)
                    return KiloBytes.ToString("F2") + " kB";
                if (KiloBytes < 20)
                    return KiloBytes.ToString("F1") + " kB";
                return KiloBytes.ToString("F0") + " kB";
            }
            double MegaBytes = Size / 1024.0 / 1024.0;
            if (MegaBytes < 900)
            {
                if (MegaBytes < 1)
                    return MegaBytes.ToString("F2") + " MB";
                if (MegaBytes < 20)
                    return MegaBytes.ToString("F1") + " MB";
                return MegaBytes.ToString("F0") + " MB";
            }
            double GigaBytes = Size / 1024.0 / 1024.0 / 1024.0;

            if (GigaBytes < 1)
                return GigaBytes.ToString("F2") + " GB";
            if (GigaBytes < 20)
                return GigaBytes.ToString("F1") + " GB";
            return GigaBytes.ToString("F0") + " GB";
        }            
    }
	public class FileExchanger
	{
		#region Deklarace
		/// <summary>
		/// Sent to OnExporting for every stage. Cancel is read back after the handler returns, so a
		/// handler stops the work by setting it.
		/// </summary>
		public class ExportEventArgs : EventArgs
		{
			public int Position;
			public string Name;
			public bool Cancel;
			public int MaxCount;
			public EnumAction Action;
			public ExportEventArgs(string Name, int Postion)
			{
				this.Name=Name;
				this.Position = Postion;
			}
			public ExportEventArgs()
			{
				
			}
		}		

		public delegate void Exporting(ExportEventArgs Args);
		public event Exporting OnExporting;

		private List<PictureInfo> _Pictures = null;
        private BusinessCore _Core = null;

		private string _ExchangerID;
		private DataTransporter _DataTransfer;
		private string NestID;
		private string _Password;
		private string _UserID;		
		#endregion


		public FileExchanger(List<PictureInfo> Pictures, BusinessCore Core, string ExchangerID, UserData userdata)
		{
			_Core = Core;
			_Pictures = Pictures;			
			_DataTransfer = new DataTransporter(userdata);
			_DataTransfer.OnUploadingFiles += new DataTransporter.UploadingFiles(_DataTransfer_OnUploadingFiles);
			_DataTransfer.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_DataTransfer_OnInitUploadFiles);
			_DataTransfer.OnFinishUploadFiles += new DataTransporter.FinishUploadFiles(_DataTransfer_OnFinishUploadFiles);

			_ExchangerID = ExchangerID;
		}		
		public DataTransporter DataTransfer
		{
			get
			{
				return _DataTransfer;
			}
		}


		/// <summary>
		/// Starts an upload stage with Position 0 and the total file count in MaxCount.
		/// </summary>
		public void _DataTransfer_OnInitUploadFiles(Int64 Count)
		{
			if (OnExporting != null)
			{
				ExportEventArgs arg = new ExportEventArgs();				
				arg.Position = 0;
				arg.Name = string.Empty;
				arg.Action = EnumAction.UPLOADDATA;
				arg.MaxCount = (Int32)Count;
				OnExporting(arg);
			}			
		}
		public void _DataTransfer_OnUploadingFiles(Int64 Position, out bool Cancel,  string Name)
		{
			Cancel = false;
			if (OnExporting != null)
			{
				ExportEventArgs arg = new ExportEventArgs();
				arg.Position = (Int32)Position;
				arg.Name = Name;				
				arg.Action = EnumAction.UPLOADDATA;
				// Progress events carry no total. Int32.MinValue takes its place, and the total
				// was sent earlier by _DataTransfer_OnInitUploadFiles.
				arg.MaxCount = Int32.MinValue;
				OnExporting(arg);
				Cancel = arg.Cancel;
			}
		}
		public void _DataTransfer_OnFinishUploadFiles()
		{

		}
		

		public string _NestID
		{
			get
			{
				return NestID;
			}
			set
			{
				NestID = value;
			}
		}
		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}
		public string UserID
		{
			get
			{
				return _UserID;
			}
			set
			{
				_UserID = value;
			}
		}
		/// <summary>
		/// The first MakeDirectory failure is only recorded, in firsterr, and processing goes on.
		/// For an FTP response, the server's status description replaces the exception message. A
		/// failure in the later block is rethrown with the phase, the destination, both messages
		/// and the inner exception.
		/// </summary>
		private void TransferData(String Source, String Destination)
		{
			// try to create dir, required after SSqL shrink, becasuse sql delete all directories
			string firsterr=string.Empty;
			string currenterr = string.Empty;
			try { _DataTransfer.MakeDirectory(Destination); }
			catch (WebException exc)				
			{
				firsterr = exc.Message;
				if (exc.Response is FtpWebResponse)
				{
					FtpWebResponse resp=exc.Response as FtpWebResponse;
					firsterr = resp.StatusDescription;
				}
			}
			catch (Exception exc)
			{
				firsterr = exc.Message;
			}
			// Tracks the phase reached so that the wrapped exception says which step failed.
			string progress = "creating directory";
			try
			{
				Destination += "\\FILES";
				_DataTransfer.MakeDirectory(Destination);
				progress = "sending files to directory";
				_DataTransfer.SendFiles(Source, Destination);

				Hashtable req = new Hashtable();
				// This path must match the Destination built from ExportPicturesFromDB's
				// data\in\ExchangerID plus the appended FILES, or the unpack request points at a
				// different folder.
				req.Add("Source", @"data\in\" + this._ExchangerID + "\\FILES");
				req.Add("Destination", "files");
                progress = "unpacking data in";
				_DataTransfer.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACKINGDATAEX, req);
			}
			catch (Exception exc)
			{
				throw new Exception(string.Format("Error "+progress+" \"{0}\", first error: \"{1}\", current error: \"{2}\"", Destination, firsterr,exc.Message),exc);
			}
		}
		
		public void ExportPicturesFromDB(String Path)
		{
			bool Cancel = false;

			for (int i = 0; i < _Pictures.Count; i++)
			{                
                // Example: Path C:\tmp with ObjectDef A, Property B and Path x.jpg gives
                // C:\tmp\FILES\FILES\A\B\x.jpg. The directory is created before the file name is
                // appended.
                string newFilename = System.IO.Path.Combine(Path,@"FILES\FILES");
                newFilename = System.IO.Path.Combine(newFilename, _Pictures[i].ObjectDef);
                newFilename = System.IO.Path.Combine(newFilename, _Pictures[i].Property);
                Directory.CreateDirectory(newFilename);
                newFilename = System.IO.Path.Combine(newFilename, _Pictures[i].Path);

                SaveFileData(newFilename, _Pictures[i].PictureID);				                

                if (OnExporting!=null)
				{
					ExportEventArgs Arg=new ExportEventArgs();
					Arg.Name=_Pictures[i].Path;
					// Position is 1-based, the number of pictures handled so far. Cancel is only
					// consulted when a handler is subscribed, and breaking out still lets packing
					// and transfer run on what was saved.
					Arg.Position=i+1;					
					Arg.Action=EnumAction.EXPORTPICTURESFROMDB;
					Arg.MaxCount=_Pictures.Count;
					OnExporting(Arg);
					Cancel=Arg.Cancel;
					if (Cancel) break;
				}
			}			

			String fPath=System.IO.Path.Combine(Path,"FILES");
			PackingData(fPath);			
			TransferData(fPath, @"data\in\" + this._ExchangerID);
		}		
		
		public void PackingData(string fPath)
		{
			DataPacking dp = new DataPacking();
			dp.OnOperation+=new DataPacking.RunOperation(packing_OnOperation);
			dp.Comprime = false;
			// The zip is written beside the packed directory, one level up, not inside it.
			dp.Directory = Path.Combine(fPath,"FILES");
			dp.ZipFile = Path.Combine(fPath,"output.zip");
			dp.RecursivePack();
		}

		/// <summary>
		/// Relays packing progress to OnExporting and passes the handler's Cancel back to
		/// DataPacking.
		/// </summary>
		public void packing_OnOperation(long position, long count, string filename, out bool cancel)
		{
			cancel = false;
			if (OnExporting != null)
			{
				ExportEventArgs e = new ExportEventArgs();
				e.Position = (int)position;
				e.Name = filename;
				e.Action = EnumAction.DATAPACKING;
				e.MaxCount = (int)count;
				OnExporting(e);
				cancel=e.Cancel;
			}
		}

		private void SaveFileData(string filename, string guid)
		{
			// An empty guid skips the database read, so no file is written, but progress is still
			// reported for that picture.
			if (guid != String.Empty)
			{
				// Single quotes are doubled so that the guid stays inside the SQL string literal.
				string strSQL = "SELECT blobData FROM [DSG_SQLFS_File] WHERE guidID = '" + guid.Replace("'", "''") + "'";				
				SqlDataReader dr = _Core.DBEngineMod.ExecuteReader(CommandType.Text, strSQL);
				try
				{
					// Only the first row is used. When no row matches, no file is created.
					if (dr.Read())
						SaveBlobToStream(dr, 0, filename);
				}
				finally
				{
					dr.Close();
				}
			}
		}
		
		/// <summary>
		/// Copies the blob in 32 KB chunks. Column 0 is tested for DBNull whatever colIndex is, and
		/// the only caller passes 0. A null or zero-length blob creates no file.
		/// </summary>
		private void SaveBlobToStream(SqlDataReader dr, int colIndex, String filename)
		{			
				byte[] buff = new byte[32768];
				long startIndex = 0;				
				long retval;			
				
				if (dr[0] != System.DBNull.Value)
				{
					retval = dr.GetBytes(colIndex, startIndex, buff, 0, buff.Length);

					if (retval != 0)
					{
						System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Create);
						try
						{
							// A full buffer means more may follow. Example: a 70000-byte blob is
							// read as 32768, then 32768, then 4464, and the last, short chunk is
							// written after the loop. For exactly 65536 bytes the third read
							// returns 0 and nothing more is written.
							while (retval == buff.Length)
							{
								stream.Write(buff, 0, (int)retval);
								startIndex += buff.Length;
								retval = dr.GetBytes(colIndex, startIndex, buff, 0, buff.Length);
							}
							if (retval > 0)
								stream.Write(buff, 0, (int)retval);
						}
						finally
						{
							stream.Close();
						}
					}					
				}
		}
		
	}
}
