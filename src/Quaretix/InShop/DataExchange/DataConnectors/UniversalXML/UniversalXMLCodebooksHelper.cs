/*
 * Loads codebooks through the universal XML connector and copies the data files it produces into a
 * target folder, reporting the outcome only through LoadCompleted. Load generates and checks the
 * configuration, runs an import with only codebook import switched on, and then copies each
 * route's target file. Failures at any stage become event arguments instead of thrown exceptions.
 */
using System;
using System.IO;
using System.Text;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.UniversalXMLConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalXMLCodebooksHelper
    {
        public event EventHandler<ExecuteCompletedEventArgs> LoadCompleted;

        public void Load(UniversalXMLConnectorManager connectorManager, string targetPath)
        {
            try
            {
                // A failed validation throws with every message on its own line. The outer catch
                // turns that into a LoadCompleted call, so ExecuteImport is never reached.
                ValidResult validationResult = connectorManager.GenerateConfig();
                if (!validationResult.IsValid)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string item in validationResult)
                    {
                        sb.AppendLine(item);
                    }

                    throw new Exception(string.Format("Kofigurační soubor nemá validní nastavení : {0}", sb.ToString()));
                }

                Configuration configuration = ConfigurationManager.Load(((BaseSetuper)connectorManager.Setuper).ConfigurationPath);

                var connector = new UniversalXMLConnector(configuration, new XmlRelationDatabase(), null);
                connector.ImportCodebooks = Mode.True;

                // Both handlers are attached before ExecuteImport runs, so no result raised during
                // the import is missed.
                connector.ExecuteFailed += (sender, e) =>
                {
                    this.OnLoadCompleted(new ExecuteCompletedEventArgs(e.Exception));
                };

                connector.ExecuteCompleted += (sender, e) =>
                {
                    // When IsExecuteCompleted is false, this handler raises nothing.
                    if (e.IsExecuteCompleted)
                    {
                        var args = new ExecuteCompletedEventArgs();
                        try
                        {
                            foreach (var entity in e.ExchangeEntites)
                            {
                                foreach (var transfer in entity.Transfers)
                                {
                                    // The cast goes through object. A transfer that is not a
                                    // Transform throws InvalidCastException, which the catch below
                                    // reports as a failure.
                                    Transform transform = (Transform)(object)transfer;
                                    foreach (var route in transform.Routes)
                                    {
                                        // Routes that output to source data are skipped. Every
                                        // other route's file is copied from the configured target
                                        // data location into targetPath under the same name,
                                        // overwriting any existing file.
                                        if (!route.OutputToSourceData)
                                        {
                                            File.Copy(Path.Combine(configuration.Channels.Import.Locations.TargetDataLocation, route.TargetDataFile),
                                                      Path.Combine(targetPath, route.TargetDataFile), true);
                                        }
                                    }
                                }
                                // Set after each entity's files are copied; a later copy failure
                                // replaces it with false in the catch.
                                args.IsSuccess = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            args.IsSuccess = false;
                            args.Exception = ex;
                        }

                        this.OnLoadCompleted(args);
                    }
                };

                connector.ExecuteImport();


            }
            catch (Exception ex)
            {
                this.OnLoadCompleted(new ExecuteCompletedEventArgs(ex));
            }
        }

        protected void OnLoadCompleted(ExecuteCompletedEventArgs args)
        {
            // Copies the delegate first, so a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var handler = this.LoadCompleted;
            if (handler != null)
                handler(this, args);
        }
    }
}
