/*
 * Reads codebook mappings for the designer's external data source from XML files kept in one
 * folder. Each getter joins ExternalMappingFilesPath with a fixed file name and deserializes that
 * file into a list of DatabaseRow. A getter returns null when no folder is set or the file cannot
 * be parsed, an empty list when the file is absent, and the parsed rows otherwise. The folder must
 * be assigned before any getter is called, or every getter returns null.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.IO;

namespace Quaretix.InShop.UniversalXMLConnectors.Utils
{
    public class UniversalXMLAccess : ExternalDataSourceAccess
    {
        private string _externalMappingFilesPath = string.Empty;
        /// <summary>
        /// The file names are public fields, so a caller can point a codebook at another file in
        /// the same folder before calling its getter.
        /// </summary>
        public string FileNameCodebookPriceList = "CodebookPriceList.xml";
        public string FileNameCodebookLanguages = "CodebookLanguages.xml";
        public string FileNameCodebookCurrency = "CodebookCurrency.xml";
        public string FileNameCodebookCountry = "CodebookCountry.xml";
        public string FileNameCodebookVatRateTypes = "CodebookVatRateTypes.xml";
        public string FileNameCodebookPayment = "CodebookPayment.xml";
        public string FileNameCodebookDeliveryMethods = "CodebookDeliveryMethods.xml";
        public string FileNameCodebookOrderState = "CodebookOrderState.xml";

        public UniversalXMLAccess()
        {
        }

        public string ExternalMappingFilesPath
        {
            get
            {
                return _externalMappingFilesPath;
            }
            set
            {
                _externalMappingFilesPath = value;
            }
        }

        public override List<DatabaseRow> GetPrices()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookPriceList);
        }

        public List<DatabaseRow> GetLanguages()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookLanguages);
        }

        public override List<DatabaseRow> GetPaymentTypes()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookPayment);
        }

        public List<DatabaseRow> GetDeliveryMethods()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookDeliveryMethods);
        }

        public override List<DatabaseRow> GetVatRates()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookVatRateTypes);
        }

        public override List<DatabaseRow> GetCountries()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookCountry);
        }

        public override List<DatabaseRow> GetCurrencies()
        {
            return GetExternalMappingValues(_externalMappingFilesPath, FileNameCodebookCurrency);
        }

        /// <summary>
        /// Example: MappingPath "maps" with FileName "CodebookCountry.xml" is joined by
        /// Path.Combine into the country file path inside maps. An empty or null MappingPath skips
        /// the lookup entirely and yields null, not an empty list.
        /// </summary>
        private List<DatabaseRow> GetExternalMappingValues(string MappingPath, string FileName)
        {
            if (!string.IsNullOrEmpty(MappingPath))
            {
                string _tabFileName = Path.Combine(MappingPath, FileName);
                if (File.Exists(_tabFileName))
                {
                    return UniversalXMLAccess.Deserialize(_tabFileName);
                }
                else
                    return new List<DatabaseRow>();
            }
            return null;
        }

        /// <summary>
        /// This is public and takes any path. It checks for the file again and returns null when
        /// the file is missing.
        /// </summary>
        public static List<DatabaseRow> Deserialize(string path)
        {
            if (!File.Exists(path))
                return null; // Neexistujici mapovaci soubor

            // Any failure while opening or parsing, such as malformed XML, is swallowed and
            // reported as null. The using block closes the stream before the catch runs.
            try
            {
                System.Xml.Serialization.XmlRootAttribute _xmlRoot = new System.Xml.Serialization.XmlRootAttribute("");
                System.Xml.Serialization.XmlSerializer serializer = Quaretix.InShop.DataConnectors.
                    XmlSerializerCache.GetSerializer(typeof(List<DatabaseRow>), _xmlRoot);
                using (FileStream fileStream = System.IO.File.OpenRead(path))
                {
                    return (List<DatabaseRow>)serializer.Deserialize(fileStream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
