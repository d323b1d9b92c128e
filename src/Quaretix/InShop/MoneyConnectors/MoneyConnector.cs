/*
 * Plugs Money-specific data provider and transformator factories into the base DataConnector
 * import/export pipeline, and moves the bound file into an archive before each run. Both factories
 * receive the same relation database, which GetRelationDatabase takes from the inherited
 * relationDatabase field. Before an import, the source location is cleared and the file named by
 * the import binding's FilePath metadata is archived. Before an export, the export binding's file
 * is archived.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.MoneyConnectors
{
    public sealed class MoneyConnector : DataConnector
    {
        private Mode _conversion;

        public MoneyConnector(String configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configurationPath, dataStore, relationDatabase)
        { }

        public MoneyConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, dataStore, relationDatabase)
        { }

        #region Properties

        [ExchangeEntityMapper]
        public Mode Conversion
        {
            get { return _conversion; }
            set { _conversion = value; }
        }
        #endregion

        #region InitializeImportExport

        /// <summary>
        /// The provider and the transformator are built from the same Configuration and relation
        /// database, so reading and transforming work on one shared set of relations.
        /// </summary>
        protected override DataProvider GetDataProvider()
        {
            return new MoneyDataProvider(Configuration, GetRelationDatabase());
        }

        protected override IRelationDatabase GetRelationDatabase()
        {
            return relationDatabase;
        }

        protected override DataConnectorTransformator GetDataTransformator()
        {
            return new MoneyDataTransformator(Configuration, GetRelationDatabase());
        }

        #endregion
        #region Overrides
        /// <summary>
        /// The binding must be a BaseBinding, or the cast throws InvalidCastException before
        /// anything is archived. The clear runs first, so the archive step only moves the file
        /// named in the binding's FilePath metadata.
        /// </summary>
        protected override void BeforeExecuteImport(IEnumerable<ExchangeEntity> items)
        {
            //Vyčištění importního adresáře
            Configuration.Channels.Import.Locations.SourceFileLocation.TryClear();
            //Backup souboru před importem (přesun do archivu)
            LogManager.BackupFile(BackupFolder.ImportArchive, ((BaseBinding)Configuration.Channels.Import.Binding).GetMetadata(MetadataTypes.FilePath).Value);
        }

        /// <summary>
        /// The export file also goes into BackupFolder.ImportArchive, the same folder used for
        /// imports, so both directions share one archive location.
        /// </summary>
        protected override void BeforeExecuteExport(IEnumerable<ExchangeEntity> items)
        {
            //Backup souboru před exportem (přesun do archivu)
            LogManager.BackupFile(BackupFolder.ImportArchive, ((BaseBinding)Configuration.Channels.Export.Binding).GetMetadata(MetadataTypes.FilePath).Value);
        }
        #endregion
    }

}
