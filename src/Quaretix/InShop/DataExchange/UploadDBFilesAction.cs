/*
 * Uploads files listed in an XML manifest into the database file store and links them to business
 * objects. UploadFilesToDB reads each manifest element and finds the object by its external ID.
 * Unless that object is still pending insertion, it calls InsertData when the property has no file
 * GUID, then stores the new GUID and saves the object; otherwise it calls UpdateData to refresh
 * the record behind the existing GUID. Both helpers read the file, may shrink product thumbnails
 * through ResizePictureIfNeeded, derive a thumbnail and a hash, and call a stored procedure. A
 * failure on one item is recorded in InValidData and the loop goes on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Win32;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;
using System.Collections.Generic;
using Quaretix.InShop.DataExchange.Properties;

namespace Quaretix.InShop.DataExchange
{
	internal class UploadDBFilesAction : BaseExchangeAction //DataAction
	{
		#region Private members
		/// <summary>
		/// Load reports this single step to the base class through _Count; the upload loop sets its
		/// own step count through Next.
		/// </summary>
		private const int MAX_STEPS = 1;
        private ExchangeConfig _ExchCfg = null;
		private UserData _UserData;		
        private List<ErrorData> _InValidData = new List<ErrorData>();
		private BusinessCore _Core;	
		/// <summary>
		/// enables calling sp_delete_unreferenced_files procedure in database after upload
		/// </summary>
		public bool DeleteUnreferencedFiles = true;
		#endregion		

		#region Constructors
		public UploadDBFilesAction(UserData userData, BusinessCore core, ExchangeConfig ExchCfg)
		{
            _ExchCfg = ExchCfg;
			_Core = core;
			_UserData = userData;
		}
		#endregion
		
		#region Public props
        public List<ErrorData> InValidData
		{
			get { return _InValidData; }
		}

		protected override void Load()
		{
			_Count = MAX_STEPS;
			base.Load();
		}		
		#endregion

		#region Protected methods
		/// <summary>
		/// An empty exchange configuration finishes at once, without reading the manifest.
		/// </summary>
		protected override EnumFinishState ProcessAction()
		{			
            if (_ExchCfg.Configuration.ChildNodes.Count > 0)
			{				
				return UploadFilesToDB();
			}
			return EnumFinishState.FINISHED;
		}

		private void UpdateData(string OriginalFile, string guid, bool ThumbIsDisabled) {
			UpdateData(OriginalFile, guid, ThumbIsDisabled, null);
		}

		/// <summary>
		/// Rewrites the stored content of the existing record identified by guid. The path is
		/// resolved against LocalFilesInDir and its forward slashes become backslashes before the
		/// existence check. If the file is missing, nothing is sent and no error is raised.
		/// </summary>
		private void UpdateData(string OriginalFile, string guid, bool ThumbIsDisabled, Size? maxSize)
		{
            OriginalFile = PathFunctions.Combine(_UserData.LocalFilesInDir, OriginalFile, _UserData.AllowLongPathNames); OriginalFile = OriginalFile.Replace('/', '\\');
			
			if (FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{				
					// The code below fills these parameters by position: index 4 is @intSize, 5 is
					// @blobData, 6 is @ThumbData and 7 is @intDataHashCode.
					SqlParameter[] p =
					{
						new SqlParameter("@guidID", SqlDbType.UniqueIdentifier),
						new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(OriginalFile,_UserData.AllowLongPathNames)),
						new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(OriginalFile,_UserData.AllowLongPathNames)),
						new SqlParameter("@strOriginalPath", OriginalFile),
						new SqlParameter("@intSize", SqlDbType.Int),
						new SqlParameter("@blobData", SqlDbType.Binary), // varbinary
						new SqlParameter("@ThumbData", SqlDbType.Binary), // varbinary
						new SqlParameter("@intDataHashCode", SqlDbType.BigInt)
					};
					p[0].Value = new Guid(guid);
				

					using (FileStream fs = FileFunctions.OpenRead(OriginalFile, _UserData.AllowLongPathNames))
					using (Stream resized = ResizePictureIfNeeded(maxSize, fs))
					using (MemoryStream ms = new MemoryStream()) {
						int x = 0, y = 0, px = 0;
						// If thumbnail creation throws, the none48 resource is written as a PNG
						// instead, so an unreadable picture still gets a placeholder thumbnail.
						if (!ThumbIsDisabled)
						{
                    		try
							{
								resized.Position = 0;
								ImageSelector.CreateThumbnailFromStream(resized, ms, out px, out y, out x);
							}
							catch
							{
								Resources.none48.Save(ms, ImageFormat.Png);
							}							
						}
						// Both resizing and thumbnail creation have read the stream, so it is
						// rewound before the full content is copied into the blob.
						resized.Position = 0;
						Byte[] original = new Byte[resized.Length];
						resized.Read(original, 0, original.Length);
						p[5].Value = original;
						p[4].Value = original.Length;

						// The hash is taken over the thumbnail bytes when a thumbnail exists, and
						// over the original bytes otherwise, for example when ThumbIsDisabled is
						// true.
						Byte[] hashData = original;
						if (ms.Length > 0)
						{
							ms.Position = 0;
							Byte[] thumbdata = new Byte[ms.Length];
							ms.Read(thumbdata, 0, (int)ms.Length);
							p[6].Value = thumbdata;
							hashData = thumbdata;
						}
						else
							p[6].Value = DBNull.Value;

                        p[7].Value = SQLFile.evalHashCode(hashData);

					}

					_Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "EXCH_SQLFS_File_Update", p);

			}								
		}

		private string InsertData(int IDOwner, int? IDISObjectType, string OriginalFile, int Level, int SubLevel, int PictType, bool ThumbIsDisabled) {
			return InsertData(IDOwner, IDISObjectType, OriginalFile, Level, SubLevel, PictType, ThumbIsDisabled, null);
		}

		/// <summary>
		/// Creates a record under a fresh GUID and returns that GUID as a string. It returns an
		/// empty string, and writes nothing, when the file does not exist. Level, sublevel, type,
		/// owner and object type tell the database how to attach the record.
		/// </summary>
		private string InsertData(int IDOwner, int? IDISObjectType, string OriginalFile, int Level, int SubLevel, int PictType, bool ThumbIsDisabled, Size? maxSize)
		{
			Guid newGuid = Guid.NewGuid();
            OriginalFile = PathFunctions.Combine(_UserData.LocalFilesInDir, OriginalFile.Replace('/', '\\'), _UserData.AllowLongPathNames);
			if (FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{				
					SqlParameter[] p =
					{
						new SqlParameter("@guidID", SqlDbType.UniqueIdentifier),
						new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(OriginalFile, _UserData.AllowLongPathNames)),
						new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(OriginalFile, _UserData.AllowLongPathNames)),
						new SqlParameter("@strOriginalPath", OriginalFile),
						new SqlParameter("@intSize", SqlDbType.Int),
						new SqlParameter("@blobData", SqlDbType.Binary), // varbinary
						new SqlParameter("@intLevelID", Level),
						new SqlParameter("@intSubLevelID", SubLevel),
                        new SqlParameter("@intType", PictType),
						new SqlParameter("@intHeight", SqlDbType.Int),
						new SqlParameter("@intWidth",SqlDbType.Int),
						new SqlParameter("@ThumbData", SqlDbType.Binary), // varbinary
                  new SqlParameter("@intDataHashCode", SqlDbType.BigInt),
                  new SqlParameter("@intIDOwner", IDOwner),
                  new SqlParameter("@intIDISObjectType", SqlDbType.Int)                  
						};

					// The code below fills these parameters by position: 9 is @intHeight, 10
					// @intWidth, 11 @ThumbData, 12 @intDataHashCode, 13 @intIDOwner and 14
					// @intIDISObjectType.
					p[0].Value = newGuid;					
										
					using (FileStream fs = FileFunctions.OpenRead(OriginalFile, _UserData.AllowLongPathNames))
					using (Stream resized = ResizePictureIfNeeded(maxSize, fs))
					using (MemoryStream ms = new MemoryStream()) {
							int x = 0, y = 0, px = 0;
							if (!ThumbIsDisabled)
							{
                     try
							    {
									resized.Position = 0;
									ImageSelector.CreateThumbnailFromStream(resized, ms, out px, out y, out x);
							    }
							    catch
							    {
                           Resources.none48.Save(ms, ImageFormat.Png);
							    }							
							}
							resized.Position = 0;
							Byte[] original = new Byte[resized.Length];
							resized.Read(original, 0, original.Length);					
							p[5].Value = original;
							// @intSize receives the byte length, as in UpdateData.
							p[4].Value = original.Length;
                     // Height and width take the y and px values reported by
                     // CreateThumbnailFromStream, and stay 0 when thumbnails are disabled or
                     // creation fails.
                     p[9].Value = y;
							p[10].Value = px;
							Byte[] hashData = original;
							if (ms.Length > 0)
							{
								ms.Position = 0;
								Byte[] thumbdata = new Byte[ms.Length];
								ms.Read(thumbdata, 0, (int)ms.Length);
								p[11].Value = thumbdata;
								hashData = thumbdata;
							}
							else
								p[11].Value = DBNull.Value;

							long lHash = SQLFile.evalHashCode(hashData);

							p[12].Value = lHash;
							p[13].Value = IDOwner;
                        if (IDISObjectType.HasValue)
                            p[14].Value = IDISObjectType.Value;
					}
					_Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "EXCH_SQLFS_File_Insert", p);
				return newGuid.ToString();
			}					
			return string.Empty;
		}

		/// <summary>
		/// Returns fs itself unless all of these hold: maxSize is given, the content decodes as an
		/// image, the image exceeds the limit and the scale factor is below 0.95. In that case it
		/// draws a scaled copy into a new MemoryStream, closes fs and returns the copy. For
		/// example, 2000x1000 with a limit of 800x800 gets factor 0.4 and becomes 800x400, while
		/// 820x600 gets 0.9756 and stays as it is. Any failure, including a non-image file, falls
		/// back to fs.
		/// </summary>
		private static Stream ResizePictureIfNeeded(Size? maxSize, FileStream fs) {			
			Stream result = fs;
			if (maxSize != null) {
				try {
					using (Image img = Image.FromStream(fs)) {
						if ((img.Width > maxSize.Value.Width) || (img.Height > maxSize.Value.Height)) {
							var sf = getScaleFactor(maxSize.Value, img.Size);
							if (sf < 0.95) {
								var newWidth = (int)Math.Round(sf * img.Width);
								var newHeight = (int)Math.Round(sf * img.Height);
								using (var newimage = new Bitmap(newWidth, newHeight))
								using (var g = Graphics.FromImage(newimage)) {
									g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
									g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
									g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
									g.DrawImage(img, 0, 0, newWidth, newHeight);
									var output = new MemoryStream();
									try {
										// JPEG sources are re-encoded at quality 90 with the JPEG
										// encoder; other formats are saved in their decoded
										// RawFormat.
										if (img.RawFormat.Equals(ImageFormat.Jpeg)) {
											var qualityParam = new EncoderParameters(1);
											qualityParam.Param[0] = new EncoderParameter(Encoder.Quality, 90L);
											newimage.Save(output, JPEGEncoderInfo, qualityParam);
										} else {
											newimage.Save(output, img.RawFormat);
										}
										fs.Close();
										result = output;
									}
									catch
									{
										output.Close();
										throw;
									}									
								}
							}
						}
					}
				} catch {
					// not an image -> ignore
				}
			}
			return result;
		}

		//Initialize the ImageCodec infomations
		static ImageCodecInfo JPEGEncoderInfo = GetEncoderInfo("image/jpeg");
		/// <summary>
		/// Searches the installed encoders for an exact MIME type match and returns null when none
		/// matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType) {
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < encoders.Length; i++) {
				if (encoders[i].MimeType == mimeType)
					return encoders[i];
			}
			return null;
		}

		/// <summary>
		/// Returns the smaller of the two ratios when both dimensions exceed the limit, the single
		/// ratio when one does, and 1.0 when neither does. For example, a 1600x400 picture with a
		/// limit of 800x800 gets 0.5 from the width alone.
		/// </summary>
		private static double getScaleFactor(Size maxSize, Size pictureSize) {
			double fx = (double)maxSize.Width / pictureSize.Width,
					fy = (double)maxSize.Height / pictureSize.Height;
			if ((pictureSize.Width > maxSize.Width) && (pictureSize.Height > maxSize.Height))
				return Math.Min(fx, fy);
			else if (pictureSize.Width > maxSize.Width)
				return fx;
			else if (pictureSize.Height > maxSize.Height)
				return fy;
			else
				return 1.0;
		}

        private EnumFinishState UploadFilesToDB()
        {
            EnumFinishState result = EnumFinishState.NONE;

            Cancel = false;

            XmlDocument doc = new XmlDocument();
            // The manifest is loaded before LocalFilesInDir is replaced by ImportFileRootDir, so
            // the default fileinfos.xml is read from the original directory while listed paths are
            // resolved against the root directory.
            if (_UserData.ImportFileInfoPath != string.Empty)
                doc.Load(_UserData.ImportFileInfoPath);
            else
                doc.Load(Path.Combine(_UserData.LocalFilesInDir, "fileinfos.xml"));

			if (_UserData.ImportFileRootDir != string.Empty)
				_UserData.LocalFilesInDir = _UserData.ImportFileRootDir;

            // The arrays are sized by all child nodes, but only element nodes are filled, packed
            // from index 0, so non-element nodes such as comments leave null entries at the end,
            // which the loop skips.
            PictureInfo[] data = new PictureInfo[doc.DocumentElement.ChildNodes.Count];

            string[] fullpath = new string[doc.DocumentElement.ChildNodes.Count];

            Next(EnumAction.UPLOADFILESTODB.ToString(), fullpath.Length, out _Cancel);

            int i = 0;
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    XmlNode pathNode = node.SelectSingleNode("Path");
                    fullpath[i] = PathFunctions.Combine(_UserData.LocalFilesInDir, pathNode.InnerText, _UserData.AllowLongPathNames);

                    data[i] = new PictureInfo();
                    data[i].ExternalID = node.SelectSingleNode("ExternalID").InnerText;
                    // A missing ExternalID, ISObjectType or Property element, or a non-numeric
                    // ISObjectType, throws here outside any try block, so one bad entry ends the
                    // action before any upload.
                    data[i].IDISObjectType = Convert.ToInt32(node.SelectSingleNode("ISObjectType").InnerText);
                    data[i].Property = node.SelectSingleNode("Property").InnerText;

                    i++;
                }
            }

			Size? maxSize = null;
			
			// maxSize stays null unless resizing is enabled and both limits are positive, and
			// ResizePictureIfNeeded then returns the file unchanged.
			if ((_UserData.ResizeBigProductThumbs) && (_UserData.MaxThumbWidth > 0) && (_UserData.MaxThumbHeight > 0))
				maxSize = new Size(_UserData.MaxThumbWidth, _UserData.MaxThumbHeight);

			for (i = 0; i < data.Length; ++i)
			{
				try
				{
					// Cancelling returns CANCELED at once, skipping the finish sub-action and the
					// cleanup of unreferenced files.
					if (_Cancel)
						return EnumFinishState.CANCELED;
					
					if (data[i] == null)
						continue;

					ISObjectType objType = _Core.GetISObjectType(data[i].IDISObjectType);
					ISObjectBase isobj = _Core.GetISObjectByExternalID(objType, data[i].ExternalID);
					if (((BaseBusinessObject)isobj).GetTotalSaveState() != EnumSaveState.INSERT)
					{
					bool thumbDisabled = ((BaseBusinessObject)isobj).ThumbIsDisabled(data[i].Property);
					string providedGuid = isobj.GetPictureGuid(data[i].Property);
					
					// ToUpper makes the match case-insensitive, so "thumbs" also qualifies.
					bool  resize = (isobj is Product) && (data[i].Property.ToUpper() == "THUMBS"); // resize only thumbnails of products
					
					if (providedGuid == string.Empty)
					{
						int sublevelId = isobj.GetPictureSubLevel(data[i].Property);
						int typeId = isobj.GetPictureType(data[i].Property);
						int levelId = isobj.GetPictureLevel(data[i].Property);
						int IDOwner = ((BaseBusinessObject)isobj).PrimaryKey;
						int? IDISObjectType = null;
						// For the product picture, downloadable-file and thumbnail levels, the
						// owner is the object's IDISObject and its object type is sent. For other
						// levels, the owner is the primary key and the object type parameter gets
						// no value.
						switch((SQLLevels)isobj.GetPictureLevel(data[i].Property)) {
							case SQLLevels.Product_Picture:
							case SQLLevels.Product_DownloadableFile:
							case SQLLevels.Product_Thumbnail:
								IDISObjectType = data[i].IDISObjectType;
								IDOwner = isobj.IDISObject;// vrazi iD ISObjektu - zacne si pak databaze vytvaret asociaci s Picture a ISObj
								break;
						}

						if (resize)
							providedGuid = InsertData(IDOwner, IDISObjectType, fullpath[i], levelId, sublevelId, typeId, thumbDisabled, maxSize);
						else
							providedGuid = InsertData(IDOwner, IDISObjectType, fullpath[i], levelId, sublevelId, typeId, thumbDisabled);
						
						// An empty GUID means the file was missing on disk, so the object is
						// neither changed nor saved.
						if (providedGuid != string.Empty)
						{
							isobj.SetPictureGuid(data[i].Property, providedGuid);
							int iVersion = isobj.ISObject.VersionID; // pokud se nenacte VersionID, nelze ulozit

							((BaseBusinessObject)isobj).Save();
						}
					}
					else //(providedGuid != string.Empty)
					{
						if (resize)
							UpdateData(fullpath[i], providedGuid, thumbDisabled, maxSize);
						else
							UpdateData(fullpath[i], providedGuid, thumbDisabled);

						// SetPictureGuid a Save je nutne provest pouze u produktu
                        if ((isobj is Product)&&(isobj.IsFilesProp(data[i].Property)&&(!thumbDisabled)))
                        {
							isobj.SetPictureGuid(data[i].Property, providedGuid);
							int iVersion = isobj.ISObject.VersionID; // pokud se nenacte VersionID, nelze ulozit
							((BaseBusinessObject)isobj).Save();
                        }
					}
					}
				}
				catch (Exception ex)
				{
					// The failing entry is recorded with its manifest values and the exception.
					// The result becomes FINISHEDWITHERROR, and the loop continues with the next
					// item.
					ErrorData e = new ErrorData();
                    e.Path = data[i].Path;                    
					e.IDISObjectType = data[i].IDISObjectType;
                    e.Property = data[i].Property;
                    e.Error = ex;
                    e.ExternalID = data[i].ExternalID;
					_InValidData.Add(e);
					
					result = EnumFinishState.FINISHEDWITHERROR;
				}

				// Runs after every item that was not skipped, failed or not, and refreshes _Cancel
				// for the check at the top of the next iteration.
				Progress(i, fullpath[i], out _Cancel);

				// Lets pending Windows Forms messages, such as a cancel click, be processed
				// between items.
				Application.DoEvents();
			}

            // NONE at this point means no item failed, so it is reported as FINISHED.
            RunFinishSubAction(result == EnumFinishState.NONE ? EnumFinishState.FINISHED : result);
            
			// The cleanup is announced as its own one-unit step after the upload sub-action has
			// finished; cancelling here returns CANCELED even though every upload is done.
			if (DeleteUnreferencedFiles)
			{
				Next(EnumAction.DELETEUNREFERENCEDFILES.ToString(), 1, out _Cancel);
				if (_Cancel)
					return EnumFinishState.CANCELED;

				_Core.DBEngineMod.ExecuteSP("sp_delete_unreferenced_files");
				
				Progress(1, "", out _Cancel);
				RunFinishSubAction(EnumFinishState.FINISHED);
			}

            if (result == EnumFinishState.NONE)
                result = EnumFinishState.FINISHED;

			return result;
		}
		#endregion

		#region Error class
        public class ErrorData
        {
            public string ExternalID;
            public string Property;
            public Exception Error;
            public string Path;
            public int IDISObjectType;
            
        }

		#endregion
    }
}
