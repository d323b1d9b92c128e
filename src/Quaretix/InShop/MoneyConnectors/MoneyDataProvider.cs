/*
 * Runs data exchange with an external application for a channel. Select clears the source folder,
 * gets the exported files either by copying configured files or by launching the application,
 * checks that they exist, and reports through events. Update launches the application for import
 * and then reads the XML reports in the download path. From each record report it sets the state
 * and message of the matching transfer record, or stores its last transfer time. CheckFiles turns
 * wildcard paths into concrete file names before the base check runs.
 */
using System;
using System.IO;
using System.Xml.XPath;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyDataProvider : DataConnectors.DataExchangeLayer.ProcessDataProvider
    {
        #region 10 - Konstruktor

        public MoneyDataProvider(Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase) { }

        #endregion

        #region 20 - Metody

        #region 10 - Metody ProcessProvider

        public override void Select(DataConnectors.DataExchangeLayer.Channel channel)
        {
            // Stays Warning if any step throws. OnSelectCompleted still fires after
            // OnSelectFailed, carrying that Warning.
            DataConnectors.States states = States.Warning;
            try
            {
                // Emptying the folder first keeps files left from an earlier run from passing the
                // file check.
                Quaretix.InShop.Utils.ExtensionMethods.TryClear(channel.Locations.SourceDataLocation);

                //zkopirujeme data primo ze souboru, pokud se tak ma
                if (Configuration.PreferenceWraper.ImportDataFromFiles)
                {
                    CopyFiles(channel.Locations);
                }
                else
                {
                    // spusteni DTS balicku pro export dat
                    CallApplication(channel.Binding, channel.Entites);
                }
                
                // Missing files throw here and end up in the catch. Then both the failed and
                // completed events are raised.
                if (!CheckFiles(DataConnectors.DataExchangeLayer.DataProvider.CheckFilesMethod.SelectMethod,
                    GetSourceDataFiles(channel, channel.Entites)))
                    throw new DataProviderException("Aplikace Money nevyexportovala požadované datové soubory.");

                //analyza vysledku importu   
                states = AnalyzeSelectResult(channel);

            }
            catch (Exception e)
            {
                OnSelectFailed(new EventArgs<Exception>(e));
            }

            OnSelectCompleted(new EventArgs<DataConnectors.States>(states));
        }

        /// <summary>
        /// Each configured source file is copied under a fixed name into the trimmed
        /// SourceDataLocation, overwriting any existing copy. Null or empty paths are skipped.
        /// </summary>
        protected void CopyFiles (Locations loc)
        {
            if (!string.IsNullOrEmpty(loc.SourceFileCustomerData))
            {
                File.Copy(loc.SourceFileCustomerData, Path.Combine(loc.SourceDataLocation.Trim(), "Adresar.xml"), true);
            }
            if (!string.IsNullOrEmpty(loc.SourceFileOrderData))
            {
                File.Copy(loc.SourceFileOrderData, Path.Combine(loc.SourceDataLocation.Trim(), "Objednavky.xml"), true);
            }
            if (!string.IsNullOrEmpty(loc.SourceFileProductData))
            {
                File.Copy(loc.SourceFileProductData, Path.Combine(loc.SourceDataLocation.Trim(), "Zasoby.xml"), true);
            }
        }

        public override void Update(DataConnectors.DataExchangeLayer.Channel channel)
        {
            // Unlike Select, only one of the completed and failed events fires, because
            // OnUpdateCompleted sits inside the try.
            DataConnectors.States states = States.Warning;
            try
            {
                // spusteni DTS balicku pro import dat
                CallApplication(channel.Binding, channel.Entites);

                // analyza navratove hodnoty
                states = AnalyzeUpdateResult(channel);

                // The result analysis has already run at this point, so transfer records are
                // updated even if this check then fails.
                if (!CheckFiles(DataConnectors.DataExchangeLayer.DataProvider.CheckFilesMethod.UpdateMethod,
                    GetTargetDataFiles(channel, channel.Entites)))
                {
                    states = Quaretix.InShop.DataConnectors.States.RunCompleteFailed;
                    throw new DataProviderException("Aplikace Money nenaimportovala požadované datové soubory.");
                }

                OnUpdateCompleted(new EventArgs<States>(states));
            }
            catch (Exception ex)
            {
                OnUpdateFailed(new EventArgs<Exception>(ex));
            }
        }

        /// <summary>
        /// Always returns RunSuccessComplete, whatever the exported files contain.
        /// </summary>
        protected override States AnalyzeSelectResult(DataConnectors.DataExchangeLayer.Channel channel)
        {
            //Export nelze analyzovat
            return States.RunSuccessComplete;
        }

        protected override States AnalyzeUpdateResult(DataConnectors.DataExchangeLayer.Channel channel)
        {
            // Remains Warning when the download path does not exist.
            States states = States.Warning;

            //smazat puvodni poznamku, aby nenasla neco z puvodni synchronizace
            string resultFile = channel.Binding.GetMetadata(MetadataTypes.ResultFile).Value;

            if (File.Exists(resultFile))
            {
                // The result file is backed up to the Receive folder before it is deleted.
                Quaretix.InShop.DataConnectors.Log.LogManager.BackupFile(Quaretix.InShop.DataConnectors.Log.BackupFolder.Receive, resultFile);
                resultFile.TryDelete();
            }

            string downloadPath = channel.Binding.GetMetadata(MetadataTypes.DownloadPath).Value;

            if (Directory.Exists(downloadPath))
            {
                // Starts as success once the folder exists. A FatalError status can lower it to
                // Error, and an exception can lower it to Warning.
                states = States.RunSuccessComplete;

                foreach (string fileName in Directory.GetFiles(downloadPath, "*.xml"))
                {
                    // Each XML file is backed up before it is parsed, so a file that fails to
                    // parse is still kept.
                    Quaretix.InShop.DataConnectors.Log.LogManager.BackupFile(Quaretix.InShop.DataConnectors.Log.BackupFolder.Receive, fileName);

                    try
                    {
                        var doc = new XPathDocument(fileName);
                        XPathNavigator nav = doc.CreateNavigator();

                        // Any file whose report status equals "FatalError" sets Error. An
                        // exception in a later file overwrites that with Warning.
                        if (states != States.Error && nav.SelectSingleNode("/MoneyReport/Status").Value == "FatalError")
                            states = States.Error;
                        // The last child element of MoneyReport is treated as the info section. If
                        // it is named "SeznamObjPrij" the records are matched as Orders, and any
                        // other name is matched as Customers.
                        var infoNode = nav.SelectSingleNode("/MoneyReport/*[last()]");
                        // Returning here skips the remaining files and the clearing of the
                        // download path.
                        if (infoNode == null) return states;
                        var tableName = infoNode.Name == "SeznamObjPrij" ? "Orders" : "Customers";

                        States transferState = States.Warning;

                        TransferRecord transferRecord = null;

                        var nodes = nav.Select("/MoneyReport/*[last()]/*");

                        if (nodes == null) return states;

                        foreach (XPathNavigator node in nodes)
                        {
                            var statusNode = node.SelectSingleNode("Status");
                            if (statusNode == null) continue;

                            // A status containing the substring "Error" marks the record as
                            // failed, and anything else marks it as succeeded. Records without a
                            // Status element were skipped above.
                            transferState = statusNode.Value.Contains("Error") ? States.RunCompleteFailed : States.RunSuccessComplete;

                            transferRecord = null;

                            // The second ID under Reference is the lookup key. Records without one
                            // are skipped.
                            var refNode = node.SelectSingleNode("Reference/ID[2]");
                            if (refNode == null) continue;
                            var refValue = refNode.Value;

                            // Searches every transfer of every entity. The first match stops both
                            // loops.
                            foreach (ExchangeEntity entity in channel.Entites)
                            {
                                foreach (Transfer transfer in entity.Transfers)
                                {
                                    // Orders are matched by record name, and Customers by external
                                    // ID.
                                    if (tableName == "Orders")
                                        transferRecord = transfer.GetTransferRecordByName(refValue, tableName);
                                    else
                                        transferRecord = transfer.GetTransferRecordByExternalID(refValue, tableName);
                                    if (transferRecord != null) { break; }
                                }
                                if (transferRecord != null) { break; }
                            }

                            if (transferRecord != null)
                            {
                                transferRecord.TransferState = transferState;

                                if (transferState == States.RunCompleteFailed)
                                {
                                    // Takes the message from ErrorInfo/ErrorDescription, otherwise
                                    // from Osoba/ErrorInfo/ErrorDescription. If neither exists,
                                    // the message is left unchanged.
                                    var msgNode = node.SelectSingleNode("ErrorInfo/ErrorDescription");
                                    if (msgNode != null)
                                        transferRecord.Message = msgNode.Value;
                                    else
                                    {
                                        msgNode = node.SelectSingleNode("Osoba/ErrorInfo/ErrorDescription");
                                        if (msgNode != null)
                                            transferRecord.Message = msgNode.Value;
                                    }
                                }
                                else
                                {
                                    // Successful records get the current local time as their last
                                    // transfer time in the relation database.
                                    base.RelationDatabase.UpdateLastTransferTime(transferRecord.InShopID, transferRecord.ExternalID,
                                        transferRecord.Table, DateTime.Now);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception in one file sets Warning, is logged, and processing moves
                        // on to the next file.
                        states = States.Warning;
                        Quaretix.InShop.DataConnectors.Log.LogManager.LogMessage(Quaretix.InShop.DataConnectors.Log.MessageType.Warning,
                            "Analýza výsledku: " + ex.Message, ex);
                    }
                }

                // The download path is emptied only after every file has been processed, so the
                // next Update does not read these reports again.
                Quaretix.InShop.Utils.ExtensionMethods.TryClear(downloadPath);
            }

            return states;
        }

        protected override bool CheckFiles(DataConnectors.DataExchangeLayer.DataProvider.CheckFilesMethod method, System.Collections.Generic.IEnumerable<string> files)
        {
            System.Collections.Generic.List<string> physicalFiles = new System.Collections.Generic.List<string>();

            foreach (string file in files)
            {
                if (file.Contains("*"))
                {
                    // A wildcard entry is split at the last backslash into a directory and a
                    // pattern. For example, "out\exp*.xml" gives the directory "out" and the
                    // pattern "exp*.xml".
                    int pos = file.LastIndexOf('\\');

                    string path = file.Substring(0, pos);

                    string fileName = file.Substring(pos + 1);

                    DirectoryInfo dir = new DirectoryInfo(path);

                    var fileInfo = dir.GetFiles(fileName);

                    // With no match, Select fails at once, while Update passes at once. Either
                    // way, the remaining entries and the base check are skipped.
                    if (fileInfo.Length == 0)
                    { return method == DataProvider.CheckFilesMethod.SelectMethod ? false : true; }
                    else
                    {
                        // Only the first matching file is passed on, even when several match.
                        physicalFiles.Add(fileInfo[0].FullName);
                    }
                }
                else
                {
                    // Entries without a wildcard go to the base check as they are.
                    physicalFiles.Add(file);
                }
            }

            return base.CheckFiles(method, physicalFiles);
        }

        #endregion

        #endregion
    }
}
