/*
 * Writes SQL results as an XML document through the base writer, and keeps the Money Sx connector
 * it was built with.
 */
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneySxConnectors
{
    public class MoneySxXmlDocumentWriter: SqlAsXmlDocumentWriter
    {
        MoneySxConnector _connector;

        public MoneySxXmlDocumentWriter(MoneySxConnector connector)
            : base(connector)
        {
            _connector = connector;
        }
    }
}
