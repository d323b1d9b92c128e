/*
 * Runs XSLT-based conversions described by a transform and its routes, either from file to file
 * (Transform) or in memory (TransformStream, or TransformElement with stylesheets compiled once by
 * PrecompiledDataTransformElement). A file name containing a colon is used as an absolute path;
 * any other name is combined with one of the location properties. If a stylesheet file is missing,
 * a default template may first be copied into its place. The extension objects in XslExtensions
 * are shared by every run. Those deriving from BaseXslExtension have their transform and route
 * properties overwritten before each run, so runs that overlap on one instance share that state.
 * Events report the start and end of each route and any xsl:message output.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.Utils.JSON;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
    public class DataTransformator
    {
        /// <summary>
        /// Used when an XslExtensionItem has a null or empty NamespaceUri. A stylesheet must bind
        /// its extension prefix to this URI to call such objects. Two items that both fall back to
        /// it make AddExtensionObject throw ArgumentException, because a namespace can hold only
        /// one object.
        /// </summary>
        public const string DefaultXslExtensionNamespaceUri = "xslExtension";
        /// <summary>
        /// Created empty in the constructor, and the setter is private, so callers register
        /// extensions by adding items to this same list.
        /// </summary>
        private List<XslExtensionItem> _xslExtensions;
        private string _connectorTypeName;
        private string _stylesheetLocation;
        private string _sourceDataLocation;
        /// <summary>
        /// Folder that receives timestamped .bak copies of the source file when the transform's
        /// CopySourceDataFile is set.
        /// </summary>
        private string _sourceDataLocationCopy;
        private string _targetDataLocation;

        #region Events
        public event EventHandler<TransformEventArgs> BeforeTransform;
        public event EventHandler<TransformEventArgs> AfterTransform;
        public event EventHandler<XsltMessageEncounteredEventArgs> XsltMessageEncountered;
        public event ProgressEventHandler TransformProgress;

        /// <summary>
        /// Raises TransformProgress only when there is a subscriber. The sender is passed through
        /// unchanged, so a caller can report progress on behalf of another object.
        /// </summary>
        public void ReportTransformProgress(object sender, int position, int count, object UserState)
        {
            if (this.TransformProgress != null)
            {
                ProgressEventArgs e = new ProgressEventArgs(position, count, UserState);
                this.TransformProgress(sender, e);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// When non-empty, GetStylesheetFile uses this value as the subfolder name in which it
        /// looks for a default template. When it is null or empty, no template is ever copied.
        /// </summary>
        public string ConnectorTypeName
        {
            get { return _connectorTypeName; }
            set { _connectorTypeName = value; }
        }

        public List<XslExtensionItem> XslExtensions
        {
            get { return _xslExtensions; }
            private set { _xslExtensions = value; }
        }

        /// <summary>
        /// Base folder for stylesheet names without a colon.
        /// </summary>
        public string StylesheetLocation
        {
            get { return _stylesheetLocation; }
            set { _stylesheetLocation = value; }
        }

        /// <summary>
        /// Base folder for source file names without a colon. It is also the output folder for
        /// routes with OutputToSourceData set.
        /// </summary>
        public string SourceDataLocation
        {
            get { return _sourceDataLocation; }
            set { _sourceDataLocation = value; }
        }

        public string SourceDataLocationCopy
        {
            get { return _sourceDataLocationCopy; }
            set { _sourceDataLocationCopy = value; }
        }

        public string TargetDataLocation
        {
            get { return _targetDataLocation; }
            set { _targetDataLocation = value; }
        }

        #endregion

        #region Public methods

        public DataTransformator()
        {
            XslExtensions = new List<XslExtensionItem>();
        }

        /// <summary>
        /// Runs all the stylesheets on a given transform.
        /// </summary>
        /// <param name="transform">The transform that should be executed.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Transform(Transform transform)
        {
            // A null or disabled transform returns before any file is touched.
            if (transform == null || !transform.IsEnable)
                return;

            // One compiled transform is reused for every route, and each Load replaces the
            // previously loaded stylesheet. The true argument enables debug information.
            XslCompiledTransform xsl = new XslCompiledTransform(true);

            // Resolved once, so every route reads the same source file.
            string sourceDataFilename = GetSourceDataFile(SourceDataLocation, transform.SourceDataFile);

            string stylesheetFile = null;
            string targetDataFile = null;

            TransformEventArgs args = null;

            // Routes run in collection order. An exception in any route stops the loop, so the
            // remaining routes, the backup copy and the source deletion are all skipped.
            foreach (Route route in transform.Routes)
            {
                if (!route.IsEnable)
                    continue;

                // Throws DataTransformException when no relation table is named, before this route
                // writes any output.
                if (route.AutoCreateTransferTable)
                {
                    if (string.IsNullOrEmpty(route.DefaultRelationTable)) throw new Exceptions.DataTransformException("DefaultRelationTable on route not defined.");
                    transform.CreateTransferTable(route.DefaultRelationTable);
                }

                // Example: "out.xml" with OutputToSourceData false and TargetDataLocation
                // "C:\data\out" gives "C:\data\out\out.xml", while "D:\x.xml" is used as it is.
                targetDataFile = GetTargetDataFile(TargetDataLocation, SourceDataLocation, route.TargetDataFile, route.OutputToSourceData);


                // Jednoduche okopirovani dat v routě
                if (route.JustCopy)
                {
                    // JustCopy overwrites an existing target, loads no stylesheet, and skips the
                    // DiscardTargetDataFile step. These args still reach AfterTransform below.
                    args = new TransformEventArgs(sourceDataFilename, targetDataFile, true);
                    OnBeforeTransform(args);
                    File.Copy(sourceDataFilename, targetDataFile, true);
                }
                else
                {

                    // Nacteni sablony
                    switch (route.enumTransformType)
                    {
                        case Route.eTransformType.xslt:
                        case Route.eTransformType.XmlToJson:

                            // An empty StylesheetFile means the stylesheet text sits inline in
                            // route.Stylesheet. The args then carry the unresolved configured file
                            // names, not full paths. XsltSettings(true, true) enables the
                            // document() function and embedded script.
                            if (String.IsNullOrEmpty(route.StylesheetFile))
                            {
                                args = new TransformEventArgs(transform.SourceDataFile, route.TargetDataFile);
                                args.StyleSheet = route.Stylesheet;

                                XmlDocument xmlDoc = new XmlDocument() { };
                                xmlDoc.LoadXml(route.Stylesheet);
                                xsl.Load(xmlDoc.CreateNavigator(), new XsltSettings(true, true), new XmlUrlResolver());
                            }
                            else
                            {
                                stylesheetFile = GetStylesheetFile(StylesheetLocation, route.StylesheetFile);
                                args = new TransformEventArgs(sourceDataFilename, stylesheetFile, targetDataFile);

                                // GetStylesheetFile may copy a default template into place first;
                                // if the file still does not exist, Load throws.
                                xsl.Load(stylesheetFile, new XsltSettings(true, true), new XmlUrlResolver());
                            }
                            break;
                        case Route.eTransformType.JsonToXml:
                            args = new TransformEventArgs(sourceDataFilename, targetDataFile);
                            break;
                        case Route.eTransformType.GenerateEmptyFile:
                            args = new TransformEventArgs(sourceDataFilename, targetDataFile);
                            break;
                        // An unrecognised type gets placeholder args. The second switch has no
                        // case for it, so nothing is written, but the discard step below still
                        // runs on the target path.
                        default:
                            args = new TransformEventArgs("Not defined transform type", string.Empty);
                            break;
                    }


                    OnBeforeTransform(args);


                        // Output is written only after BeforeTransform handlers have seen the
                        // args.
                        switch (route.enumTransformType)
                        {
                            case Route.eTransformType.xslt:
                                // XSLT output goes through an XmlWriter with tab indentation and
                                // the route's encoding. XmlToJson writes through a StreamWriter
                                // instead, so its text output is not checked as XML.
                                using (XmlWriter targetDataWriter = XmlWriter.Create(targetDataFile, GetXmlWriterSettings(route.TargetEncoding)))
                                {
                                    if (XslExtensions != null)
                                        xsl.Transform(sourceDataFilename, GetXsltArgumentList(transform, route), targetDataWriter);
                                    else
                                        xsl.Transform(sourceDataFilename, targetDataWriter);
                                }
                                break;

                            case Route.eTransformType.JsonToXml:
                                // Parses the JSON source file and saves its XML form.
                                // FileMode.Create truncates an existing target.
                                JSONObject jsonIn = JSONParser.ParseFromFile(sourceDataFilename);
                                using (FileStream fileStream = new FileStream(targetDataFile, FileMode.Create, FileAccess.Write))
                                {
                                    XmlDocument docOut = jsonIn.ToXmlDocument();
                                    docOut.Save(fileStream);
                                }
                                break;

                            case Route.eTransformType.XmlToJson:
                                using (StreamWriter sw = new StreamWriter(targetDataFile))
                                {
                                    if (XslExtensions != null)
                                        xsl.Transform(sourceDataFilename, GetXsltArgumentList(transform, route), sw);
                                    else
                                        xsl.Transform(sourceDataFilename, null, sw);
                                }
                                break;

                            case Route.eTransformType.GenerateEmptyFile:
                                // The empty block creates or truncates the target to zero bytes.
                                using (FileStream fileStream = new FileStream(targetDataFile, FileMode.Create, FileAccess.Write))
                                {
                                }
                                break;
                        }



                    // Set before the delete, so AfterTransform handlers can tell that the output
                    // no longer exists.
                    args.DiscardTargetDataFile = route.DiscardTargetDataFile;

                    if (route.DiscardTargetDataFile)
                        File.Delete(targetDataFile);
                }
                OnAfterTransform(args);
            }

            // Keeps the text after the last backslash. With no backslash, LastIndexOf returns -1
            // and the whole string is kept; for example "C:\in\orders.xml" gives "orders.xml".
            string fileName = sourceDataFilename.Substring(sourceDataFilename.LastIndexOf('\\') + 1);
            // The current tick count is appended, as in "orders.xml.<ticks>.bak", so repeated runs
            // do not overwrite earlier backups. The copy is made before the optional deletion
            // below.
            if(transform.CopySourceDataFile)
                File.Copy(sourceDataFilename,                
                          Path.Combine(SourceDataLocationCopy,
                                       string.Format("{0}.{1}.bak",fileName,DateTime.Now.Ticks)));
            if(transform.DeleteSourceDataFile)
                File.Delete(sourceDataFilename);                           
        }

        /// <summary>
        /// Returns null for a null or disabled element. Otherwise every enabled route is compiled
        /// immediately, so stylesheet errors and transfer-table creation happen here rather than on
        /// each TransformElement call.
        /// </summary>
        public PrecompiledDataTransformElement GeneratePreCompiledTranform(TransformElement tranformElement)
        {
            PrecompiledDataTransformElement preTransform = null;
            if (tranformElement != null && tranformElement.IsEnable)
            {
                preTransform = new PrecompiledDataTransformElement(tranformElement, this);
            }
            return preTransform;
        }


        /// <summary>
        /// Runs each precompiled route against the same node and returns one MemoryStream per route
        /// whose output passed the length check, rewound to the start and owned by the caller.
        /// XmlWriterSettings.CloseOutput stays false, so disposing the writer leaves the stream
        /// open. Null arguments give an empty list, not null.
        /// </summary>
        public List<MemoryStream> TransformElement(bool import, PrecompiledDataTransformElement precomTranformElement, XmlElement xmlNode)
        {
            List<MemoryStream> listStreams = new List<MemoryStream>();

            if (precomTranformElement == null || xmlNode == null)
                return listStreams;

            foreach (PrecompiledDataRouteElement route in precomTranformElement.XslCompiledRouteList)
            {
                MemoryStream streamOut = new MemoryStream();
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                writerSettings.ConformanceLevel = ConformanceLevel.Auto;
                using(XmlWriter writerOut = XmlWriter.Create(streamOut, writerSettings))
                {
                    string sourceFile = route.TransformElement.SourceDataFile; 
                    // Import logs the source file, the stylesheet, then "ZIM"; export logs the
                    // same values in reverse order.
                    if(import)
                        Quaretix.InShop.DataConnectors.Log.LogManager.Transform(sourceFile,
                                                                            route.Stylesheet,
                                                                            "ZIM");
                    else
                         Quaretix.InShop.DataConnectors.Log.LogManager.Transform("ZIM",
                                                                            route.Stylesheet,
                                                                            sourceFile);
                
                
                    if (route.XsltArgList != null)
                    {
                        // The argument list built at precompile time holds the shared extension
                        // objects, so their element properties are pointed at this route just
                        // before the run.
                        SetElementsToExtension(route.TransformElement, route.RouteElement);                                                
                        route.XslCompiledTransformElement.Transform(xmlNode, route.XsltArgList, writerOut);
                    }
                    else
                    {
                        route.XslCompiledTransformElement.Transform(xmlNode, writerOut);
                    }

                    // nezapisovala se data, nebo prázdný node
                    if (streamOut.Length > 3)
                    {
                        streamOut.Seek(0, SeekOrigin.Begin);
                        listStreams.Add(streamOut);
                    }
                }
            }

            return listStreams;
        }

        /// <summary>
        /// Parses the stream from position 0 as a whole document and returns its root element.
        /// Setting XmlResolver to null stops external DTDs and entities from being fetched. If
        /// parsing fails, the whole stream is read as text and set as the inner XML of a new
        /// "empty" element, which accepts fragments. For example "&lt;a/&gt;&lt;b/&gt;" fails as a
        /// document because it has two roots, and becomes
        /// &lt;empty&gt;&lt;a/&gt;&lt;b/&gt;&lt;/empty&gt;. If this second parse also fails, the
        /// exception propagates.
        /// </summary>
        public static XmlNode StreamToXmlNode(Stream stream)
        {
            XmlDocument xmlDoc;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                stream.Seek(0, SeekOrigin.Begin);
                xmlDoc.Load(stream);
                return xmlDoc.DocumentElement;
            }
            catch (Exception)
            {
                stream.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(stream);
                string xmlBody = sr.ReadToEnd();
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                XmlNode xmlNode = xmlDoc.CreateElement("empty"); 
                xmlNode.InnerXml = xmlBody;
                return xmlNode;
            }
        }

        /// <summary>
        /// The stream is disposed only when conversion succeeds; if StreamToXmlNode throws, the
        /// caller still owns it.
        /// </summary>
        public static XmlNode StreamToXmlNodeAndDispose(Stream stream)
        {
            XmlNode xmlNode = StreamToXmlNode(stream);
            stream.Dispose();
            return xmlNode;
        }

        /// <summary>
        /// Loads the stylesheet anew on every call, unlike the precompiled path. Returns null when
        /// the output is 3 bytes or fewer. Otherwise the stream is returned positioned at its end,
        /// so the caller must seek before reading.
        /// </summary>
        public MemoryStream TransformStream(bool import, MemoryStream streamIn, Transform transform, Route route, bool BackupStylesheet)
        {
            MemoryStream streamOut = new MemoryStream();

            System.Xml.Xsl.XslCompiledTransform xsl = new XslCompiledTransform(true);

            // Same check as in Transform, done before any stylesheet is loaded.
            if (route.AutoCreateTransferTable)
            {
                if (string.IsNullOrEmpty(route.DefaultRelationTable)) throw new Exceptions.DataTransformException("DefaultRelationTable on route not defined.");
                transform.CreateTransferTable(route.DefaultRelationTable);
            }

            string stylesheetFile = null; 
            // stylesheetFile receives either "FromConfigFile" or the configured file name, and is
            // used only for the log call below.
            LoadStylesheet(xsl, route, ref stylesheetFile, this, BackupStylesheet);

            // nastavení všech extensions na objekt XsltArgumentList
            XsltArgumentList argList = null;
            if (XslExtensions != null)
            {
                argList = GetXsltArgumentList(transform, route);
            }

            // nastavení pro writer
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.ConformanceLevel = ConformanceLevel.Auto;

            // vytáhnu xml document ze streamu pro vstupní data
            XmlNode xmlNode = StreamToXmlNode(streamIn);

            // spuštení transformace souboru
            using (XmlWriter writerOut = XmlWriter.Create(streamOut, writerSettings))
            {
                if (import)
                    Quaretix.InShop.DataConnectors.Log.LogManager.Transform(route.DefaultRelationTable,
                                                                        stylesheetFile,
                                                                        "ZIM");
                else
                    Quaretix.InShop.DataConnectors.Log.LogManager.Transform("ZIM",
                                                                        stylesheetFile,
                                                                        route.DefaultRelationTable);
                if (argList != null)
                {
                    xsl.Transform(xmlNode, argList, writerOut);
                }
                else
                {
                    xsl.Transform(xmlNode, writerOut);
                }

                // nezapisovala se data, nebo prázdný node
                if (streamOut.Length <= 3)
                    return null;
            }

            return streamOut;
        }

        /// <summary>
        /// Each call builds a new argument list whose xsl:message output is forwarded to this
        /// instance's XsltMessageEncountered event. BaseXslExtension objects get the file-based
        /// transform and route, and their element properties are cleared so values from an earlier
        /// element-based run do not carry over.
        /// </summary>
        public XsltArgumentList GetXsltArgumentList(Transform transform, Route route)
        {
            XsltArgumentList argList = new XsltArgumentList();
            argList.XsltMessageEncountered += new XsltMessageEncounteredEventHandler(delegate(object sender, XsltMessageEncounteredEventArgs e)
            {
                OnXsltMessageEncountered(e);
            });

            BaseXslExtension baseExtension = null;
            foreach (XslExtensionItem extension in XslExtensions)
            {
                baseExtension = extension.XslExtensionObject as BaseXslExtension;
                if (baseExtension != null)
                {
                    baseExtension.Transform = transform;
                    baseExtension.Route = route;
                    baseExtension.TransformElement = null;
                    baseExtension.RouteElement = null;
                }
                argList.AddExtensionObject(String.IsNullOrEmpty(extension.NamespaceUri) ? DefaultXslExtensionNamespaceUri : extension.NamespaceUri, extension.XslExtensionObject);
            }

            return argList;
        }

        /// <summary>
        /// Only registers the extension objects and sets no route on them. TransformElement calls
        /// SetElementsToExtension just before each run to do that, because a
        /// PrecompiledDataRouteElement builds this list once and reuses it.
        /// </summary>
        public XsltArgumentList GetXsltArgumentList(TransformElement transform, RouteElement route)
        {
            XsltArgumentList argList = new XsltArgumentList();
            argList.XsltMessageEncountered += new XsltMessageEncounteredEventHandler(delegate(object sender, XsltMessageEncounteredEventArgs e)
            {
                OnXsltMessageEncountered(e);
            });

            foreach (XslExtensionItem extension in XslExtensions)
            {
                argList.AddExtensionObject(String.IsNullOrEmpty(extension.NamespaceUri) ? DefaultXslExtensionNamespaceUri : extension.NamespaceUri, extension.XslExtensionObject);
            }

            return argList;
        }


        /// <summary>
        /// The element types are assigned both to the general Transform/Route properties and to the
        /// element-specific ones, so extensions see the same route through either.
        /// </summary>
        public void SetElementsToExtension(TransformElement transform, RouteElement route)
        {
            BaseXslExtension baseExtension = null;
            foreach (XslExtensionItem extension in XslExtensions)
            {
                baseExtension = extension.XslExtensionObject as BaseXslExtension;
                if (baseExtension != null)
                {
                    baseExtension.Transform = transform;
                    baseExtension.Route = route;
                    baseExtension.TransformElement = transform;
                    baseExtension.RouteElement = route;
                }
            }
        }

        /// <summary>
        /// A name containing a colon, such as "C:\x.xsl", is taken as absolute; any other name is
        /// placed under path. If the file is missing and ConnectorTypeName is set, the method looks
        /// for a template of the same name in a default-template folder under the shared documents
        /// folder and copies it without overwriting. The returned path is the same whether or not
        /// the copy happened. For an absolute name, Path.Combine returns that name itself, so the
        /// template search finds nothing to copy.
        /// </summary>
        public virtual string GetStylesheetFile(string path, string stylesheet)
        {
            string file;
            if (stylesheet.Contains(":"))
                file = stylesheet;
            else
                file = Path.Combine(path, stylesheet);


            if (!File.Exists(file))
            {
                if (!string.IsNullOrEmpty(_connectorTypeName))
                {
                    string strDocs = null;
                    try
                    {
                        string srtRegPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"; 
                        Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(srtRegPath, false);
                        // If the key is absent, OpenSubKey returns null and the resulting
                        // exception is swallowed, so the common application data folder below is
                        // used instead.
                        strDocs = regKey.GetValue("Common Documents") as string;
                    }
                    catch (Exception)
                    { 
                    }
                    if (String.IsNullOrEmpty(strDocs))
                    { 
                        strDocs = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);                                                       
                    }
                    string templatePath = Path.Combine(strDocs,
                                                       string.Format(@"InShop4\Datové konektory\{0}\",
                                                                     _connectorTypeName));
                    string templateRoot = Path.Combine(templatePath,
                                                       @"Šablony\Výchozí šablony\");
                    
                    string sourceFileName = Path.Combine(templateRoot, stylesheet);

                    if (File.Exists(sourceFileName))
                    {
                        try
                        {
                            File.Copy(sourceFileName, file, false);
                        }
                        catch // Loguje se v Load(...)
                        {}
                    }
                }                                
            }

            return file;
        }

        /// <summary>
        /// The colon rule is the same as for source files; outputToSourceData picks the source
        /// folder instead of the target folder.
        /// </summary>
        protected virtual string GetTargetDataFile(string TargetPath, string SourcePath, string file, bool outputToSourceData)
        {
            if (file.Contains(":"))
                return file;
            else
                if (outputToSourceData)
                    return Path.Combine(SourcePath, file);
                else
                    return Path.Combine(TargetPath, file);

        }

        /// <summary>
        /// Example: path "C:\in" with file "orders.xml" gives "C:\in\orders.xml". A null file
        /// throws NullReferenceException.
        /// </summary>
        protected virtual string GetSourceDataFile(string path, string file)
        {
            if (file.Contains(":"))
                return file;
            return Path.Combine(path, file);
        }

        /// <summary>
        /// Output is indented with tabs. An empty encoding name keeps the writer's default UTF-8,
        /// while an unknown name makes GetEncoding throw ArgumentException.
        /// </summary>
        protected virtual XmlWriterSettings GetXmlWriterSettings(string encoding)
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.IndentChars = "\t";

            if (!String.IsNullOrEmpty(encoding))
                xmlWriterSettings.Encoding = System.Text.Encoding.GetEncoding(encoding);

            return xmlWriterSettings;
        }
        #endregion

        #region Event handlers

        protected virtual void OnBeforeTransform(TransformEventArgs args)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            EventHandler<TransformEventArgs> handler = BeforeTransform;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnAfterTransform(TransformEventArgs args)
        {
            EventHandler<TransformEventArgs> handler = AfterTransform;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnXsltMessageEncountered(XsltMessageEncounteredEventArgs args)
        {
            EventHandler<XsltMessageEncounteredEventArgs> handler = XsltMessageEncountered;
            if (handler != null)
                handler(this, args);
        }

        #endregion


        /// <summary>
        /// Static so that PrecompiledDataRouteElement can use it with any instance. stylesheet
        /// receives "FromConfigFile" for an inline stylesheet, otherwise the configured name rather
        /// than the resolved path. Only file-based stylesheets are backed up, and only after they
        /// load successfully.
        /// </summary>
        public static void LoadStylesheet(XslCompiledTransform xsl
                                          , Route route
                                          , ref string stylesheet
                                          , DataTransformator dataTranformator
                                          , bool BackupStylesheet)
        {
            if (String.IsNullOrEmpty(route.StylesheetFile))
            {
                // nacteni z konfigurace

                stylesheet = "FromConfigFile";

                XmlDocument xmlDoc = new XmlDocument() { };
                xmlDoc.LoadXml(route.Stylesheet);
                xsl.Load(xmlDoc.CreateNavigator(), new XsltSettings(true, true), new XmlUrlResolver());
            }
            else
            {
                // nacteni souboru
                stylesheet = route.StylesheetFile;
                string stylesheetFile = dataTranformator.GetStylesheetFile(dataTranformator.StylesheetLocation, route.StylesheetFile);
                xsl.Load(stylesheetFile, new XsltSettings(true, true), new XmlUrlResolver());

                if (BackupStylesheet)
                     Quaretix.InShop.DataConnectors.Log.LogManager.BackupFile(Quaretix.InShop.DataConnectors.Log.BackupFolder.StyleSheet, stylesheetFile);
            }
        }

    }


    /// <summary>
    /// Compiles one route's stylesheet at construction, always with backup enabled. The argument
    /// list is built once and holds the extension objects shared with the DataTransformator.
    /// </summary>
    public class PrecompiledDataRouteElement
    {
        private XslCompiledTransform _xsl;
        private XsltArgumentList _xsltArgList;
        private TransformElement _transform;
        private RouteElement _route;
        private string _stylesheet;

        public PrecompiledDataRouteElement(TransformElement transform, RouteElement route, DataTransformator dataTranformator)
        {
            _transform = transform;
            _route = route;
            _xsl = new System.Xml.Xsl.XslCompiledTransform(true);
            _xsltArgList = null;

            DataTransformator.LoadStylesheet(_xsl, route, ref _stylesheet, dataTranformator, true);

            // nastavení všech extensions na objekt XsltArgumentList
            if (dataTranformator.XslExtensions != null)
            {
                _xsltArgList = dataTranformator.GetXsltArgumentList(transform, route);
            }
        }

        public XslCompiledTransform XslCompiledTransformElement
        {
            get { return _xsl; }
        }

        public XsltArgumentList XsltArgList
        {
            get { return _xsltArgList; }
        }

        public TransformElement TransformElement
        {
            get { return _transform; }
        }

        public RouteElement RouteElement
        {
            get { return _route; }
        }

        public string Stylesheet
        {
            get { return _stylesheet; }
        }
    }

    /// <summary>
    /// Compiles the enabled routes in order. Transfer tables are created while it is being
    /// constructed, so building one has side effects even if it is never run. A route without a
    /// relation table throws part-way through, after earlier routes have already created their
    /// tables.
    /// </summary>
    public class PrecompiledDataTransformElement
    {

        private TransformElement _transformConfig;
        private List<PrecompiledDataRouteElement> _RouteList;

        public PrecompiledDataTransformElement(TransformElement transform, DataTransformator dataTranformator)
        {
            _transformConfig = transform;
            _RouteList = new List<PrecompiledDataRouteElement>();

            foreach (RouteElement route in transform.RouteElements)
            {
                if (!route.IsEnable)
                    continue;

                if (route.AutoCreateTransferTable)
                {
                    if (string.IsNullOrEmpty(route.DefaultRelationTable)) throw new Exceptions.DataTransformException("DefaultRelationTable on route not defined.");
                    transform.CreateTransferTable(route.DefaultRelationTable);
                }

                PrecompiledDataRouteElement preRoute = new PrecompiledDataRouteElement(transform, route, dataTranformator);
                _RouteList.Add(preRoute);
            }
        }

        public TransformElement TransformElement
        {
            get { return _transformConfig; }
        }

        public List<PrecompiledDataRouteElement> XslCompiledRouteList
        {
            get { return _RouteList; }
        }
    }

    
}
