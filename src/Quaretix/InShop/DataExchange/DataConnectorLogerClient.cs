/*
 * Reports a summary of one completed connector exchange to the InShop control web service. The
 * report holds the connector's class name, the exchange type and the source address, plus a record
 * count for each exchanged entity. Reporting is best effort: any exception is swallowed and the
 * service proxy is disposed in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors;
using DataExchangeLayer = Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataExchange.InShopServices;

namespace Quaretix.InShop.DataExchange
{
    public class DataConnectorLogerClient
    {
        public static void LogRecord(DataConnector dataConnector, String wwwAddress, String exchangeType, ExecutedCompletedEventArgs executedCompleted) 
        {
            InShopControlService loger = null;
            try
            {
                // Addresses without a dot are not reported. A null address throws here and is
                // swallowed by the catch.
                if (!wwwAddress.Contains(".")) return;
                LogRecord logRecord = new LogRecord()
                {
                    ConnectorName = dataConnector.GetType().Name,
                    ExchangeType=exchangeType,
                    Source = wwwAddress
                };
                
                List<EntityTransferLogRecord> entityTransfers = new List<EntityTransferLogRecord>();

                foreach (DataExchangeLayer.ExchangeEntity entity in executedCompleted.ExchangeEntites)
                {
                    EntityTransferLogRecord etlr = new EntityTransferLogRecord();
                    etlr.EntityName = entity.Name;
                    // An entity's count is the total size of every record list across all of its
                    // transfers. For example, one transfer holding lists of 3 and 2 records plus
                    // another holding 4 gives 9.
                    foreach (DataExchangeLayer.Transfer transfer in entity.Transfers)
                    {
                        foreach (List<DataExchangeLayer.TransferRecord> record in transfer.TransferRecords.Values)
                        {
                            etlr.Count += record.Count;
                        }
                    }
                    entityTransfers.Add(etlr);
                }
                logRecord.EntityTransfers = entityTransfers.ToArray();

                loger = new InShopControlService();
                loger.LogRecord(logRecord);
                
            }
            catch (Exception) { }
            finally
            {
                // The proxy exists only if construction was reached, so it is disposed only when
                // it was actually created.
                if (loger != null) loger.Dispose();
            }
        }
    }
}
