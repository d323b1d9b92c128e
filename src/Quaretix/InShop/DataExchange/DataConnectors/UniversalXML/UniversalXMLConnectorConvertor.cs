/*
 * Adapts the universal XML connector to the DataConnectorConvertor base by supplying a connector
 * in conversion mode and a key that names this convertor. The per-record product, order and
 * customer conversions are not supported and throw NotSupportedException. UniqueIdConectionKey
 * must be set before the key is requested.
 */
using System;
using System.Xml;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.PohodaConnectors;
using Quaretix.InShop.UniversalXMLConnectors;


namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalXMLConnectorConvertor : DataConnectorConvertor
    {
        private const string ConvertorKey = "UNIXMLCONNECTORCONVERTOR_{0}";

        private UniversalXMLConnectorManager connectorManager;
        /// <summary>
        /// Unikání identifikátor použitý pro vygenerování konvertoru
        /// </summary>
        public string UniqueIdConectionKey
        {
            get { return _UniqueIdConectionKey; }
            set { _UniqueIdConectionKey = value; }
        }
        private string _UniqueIdConectionKey = string.Empty;

        public UniversalXMLConnectorConvertor(BusinessCore businessCore, UniversalXMLConnectorManager connectorManager)
            : base(businessCore, "PohodaConnector")
        {
            this.connectorManager = connectorManager;
        }

        protected override DataConnector GetDataConnector()
        {
            // Runs before Load, so the file read from ConfigurationPath is generated from the
            // manager's current settings.
            connectorManager.GenerateConfig();

            var configuration = ConfigurationManager.Load(((BaseSetuper)connectorManager.Setuper).ConfigurationPath);

            return new UniversalXMLConnector(configuration, new XmlRelationDatabase(), null)
            {
                Conversion = Mode.True
            };
        }

        protected override string GetConvertorKey()
        {
            // An empty or null id throws, so a key is never built from the bare prefix.
            if (String.IsNullOrEmpty(UniqueIdConectionKey))
                throw new Exception("Nebyl nastaven identifikační klíč napojení");

            string convertorKey = string.Format(ConvertorKey, UniqueIdConectionKey);

            // The prefix is 25 characters long, so an id of up to 25 characters is used as it is.
            // A 26-character id would give a 51-character key, so it is replaced by the text of
            // its stable hash code.
            if (convertorKey.Length > 50)
            {
                convertorKey = string.Format(ConvertorKey, GetKeyStableHashCode(UniqueIdConectionKey).ToString());
            }
            return convertorKey;
        }

        protected override void ConvertProduct(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        protected override void ConvertOrder(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        protected override void ConvertCustomer(XmlReader reader)
        {
            throw new NotSupportedException();
        }
    }
}
