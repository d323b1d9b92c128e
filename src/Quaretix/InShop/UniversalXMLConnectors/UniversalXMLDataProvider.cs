/*
 * Runs data exchange with an external system for a channel. Select and Update walk each entity's
 * query parameters, render a request from a stylesheet for each parameter value, and then call the
 * external system once for each binding attached to that parameter. Each call merges the
 * channel-level binding of the same name with the parameter's binding, fills in default metadata
 * and formats the address. It then either creates a placeholder output file, downloads data by
 * GET, or POSTs a prepared file and stores the reply beside it. Update passes one result object
 * through all calls and finally runs a stylesheet per response file to derive the reported state,
 * while debug messages go to a log file recreated on construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.UniversalXMLConnectors.Utils;
using Quaretix.InShop.Utils;
using System.Linq;
using static Quaretix.InShop.UniversalXMLConnectors.UniversalXMLDataProviderBase;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    public class UniversalXMLDataProvider : UniversalXMLDataProviderBase
    {
        /// <summary>
        /// Writes debug messages to the log file; it is set in the constructor and used only by the
        /// DebugEvent handler.
        /// </summary>
        private DebugLogger _dLogger;

        public UniversalXMLDataProvider(Configuration configuration, IRelationDatabase relationDatabase) 
            : base(configuration, relationDatabase)
        {
            _dLogger = null;
            // The log sits in the application's base directory and any old copy is deleted first,
            // so each new provider starts with a fresh log.
            string _LogName = "UniversalXMLProviderLog.txt";
            var _Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _LogName);
            _Path.TryDelete();
            _dLogger = new DebugLogger(_Path);

            // Routes every debugMessage raised through the base class into the log file.
            DebugEvent += (object sender, DebugEventArgs args) => {
                _dLogger.Write(args.Message);
            };
        }
        #region implement

        #region Select

        public override void Select(Channel channel)
        {
            try
            {
                debugMessage("starting Select");

                // Unlike Update, Select empties all four working folders before any call, so the
                // files found by the existence check below come from this run.
                channel.Locations.TemplateLocation.TryClear();
                channel.Locations.SourceDataLocation.TryClear();
                channel.Locations.TargetDataLocation.TryClear();
                channel.Locations.RequestLocation.TryClear();

                if (Configuration.PreferenceWraper.ImportDataFromFiles) { CopyFiles(channel.Locations); }
                else
                {
                    foreach (ExchangeEntity item in channel.Entites)
                    {
                        foreach (QueryParameter qpActual in item.Exchange.Parameters)
                        {
                            // The request is rendered once per parameter value, before any of that
                            // parameter's bindings run.
                            TransformRequestStylesheet(channel.Locations.StylesheetLocation, qpActual.Value, channel.Locations.RequestLocation);
                            foreach (UniversalBinding ubActual in qpActual.UniversalBindings)
                            {
                                // Select discards the returned result; only the file existence
                                // check below decides whether it succeeds.
                                CallExternalES(ubActual, channel.UniversalBindings, qpActual, channel.Locations);
                            }
                        }
                    }
                }

                // Only source files flagged for checking are tested; when the check fails, the
                // exception below is caught and reported as SelectFailed.
                if (!CheckFiles(DataProvider.CheckFilesMethod.Exists, GetSourceDataFilesWithCheckAttribute(channel, channel.Entites)))
                {
                    throw new DataProviderException("Aplikace externího systému nevygenerovala požadované datové soubory.");
                }

                OnSelectCompleted(new EventArgs<States>(States.SelectCompleted));
            }
            catch (Exception exc)
            {
                // Any failure, including one thrown inside a binding call, is logged and reported
                // through OnSelectFailed rather than rethrown.
                debugMessage(String.Format("select failed, error: {0}", exc.ToString()));
                OnSelectFailed(new EventArgs<Exception>(exc));
            }
        }
        
        #endregion

        #region Update
        /// <summary>
        /// Unlike Select, Update neither clears the working folders nor checks source files; its
        /// outcome comes from the response files.
        /// </summary>
        public override void Update(Channel channel)
        {
            States retVal = States.SelectCompleted; // We expect the States UpdateCompleted to be set in AnalyzeUpdateResult()

            // One result object is passed into every binding call, so Result, Exception and
            // PathOutputFiles accumulate across all entities and parameters, and Exception holds
            // only the latest value set.
            UniversalXMLDataProviderResult res = new UniversalXMLDataProviderResult(true);
            
            try
            {
                foreach (ExchangeEntity item in channel.Entites)
                {
                    
                    foreach (QueryParameter qpActual in item.Exchange.Parameters)
                    {
                        TransformRequestStylesheet(channel.Locations.StylesheetLocation, qpActual.Value, channel.Locations.RequestLocation);
                        foreach (UniversalBinding ubActual in qpActual.UniversalBindings)
                        {
                            res = CallExternalES(ubActual, channel.UniversalBindings, qpActual, channel.Locations, res);

                            // Because res carries over between bindings, once it holds a failure
                            // the error is logged again after each later binding.
                            if (res != null && (!res.Result || res.Exception != null))
                            {
                                if (res.Exception != null)
                                    LogManager.DataProviderMessage(MessageType.Error, "CallExternalES error", res.Exception);
                                else
                                    LogManager.DataProviderMessage(MessageType.Error, "CallExternalES error");
                            }
                        }
                    }
                }

                // Response files are analyzed even when a call failed, because a failed POST still
                // registers its reply file.
                retVal = AnalyzeUpdateResult(channel, res.PathOutputFiles);

                // An exception together with a false Result fails the update. A clean result
                // reports the analyzed state. Every other mix, such as a WebException that left
                // Result true, also reports the analyzed state.
                if (res != null && !res.Result && res.Exception != null)
                {
                    OnUpdateFailed(new EventArgs<Exception>(res.Exception));
                }
                else if (res == null || (res.Result && res.Exception == null))
                {
                    OnUpdateCompleted(new EventArgs<States>(retVal));
                }
                else
                {
                    OnUpdateCompleted(new EventArgs<States>(retVal));
                }
            }
            catch (Exception exc)
            {
                // Exceptions that escape the binding calls, such as a missing request file in
                // ReadFile, end here as UpdateFailed.
                debugMessage(String.Format("Error in Update: {0}", exc.ToString()));
                OnUpdateFailed(new EventArgs<Exception>(exc));
            }
		}
		#endregion
		#endregion

		#region private methods
		#region CallExternalES
		/// <summary>
		/// Builds an effective binding and dispatches it by connection type. It returns the given
		/// result after the handler updates it, or a new successful result when none is passed.
		/// </summary>
		private UniversalXMLDataProviderResult CallExternalES(UniversalBinding ubActual, List<UniversalBinding> ubParents, QueryParameter qpActual, Locations locations, UniversalXMLDataProviderResult result = null)
        {
            if (result == null) result = new UniversalXMLDataProviderResult(true);

            // The clone starts empty, takes the channel-level binding with the same name if one
            // exists, and then takes the parameter's own binding, so the parameter's binding is
            // applied last.
            UniversalBinding ubClone = new UniversalBinding();
            var ubParent = UniversalBinding.GetUniversalBinding(ubParents, ubActual.Name);
            if (ubParent != null)
            {
                ubClone = ubParent.Clone(ubClone);
            }

            ubClone = ubActual.Clone(ubClone);

            // Defaults are added before formatting, so the clone handed to PathFormator already
            // carries the output file metadata.
            CheckSpecialMetaAndParemeters(ubClone, qpActual);

            ubClone.Address = PathFormator.Format(ubClone.Address, ubClone);
            ubClone.Method = PathFormator.Format(ubClone.Method, ubClone);

            // The two supported POST variants differ only in the Content-Type header they send.
            switch (ubClone.enumConnectionType)
            {
                case UniversalBinding.eConnectionType.Manual:
                    CallExternalES_Manual(ubClone, locations, result);
                    break;

                case UniversalBinding.eConnectionType.WebService_GET:
                    CallExternalES_WebService_GET(ubClone, locations, result);
                    break;

                case UniversalBinding.eConnectionType.WebService_POST_JSON:
                    CallExternalES_WebService_POST(ubClone, locations, "application/json", result);
                    break;

                case UniversalBinding.eConnectionType.WebService_POST_XML:
                    CallExternalES_WebService_POST(ubClone, locations, "application/x-www-form-urlencoded", result);
                    break;

                case UniversalBinding.eConnectionType.WebService:
                case UniversalBinding.eConnectionType.WebService_POST:
                case UniversalBinding.eConnectionType.WebService_XML:
                case UniversalBinding.eConnectionType.WebService_XML_GET:
                default:
                    throw new NotImplementedException();
            }

            return result;
        }
        #endregion

        #region CallExternalES_Manual
        /// <summary>
        /// Manual simulation - creates an empty output file when it does not exist
        /// </summary>
        /// <param name="ubTransact">current UniversalBinding</param>
        /// <param name="locations">actual locations object</param>
        private void CallExternalES_Manual(UniversalBinding ubTransact, Locations locations, UniversalXMLDataProviderResult result) 
        {
            // The file is placed in SourceDataLocation, the folder that Select checks afterwards.
            Metadata mds = ubTransact.GetMetadataByName(PathFormator.SpecMetadata_output_file);
            String outputFile = Path.Combine(locations.SourceDataLocation, mds.Value);
			
            // An existing file is left untouched, so output from an earlier call is kept.
            if (File.Exists(outputFile) == false)
            {
                // Creation errors are swallowed; a file that could not be created then surfaces in
                // Select's existence check.
                try
                {
                    var ext = Path.GetExtension(outputFile);
                    // The extension comparison ignores case: report.csv becomes a zero-length
                    // file, while report.XML gets a document with a single empty DATA root.
                    if (string.Compare(ext,".xml",true)!=0)
                    {
                        File.Create(outputFile).Dispose();
					}
					else
					{
                        XmlDocument xdoc = new XmlDocument();
                        XmlNode xnode = xdoc.CreateNode(XmlNodeType.Element, "DATA", null);
                        xdoc.AppendChild(xnode);

                        xdoc.Save(outputFile);
                    }
                }
                catch { }
            }
        }
        #endregion

        #region CallExternalES_WebService_GET
        private void CallExternalES_WebService_GET(UniversalBinding ubTransact, Locations locations, UniversalXMLDataProviderResult result)
        {
            // call GET method on external ES Web System and save result to file
            Uri uri = GetUri(ubTransact);

            // An address that cannot be built yields null, and then nothing is downloaded.
            if (uri != null)
            {
                FileDownloader fdownloader = new FileDownloader();
                Metadata mdsReqFile = ubTransact.GetMetadataByName(PathFormator.SpecMetadata_output_file);
                int _timeout;
                _timeout = ubTransact.Timeout;
                
                // A zero Timeout is replaced with 10 only for the value passed to Download.
                if (_timeout == 0)
                    _timeout = 10;

                fdownloader.Download(uri, 
                                        locations.SourceDataLocation, 
                                        mdsReqFile.Value, 
                                        FileDownloader.eDownloadType.XmlData, 
                                        _timeout);

                // The wait span takes the binding's own Timeout as milliseconds, so a Timeout of
                // 5000 waits up to five seconds.
                fdownloader.WaitingForAllDownloaded(new TimeSpan(0,0,0,0, ubTransact.Timeout));
            }
        }

        #endregion

        #region CallExternalES_WebService_POST
        private void CallExternalES_WebService_POST(UniversalBinding ubTransact, Locations locations, string PostContentType, UniversalXMLDataProviderResult result)
        {
            Uri uri = GetUri(ubTransact);

            if (uri != null)
            {
                Metadata mdsReqFile = ubTransact.GetMetadataByName(PathFormator.SpecMetadata_output_file);

                // Without an output file name, nothing is sent and nothing is added to the result.
                if (!String.IsNullOrEmpty(mdsReqFile.Value))
                {
                    // The request body is the prepared file in TargetDataLocation, and the reply
                    // is written next to it: for orders.xml the body comes from orders.xml and the
                    // reply goes to orders.xml.res.
                    String filePath = Path.Combine(Path.GetFullPath(locations.TargetDataLocation), mdsReqFile.Value);

                    WebClient webClient = new WebClient();
                    webClient.Headers.Add(HttpRequestHeader.ContentType, PostContentType);

                    webClient.Encoding = Encoding.UTF8;

                    // ReadFile runs outside the try, so a missing request file propagates out to
                    // the caller.
                    byte[] trafficData = ReadFile(filePath);
                    
                    byte[] response = null;
                    try
                    {
                        response = webClient.UploadData(uri, trafficData);
                    }
                    catch (WebException ex)
                    {
                        // An HTTP error stores the exception but leaves Result unchanged; the
                        // server's error body, if any, becomes the response, so it is still saved
                        // and analyzed.
                        result.Exception = ex;
                        try
                        {
                            HttpWebResponse errorResponse = (HttpWebResponse)ex.Response;
                            if(errorResponse != null)
                            {
                                Stream responseStream = errorResponse.GetResponseStream();
                                // Copies the error body in 16 KB chunks until Read returns 0.
                                byte[] responseBuffer = new byte[0x4000];
                                using (var memoryStream = new MemoryStream())
                                {
                                    int count = 0;
                                    while ((count = responseStream.Read(responseBuffer, 0, responseBuffer.Length)) > 0)
                                    {
                                        memoryStream.Write(responseBuffer, 0, count);
                                    }
                                    response = memoryStream.ToArray();
                                }
                            }
                        }
                        catch (Exception)  { result.Result = false; }
                    }
                    catch(Exception ex)
                    {
                        // Failures other than WebException mark the whole accumulated result as
                        // failed.
                        result.Exception = ex;
                        result.Result = false;
                    }
                    finally
                    {
                        // The reply file is written and registered even after a failure; when
                        // there is no response, no bytes are written to it.
                        var respFilePath = filePath + ".res";
                        using (var fs = new FileStream(respFilePath, FileMode.OpenOrCreate))
                        {
                            if (response != null)
                                fs.Write(response, 0, response.Length);
                            fs.Flush();
                        }

                        result.PathOutputFiles.Add(respFilePath);
                    }   
                }
            }
        }
        #endregion

        protected override States AnalyzeUpdateResult(Channel channel)
        {
            // We don't use this method anymore. The AnalyzeUpdateResult(channel, List<string>) is preferred for Update method
            return States.SelectCompleted;
        }

        /// <summary>
        /// Derives one state from all response files. Each file may have a matching stylesheet
        /// whose text output is parsed as a States name, and the highest value seen is kept,
        /// starting from SelectCompleted.
        /// </summary>
        protected States AnalyzeUpdateResult(Channel channel, List<string> PathOutputFiles)
        {
            States retVal = States.SelectCompleted;

            // With no files, or with no matching stylesheets, SelectCompleted is returned.
            foreach (string PathOutputFile in PathOutputFiles)
            {
                LogManager.BackupFile(BackupFolder.Sent, PathOutputFile);
                try
                {
                    // Two extensions are stripped, so orders.xml.res maps to orders.xslt in
                    // StylesheetLocation.
                    string stylesheetFile = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(PathOutputFile)) + ".xslt";
                    string stylesheetPath = Path.Combine(channel.Locations.StylesheetLocation, stylesheetFile);

                    if (File.Exists(stylesheetPath))
                    {
                        LogManager.BackupFile(BackupFolder.StyleSheet, stylesheetPath);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            XmlDocument xdoc = new XmlDocument();
                            // The transform input is only an empty DATA element, so anything the
                            // stylesheet needs must come from document(), enabled by the
                            // XsltSettings below, or from the extension object.
                            xdoc.LoadXml("<DATA></DATA>");
                            xdoc.Save(ms);

                            ms.Position = 0;
                            using (XmlReader xrLoad = XmlReader.Create(ms))
                            {
                                XslCompiledTransform xsl = new XslCompiledTransform(true); // default implementation uses temporaly assembly files... (%TEMP%)
                                xsl.Load(stylesheetPath, new XsltSettings(true, true), new XmlUrlResolver());

                                using (MemoryStream msUpd = new MemoryStream())
                                {
                                    XsltArgumentList argList = new XsltArgumentList();
                                    // Registers under the name xslExtension an extension object
                                    // built from the configuration and the relation database.
                                    argList.AddExtensionObject("xslExtension", new UniversalXMLXslExtension(Configuration, this.RelationDatabase));

                                    xsl.Transform(xrLoad, argList, msUpd);

                                    msUpd.Position = 0;
                                    States pEnum;
                                    try
                                    {
                                        using (StreamReader reader = new StreamReader(msUpd))
                                        {
                                            string res = reader.ReadToEnd();
                                            // The whole output text must be a States member name;
                                            // any other text is logged and treated as Error.
                                            pEnum = (States)Enum.Parse(typeof(States), res);
                                        }
                                    }
                                    catch 
                                    {
                                        LogManager.DataProviderMessage(MessageType.Error, "AnalyzeUpdateResult xslt output error");
                                        pEnum = States.Error;
                                    }

                                    // Keeping the maximum means a later file with a lower state
                                    // cannot lower what an earlier file reported.
                                    if (retVal <= pEnum)
                                    {
                                        retVal = pEnum;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    LogManager.DataProviderMessage(MessageType.Error, "AnalyzeUpdateResult error", exc);
                    // A failure on one file sets Error, but the loop continues, and later files
                    // can only replace it with an equal or higher state.
                    retVal = States.Error;
                }
            }
            return retVal;
        }

		#region Helpers

		/// <summary>
		/// Reads the whole file into a buffer sized to its length. The loop ends when Read returns
		/// 0, which also happens once the buffer is full, because the requested count is then zero.
		/// </summary>
		private byte[] ReadFile(string filePath)
        {
            byte[] buffer;
            // The file is opened before the try, so a missing file throws without reaching the
            // finally.
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                int length = (int)fileStream.Length;  // get file length
                buffer = new byte[length];            // create buffer
                int count;                            // actual number of bytes read
                int sum = 0;                          // total number of bytes read

                // read until Read method returns 0 (end of the stream has been reached)
                while ((count = fileStream.Read(buffer, sum, length - sum)) > 0)
                    sum += count;  // sum is a buffer offset for next reading
            }
            finally
            {
                fileStream.Close();
            }

            return buffer;
        }
        
        /// <summary>
        /// Address is the base and Method an absolute or relative part. A base path ending in /api/
        /// with Method orders gives /api/orders, while a base ending in /api loses api. If only
        /// Method is set it must be absolute, and any parse failure yields null.
        /// </summary>
        private Uri GetUri(UniversalBinding ubTransact)
        {
            Uri uri=null;
            try
            {
                if (!String.IsNullOrEmpty(ubTransact.Address))
                {
                    uri = new Uri(ubTransact.Address);
                }

                if (!String.IsNullOrEmpty(ubTransact.Method))
                {
                    if(uri==null)
                        uri = new Uri(ubTransact.Method);
                    else
                        uri = new Uri(uri, ubTransact.Method);
                }
            }
            catch { uri = null; }
            return uri;
        }

        /// <summary>
        /// Adds defaults only when they are missing: a parameter identified by SpecParameter_empty
        /// with an empty value, and output file metadata named after the query parameter value, so
        /// a value of orders gives orders.xml.
        /// </summary>
        private void CheckSpecialMetaAndParemeters(UniversalBinding ubTransact, QueryParameter qpActual)
        {
			//Check special paremeters
			Parameter pEmpty = ubTransact.GetParameterByIdentifier(PathFormator.SpecParameter_empty);
            if (pEmpty == null)
            {
                ubTransact.Parameters.Add(new Parameter(PathFormator.SpecParameter_empty, PathFormator.SpecParameter_empty, String.Empty));
            }

            //Check special metadata value
            Metadata mds = ubTransact.GetMetadataByName(PathFormator.SpecMetadata_output_file);
            if (mds == null)
            {
                ubTransact.Metadata.Add(new Metadata(MetadataTypes.String, PathFormator.SpecMetadata_output_file, String.Format("{0}.xml", qpActual.Value)));
            }
        }
        #endregion

        #region Copy files
        protected void CopyFiles(Locations loc)
        {
            throw new NotImplementedException("CopyFiles");
        }
		#endregion
		#endregion
	}
}
