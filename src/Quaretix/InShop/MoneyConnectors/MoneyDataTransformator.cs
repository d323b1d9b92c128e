/*
 * Sets up the shared data-transformation base for the Money connector and changes how source data
 * files are found. The constructor registers a MoneyXslExtension built from the same configuration
 * and relation database, and records the connector type name. For a file name containing an
 * asterisk, the matching files in the directory are listed and the most recently written one is
 * returned. Other names go to the base lookup.
 */
using System;
using System.IO;
using System.Linq;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.MoneyConnectors
{
    class MoneyDataTransformator : DataConnectorTransformator
    {
        public MoneyDataTransformator(Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase)
        {
            XslExtensions.Add(new XslExtensionItem(new MoneyXslExtension(configuration, relationDatabase)));
            ConnectorTypeName = typeof(MoneyConnector).Name;
        }
        
        protected override string GetSourceDataFile(string path, string file)
        {
            if (file.Contains("*"))
            {
                var matchingFiles = new DirectoryInfo(path).GetFiles(file);
                // If nothing matches the pattern, a FileNotFoundException naming the pattern is
                // thrown.
                if (matchingFiles.Length == 0)
                    throw new FileNotFoundException(string.Format("Nebyl nalezen zdrojový soubor {0}.", file));
                if (matchingFiles.Length == 1)
                    return matchingFiles[0].FullName;
                else
                {
                    // Starting from DateTime.MinValue lets the first real write time win the first
                    // comparison. The strict greater-than test keeps the earlier-listed file when
                    // two files share the newest time.
                    DateTime maxDateTime = DateTime.MinValue;
                    string newestFile = string.Empty;
                    foreach (var mf in matchingFiles)
                    {
                        if (mf.LastWriteTime > maxDateTime)
                        {
                            maxDateTime = mf.LastWriteTime;
                            newestFile = mf.FullName;
                        }
                    }

                    return newestFile;
                }
            }
            else
                return base.GetSourceDataFile(path, file);
        }
    }
}
