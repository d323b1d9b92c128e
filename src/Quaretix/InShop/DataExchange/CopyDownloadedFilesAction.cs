/*
 * Copies the XML file named by each child node of the exchange configuration from the user's local
 * input directory into a configured destination directory, reporting per-file progress. Load sets
 * the step count to the number of child nodes before the base load runs. ProcessAction fails at
 * once when no destination is configured and creates the destination if absent. For each node it
 * then announces the file and its size, checks for cancellation, copies the file and reports the
 * size as progress. A copy exception ends the loop with Failed and fills Error with context.
 */
using System;
using Quaretix.InShop.DataTransfer;
using System.Xml;
using System.Xml.XPath;
using System.IO.Win32;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    class CopyDownloadedFilesAction : BaseExchangeAction
    {
        #region Members

        protected UserData _UserData;
        private ExchangeConfig _ExchCfg;

        #endregion

        #region Constructors

        public CopyDownloadedFilesAction(UserData userData, ExchangeConfig exchCfg)
        {
            _UserData = userData;
            _ExchCfg = exchCfg;
        }

        #endregion

        protected override void Load()
        {
            // The step count must be set before base.Load, and it matches the number of loop
            // passes in ProcessAction.
            _Count = _ExchCfg.Configuration.ChildNodes.Count;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            if (String.IsNullOrEmpty(_UserData.CopyDownloadedXMLsDestDir))
            {
                RunFinishSubAction(EnumFinishState.Failed);
                return EnumFinishState.Failed;
            }

            if (!DirectoryFunctions.Exists(_UserData.CopyDownloadedXMLsDestDir, _UserData.AllowLongPathNames))
                DirectoryFunctions.CreateDirectory(_UserData.CopyDownloadedXMLsDestDir, _UserData.AllowLongPathNames);

            int NodeCounter = 0;
            foreach (XmlNode Node in _ExchCfg.Configuration.ChildNodes)
            {
                NodeCounter++;
                // The directory and extension are stripped and ".xml" is appended, so an attribute
                // value of "in/orders.csv" becomes "orders.xml" in both the source and destination
                // directories.
                String FileName = System.IO.Path.GetFileNameWithoutExtension((string)StaticFunctions.GetAttributeValue(Node, "IMPORTFile", typeof(string), Node.Name)) + ".xml";
                String FileSrc = System.IO.Path.Combine(_UserData.LocalInDir, FileName);
                String FileDest = System.IO.Path.Combine(_UserData.CopyDownloadedXMLsDestDir, FileName);
                long FileSize = FileFunctions.FileSize(FileSrc, _UserData.AllowLongPathNames);
                // The cancel flag written here is read on the next line, so a cancel requested at
                // announce time stops the run before this file is copied.
                RunNext(FileName, FileSize, out _Cancel, EnumFinishState.Successfull);
                if (Cancel)
                {
                    Progress(0, String.Empty, out _Cancel);
                    return EnumFinishState.Cancel;
                }
                try
                {
                    FileFunctions.Copy(FileSrc, FileDest, true, _UserData.AllowLongPathNames);
                }
                catch (Exception ex)
                {
                    Progress(100, String.Empty, out _Cancel);
                    RunFinishSubAction(EnumFinishState.Failed);
                    // The Data entries record which node failed and how far the loop had got, for
                    // example NodeCounter 3 of Node.Count 5.
                    Error = new Exception("File copy failed.", ex);
                    Error.Data.Add("node.Name", Node.Name);
                    Error.Data.Add("Node.Count", _ExchCfg.Configuration.ChildNodes.Count.ToString());
                    Error.Data.Add("NodeCounter", NodeCounter.ToString());
                    Error.Data.Add("FileName", FileName);
                    Error.Data.Add("Source", FileSrc);
                    Error.Data.Add("Destination", FileDest);
                    Error.Data.Add("FileSize", FileSize.ToString());
                    Error.Data.Add("AllowLongPathNames", _UserData.AllowLongPathNames);
                    return EnumFinishState.Failed;
                }
                Progress(FileSize, String.Empty, out _Cancel);
                RunFinishSubAction(EnumFinishState.Successfull);
            }
            // With no child nodes the loop reports nothing, so this single call still reports
            // progress for an empty configuration.
            if (_ExchCfg.Configuration.ChildNodes.Count == 0)
                Progress(100, String.Empty, out _Cancel);

            return EnumFinishState.Successfull;
        }
    }
}
