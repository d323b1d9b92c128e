/*
 * Moves files between a local folder and an FTP server and sends numbered shop actions to a web
 * service, raising progress events to the caller for both. The constructor wires the FTP client's
 * per-file events to private handlers. Those handlers re-raise them and, for multi-file transfers,
 * add `sendfilesize` (bytes of files already handled in the batch) to the position in the current
 * file to report overall progress. A handler can set the shared `Cancel` flag, and the transfer
 * loops stop after the current file when it is set. Web actions go through `SendWWWRequest`, which
 * can log in again with the details cached by the last successful `SHOPLOGIN` and retry once.
 */
namespace Quaretix.InShop.DataTransfer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Quaretix.InShop.Misc;
	using Quaretix.InShop.Misc.Exceptions;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Xml;
	using global::DataTransfer.testinshop20;
	using DictionaryEntry = global::DataTransfer.testinshop20.DictionaryEntry;

	#region Объявление классов

	/// <summary>
	/// Each instance owns one FTP client and one web client built from the same `UserData`, so
	/// transfers and web requests on an instance share that connection state.
	/// </summary>
	public class DataTransporter
	{
		public DataTransporter(UserData userData)
		{
			_UserData = userData;
			
			// Both clients are created before any handler is attached, so these subscriptions must
			// stay after the constructors.
			_FtpClient = new FtpClient(_UserData);
			_WWWClient = new WWWClient(_UserData);
            _WWWClient.ProxySettings = _UserData.ConfigTable.ProxySettings;

			// The upload and download callbacks below re-raise these events and keep the batch
			// totals, so without these subscriptions no progress or cancel would reach the caller.
			_FtpClient.OnFinishUploadFile+= new FtpClient.FinishUploadFile(this.FinishUploadFtpFile);
			_FtpClient.OnInitUploadFile+= new FtpClient.InitUploadFile(this.InitUploadFtpFile);
			_FtpClient.OnUploadingFile+= new FtpClient.UploadingFile(this.UploadingFtpFile);
			
            _FtpClient.Passive = _UserData.ConfigTable.PassiveMode;
            _FtpClient.ProxySettings = _UserData.ConfigTable.ProxySettings;

			_FtpClient.OnFinishDownloadFile+= new FtpClient.FinishDownloadFile(this.FinishDownloadFtpFile);
			_FtpClient.OnInitDownloadFile+= new FtpClient.InitDownloadFile(this.InitDownloadFtpFile);
			_FtpClient.OnDownloadingFile+= new FtpClient.DownloadingFile(this.DownloadingFtpFile);

			// Server-side processing notices from the web client are passed on unchanged through
			// `OnProcessingWWWRequest`.
			_WWWClient.OnRequestProcessing+= new WWWClient.RequestProcessing(this.WWWClient_RequestProcessing);
		}
		public UserData UsData {get{return _UserData;}}
		/// <summary>
		/// The table is created on first read, so this property never returns null.
		/// </summary>
		public Hashtable OtherParams
		{
			get{if(_OtherParams == null) _OtherParams = new Hashtable();return _OtherParams;}
		}

		/// <summary>
		/// The cancel flag is cleared first so a cancel from an earlier transfer does not stop this
		/// one at its first file.
		/// </summary>
		public void SendFiles(string Directory, string Destination)
		{
			this.Cancel = false;
			if(_UserData.ConfigTable.FtpEnabled)
			{
				this.SendFilesByFtp(Directory, Destination);
			}
			else
				throw new ApplicationException("Http method not supported now!");
		}
		/// <summary>
		/// The path is passed to the FTP client unchanged.
		/// </summary>
		public void MakeDirectory(string Destination)
		{
			_FtpClient.MakeDirectory(Destination);
		}
		/// <summary>
		/// As with uploads, only FTP is supported, and any other setting throws before anything is
		/// listed.
		/// </summary>
		public void DownloadFiles(string Dictionary, string Destination)
		{
			this.Cancel = false;
			if(_UserData.ConfigTable.FtpEnabled)
				DownloadFilesByFtp(Dictionary, Destination);
			else
				throw new ApplicationException("Http method not supported now!");
		}

		/// <summary>
		/// A missing local folder gives an empty list, so the start event still fires with 0 and
		/// the finish event still fires. Only the top level of the folder is sent.
		/// </summary>
		private void SendFilesByFtp(string Dictionary, string Destination)
		{
			string[] values;
			if(Directory.Exists(Dictionary))
			{
				values = Directory.GetFiles(Dictionary);
			}
			else
				values = new string[]{};

			// The total is kept as an int, so each file length is cast down before it is added.
			int count = 0;
			foreach(string file in values)
			{
                FileInfo fi = new FileInfo(file);                
                count += (int)fi.Length;
			}
			// The multi-file handlers later receive positions measured against this total.
			if(OnInitUploadFiles != null)
				OnInitUploadFiles(count);
            // This resets the offset of bytes already sent. The upload callbacks add the current
            // file position to it, so a 100-byte file followed by a file now at position 40
            // reports 140.
            this.sendfilesize = 0;
			for(int i = 0; i < values.Length; i++)
			{
				string file = values[i];
				if(Cancel) _FtpClient.KeepAlive = false;
				if(i == values.Length-1) _FtpClient.KeepAlive = false;
                // The remote name is the destination folder plus "/" plus the local file name. The
                // path of the local folder is not kept.
                _FtpClient.TryUploadFile(file, Destination+"/"+Path.GetFileName(file), 3);
                sendfilesize += (int)new FileInfo(file).Length;
				_FtpClient.KeepAlive = true;
				// A cancel set by a progress handler during this file takes effect here, after the
				// file and its size count are done.
				if(Cancel) break;					
			}
			if(OnFinishUploadFiles != null)
				OnFinishUploadFiles();
		}
		/// <summary>
		/// The folder is first listed with details. If the first usable row does not look like a
		/// Windows-style listing, it is listed again by name only, and each size then costs one
		/// extra server call in `GetSizeOfFiles`.
		/// </summary>
		private void DownloadFilesByFtp(string Directory, string Destination)
		{
            bool filesHasDetails = true;
            //list all files
              string[] values = _FtpClient.ListDirectory(Directory+"/", filesHasDetails);
              //Check if it is file detailed listing
              if (filesHasDetails)
              {
                  // Only one row is tested, so a listing whose rows differ in layout is judged by
                  // its first non-directory row.
                  bool parseable = checkDetailsParseable(values);

                  if (!parseable)
                  {
                      filesHasDetails = false;
                      values = _FtpClient.ListDirectory(Directory + "/", false);
                  }
              }

            // The array is filled by `GetSizeOfFiles` with one entry per listed row, so its
            // indices match `values` in the loop below.
            int[] filessizes = null;

            //zjisti celkovou velikost souboru

            this.sendfilesize = 0;
            int count = this.GetSizeOfFiles(Directory, values, filesHasDetails, out filessizes);
              if(OnInitDownloadFiles != null)
                  OnInitDownloadFiles(count);

              // Rows for directories become empty names here, and the loop below skips them.
              if (filesHasDetails) values = GetFileNamesFromDetails(values);

              for(int i = 0; i < values.Length; i++)
			{
				if(Cancel) _FtpClient.KeepAlive = false;
				if (i == values.Length - 1) _FtpClient.KeepAlive = false;
                // Blank names, "." and "..", and names with characters not allowed in a local file
                // name are not downloaded. The remote path uses "/" and the local path uses "\\".
                if (values[i].Trim() != string.Empty && IsPlainFileName(values[i]))
                    _FtpClient.TryDownloadFile(Directory + "/" + values[i], Destination + "\\" + values[i], true, 3);
                // The size is added even for skipped rows, so the offset stays aligned with the
                // total reported at the start. Directory rows have size 0 because their third
                // token is not a number.
                this.sendfilesize+= filessizes[i];
                _FtpClient.KeepAlive = true;
                if(Cancel) break;
			}

			if(OnFinishDownloadFiles != null)
				OnFinishDownloadFiles();
		}

        /// <summary>
        /// Because any name containing a path separator is rejected, a listed name cannot point
        /// outside the destination folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..";
        }

        /// <summary>
        /// Leading rows whose third token is "&lt;DIR&gt;" are skipped, but never past the last
        /// row, so a listing of only directories tests its last row. An empty listing returns
        /// false.
        /// </summary>
        private bool checkDetailsParseable(string[] rows)
        {
            if (rows.Length > 0)
            {
                string row = rows[0];

                string[] parts = row.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                //WORKAROUND: finding reasonable row.. - detect parsable row (this row is reasonable test for ok row in unix/win)
                int i = 0;
                while (parts.Length > 2 && parts[2] == "<DIR>" && i < rows.Length - 1)
                {
                    i++;
                    row = rows[i];
                    parts = row.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                }

                // typicky stav pro win - NT server row: 01-01-80       0  <DIR>          new
                if (parts.Length == 4)
                {
                    string datetime = parts[0]+" "+parts[1];
                    DateTime tryResult;
                    // A usable row must split into exactly four tokens: a date matching the
                    // pattern, a time, a whole number and a name. For example, "01-01-80 12:00AM
                    // 1234 a.txt" passes. A name with a space gives more tokens, so that row fails
                    // and the plain listing is used.
                    bool parseable = DateTime.TryParseExact(parts[0], "dd-mm-yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tryResult);

                    if (parseable == false) return false;

                    int filesize;

                    // A third token that is not a whole number, such as "<DIR>", fails here and
                    // falls through to false.
                    parseable = Int32.TryParse(parts[2], out filesize);

                    if (parseable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// This is a single-file download with the same FTP client options as the batch loop, but
        /// it raises no batch events.
        /// </summary>
        public void DownloadFile(string Source, string Destination)
		{
            _FtpClient.TryDownloadFile(Source, Destination, true, 3);
		}

        /// <summary>
        /// The output has the same length and order as the input, and rows that give no name keep
        /// an empty slot so indices stay aligned with the size array.
        /// </summary>
        private string[] GetFileNamesFromDetails(string[] rows)
        {
            string[] filenames = new string[rows.Length];

            for (int i = 0; i < rows.Length; i++)
            {
                filenames[i] = GetFileNameFromDetails(rows[i]);
            }

            return filenames;
        }

        /// <summary>
        /// The name is the rest of the row after the third space-separated token, so it may hold
        /// spaces. A "&lt;DIR&gt;" row gives an empty string. A row with fewer tokens gives its last
        /// token. An empty or all-space row gives an empty string.
        /// </summary>
        private string GetFileNameFromDetails(string row)
        {
            char[] splitter = { ' ' };

            string[] splitted = row.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length > 3)
            {
                if (splitted[2] == "<DIR>") return string.Empty;
                // Each token is looked for from the end of the one before. For "01-01-80  12:00AM
                // 1234 my file.txt", `pos` ends right after "1234", and the trimmed rest is "my
                // file.txt".
                int pos = 0;
                for (int t = 0; t < 3; t++)
                    pos = row.IndexOf(splitted[t], pos) + splitted[t].Length;
                return row.Substring(pos).Trim(splitter);
            }
            // This branch also handles plain name-only listings, where a row with no space yields
            // the row itself.
            if (splitted.Length > 0) return splitted[splitted.Length - 1];
            else return string.Empty;
        }

        /// <summary>
        /// Vraci velikost vsech souboru
        /// </summary>
        /// <param name="files"></param>
        /// <param name="filesHasDetails"></param>
        /// <param name="fileSizes"></param>
        /// <returns></returns>
        public int GetSizeOfFiles(string Directory, string[] files, bool filesHasDetails, out int[] fileSizes)
        {
            // The sum is an int, so it shares the range of the per-file int sizes.
            int sumSize = 0;

            fileSizes = new int[files.Length];

            string filename;

            for (int i = 0; i < files.Length; i++)
            {
                // Blank rows keep size 0 and cost no server call.
                if (files[i].Trim() != String.Empty)
                {
                    // Without details, each size takes one request to the server for the joined
                    // path.
                    if (!filesHasDetails)
                    {
                        filename = Directory + "/" + files[i];
                        fileSizes[i] = _FtpClient.GetFileSize(filename);
                    }
                    else fileSizes[i] = getFileSizeFromFileDetails(files[i]);

                    sumSize += fileSizes[i];
                }
            }

            return sumSize;
        }

        /// <summary>
        /// For a row with three or more tokens, the third token is read as a number. A non-numeric
        /// token such as "&lt;DIR&gt;", or a shorter row, gives 0.
        /// </summary>
        private int getFileSizeFromFileDetails(string row)
        {
            char[] splitter = { ' ' };

            string[] splitted = row.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length > 2)
            {
                string size = splitted[2];

                int sizeInt = 0;

                if (Int32.TryParse(size, out sizeInt)) return sizeInt;
                else return 0;
            }
            else return 0;
        }
		
		#region Callback'ы для FTP загрузки и выгрузки
		/// <summary>
		/// The per-file delegates carry the position within one file, and the batch delegates carry
		/// the position within the whole batch and the current file name. The `out` parameter lets
		/// a subscriber ask to stop.
		/// </summary>
		public delegate void DownloadingFile(long Position, out bool Cancel);
		public delegate void InitDownloadFile(long Count, string Name);
		public delegate void FinishDownloadFile();
		
		public delegate void InitUploadFile(long Count, string Name);  
		public delegate void UploadingFile(long Position, out bool Cancel);  
		public delegate void FinishUploadFile();  

		public delegate void InitUploadFiles(long Count);  
		public delegate void UploadingFiles(long Position, out bool Cancel, string Name);  
		public delegate void FinishUploadFiles();

		public delegate void InitDownloadFiles(long Count);  
		public delegate void DownloadingFiles(long Position, out bool Cancel, string Name);  
		public delegate void FinishDownloadFiles();

		/// <summary>
		/// `OnFinishUploadFile` uses the batch delegate type `FinishUploadFiles`, which has the
		/// same empty signature as `FinishUploadFile`.
		/// </summary>
		public event InitUploadFile OnInitUploadFile;
		public event UploadingFile OnUploadingFile; 
		public event FinishUploadFiles OnFinishUploadFile;

		public event InitUploadFiles OnInitUploadFiles;
		public event UploadingFiles OnUploadingFiles;
		public event FinishUploadFiles OnFinishUploadFiles;
		public event InitDownloadFiles OnInitDownloadFiles;
		public event DownloadingFiles OnDownloadingFiles;
		public event FinishDownloadFiles OnFinishDownloadFiles;
		
		public event InitDownloadFile OnInitDownloadFile;
		public event DownloadingFile OnDownloadingFile;
		public event FinishDownloadFile OnFinishDownloadFile;
		
		
		/// <summary>
		/// Batch upload progress is raised only when someone listens to `OnInitUploadFiles`, and
		/// the file name is recorded for later progress calls only in that case.
		/// </summary>
		private void InitUploadFtpFile(long Count, string Name)
		{
			if(OnInitUploadFile != null)
				OnInitUploadFile(Count, Name);
            if (OnInitUploadFiles != null)
            {
                bool cancel;
                // The first batch progress for a file reports only the bytes of earlier files. Its
                // cancel answer is read into a local and dropped.
                if (OnUploadingFiles != null) OnUploadingFiles(this.sendfilesize, out cancel, Name);

                this.currentfilename = Name;
            }
		}
		/// <summary>
		/// The per-file subscriber's cancel answer is stored in the field that the upload loop
		/// checks. When batch progress is raised, the batch subscriber's answer replaces the value
		/// returned to the FTP client.
		/// </summary>
		private void UploadingFtpFile(long Position, out bool Cancel)
		{
			Cancel = false;
            if (OnUploadingFile != null) OnUploadingFile(Position, out Cancel);
			this.Cancel = Cancel;
            if (OnInitUploadFiles != null)
            {
                // The position in the current file is added to the bytes already sent, giving the
                // batch position as an int.
                int size = sendfilesize + (int)Position;
                
                if (OnUploadingFiles != null)
                    OnUploadingFiles(size, out Cancel, this.currentfilename);
            }
		}
		private void FinishUploadFtpFile()
		{
			if(OnFinishUploadFile != null)
				OnFinishUploadFile();
		}
		/// <summary>
		/// Here the `out Cancel` writes straight into the field, so a batch subscriber can stop the
		/// download loop as soon as a file starts. The name is stored whether or not anyone
		/// listens.
		/// </summary>
		private void InitDownloadFtpFile(long Count, string Name)
		{
			if(OnInitDownloadFile != null)
				OnInitDownloadFile(Count, Name);
            if (OnDownloadingFiles != null)
                OnDownloadingFiles(this.sendfilesize, out Cancel, Name);
            this.currentfilename = Name;
		}
		/// <summary>
		/// The per-file answer sets the loop's cancel field. The batch answer, if a batch listener
		/// exists, overwrites only what goes back to the FTP client.
		/// </summary>
		private void DownloadingFtpFile(long Position, out bool Cancel)
		{
			Cancel = false;
			if(OnDownloadingFile != null)
				OnDownloadingFile(Position, out Cancel);
			this.Cancel = Cancel;
            int size = this.sendfilesize + (int)Position;
            if (OnDownloadingFiles != null)
                OnDownloadingFiles(size, out Cancel, currentfilename);          
		}
		private void FinishDownloadFtpFile()
		{
			if(OnFinishDownloadFile != null)
				OnFinishDownloadFile();
		}
		#endregion
		
		#region Callback'ы для WWW запросов

		/// <summary>
		/// These events bracket one call of `SendWWWRequest`: init before the first attempt,
		/// processing for each server notice, and finish only after a successful result.
		/// </summary>
		public delegate void InitWWWRequest(EnumWWWAction action);
		public delegate void ProcessingWWWRequest(XmlNode UserData);
		public delegate void FinishWWWRequest(EnumWWWAction action);

		public event InitWWWRequest OnInitWWWRequest;
		public event ProcessingWWWRequest OnProcessingWWWRequest;
		public event FinishWWWRequest OnFinishWWWRequest;
		
		public enum EnumWWWAction{SHOPLOGIN, INITIMPORT, UNPACKINGDATA, IMPORTDATA, GETIMPORTDTATUS, FINISHUPLOAD, EXPORTDATA, PACKINGDATA, GETLASTSUCCESSEXPORT, FINISHEXPORTFROMSERVER,
                         UNPACKINGDATAEX, SIMPLELOGIN, PACKINGADDINGFILES, TESTWEBSERVICE, GENERATEINLEVELS, ORDERINGBYPRICE, CLARCACHE, PRECOMPILETEMPLATE, SENDMAILABOUTORDERSTATECHANGE, 
                         GENERATEFRIENDLYURL, SENDMAILING, COMPLETEMAILING, SENDPERSONALIZEMAILING, TESTSENDMAILING, PACKFOLDER
                         };
		
        /// <summary>
        /// The wininet check runs first and throws `ENetworkDisconnected` when the machine reports
        /// no connection. Then the web service host is resolved by DNS, and any resolution error
        /// reaches the caller. The method returns true only when both steps succeed.
        /// </summary>
        public bool CheckDomain()
        {

          int Desc;

            if (!InternetGetConnectedState(out Desc, 0))
                throw new ENetworkDisconnected();

          // Only the host part of the configured web address is checked. The scheme, port and path
          // are dropped.
          Uri url = new Uri(_WWWClient.WWWAdress);
          string host = url.Host;

          try{
            IPHostEntry IPHost = Dns.GetHostEntry(host);
          }
          catch (Exception ex)
          {
            throw;
          }

          return true;
        }

        /// <summary>
        /// The root of the web service host is requested over https. Success returns true, and any
        /// error, including certificate or HTTP errors, reaches the caller. This call uses no proxy
        /// settings.
        /// </summary>
        public bool CheckHttps()
        {
            Uri url = new Uri(_WWWClient.WWWAdress);
            string host = url.Host;

            string https = "https://"+host;

            WebClient whttps = new WebClient();

            try
            {
                string downloadString = whttps.DownloadString(https);
                return true;
            }
            catch (WebException webEx)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// This form passes no parameters, so it suits only actions whose case in
        /// `TrySendWWWRequest` does not read `requestParams`.
        /// </summary>
        public void SendWWWRequest(EnumWWWAction action)
        {
            SendWWWRequest(action, null);
        }

        public void SendWWWRequest(EnumWWWAction action, Hashtable requestParams)
		{
			object retData;

			SendWWWRequest(action, requestParams, out retData);
		}
		
		/// <summary>
		/// A failed first attempt is retried at most once. It is retried after a new login when the
		/// error text names `EUserNotLogin`, or with keep-alive switched off after a keep-alive
		/// failure. Any result still failing is thrown as `EWebRequest` carrying the error text.
		/// </summary>
		public void SendWWWRequest(EnumWWWAction action, Hashtable requestParams, out object OutData)
		{
			RequestResult result = null;
			
			OutData = null;  
			
			string ISObjectType;
			
			if(OnInitWWWRequest!=null)
				OnInitWWWRequest(action);
				
			try
			{  
                // Only a keep-alive `WebException` is turned into a failed result, and every other
                // `WebException` reaches the caller before the finish event.
                result = TrySendWWWRequest(action, requestParams, out OutData, out ISObjectType);
			}
				catch(System.Net.WebException webEx)
			{
				// keep alive failure -> try it again 
				if(webEx.Status == System.Net.WebExceptionStatus.KeepAliveFailure)
				{
					result = new RequestResult();
                
                    result.Result = false;
                    result.Error = "KeepAliveFailure";
				}
				else
					throw;
				
			}
			
			 // relogin if session is expired
             if(!result.Result && result.Error != null)
			{
                // The session check matches the exception type name inside the server's error
                // text, so it depends on the server reporting that name.
                if (result.Error.Contains("Quaretix.InShop.Misc.Exceptions.EUserNotLogin"))
				{  
					// Login actions are never retried this way, so a failed login cannot trigger
					// another login.
					if(action!=EnumWWWAction.SHOPLOGIN && action != EnumWWWAction.SIMPLELOGIN )
					{
						// The cached details exist only after a successful `SHOPLOGIN` on this
						// instance. Before that, an expired session fails without a retry.
						if(CurrentDataAreValid)
						{
							if(_WWWClient.SimpleLogin(CurrentServerUser, CurrentServerPassword, CurrentNestID).Result)
							{
                                    // The retried request reuses the same parameters and output
                                    // slots, so `OutData` reflects the second attempt.
                                    result = TrySendWWWRequest(action, requestParams, out OutData, out ISObjectType);
							}
						}
					}
                }
					// keep connection closed error
					else if(result.Error == "KeepAliveFailure")
                    {
                        // Keep-alive stays off on the web client for later requests as well,
                        // because nothing here turns it back on.
                        _WWWClient.KeepAliveEnabled = false;
                        result = TrySendWWWRequest(action, requestParams, out OutData, out ISObjectType);                       	
                    }
					
			}
			
			// A successful retry clears the error here. Only a success reaches the finish event.
			if(!result.Result)
                throw new EWebRequest(result.Error);
			
			if(OnFinishWWWRequest != null)
				OnFinishWWWRequest(action);
		}
        /// <summary>
        /// Each action maps to one web client call, using `UserData` for the exchange id and
        /// credentials and `requestParams` for per-call values. `ISObjectType` is set only for
        /// import and export, and `OutData` only for the last-export query.
        /// </summary>
        private RequestResult TrySendWWWRequest(EnumWWWAction action, Hashtable requestParams, out object OutData, out string ISObjectType)
        {
            ISObjectType = null;
            OutData = null;
            RequestResult result;

            // Every listed action has a case. A value outside them gives a null result.
            switch (action)
            {
                case EnumWWWAction.SHOPLOGIN:
                    result = _WWWClient.ShopLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID, (int)_UserData.ExchangeMode, _UserData.ExchangeDirect, _UserData.ExportType, _UserData.ExchangerID, _UserData.ClientComputerName, _UserData.ClientUserName, _UserData.ManagerVersion);

                    // On success the credentials and nest id are copied so that `SendWWWRequest`
                    // can log in again later, even if `UserData` changes meanwhile.
                    if (result.Result)
                    {
                        //HACK - kvuli zajisteni opetovneho prihlaseni
                        CurrentServerUser = _UserData.ServerUser;
                        CurrentServerPassword = _UserData.ServerPassword;
                        CurrentNestID = _UserData.ConfigTable.NestID;
                        CurrentDataAreValid = true;

                        // With exchange encryption on, a missing key throws before the web client
                        // gets it. The key is sent as Base64 of its bytes.
                        if (_UserData.IsExchangeEncryption)
                        {
                            if (_UserData.ExchangeEncryptionKey == null) throw new ArgumentNullException("ExchangeEncryptionKey");
                            string encryptionKey = System.Convert.ToBase64String(_UserData.ExchangeEncryptionKey);
                            _WWWClient.SetExchangeEncryptionKey(_UserData.ExchangerID, encryptionKey);
                        }
                    }

                    break;
                case EnumWWWAction.INITIMPORT:
                    result = _WWWClient.InitImport(_UserData.ExchangerID);
                    break;
                case EnumWWWAction.UNPACKINGDATA:
                    result = (_WWWClient.UnPackingData(_UserData.ExchangerID));
                    break;
                case EnumWWWAction.IMPORTDATA:
                    // Import needs `requestParams` with these keys, and each value is cast to the
                    // type shown. A null table or a value of the wrong type throws here.
                    string dataFile = (string)requestParams["DataFile"];
                    ISObjectType = (string)requestParams["ISObjectType"];
                    string actionName = (string)requestParams["ActionName"];
                    XmlNode Config = (XmlNode)requestParams["Config"];
                    result = _WWWClient.ImportRequest(dataFile, Config, _UserData.ExchangerID, ISObjectType, actionName);
                    break;
                case EnumWWWAction.GETIMPORTDTATUS:
                    // The previous status is cleared first, so after a failed query `ImportStatus`
                    // is null and not stale.
                    _ImportStatus = null;
                    result = _WWWClient.GetImportStatus(_UserData.ExchangerID);
                    if (result.Result)
                        _ImportStatus = (result as ImportStateResult).Data;
                    break;
                case EnumWWWAction.FINISHUPLOAD:
                    int ExchangeStatus = (int)requestParams["ExchangeStatus"];
                    result = _WWWClient.FinishUpload(_UserData.ExchangerID, ExchangeStatus);
                    break;
                case EnumWWWAction.EXPORTDATA:
                    XmlNode config = (XmlNode)requestParams["Config"];
                    ISObjectType = (string)requestParams["ISObjectType"];
                    bool exportFilesDisabled = (bool)requestParams["ExportFilesDisabled"];
                    // Pictures are requested only when the user setting allows them and the caller
                    // has not set `ExportFilesDisabled`.
                    result = _WWWClient.ExportData((int)_UserData.ExchangeMode, _UserData.ExchangerID, config, _UserData.From, ISObjectType, _UserData.WithPictures && !exportFilesDisabled);
                    break;
                case EnumWWWAction.PACKINGDATA:
                    result = (_WWWClient.PackingData(_UserData.ExchangerID));
                    break;
                case EnumWWWAction.PACKINGADDINGFILES:
                    result = (_WWWClient.PackingAddingFiles(_UserData.ExchangerID));
                    break;
                case EnumWWWAction.GETLASTSUCCESSEXPORT:
                    result = (_WWWClient.GetLastExport(_UserData.ExportType));
                    // The result is cast to `LastDownloadRequest` to read its value, even when the
                    // call failed.
                    OutData = (result as LastDownloadRequest).LastDownload;
                    break;
                case EnumWWWAction.FINISHEXPORTFROMSERVER:
                    int DStatus = (int)requestParams["ExchangeStatus"];
                    result = _WWWClient.FinishExportFromServer(_UserData.ExchangerID, DStatus);
                    break;
                case EnumWWWAction.UNPACKINGDATAEX:
                    string source = (string)requestParams["Source"];
                    string destination = (string)requestParams["Destination"];
                    result = _WWWClient.UnPackingDataEx(_UserData.ExchangerID, source, destination, _UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                    break;
                case EnumWWWAction.SIMPLELOGIN:
                    result = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                    break;
                case EnumWWWAction.PACKFOLDER:
                    // The folder comes from `UserData.ActionParams`, not from `requestParams`.
                    result = _WWWClient.PackFolder(_UserData.ExchangerID, (string)_UserData.ActionParams[(object)"packfolder"]);                    
                    break;
                case EnumWWWAction.TESTWEBSERVICE:
                    result = _WWWClient.TestWebService(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                    break;
                case EnumWWWAction.ORDERINGBYPRICE:
                    result = _WWWClient.GenerateOrderingQByPrice();
                    break;
                case EnumWWWAction.GENERATEINLEVELS:
                    result = _WWWClient.GenerateInLevels();
                    break;

                case EnumWWWAction.CLARCACHE:
                    result = _WWWClient.ClearCache();
                    break;

                case EnumWWWAction.GENERATEFRIENDLYURL:
                    result = _WWWClient.GenerateFriendlyUrl();
                    break;

                case EnumWWWAction.PRECOMPILETEMPLATE:
                    result = _WWWClient.PrecompileTemplates(_UserData.ExchangerID);
                    break;

                case EnumWWWAction.SENDMAILABOUTORDERSTATECHANGE:
                    // Every `ActionParams` entry whose key starts with "orderstate_", in any
                    // letter case, is sent with its original key and value. No match sends an
                    // empty array.
                    List<DictionaryEntry> orderIdStates = new List<DictionaryEntry>();

                    foreach(object key in _UserData.ActionParams.Keys)
                    {
                        if (key.ToString().ToLower().StartsWith("orderstate_"))
                        {
                            DictionaryEntry kvp = new DictionaryEntry();

                            kvp.Key = key;
                            kvp.Value = _UserData.ActionParams[key];

                            orderIdStates.Add(kvp);
                        }
                    }

                    result = _WWWClient.SendMailAboutChangeOrderState(_UserData.ExchangerID, orderIdStates.ToArray());
                    break;

                case EnumWWWAction.SENDMAILING:

                    // Each mailing action logs in first. If that login fails, its result is
                    // returned and the mailing call is not made.
                    result = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);

                    if(result.Result)
                        result = _WWWClient.SendMailing();
                    break;

                case EnumWWWAction.SENDPERSONALIZEMAILING:

                    result = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);

                    if (result.Result)
                    {
                        // Unlike the test mailing case, this indexes `requestParams` without a
                        // null check. A missing or differently typed value gives a null list.
                        List<string> accgr = requestParams["accountgroups"] as List<string>;
                        result = _WWWClient.SendPersonalizeMailing(accgr);
                    }
                    break;

                case EnumWWWAction.TESTSENDMAILING:

                    result = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);

                    if (result.Result)
                    {
                        // Without parameters the test mailing is sent with an empty recipient.
                        string testrec = string.Empty;
                        if(requestParams != null)
                            testrec = (string)requestParams["TestRecipient"];

                        result = _WWWClient.TestSendMailing(testrec);
                    }
                    break;

                case EnumWWWAction.COMPLETEMAILING:

                    result = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);

                    if (result.Result)

                        result = _WWWClient.CompleteMailing();
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }
		#endregion

        /// <summary>
        /// Uploads one file by FTP to the path (relative to the FTP address).
        /// </summary>
        public void UploadFile(string Source, string Destination)
        {
            // The last argument, 3, is the same one passed by the batch upload loop.
            _FtpClient.TryUploadFile(Source, Destination, 3);
        }

        /// <summary>
        /// Downloads a file over HTTP(S) through the proxy of the settings.
        /// </summary>
        public void DownloadViaURL(string Url, string Destination)
        {
            // The proxy comes from the settings, and the client is disposed after the download.
            using (WebClient client = new WebClient())
            {
                client.Proxy = _UserData.ConfigTable.ProxySettings.WWWProxy;
                client.DownloadFile(Url, Destination);
            }
        }

        /// <summary>
        /// This uses the FTP client's one-argument listing, unlike the detailed listing used by the
        /// batch download.
        /// </summary>
        public string[] ListDirectory(string Directory)
		{
			return _FtpClient.ListDirectory(Directory);  
		}
        /// <summary>
        /// This holds the data of the last successful `GETIMPORTDTATUS` call. It is null before
        /// that call and after a failed one.
        /// </summary>
        public DataSet ImportStatus{get{return _ImportStatus;}}
		#region Поля
		private UserData _UserData;
		private WWWClient _WWWClient;
		private FtpClient _FtpClient;
		/// <summary>
		/// This flag is shared by the FTP callbacks, which set it, and the transfer loops, which
		/// read it. `SendFiles` and `DownloadFiles` clear it. Calling the private loops directly
		/// does not.
		/// </summary>
		private bool Cancel = false;
		/// <summary>
		/// These are written only by a successful `SHOPLOGIN` and read only by the relogin path in
		/// `SendWWWRequest`.
		/// </summary>
		private string CurrentServerUser = null;
		private string CurrentServerPassword = null;
		private string CurrentNestID = null;
		private bool CurrentDataAreValid = false;

        [System.Runtime.InteropServices.DllImport ("wininet.dll",
            SetLastError = true)]
        public static extern bool InternetGetConnectedState (
            out int flags,
            int reserved);		

		/// <summary>
		/// This table is not read by any code shown here. It is exposed through `OtherParams`.
		/// </summary>
		private Hashtable _OtherParams = null;
        /// <summary>
        /// This counts bytes of files already handled in the running batch, for uploads and
        /// downloads alike. The int type limits the total that can be reported.
        /// </summary>
        private int sendfilesize = 0;
        /// <summary>
        /// This is set by the init callbacks and sent with each later batch progress event for that
        /// file.
        /// </summary>
        private string currentfilename = String.Empty; 
		#endregion

        private DataSet _ImportStatus = null;

		#region Обработчики WWW-событий
		/// <summary>
		/// This handler is attached to the web client in the constructor and forwards the XML node
		/// unchanged.
		/// </summary>
		public void WWWClient_RequestProcessing(System.Xml.XmlNode UserData)
		{
			if(OnProcessingWWWRequest!=null)
				OnProcessingWWWRequest(UserData);
		}
		#endregion
		
	}
    #endregion
}
