/*
 * Connects InShop's data-exchange framework to universal XML files by subclassing DataConnector.
 * It exposes four Mode settings tagged with ExchangeEntityMapperAttribute and supplies the
 * provider, transformator and relation database that the base class works with. A new provider or
 * transformator is built on each request from the shared Configuration and the relation database
 * given to the constructor. Before an export it asks the export template and target-data locations
 * to clear themselves. Imports get no preparation step.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Utils;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    public sealed class UniversalXMLConnector : DataConnector
    {
        private Mode _conversion;
        private Mode _importCodebooks;
        private Mode _importInvoices;
        private Mode _exportInvoices;

        public UniversalXMLConnector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configurationPath, dataStore, relationDatabase)
        {
            // Only the path-based constructor turns on useOrderPreferenceLastChangeDate; a
            // connector built from a ready Configuration keeps whatever value the base class sets.
            useOrderPreferenceLastChangeDate = true;
        }

        public UniversalXMLConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, dataStore, relationDatabase)
        {
        }

        #region Mapování XML do aplikace InShop

        /// <summary>
        /// Each of the four Mode properties carries ExchangeEntityMapperAttribute and only stores
        /// its value in a private field; nothing in this class reads them.
        /// </summary>
        [ExchangeEntityMapperAttribute()]
        public Mode ImportCodebooks
        {
            get
            {
                return this._importCodebooks;
            }
            set
            {
                this._importCodebooks = value;
            }
        }

        [ExchangeEntityMapperAttribute()]
        public Mode ImportInvoices
        {
            get
            {
                return this._importInvoices;
            }
            set
            {
                this._importInvoices = value;
            }
        }

        [ExchangeEntityMapperAttribute()]
        public Mode ExportInvoices
        {
            get
            {
                return this._exportInvoices;
            }
            set
            {
                this._exportInvoices = value;
            }
        }

        [ExchangeEntityMapperAttribute()]
        public Mode Conversion
        {
            get
            {
                return this._conversion;
            }
            set
            {
                this._conversion = value;
            }
        }
        #endregion Mapování XML do aplikace InShop

        #region Implementation of DataConnector

        /// <summary>
        /// Returns a new UniversalXMLDataProvider on every call, sharing this connector's
        /// Configuration and relation database.
        /// </summary>
        protected override DataProvider GetDataProvider()
        {
            return new UniversalXMLDataProvider(Configuration, GetRelationDatabase());
        }

        /// <summary>
        /// Hands back the inherited relationDatabase field, so the provider and transformator get
        /// the same instance the caller passed in.
        /// </summary>
        protected override IRelationDatabase GetRelationDatabase()
        {
            return relationDatabase;
        }

        protected override DataConnectorTransformator GetDataTransformator()
        {
            return new UniversalXMLDataTransformator(Configuration, GetRelationDatabase());
        }

        protected override void BeforeExecuteImport(IEnumerable<ExchangeEntity> items)
        {}

        /// <summary>
        /// Called before an export runs: TryClear is applied to the template location first, then
        /// to the target-data location.
        /// </summary>
        protected override void BeforeExecuteExport(IEnumerable<ExchangeEntity> items)
        {
            (this.Configuration.Channels.Export.Locations.TemplateLocation).TryClear();
            (this.Configuration.Channels.Export.Locations.TargetDataLocation).TryClear();
        }
        #endregion

    }
}
