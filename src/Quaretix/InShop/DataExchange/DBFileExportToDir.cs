/*
 * Writes picture files stored in the database to disk under OutputDir\FILES\ObjectDef, optionally
 * followed by Property, then the file's own Path. It then records them in a fileinfos.xml file in
 * that FILES folder for a later import. A FileExportException for one file is logged and the file
 * is skipped, which turns the result into CanceledWithError. Any other exception aborts the export
 * with the file's fields attached. Every directory and file call passes AllowLongPathNames to the
 * Win32 helpers.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.DataExchange
{
    public class DBFileExportToDir : DBFileExportAction
    {
       
        #region konstruktory
        /// <summary>
        /// _Transfer is cleared because this export only writes to the local directory and sends
        /// nothing.
        /// </summary>
        public DBFileExportToDir(UserData userData, Quaretix.InShop.BusinessLayer.BusinessCore Core)
            : base(userData, Core)

         {
            _UserData = userData;
            _Core = Core;
            _Transfer = null;
        }

      
        #endregion
        
        #region metody

        #region protected


        protected override void Load()
        {
            _Count = 1;
            // Uses BaseLoad rather than the parent's Load override, after declaring one progress
            // step.
            base.BaseLoad();
        }

        /// <summary>
        /// Builds and writes one file path; e.g. OutputDir C:\out, ObjectDef Product,
        /// PropertyInPath true with Property Image and Path a.jpg gives
        /// C:\out\FILES\Product\Image\a.jpg, which is also returned.
        /// </summary>
        protected override String SaveFile(List<PictureInfo> _Files, int i)
        {

            string lAppendix = Path.Combine(_UserData.OutputDir, "FILES");
            lAppendix = Path.Combine(lAppendix, _Files[i].ObjectDef);

            if (_Files[i].PropertyInPath)
                lAppendix = Path.Combine(lAppendix, _Files[i].Property);

            // The directory is created before the file name is appended, so only the folder part
            // is created.
            System.IO.Win32.DirectoryFunctions.CreateDirectory(lAppendix, _UserData.AllowLongPathNames);
            
            lAppendix = Path.Combine(lAppendix,_Files[i].Path);
            SaveFileData(lAppendix, _Files[i].PictureID);
            // Progress may set _Cancel, which ProcessAction checks right after each SaveFile call.
            Progress(i, _Files[i].Path, out this._Cancel);

            return lAppendix;
        }

        /// <summary>
        /// Builds the list from the XML file's own folder (OutputDir\FILES here), so each Path
        /// element matches the path SaveFile wrote; entries with IsWebRef are left out.
        /// </summary>
        private void CreatePicureInfoList(List<PictureInfo> pictureInfos, String XmlPath)
        {
            XmlDocument lDoc = new XmlDocument();

            // An existing file is loaded and new FILE elements are appended to it, so entries from
            // earlier runs stay and repeated files are listed again.
            if (!System.IO.Win32.FileFunctions.Exists(XmlPath, _UserData.AllowLongPathNames))
                lDoc.AppendChild(lDoc.CreateElement("FILES"));
            else
            {
                if (_UserData.AllowLongPathNames)
                {
                    // With long paths enabled, the file is read through the Win32 helper stream
                    // instead of by path, so the same path handling applies as for writing.
                    using (System.IO.FileStream fs = System.IO.Win32.FileFunctions.OpenRead(XmlPath, _UserData.AllowLongPathNames))
                    {
                        lDoc.Load(fs);
                    }
                }
                else
                    lDoc.Load(XmlPath);
            }

            for (int i = 0; i < pictureInfos.Count; i++)
            {
                if (!pictureInfos[i].IsWebRef)
                {

                    string lAppendix = Path.GetDirectoryName(XmlPath);
                    lAppendix = Path.Combine(lAppendix, pictureInfos[i].ObjectDef);

                    if (pictureInfos[i].PropertyInPath)
                        lAppendix = Path.Combine(lAppendix, pictureInfos[i].Property);

                    lAppendix = Path.Combine(lAppendix, pictureInfos[i].Path);

                    XmlNode lNode = lDoc.CreateElement("FILE");

                    XmlNode lNode2 = lDoc.CreateElement("Path");
                    lNode2.InnerText = lAppendix;
                    lNode.AppendChild(lNode2);

                    lNode2 = lDoc.CreateElement("Name");
                    lNode2.InnerText = pictureInfos[i].Path;
                    lNode.AppendChild(lNode2);

                    lNode2 = lDoc.CreateElement("ExternalID");
                    lNode2.InnerText = pictureInfos[i].ExternalID;
                    lNode.AppendChild(lNode2);

                    lNode2 = lDoc.CreateElement("ISObjectType");
                    lNode2.InnerText = pictureInfos[i].IDISObjectType.ToString();
                    lNode.AppendChild(lNode2);

                    
                    lNode2 = lDoc.CreateElement("Property");
                    lNode2.InnerText = pictureInfos[i].Property;
                    lNode.AppendChild(lNode2);

                    lDoc.DocumentElement.AppendChild(lNode);
                }
            }
            // Makes sure the folder exists even when no file was written, for example with an
            // empty list.
            System.IO.Win32.DirectoryFunctions.CreateDirectory(Path.GetDirectoryName(XmlPath), _UserData.AllowLongPathNames);

            if (_UserData.AllowLongPathNames)
            {
                using (System.IO.FileStream fs = System.IO.Win32.FileFunctions.OpenWrite(XmlPath, _UserData.AllowLongPathNames))
                {
                    lDoc.Save(fs);
                }
            }
            else
                lDoc.Save(XmlPath);
        }

        protected override EnumFinishState ProcessAction()
        {
            // DBFileInfos must be a List<PictureInfo>; any other type makes the cast yield null
            // and the Count access below throw.
            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;
            Next(EnumAction.EXPORTPICTURESFROMDB.ToString(), _Files.Count, out this._Cancel, EnumFinishState.None);

            // Cancelling here returns before any file or the XML list is written.
            if (Cancel) return EnumFinishState.CanceledByImportAction;

            bool anyError = false;
            for (int i = 0; i < _Files.Count; i++)
            {
                try
                {
                    this.SaveFile(_Files, i);
                    // Cancelling after a file returns at once, so fileinfos.xml is not written and
                    // no finish sub-action is run.
                    if (Cancel) return EnumFinishState.CanceledByImportAction;
                }
                catch (FileExportException e)
                {
                    // A skipped file is logged only when Protocol is set, but it still appears in
                    // fileinfos.xml because the list is built from every entry.
                    if (this.Protocol != null)
                    {
                        Exception errorMsg = PrepareException(_Files, i, e);
                        Protocol.WriteException(errorMsg);
                    }
                    anyError = true;
                    continue;
                }
                catch (Exception e)
                {
                    // Any other error stops the whole export with the file's fields in
                    // Exception.Data; the files already saved stay on disk and no XML list is
                    // written.
                    Exception errorMsg = new Exception("Export picture failed.", e);
                    errorMsg.Data.Add("_Files.Count", _Files.Count.ToString());
                    errorMsg.Data.Add("i", i.ToString());
                    errorMsg.Data.Add("File.ExternalID", _Files[i].ExternalID);
                    errorMsg.Data.Add("File.ObjectDef", _Files[i].ObjectDef);
                    errorMsg.Data.Add("File.Path", _Files[i].Path);
                    errorMsg.Data.Add("File.PictureID", _Files[i].PictureID);
                    errorMsg.Data.Add("File.Property", _Files[i].Property);
                    errorMsg.Data.Add("File.PropertyInPath", _Files[i].PropertyInPath.ToString());
                    errorMsg.Data.Add("File.ThubsEnabled", _Files[i].ThubsEnabled.ToString());
                    throw errorMsg;
                }
                
               
            }

            // pomocny xml soubor pro import (nemusim vsecko budovat pres etree kvuli pameti + je z toho snad sofistikovanejsi)
            string lAppendix = Path.Combine(_UserData.OutputDir, "FILES");
            // Written only after the loop has finished, from the full list.
            this.CreatePicureInfoList(_Files, Path.Combine(lAppendix, "fileinfos.xml"));

            if (anyError)
            {
                RunFinishSubAction(EnumFinishState.CanceledWithError);
                return EnumFinishState.CanceledWithError;
            }
            else
            { 
                RunFinishSubAction(EnumFinishState.OK);
                return EnumFinishState.OK;
            }
        }


        #endregion
        #endregion
    }

   
}
