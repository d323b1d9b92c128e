using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// What an import or export wizard works on: the agenda's exchange name and the file type.
    /// </summary>
    public interface IExchangeData
    {
        string ExchangeName { get; }
        EnumExchangeFile ExchangeFileType { get; }
    }

    /// <summary>
    /// An export of one agenda: the chosen schema and fields, the filter and the marked records.
    /// </summary>
    public class ExportData : IExchangeData
    {
        public string ExportName;
        public EnumExchangeFile ExportFile;
        public bool SelectedLang;
        public string ModuleGuid;
        public List<int> SelectedIDs;
        public Filter ExportFilter;
        public string ExportSchemaPath;
        public XmlDocument ExportXmlSchema = new XmlDocument();

        public string ExchangeName
        {
            get { return ExportName; }
        }

        public EnumExchangeFile ExchangeFileType
        {
            get { return ExportFile; }
        }
    }

    /// <summary>
    /// An import of one agenda from a file: its separators and the mapping schema built for it.
    /// </summary>
    public class ImportData : IExchangeData
    {
        public string ImportName;
        public EnumExchangeFile ImportFileType;
        public string ImportFile;
        public string ColumnSeparator = ";";
        public string IdiomSeparator = "\"";
        public bool ColumnLabelsEnabled = true;
        public XmlDocument ImportCSVSchema;
        public Quaretix.InShop.DataTransfer.SpecialImportSettings SpecialConds;

        public string ExchangeName
        {
            get { return ImportName; }
        }

        public EnumExchangeFile ExchangeFileType
        {
            get { return ImportFileType; }
        }
    }
}
