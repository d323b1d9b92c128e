/*
 * Supplies the XSLT step for the universal XML connector by extending DataConnectorTransformator.
 * It adds a UniversalXMLXslExtension built from the same configuration and relation database, and
 * it tags the transformation with the UniversalXMLConnector type name.
 */
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    class UniversalXMLDataTransformator : DataConnectorTransformator
    {
        public UniversalXMLDataTransformator(Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase)
        {
            // Vlozime extension do XSLT transformace
            base.XslExtensions.Add(new XslExtensionItem(new UniversalXMLXslExtension(configuration, relationDatabase)));

            // Identifikace konektoru, ktery provadi XSLT transformaci
            base.ConnectorTypeName = typeof(UniversalXMLConnector).Name;
        }
    }
}
