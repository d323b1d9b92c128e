/*
 * Supplies the functions that connector stylesheets call during a transform. Id translation looks
 * up a relation record in the relation database, or creates one. When the running transform tracks
 * that relation table, it also notes the id pair in the transform's Transfer. Code-list
 * translation reads the mapping lists of the configuration, where one mapping may join several
 * external codes with '||' and each code may carry a '$suffix'. ParseFullName fills four fields
 * that the GetActual getters only read, so it must be called first, and each call replaces the
 * previous result. The database helpers run their SQL through a DBEngine passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Functions offered to the stylesheets of a connector (namespace "xslExtension"): translation
	/// of ids through the relation database, of code lists through the mappings of the
	/// configuration, name parsing and conversions. Connectors derive their own extension.
	/// </summary>
	public class DataConnectorXslExtension : BaseXslExtension
	{
		/// <summary>Separator of several external codes mapped to one InShop code.</summary>
		public const string MultipleMappingSeparator = "||";
		/// <summary>Separator of an external code and its suffix.</summary>
		public const string SuffixMappingSeparator = "$";

		/// <summary>
		/// Only a plain space separates words, so tabs and other whitespace stay inside a word.
		/// </summary>
		private static readonly string[] _titleSeparators = new string[] { " " };

		private Configuration _configuration;
		private IRelationDatabase _relationDatabase;

		/// <summary>
		/// These hold the results of the last ParseFullName call. They are empty until it runs, and
		/// every name getter below reads them.
		/// </summary>
		private string _actualTitles = string.Empty;
		private string _actualFirstName = string.Empty;
		private string _actualSurName = string.Empty;
		private string _actualTitlesSuff = string.Empty;

		public DataConnectorXslExtension(Configuration configuration, IRelationDatabase relationDatabase)
		{
			_configuration = configuration;
			_relationDatabase = relationDatabase;
		}

		public Configuration Configuration
		{
			get { return _configuration; }
		}

		public IRelationDatabase RelationDatabase
		{
			get { return _relationDatabase; }
		}

		/// <summary>Mode of the entity whose transform is running.</summary>
		public Mode Mode
		{
			get
			{
				// When both are set, the SQL TransformElement wins over the file Transform. The
				// result is Mode None when neither has an owning entity, which the transformator's
				// PrepareTransformElement sets.
				Transform transform = TransformElement ?? Transform;
				return transform != null && transform.Owner != null ? transform.Owner.Mode : Mode.None;
			}
		}

		#region Ids

		/// <summary>
		/// InShop id of an object of the external system; a new relation is made when there is
		/// none (with defaultInShopID, else a new id).
		/// </summary>
		public virtual string TranslateExternalID(string externalID, string relationTable, string defaultInShopID)
		{
			// Looks up the record by external id. When there is none, inserts a record whose
			// InShop id is defaultInShopID or, if that is empty, a new Guid in format "N" (32 hex
			// digits, no hyphens).
			Record record = _relationDatabase.GetRecordByExternalID(externalID, relationTable);
			if (record == null)
			{
				string inShopID = string.IsNullOrEmpty(defaultInShopID) ? Guid.NewGuid().ToString("N") : defaultInShopID;
				record = _relationDatabase.Insert(inShopID, externalID, relationTable);
			}
			// The pair is noted for transfer tracking on every call, whether the record was found
			// or inserted.
			NoteTransfer(relationTable, record.InShopID, record.ExternalID);
			return record.InShopID;
		}

		public string TranslateExternalID(string externalID, string relationTable)
		{
			return TranslateExternalID(externalID, relationTable, null);
		}

		/// <summary>
		/// Id in the external system of an InShop object; a new relation is made when there is
		/// none (with defaultExternalID, else CreateNewExternalID).
		/// </summary>
		public virtual string TranslateInShopID(string inShopID, string relationTable, string defaultExternalID)
		{
			Record record = _relationDatabase.GetRecordByInShopID(inShopID, relationTable);
			if (record == null)
			{
				// New external ids come from CreateNewExternalID, which by default returns a
				// hyphenated Guid. Derived extensions can override it to produce another format.
				string externalID = string.IsNullOrEmpty(defaultExternalID) ? CreateNewExternalID() : defaultExternalID;
				record = _relationDatabase.Insert(inShopID, externalID, relationTable);
			}
			NoteTransfer(relationTable, record.InShopID, record.ExternalID);
			return record.ExternalID;
		}

		public string TranslateInShopID(string inShopID, string relationTable)
		{
			return TranslateInShopID(inShopID, relationTable, null);
		}

		public virtual string CreateNewExternalID()
		{
			return Guid.NewGuid().ToString();
		}

		public virtual bool IsNewRecordByExternalID(string externalID, string relationTable)
		{
			return !_relationDatabase.ExistsByExternalID(externalID, relationTable);
		}

		/// <summary>
		/// Does nothing when no record exists for the InShop id. Otherwise it stamps the record
		/// with the local current time.
		/// </summary>
		public virtual void UpdateTimeRecordByInshopID(string inshopID, string relationTable)
		{
			Record record = _relationDatabase.GetRecordByInShopID(inshopID, relationTable);
			if (record != null)
				_relationDatabase.UpdateLastTransferTime(record.InShopID, record.ExternalID, relationTable, DateTime.Now);
		}

		private void NoteTransfer(string relationTable, string inShopID, string externalID)
		{
			Transform transform = TransformElement ?? Transform;
			// Only relation tables that already have a key in the transfer's TransferRecords are
			// noted; calls for any other table are ignored.
			if (transform != null && transform.Transfer != null && transform.Transfer.TransferRecords.ContainsKey(relationTable))
				transform.Transfer.Add(relationTable, externalID, inShopID, externalID);
		}

		#endregion

		#region Code lists

		private static string[] ExternalCodes(Mapping mapping)
		{
			// A null ExternalCode yields no codes. Empty pieces are dropped, so 'A||||B' gives 'A'
			// and 'B'.
			return (mapping.ExternalCode ?? string.Empty).Split(new string[] { MultipleMappingSeparator }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static bool MatchesExternal(Mapping mapping, string externalCode, bool withSuffix)
		{
			foreach (string code in ExternalCodes(mapping))
			{
				string value = code;
				// With withSuffix, 'EUR$X' is compared as 'EUR'; without it, the whole code,
				// suffix included, must match. The comparison ignores case.
				if (withSuffix && value.Contains(SuffixMappingSeparator))
					value = value.Substring(0, value.IndexOf(SuffixMappingSeparator, StringComparison.Ordinal));
				if (string.Equals(value, externalCode, StringComparison.OrdinalIgnoreCase)) return true;
			}
			return false;
		}

		/// <summary>InShop codes mapped to the external code.</summary>
		protected List<string> FindInShopCodes(List<Mapping> mappings, string externalCode, bool multipleMapping, bool withSuffix)
		{
			List<string> result = new List<string>();
			foreach (Mapping mapping in mappings)
			{
				// Mappings are checked in list order. Without multipleMapping the loop stops at
				// the first match, so the result holds at most one code.
				if (!MatchesExternal(mapping, externalCode, withSuffix)) continue;
				result.Add(mapping.InShopCode);
				if (!multipleMapping) break;
			}
			return result;
		}

		/// <summary>External code mapped to the InShop code; null when there is none.</summary>
		protected string FindExternalCode(List<Mapping> mappings, string inShopCode)
		{
			foreach (Mapping mapping in mappings)
				if (string.Equals(mapping.InShopCode, inShopCode, StringComparison.OrdinalIgnoreCase))
				{
					// Returns only the first external code of the first mapping whose InShop code
					// matches, with any '$suffix' kept. A matching mapping with no external codes
					// gives an empty string, which differs from the null returned when there is no
					// mapping at all.
					string[] codes = ExternalCodes(mapping);
					return codes.Length > 0 ? codes[0] : string.Empty;
				}
			return null;
		}

		private string TranslateExternal(List<Mapping> mappings, string externalCode, string listName)
		{
			// Matching here is single and ignores suffixes. For example, a mapping with external
			// code 'CZK||KC' and InShop code 'CZK' translates both 'czk' and 'KC' to 'CZK'.
			List<string> codes = FindInShopCodes(mappings, externalCode, false, false);
			// When there is no mapping, throws UnmappingValueException naming the list and the
			// value instead of returning an empty code.
			if (codes.Count == 0)
				throw new UnmappingValueException(string.Format("{0}: hodnota '{1}' nemá přiřazení.", listName, externalCode));
			return codes[0];
		}

		public string GetExternalHomeCurrency()
		{
			return _configuration.PreferenceWraper.ExternalHomeCurrency;
		}

		public virtual string TranslateExternalCurrencyType(string externalCode)
		{
			return TranslateExternal(_configuration.CurrencyMapping, externalCode, "Měna");
		}

		public virtual bool CanTranslateExternalPricelistType(string externalCode)
		{
			return CanTranslateExternalPricelistType(externalCode, false, false);
		}

		public bool CanTranslateExternalPricelistType(string externalCode, bool multipleMapping)
		{
			return CanTranslateExternalPricelistType(externalCode, multipleMapping, false);
		}

		public bool CanTranslateExternalPricelistType(string externalCode, bool multipleMapping, bool withSuffix)
		{
			return FindInShopCodes(_configuration.PricelistMapping, externalCode, multipleMapping, withSuffix).Count > 0;
		}

		public virtual XPathNodeIterator TranslateExternalPricelistType(string externalCode)
		{
			return TranslateExternalPricelistType(externalCode, false, false);
		}

		public XPathNodeIterator TranslateExternalPricelistType(string externalCode, bool multipleMapping)
		{
			return TranslateExternalPricelistType(externalCode, multipleMapping, false);
		}

		/// <summary>
		/// InShop price lists of the external price list as nodes &lt;PriceList&gt;code&lt;/PriceList&gt;.
		/// </summary>
		public XPathNodeIterator TranslateExternalPricelistType(string externalCode, bool multipleMapping, bool withSuffix)
		{
			// Builds a small XML document of PriceList elements and returns an iterator over them,
			// so a stylesheet can loop over the result. When nothing matches, the iterator is
			// empty rather than an error. For example, with mappings 'A||B' to 'P1' and 'A' to
			// 'P2' and multipleMapping set, the input 'a' gives P1 then P2.
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("PriceLists");
			doc.AppendChild(root);
			foreach (string code in FindInShopCodes(_configuration.PricelistMapping, externalCode, multipleMapping, withSuffix))
				root.AppendChild(doc.CreateElement("PriceList")).InnerText = code;
			return doc.CreateNavigator().Select("/PriceLists/PriceList");
		}

		/// <summary>Suffix of the external code in the mapping of the InShop code ("code$suffix").</summary>
		public string GetSuffixMappingByInShopAndExternalCode(List<Mapping> mappings, string inShopCode, string externalCode)
		{
			// Within the mappings of the InShop code, finds the first external code whose part
			// before the first '$' equals externalCode, ignoring case, and returns the text after
			// that '$'. For example, 'EUR$net' gives 'net'. Codes without '$' are skipped, and the
			// result is an empty string when nothing matches.
			foreach (Mapping mapping in mappings)
			{
				if (!string.Equals(mapping.InShopCode, inShopCode, StringComparison.OrdinalIgnoreCase)) continue;
				foreach (string code in ExternalCodes(mapping))
				{
					int pos = code.IndexOf(SuffixMappingSeparator, StringComparison.Ordinal);
					if (pos >= 0 && string.Equals(code.Substring(0, pos), externalCode, StringComparison.OrdinalIgnoreCase))
						return code.Substring(pos + SuffixMappingSeparator.Length);
				}
			}
			return string.Empty;
		}

		public virtual string TranslateInShopCountryType(string inShopCode)
		{
			// A null from FindExternalCode means there is no mapping, and this throws. An empty
			// external code is returned as it is. The delivery and payment translations below
			// follow the same rule.
			string code = FindExternalCode(_configuration.CountryMapping, inShopCode);
			if (code == null)
				throw new UnmappingValueException(string.Format("Země: hodnota '{0}' nemá přiřazení.", inShopCode));
			return code;
		}

		public string TranslateInShopDeliveryMethod(string inShopCode)
		{
			string code = FindExternalCode(_configuration.DeliveryMethodsMapping, inShopCode);
			if (code == null)
				throw new UnmappingValueException(string.Format("Způsob dopravy: hodnota '{0}' nemá přiřazení.", inShopCode));
			return code;
		}

		public string TranslateInShopPaymentType(string inShopCode)
		{
			string code = FindExternalCode(_configuration.PaymentTypesMapping, inShopCode);
			if (code == null)
				throw new UnmappingValueException(string.Format("Způsob platby: hodnota '{0}' nemá přiřazení.", inShopCode));
			return code;
		}

		public virtual string TranslateExternalOrderState(string state)
		{
			return TranslateExternal(_configuration.OrderStateMapping, state, "Stav objednávky");
		}

		public bool CanTranslateExternalLanguageCode(string externalCode)
		{
			return FindInShopCodes(_configuration.LanguagesMapping, externalCode, false, false).Count > 0;
		}

		#endregion

		#region Names

		/// <summary>
		/// Splits a full name into titles before the name (words ending with '.'), first name,
		/// surname and titles after it (after a comma or words ending with '.').
		/// </summary>
		public void ParseFullName(string fullName)
		{
			// All four results are cleared first, so a null or empty name leaves every getter
			// returning an empty string.
			_actualTitles = _actualFirstName = _actualSurName = _actualTitlesSuff = string.Empty;
			if (string.IsNullOrEmpty(fullName)) return;
			string namePart = fullName;
			// Everything after the first comma becomes a single trailing title. For example, 'A B,
			// Ph.D.' gives the suffix 'Ph.D.'.
			int comma = fullName.IndexOf(',');
			List<string> suffixes = new List<string>();
			if (comma >= 0)
			{
				namePart = fullName.Substring(0, comma);
				suffixes.Add(fullName.Substring(comma + 1).Trim());
			}
			List<string> words = new List<string>(namePart.Split(_titleSeparators, StringSplitOptions.RemoveEmptyEntries));
			List<string> titles = new List<string>();
			// Leading words ending in '.' become titles, but at least one word is always kept. So
			// 'Ing.' on its own becomes the surname.
			while (words.Count > 1 && words[0].EndsWith("."))
			{
				titles.Add(words[0]);
				words.RemoveAt(0);
			}
			// Trailing dotted words are placed before any comma suffix and keep their order. For
			// example, 'Ing. A B CSc., MBA' gives the title 'Ing.', first name 'A', surname 'B'
			// and suffix 'CSc. MBA'.
			while (words.Count > 1 && words[words.Count - 1].EndsWith("."))
			{
				suffixes.Insert(0, words[words.Count - 1]);
				words.RemoveAt(words.Count - 1);
			}
			_actualTitles = string.Join(" ", titles.ToArray());
			_actualTitlesSuff = string.Join(" ", suffixes.ToArray()).Trim();
			if (words.Count > 0)
			{
				// With one word left, that word is the surname and the first name is empty. With
				// more, the first word is the first name and the rest, joined by spaces, is the
				// surname, so 'A B C' gives 'A' and 'B C'.
				_actualFirstName = words.Count > 1 ? words[0] : string.Empty;
				_actualSurName = string.Join(" ", words.GetRange(words.Count > 1 ? 1 : 0, words.Count > 1 ? words.Count - 1 : 1).ToArray());
			}
		}

		public string GetActualTitles()
		{
			return _actualTitles;
		}

		public string GetActualFirstName()
		{
			return _actualFirstName;
		}

		public string GetActualSurName()
		{
			return _actualSurName;
		}

		public string GetActualTitlesSuff()
		{
			return _actualTitlesSuff;
		}

		public string GetActualFirstNameWithActualTitles()
		{
			// Joins the titles and the first name with a space, for example 'Ing. A'. Trim removes
			// the trailing space when the first name is empty.
			return string.IsNullOrEmpty(_actualTitles) ? _actualFirstName : (_actualTitles + " " + _actualFirstName).Trim();
		}

		public string GetActualSurNameWithActualTitlesSuff()
		{
			// Suffix titles follow the surname after ', ', for example 'B, CSc. MBA'.
			return string.IsNullOrEmpty(_actualTitlesSuff) ? _actualSurName : _actualSurName + ", " + _actualTitlesSuff;
		}

		#endregion

		#region Conversions

		public bool GetBoolean(string expression)
		{
			if (string.IsNullOrEmpty(expression)) return false;
			// Compared after trimming and lower-casing. '1', 'true', 'yes', 'ano' and '-1' are
			// true, and any other text, '0' included, is false.
			switch (expression.Trim().ToLowerInvariant())
			{
				case "1":
				case "true":
				case "yes":
				case "ano":
				case "-1":
					return true;
				default:
					return false;
			}
		}

		/// <summary>Number written with '.' or ',' as decimal point; 0 when it is none.</summary>
		public double GetNumber(string number)
		{
			double result;
			if (string.IsNullOrEmpty(number)) return 0;
			// Spaces are removed and commas become dots; then every dot but the last is dropped as
			// a thousands separator. For example, '1.234,56' becomes '1.234.56' and then
			// '1234.56'. A single separator is always read as the decimal point, so '1,234' gives
			// 1.234.
			string normalized = number.Trim().Replace(" ", string.Empty).Replace(',', '.');
			int last = normalized.LastIndexOf('.');
			if (last > 0) normalized = normalized.Substring(0, last).Replace(".", string.Empty) + normalized.Substring(last);
			// Text that cannot be parsed gives 0, the same result as empty input.
			return double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		/// <summary>Position of the last occurrence of value in str; -1 when there is none (or no text).</summary>
		public int StringNormalizeLastIndexOf(string str, string value)
		{
			// Uses an ordinal search. Null or empty input returns -1 instead of throwing.
			if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(value)) return -1;
			return str.LastIndexOf(value, StringComparison.Ordinal);
		}

		public void ThrowDataTransformException(string message)
		{
			throw new DataTransformException(message);
		}

		public string ReadOutputFileToString(string fileName)
		{
			return System.IO.File.ReadAllText(fileName);
		}

		/// <summary>Picture of the import source (SourceFileLocation); empty when there is none.</summary>
		public virtual string GetFullThumbPath(string file)
		{
			if (string.IsNullOrEmpty(file)) return string.Empty;
			// The file is resolved against the import channel's SourceFileLocation, and
			// Path.Combine returns a rooted file name unchanged. The combined path is returned
			// only when the file exists.
			string path = Path.Combine(_configuration.Channels.Import.Locations.SourceFileLocation ?? string.Empty, file);
			return System.IO.File.Exists(path) ? path : string.Empty;
		}

		public void LogWarningMessage(string message)
		{
			LogManager.TransformMessage(MessageType.Warning, message);
		}

		public void LogInfoMessage(string message)
		{
			LogManager.TransformMessage(MessageType.Info, message);
		}

		#endregion

		#region InShop database

		public int ReadDefaultLanguageIDFromDB(DBEngine dbEngine)
		{
			// Returns -1 when no language is marked as default. When several are, the one with the
			// lowest id is returned.
			object value = dbEngine.ExecuteScalar(CommandType.Text, "SELECT TOP 1 intIDLanguage FROM Language WHERE bitIsDefault = 1 ORDER BY intIDLanguage");
			return value == null || value == DBNull.Value ? -1 : Convert.ToInt32(value);
		}

		public string ReadDefaultLanguageCodeFromDB(DBEngine dbEngine, int languageID)
		{
			object value = dbEngine.ExecuteScalar(CommandType.Text, "SELECT strCode FROM Language WHERE intIDLanguage = @intIDLanguage", new SqlParameter("@intIDLanguage", languageID));
			return value == null || value == DBNull.Value ? string.Empty : value.ToString();
		}

		/// <summary>
		/// A column name cannot be passed as an SQL parameter, so it is placed in the query text.
		/// The property name is therefore limited to letters, digits and '_' and put in brackets.
		/// Any other character throws ArgumentException.
		/// </summary>
		private static string ColumnName(string property)
		{
			foreach (char c in property)
				if (!char.IsLetterOrDigit(c) && c != '_')
					throw new ArgumentException("Invalid property name: " + property);
			return "[" + property + "]";
		}

		/// <summary>
		/// Returns the raw scalar, which may be null or DBNull when no product matches, so callers
		/// must convert it themselves.
		/// </summary>
		public object ReadProductLanguagePropertyByCatalogueNumberFromDB(DBEngine dbEngine, string catalogueNumber, string property, int languageID)
		{
			return dbEngine.ExecuteScalar(CommandType.Text,
				"SELECT TOP 1 ProductBase." + ColumnName(property) + " FROM ProductBase WHERE ProductBase.strCatalogueNumber = @strCatalogueNumber AND ProductBase.intIDLanguage = @intIDLanguage",
				new SqlParameter("@strCatalogueNumber", catalogueNumber), new SqlParameter("@intIDLanguage", languageID));
		}

		public object ReadProductNumberPropertyByCatalogueNumberFromDB(DBEngine dbEngine, string catalogueNumber, string property)
		{
			// Joins Product to ProductBase on the catalogue number. TOP 1 has no ORDER BY, so
			// which matching product row is returned is not fixed.
			return dbEngine.ExecuteScalar(CommandType.Text,
				"SELECT TOP 1 Product." + ColumnName(property) + " FROM Product INNER JOIN ProductBase ON Product.intIDProductBase = ProductBase.intIDProductBase WHERE ProductBase.strCatalogueNumber = @strCatalogueNumber",
				new SqlParameter("@strCatalogueNumber", catalogueNumber));
		}

		public string ReadStateNameByStateCodeDB(DBEngine dbEngine, string stateCode)
		{
			// Uses the default language. When no language is default, the id -1 is passed on.
			return ReadStateNameByStateCodeDB(dbEngine, stateCode, ReadDefaultLanguageIDFromDB(dbEngine));
		}

		public string ReadStateNameByStateCodeDB(DBEngine dbEngine, string stateCode, int languageID)
		{
			object value = dbEngine.ExecuteScalar(CommandType.Text,
				"SELECT TOP 1 strName FROM OrderStateLanguage INNER JOIN OrderState ON OrderState.intIDOrderState = OrderStateLanguage.intIDOrderState WHERE OrderState.strCode = @strCode AND OrderStateLanguage.intIDLanguage = @intIDLanguage",
				new SqlParameter("@strCode", stateCode), new SqlParameter("@intIDLanguage", languageID));
			return value == null || value == DBNull.Value ? string.Empty : value.ToString();
		}

		/// <summary>Sets the state of the InShop order (by its id); false when there is no such order.</summary>
		public bool SetDBOrderState(DBEngine dbEngine, string inShopID, int state)
		{
			// Finds the order by comparing ISObject.strExternalID with the given inShopID. Returns
			// true when at least one row was updated.
			return dbEngine.ExecuteNonQuery(CommandType.Text,
				"UPDATE [Order] SET intIDOrderState = @intIDOrderState FROM [Order] INNER JOIN ISObject ON ISObject.intIDISObject = [Order].intIDISObject WHERE ISObject.strExternalID = @strExternalID",
				new SqlParameter("@intIDOrderState", state), new SqlParameter("@strExternalID", inShopID)) > 0;
		}

		#endregion
	}
}
