/*
 * Helper functions for transforms: address and name splitting, stock-string arithmetic, price
 * conversion, JSON-to-XPath conversion and small database reads and writes. Results are handed
 * back as strings, numbers, XPathNavigator or XPathNodeIterator values. The database engine, the
 * transfer language ID and its language code are resolved lazily and cached in fields. The ID
 * comes from preferences or the database, and the code is read using that ID. Database helpers
 * return a default (empty string, false, empty node set) when no engine can be obtained.
 * LastImportExchange also records a timestamp as a side effect unless called in read-only mode.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

using Quaretix.InShop.Utils.JSON;

using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Quaretix.InShop.UniversalXMLConnectors {
    public class UniversalXMLXslExtension : DataConnectorXslExtension {
        private UniversalXMLPreferenceWraper preferenceWraper;

        /// <summary>
        /// Read by LastImportExchange, where the value "Conversion" allows a fallback timestamp
        /// when no database engine is available.
        /// </summary>
        private string _EntitesName;

        private List<string> processesLevelsPath = new List<string>();

        /// <summary>
        /// Zero means not yet resolved; once non-zero the value is kept for the object's lifetime.
        /// </summary>
        private int _DBTransferLangueID = 0;
        private string _DBTransferLanguageCode = string.Empty;
        private DBEngine _DBEngine = null;

        public UniversalXMLXslExtension(Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase) {

            preferenceWraper = Configuration.GetPreferenceWraper<UniversalXMLPreferenceWraper>();
            }

        public string EntitesName {
            get { return _EntitesName; }
            set { _EntitesName = value; }
        }

        private DBEngine DBTransferEngine {
            get {
                // The "as" cast gives null when the engine is not a DBEngine, in which case
                // resolution is retried on every access.
                if ((_DBEngine == null) && (RelationDatabase != null)) {
                    _DBEngine =  RelationDatabase.GetDBEngine() as DBEngine;
                }
                return _DBEngine;
            }
        }

        private int DBTransferLangueID {
            get {
                if (_DBTransferLangueID == 0) {
                    // A language chosen in preferences takes priority over the database default; a
                    // result of 0 is re-resolved on the next access.
                    if (preferenceWraper.ImportWithSelectedLanguague) {
                        _DBTransferLangueID = preferenceWraper.ImportWithSelectedLanguagueID;
                    }
                    else {
           				if (DBTransferEngine != null) {
                            _DBTransferLangueID = ReadDefaultLanguageIDFromDB(DBTransferEngine);
                        }
                    }
                }
				return _DBTransferLangueID;
            }
        }

        public string DBTransferLanguageCode {
            get {
                // An empty result is not cached, so the lookup repeats until a code is found; it
                // depends on DBTransferLangueID being resolved first.
                if (string.IsNullOrEmpty(_DBTransferLanguageCode)) {
                    if (DBTransferEngine != null) {
                        _DBTransferLanguageCode = ReadDefaultLanguageCodeFromDB(DBTransferEngine, DBTransferLangueID);
                    }
                }
                return _DBTransferLanguageCode;
            }
        }
        public string TransferLanguageCode() {
            return DBTransferLanguageCode;
        }

        #region Overrides
        public override string GetFullThumbPath(string file) {
            throw new NotImplementedException();
        }

        #endregion

        public String GetFullProductFilePath(String file) {
            throw new NotImplementedException();
        }

        public bool GetUseTreeAsDepartment() {
            return preferenceWraper.UseTreeAsDepartment;
        }

        /// <summary>
        /// Keeps the tokens that are not whole integers, e.g. "Main Street 12, 5" splits into Main,
        /// Street, 12, 5 and gives "Main Street"; a token like "12a" fails Int32.TryParse and stays
        /// in the street name.
        /// </summary>
        public String GetStreetName(String address) {
            StringBuilder builder = new StringBuilder();
            int n;

            foreach (string item in address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries)) {
                if (!Int32.TryParse(item, out n)) {
                    if (builder.Length > 0) builder.Append(" ");
                    builder.Append(item);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Mirror of GetStreetName: "Main Street 12, 5" gives "12 5", while "12a" is left out.
        /// </summary>
        public String GetStreetNumber(String address) {
            StringBuilder builder = new StringBuilder();
            int n;

            foreach (string item in address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries)) {
                if (Int32.TryParse(item, out n)) {
                    if (builder.Length > 0) builder.Append(" ");
                    builder.Append(item);
                }
            }

            return builder.ToString();
        }

        public String NewLevelParentLevel() {
            return preferenceWraper.NewLevelParentLevel;
        }

        public double CalculateToHomeUnit(double coefficient, double price) {
            double res = coefficient * price;
            // Rounds to three decimals, e.g. 1.5 * 2.3456 = 3.5184, times 1000 is 3518.4, rounds
            // to 3518, divided gives 3.518; Math.Round uses banker's rounding at exact midpoints.
            if (!Double.IsNaN(res)) res = Math.Round(res * 1000) / 1000;
            if (!Double.IsNaN(res)) return res;
            // A NaN product is reported as 0.
            return 0;
        }

        public double ConditionCalculateToHomeUnit(bool condition, double coefficient, double price) {
            if (condition) return CalculateToHomeUnit(coefficient, price);
            return price;
        }

        public string NewGuid() {
            // Gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString().Replace("-","");
        }

        public bool WithVat(string withVat) {
            // Null or empty counts as false; a value GetBoolean cannot interpret is logged and
            // treated as false.
            if (String.IsNullOrEmpty(withVat)) return false;
            try {
                return GetBoolean(withVat);
            }
            catch (Exception ex) {
                LogInfoMessage(ex.ToString());
                return false;
            }
        }

        public bool IsChangeExchangeMode()
        {
            // True only for Update, Remove, Create and Append.
            if ((Mode != Mode.Update) && (Mode != Mode.Remove) && (Mode != Mode.Create) && (Mode != Mode.Append)) return false;
            return true;
        }

		public string LastImportExchangeOnlyRead(string entityName)
		{
			return LastImportExchange(entityName, true);
		}

		public string LastImportExchange(string entityName)
		{
			return LastImportExchange(entityName, false);
		}

		/// <summary>
		/// Returns the stored time of the previous transfer for entityName in "yyyy-MM-ddTHH:mm:ss"
		/// form. Unless onlyReadDateTime is set, it first stores the current time under entityName
		/// + "Temp", so the value read is not the one just written.
		/// </summary>
		public string LastImportExchange(string entityName, bool onlyReadDateTime)
		{
			// Resolved afresh here instead of through the cached DBTransferEngine.
			DBEngine db = RelationDatabase.GetDBEngine() as DBEngine;

			if(db == null)
			{
				if (EntitesName == "Conversion") {
					// Without a database, only the "Conversion" entity gets the SqlDateTime
					// minimum as its starting point; every other entity fails.
					return ((DateTime)SqlDateTime.MinValue).ToString("yyyy-MM-ddTHH:mm:ss");
				}
				else {
					throw new Exception("Cannot initialize dbEngine for LastImportExchange");
				}
			}

			if (!onlyReadDateTime)
			{
				Quaretix.InShop.DataConnectors.DBLastTransfer.setLastTransfer(db, "UniXMLConnector", entityName + "Temp", (SqlDateTime)DateTime.Now);
			}
			
			SqlDateTime src_time = Quaretix.InShop.DataConnectors.DBLastTransfer.getLastTransfer(db, "UniXMLConnector", entityName);

			// The explicit conversion throws if the stored value is SqlDateTime.Null.
			DateTime dt = (DateTime)src_time;
			return dt.ToString("yyyy-MM-ddTHH:mm:ss");
		}

        public string GetDefaultIntMinValue() {
            return Int32.MinValue.ToString();
        }

        /// <summary>
        /// Universal - GlobalTextStoreStates
        /// </summary>
        public string UpdateTextStoreStates(string globalTextStoreStates, string localTextStoreStates) {
            // Merges stock states keyed by the part before the colon. Local entries are added
            // first, so they win over global ones with the same key, and only entries with exactly
            // one colon are kept. E.g. local "2:5;1:3" and global "1:9;3:4" give "1:3;2:5;3:4",
            // sorted by key.
            SortedDictionary<string, string> dic = new SortedDictionary<string,string>();
            //nacitam pro kontrolu lokalni stavy skladu
            foreach (string state in localTextStoreStates.Split(new char[]{';'})) {
                string[] keys = state.Split(new char[] { ':' });
                if (keys.Length == 2 && !dic.ContainsKey(keys[0])) {//podle PrefixID
                  dic.Add(keys[0], state);
                }
             }
            //nacitam globlani stavy skladu a doplnuji o lokalni pokud chybi
            foreach (string state in globalTextStoreStates.Split(new char[] { ';' })) {
              string[] keys = state.Split(new char[] { ':' });
              if (keys.Length == 2 && !dic.ContainsKey(keys[0])) {//podle PrefixID
                dic.Add(keys[0], state);
              }
            }
            //sestavi rezetezec skladu k update
            string result = string.Empty;
            foreach (KeyValuePair<string, string> kvo in dic) {
              if (string.IsNullOrEmpty(result)) {
                result += kvo.Value;
              }
              else {
                result = result + ';' + kvo.Value;
              }
            }
            return result;
        }

        /// <summary>
        /// Sums the counts of "store:count" pairs, e.g. "1:5;2:x;3:7" gives 12; malformed pairs and
        /// non-integer counts are skipped.
        /// </summary>
        public string GetComputedCountTextAmountInStore(string TextAmountInStore) {
            int quantity = 0;
            string[] stores = TextAmountInStore.Split(new char[] { ';' });
            foreach (string store in stores) {
              string[] data = store.Split(new char[] { ':' });
              if (data.Length == 2) {
                int count;
                if (int.TryParse(data[1], out count)) {
                  quantity += count;
                }
              }
            }
            return quantity.ToString();
        }

        /// <summary>
        /// Sums only the listed stores, each counted once even if repeated, e.g. amounts
        /// "1:5;2:3;10:4" with DefinedStore "1;10;1" give 5 + 4 = 9.
        /// </summary>
        public string GetComputedCountTextAmountInDefinedStore(string TextAmountInStore, string DefinedStore) {
          int quantity = 0;
          string[] definedStores = DefinedStore.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          // Empty entries are dropped; an empty DefinedStore leaves no entries and falls back to
          // the total of all stores.
          if (definedStores.Length <= 0) return GetComputedCountTextAmountInStore(TextAmountInStore);

          List<string> countedStores = new List<string>();
          foreach (string usedStore in definedStores) {
            if (countedStores.Contains(usedStore)) continue;
            countedStores.Add(usedStore);
            string[] stores = TextAmountInStore.Split(new char[] { ';' });
            foreach (string store in stores) {
              string[] data = store.Split(new char[] { ':' });
              if (data.Length == 2) {
                // An exact match, so store "1" does not count "10" or "21".
                if (data[0] == usedStore) {
                  int count;
                  if (int.TryParse(data[1], out count)) {
                    quantity += count;
                  }
                }
              }
            }
          }
          return quantity.ToString();
        }

        public XPathNodeIterator ParseFileFromHtmlHRef(string html) {
          XmlDocument res = new XmlDocument();
          res.AppendChild(res.CreateElement("files"));

          // Captures the quoted href value and the link text, e.g. <a href="doc.pdf">Manual</a>
          // yields href "doc.pdf" and fileName "Manual".
          string patternAttr = @"<a[\s]+[^>]*?href[\s]?=[\s\""']+(?<href>.*?)[\""\']+.*?>(?<fileName>[^<]+|.*?)?<\/a>";

          MatchCollection matches = Regex.Matches(html, patternAttr, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

          if (matches.Count > 0) {
            foreach (Match match in matches) {
              XmlElement file = res.CreateElement("file");
              file.SetAttribute("fileName", match.Groups["fileName"].Value);
              file.SetAttribute("href", match.Groups["href"].Value);
              res.DocumentElement.AppendChild(file);
            }
          }

          // Iterates the file elements under the files root; the set is empty when nothing
          // matched.
          return res.DocumentElement.CreateNavigator().Select("*");
        }

        public string ReadProductLanguagePropertyByCatalogueNumberFromDB(string CatalogueNumber, string property) {
            object value;

            // Needs both an engine and a resolved non-zero language ID; a null database value
            // gives an empty string.
            if ((DBTransferEngine != null) && (DBTransferLangueID != 0)) {
                value = ReadProductLanguagePropertyByCatalogueNumberFromDB(DBTransferEngine, CatalogueNumber, property, DBTransferLangueID);
                try {
                    if (value != null) return value.ToString();
                }
                catch { }
            }
            return string.Empty;
        }

        public bool SetDBOrderState(string guid, int state) {
            bool bRes = false;
            if (DBTransferEngine != null) {
                // False when no database engine is available.
                bRes = SetDBOrderState(DBTransferEngine, guid, state);
            }
            return bRes;
        }

        public string ReadProductNumberPropertyByCatalogueNumberFromDB(string CatalogueNumber, string property) {
            object value;

            if (DBTransferEngine != null) {
                value = ReadProductNumberPropertyByCatalogueNumberFromDB(DBTransferEngine, CatalogueNumber, property);
                try {
                    if (value != null) return value.ToString();
                } catch { }
            }
            return string.Empty;
        }


        public XPathNavigator TryJsonToXPathData(string jsonText) {
            // A parse failure yields a navigator over an empty document instead of throwing;
            // success yields one positioned on the document element.
            try { return JsonToXPathData(jsonText);     }
            catch {
                XmlDocument xmlDocument = new XmlDocument();
                return xmlDocument.CreateNavigator();
            }
        }
        public XPathNavigator JsonToXPathData(string jsonText) {
            JSONObject obj = JSONParser.Parse2(jsonText);
            XmlDocument xmlDocument = obj.ToXmlDocument();
            return xmlDocument.DocumentElement.CreateNavigator();
        }

        public XPathNavigator AddValueHeaderAndJsonToXPathData(string jsonValueText) {
            // Wraps the JSON in an object with an "items" property, e.g. "[1,2]" becomes
            // {"items":[1,2]}, so an array gets a named root.
            string value = "{\"items\":" + jsonValueText + "}";
            return JsonToXPathData(value);
        }

        public XPathNavigator TryReadJsonOutputFileAsXPathData(string fileName) {
            // The read is outside the try block, so only parsing failures fall back to an empty
            // document; read errors propagate.
            string jsonText = ReadOutputFileToString(fileName);
            try { return JsonToXPathData(jsonText); }
            catch {
                XmlDocument xmlDocument = new XmlDocument();
                return xmlDocument.CreateNavigator();
            }
        }

        public string GetSafeCompanyName(string firmName, string surname) {
            string companyName = string.Empty;
            if (firmName != null) firmName = firmName.Trim();
            // GetSurnameToCompaneyName returns false, so the surname is not used and the result is
            // the trimmed firm name.
            if ((string.IsNullOrEmpty(firmName)) && (GetSurnameToCompaneyName())) companyName = surname.Trim();
            else companyName = firmName;
            // Capped at 96 characters, e.g. a 120-character name keeps its first 96.
            if (companyName.Length > 96) companyName = companyName.Substring(0, 96);
            return companyName;
        }

        public bool GetSurnameToCompaneyName() {
            return false;
        }

        public string GetSafeCustomerName(string firstName, string surname) {
            string customerName = firstName.Trim();
            // The space is added only when both parts are present: "Jan" and "Novak" give "Jan
            // Novak", "" and "Novak" give "Novak".
            if (!string.IsNullOrEmpty(customerName) && !string.IsNullOrEmpty(surname)) customerName += " ";
            customerName += surname.Trim();
            return customerName;
        }

        public void WarningDataProviderMessage(string warning) {
            LogManager.DataProviderMessage(MessageType.Warning, warning);
        }

        public XPathNodeIterator GetAccountGUIDsByCompanyID(string CompanyID) {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateElement("guids"));

            if (DBTransferEngine != null) {
                // Single quotes are doubled so the ID stays inside the SQL string literal; null is
                // treated as empty.
                string safeCompanyID = (CompanyID ?? string.Empty).Replace("'", "''");
                // Walks firm, subject, account and object records to the accounts' external IDs;
                // the bitIsDeleted = 0 filter also drops rows with no matching object.
                string SQLquery = "Select ISO.strExternalID From Firm as F left join [Subject] as Sub on Sub.intIDFirm = F.intIDFirm left join [Account] as A on A.intIDSubject = Sub.intIDSubject left join [ISObject] as ISO on ISO.intIDISObject = A.intIDISObject Where F.strCompanyID = '" + safeCompanyID + "' and ISO.bitIsDeleted = 0";
                using (SqlDataReader sr = DBTransferEngine.ExecuteReader(CommandType.Text, SQLquery)) {
                    while (sr.Read()) {
                        XmlElement guid = xmlDocument.CreateElement("guid");
                        string accountGUID = sr.GetString(0);
                        // Empty external IDs produce no element.
                        if (!string.IsNullOrEmpty(accountGUID)) {
                            guid.SetAttribute("ID", accountGUID);
                            xmlDocument.DocumentElement.AppendChild(guid);

                        }
                    }
                }

            }

            XPathNavigator xmlNavigator = xmlDocument.CreateNavigator();
            // Iterates the guid elements; the set is empty when there is no engine or no match.
            XPathNodeIterator xmlNodeIterator = xmlNavigator.Select("/guids/guid");

            return xmlNodeIterator;
        }

        public void SetTransformRouteForAnalyzeUpdateResult(string DefaultRelationTable) {
            // Only missing objects are created, so an existing Route keeps its own
            // DefaultRelationTable and the argument is then ignored.
            if (Transform == null) {
                Transform transform = new Transform();
                Transform = transform;
            }
        
            if (Route == null) {
                Route route = new Route();
                route.DefaultRelationTable = DefaultRelationTable;
                Route = route;
            }
        }
    }
}
