using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Prepares an exchange with the shop for the agendas chosen in SyncAgend (1 catalogue,
    /// 2 customers, 8 no catalogue download, 16 orders, 32 store): the exchange type, and the
    /// import and export templates joined from the agendas' templates in ExchangeDir
    /// (&lt;agenda&gt;.xml) under one EXCHANGE root. The caller hands the results to the exchange
    /// client.
    /// </summary>
    public class PreExchange
    {
        private const int AgendCatalogue = 1;
        private const int AgendCustomers = 2;
        private const int AgendNoCatalogueDownload = 8;
        private const int AgendOrders = 16;
        private const int AgendStore = 32;

        private string _ImportTemplate = String.Empty;
        private string _ExportTemplate = String.Empty;
        private string _ExchangeType = String.Empty;

        public EnumExchangeMethod ExchangeMethod { get; set; }

        public int SyncAgend { get; set; }

        public int ExchangeMode { get; set; }

        public string ExchangeDir { get; set; }

        public bool WithFiles { get; set; }

        /// <summary>Template of the data coming from the shop; empty: the exchange type's section of the exchange configuration.</summary>
        public string ImportTemplate
        {
            get { return _ImportTemplate; }
        }

        /// <summary>Template of the data sent to the shop; empty: the exchange type's section of the exchange configuration.</summary>
        public string ExportTemplate
        {
            get { return _ExportTemplate; }
        }

        /// <summary>The chosen agendas joined with "_", e.g. CUSTOMERS_ORDERS.</summary>
        public string ExchangeType
        {
            get { return _ExchangeType; }
        }

        /// <summary>The chosen agendas as their SyncAgend flags.</summary>
        public int ExchangeTypeNum { get; private set; }

        public void PrepareExchange()
        {
            List<string> exportAgends = new List<string>();
            int typeNum = 0;
            if ((SyncAgend & AgendCatalogue) != 0)
            {
                exportAgends.Add("CATALOGUE");
                typeNum |= AgendCatalogue;
            }
            if ((SyncAgend & AgendStore) != 0)
            {
                exportAgends.Add("STORE");
                typeNum |= AgendStore;
            }
            if ((SyncAgend & AgendCustomers) != 0)
            {
                exportAgends.Add("CUSTOMERS");
                typeNum |= AgendCustomers;
            }
            if ((SyncAgend & AgendOrders) != 0)
            {
                exportAgends.Add("ORDERS");
                typeNum |= AgendOrders;
            }

            List<string> importAgends = new List<string>(exportAgends);
            if ((SyncAgend & AgendNoCatalogueDownload) != 0)
                importAgends.Remove("CATALOGUE");

            _ExchangeType = String.Join("_", exportAgends.ToArray());
            ExchangeTypeNum = typeNum;
            // Files (pictures) travel only with the catalogue.
            WithFiles = WithFiles && exportAgends.Contains("CATALOGUE");

            _ImportTemplate = joinTemplates(importAgends, "import");
            _ExportTemplate = joinTemplates(exportAgends, "export");
        }

        private string joinTemplates(List<string> agends, string direction)
        {
            XmlDocument template = new XmlDocument();
            template.AppendChild(template.CreateElement("EXCHANGE"));
            bool found = false;
            foreach (string agend in agends)
            {
                string partPath = Path.Combine(ExchangeDir ?? String.Empty, agend.ToLower() + ".xml");
                if (!File.Exists(partPath))
                    continue;
                XmlDocument part = new XmlDocument();
                part.Load(partPath);
                if (part.DocumentElement == null)
                    continue;
                foreach (XmlNode node in part.DocumentElement.ChildNodes)
                {
                    if (node is XmlElement)
                        template.DocumentElement.AppendChild(template.ImportNode(node, true));
                }
                found = true;
            }
            if (!found)
                return String.Empty;
            string path = Path.Combine(Path.GetTempPath(), "preexchange_" + direction + ".xml");
            template.Save(path);
            return path;
        }
    }
}
