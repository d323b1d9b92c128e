/*
 * Provides a data provider whose Select and Update do no work and only report NotExecuted, plus a
 * step that builds an XML request file from an XSLT template. TransformRequestStylesheet runs a
 * template found by name against an empty document and passes an extension object built from the
 * provider's configuration and relation database. It then backs up and logs the result. The nested
 * DebugLogger appends timestamped lines to a text file.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.Log;
using System.Xml.XPath;
using System.Xml;
using System.IO;
using System.Xml.Xsl;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    public class UniversalXMLDataProviderBase : DataProvider
    {
        /// <summary>
        /// Each Write opens the file in append mode, writes one timestamped line and closes it, so
        /// no handle stays open between calls.
        /// </summary>
        public class DebugLogger
        {
            private string _fileName;
            private string _dir;

            public DebugLogger(string fileName)
            {
                this._fileName = fileName;
                this._dir = Path.GetDirectoryName(this._fileName);
            }

            public void Write(string line)
            {
                // When the file name has no folder part, dir is empty, no directory is created,
                // and the path resolves against the working directory.
                string dir = Path.GetDirectoryName(this._fileName);
                if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir) == false)
                {
                    Directory.CreateDirectory(dir);
                }
                string str;
                str = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss.fff") + " - " + line;
                using (StreamWriter writer = new StreamWriter(this._fileName, true))
                {
                    writer.WriteLine(str);
                }
            }

            /// <summary>
            /// The exception text is joined straight onto the message with no separator.
            /// </summary>
            public void LogError(string line, Exception e)
            {
                string errdetail = line;
                errdetail += e.ToString();
                Write(errdetail);
            }
        }

        protected UniversalXMLDataProviderBase(Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase)
        {
        }

        /// <summary>
        /// Select still raises its completion event, with NotExecuted, so listeners always get a
        /// result.
        /// </summary>
        public override void Select(Channel channel)
        {
            States states = States.NotExecuted;
            OnSelectCompleted(new Quaretix.InShop.DataConnectors.EventArgs<States>(states));
        }

        /// <summary>
        /// Update likewise reports NotExecuted through its completion event without touching the
        /// channel.
        /// </summary>
        public override void Update(Channel channel)
        {
            States states = States.NotExecuted;
            OnUpdateCompleted(new Quaretix.InShop.DataConnectors.EventArgs<States>(states));
        }

        /// <summary>
        /// If templatePath holds no "&lt;fileName&gt;.xslt", the method does nothing, without
        /// logging or throwing. For fileName "order", it reads "order.xslt" and writes
        /// requestPath/order.xml.
        /// </summary>
        public void TransformRequestStylesheet(string templatePath, string fileName, string requestPath)
        {
            string fileTransform = Path.Combine(templatePath, string.Format("{0}.xslt", fileName));
            if (File.Exists(fileTransform))
            {
                debugMessage(string.Format("starting TransformRequestStylesheet, fileName='{0}'", fileName));
                XsltArgumentList args = new XsltArgumentList();
                UniversalXMLXslExtension xslExtension = new UniversalXMLXslExtension(base.Configuration, base.RelationDatabase);
                args.AddExtensionObject("xslExtension", xslExtension);
                XslCompiledTransform trans = new XslCompiledTransform();
                using (FileStream fs = new FileStream(fileTransform, FileMode.Open, FileAccess.Read))
                {
                    using (XmlReader reader = XmlReader.Create(fs))
                    {
                        // These settings enable the document() function and embedded script
                        // blocks, and the resolver loads includes and imports.
                        trans.Load(reader, new XsltSettings(true, true), new XmlUrlResolver());
                        string requestFileName = Path.Combine(requestPath, string.Format("{0}.xml", fileName));
                        using (XmlWriter writer = XmlWriter.Create(requestFileName))
                        {
                            // The input is an empty document, so all output comes from the
                            // stylesheet and its xslExtension calls.
                            XPathNavigator nav = new XmlDocument().CreateNavigator();
                            trans.Transform(nav, args, writer);
                        }
                        // The backup runs after the writer's using block has closed, so the file
                        // is complete.
                        LogManager.BackupFile(BackupFolder.FailedSend, requestFileName);
                        debugMessage(string.Format("Vygenerovan pozadavek jako soubor '{0}'", requestFileName));
                        LogManager.DataProviderMessage(MessageType.Info, string.Format("Vygenerovan požadavek jako soubor {0}.", requestFileName));
                    }
                }
            }
        }
    }
}
