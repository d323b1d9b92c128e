/*
 * Helper methods for an XSL transformation that exchanges data between the shop and the Money
 * accounting program. They convert identifiers between Money's braced upper-case GUID form and the
 * shop's 32-character lower-case form, and build and split composite stock-plus-card product IDs.
 * They also split names, addresses and phone numbers, derive stock and VAT figures, sort tree
 * levels, build parameter value lists and locate product pictures. Switches come from one
 * preference view read at construction, and state names and the component-group flag are cached in
 * fields after their first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using GotDotNet.XPath;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyConnectors.Utils;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.MoneyConnectors
{
	public class MoneyXslExtension : DataConnectorXslExtension
	{
		#region Fields

		private MoneyPreferenceWraper preferenceWraper;

		#endregion

		#region Constructors

		public MoneyXslExtension(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
			preferenceWraper = Configuration.GetPreferenceWraper<MoneyPreferenceWraper>();
		}

		#endregion

		#region Properties

        #region DBTransferEngine

        DBEngine _DBEngine = null;

        /// <summary>
        /// Lazily fetched database engine. The as-cast gives null when GetDBEngine returns another
        /// engine type, and while the field is null the lookup repeats on each access, so callers
        /// must handle null.
        /// </summary>
        DBEngine DBTransferEngine
        {
            get
            {
                if (_DBEngine == null && RelationDatabase != null) _DBEngine = RelationDatabase.GetDBEngine() as DBEngine;
                return _DBEngine;
            }
        }

        #endregion 

		#endregion

		#region Methods

		#region TranslateExternalID

		public override string TranslateExternalID(string externalID, string relationTable, string defaultInShopID)
		{
			// 38 characters is the braced Money GUID length (32 hex digits, 4 dashes, 2 braces);
			// outside the orders table such IDs get their shop form as default. The composite
			// 77-character product ID also starts and ends with braces but fails the length test,
			// so it keeps the caller's default.
			if (externalID.StartsWith("{") && externalID.EndsWith("}") && externalID.Length == 38 && relationTable.ToLower() != "orders")
				return base.TranslateExternalID(externalID, relationTable, GetAsInShopGUID(externalID));
			else
				return base.TranslateExternalID(externalID, relationTable, defaultInShopID);
		}

		#endregion

		#region TranslateInShopID

		public override string TranslateInShopID(string inShopID, string relationTable, string defaultExternalID)
		{
			// A 32-character ID with no dash or underscore is a plain shop GUID, whose default
			// becomes the braced Money form; composite IDs with an underscore keep the caller's
			// default.
			if (inShopID.Length == 32 && !inShopID.Contains("-") && !inShopID.Contains("_") && relationTable.ToLower() != "orders")
				return base.TranslateInShopID(inShopID, relationTable, GetAsMoneyGUID(inShopID));
			else
				return base.TranslateInShopID(inShopID, relationTable, defaultExternalID);
		}

		#endregion

		#region CreateNewExternalID

		public override string CreateNewExternalID()
		{
			string ret = GetAsMoneyGUID(Guid.NewGuid().ToString().Replace("-", ""));
			LogManager.TransformMessage(string.Format("Bylo vygenerováno nové MoneyID '{0}'.", ret));
			return ret;
		}

	    #endregion

		#region TranslateExternalCurrencyType

		public override string TranslateExternalCurrencyType(string externalCode)
		{
			if (string.IsNullOrEmpty(externalCode))
			{
				// An empty code means the Money home currency; if none is configured an exception
				// is thrown instead of passing an empty code on.
				externalCode = GetExternalHomeCurrency();
				if (string.IsNullOrEmpty(externalCode)) throw new UnmappingValueException("Není nastavena základní měna Money.");
			}
			return base.TranslateExternalCurrencyType(externalCode);
		}

		#endregion

		#region CanTranslateExternalPricelistType

		public override bool CanTranslateExternalPricelistType(string externalCode)
		{
			if (string.IsNullOrEmpty(externalCode))
			{
				// Empty codes fall back to the DefaultMoneyPriceList preference, the same rule
				// TranslateExternalPricelistType applies, and throw when that is unset too.
				externalCode = preferenceWraper.DefaultMoneyPriceList;
				if (string.IsNullOrEmpty(externalCode)) throw new UnmappingValueException("Není určen výchozí ceník v Money.");
			}
			return base.CanTranslateExternalPricelistType(externalCode, true);
		}

		#endregion
		
		#region TranslateExternalPricelistType

		public override XPathNodeIterator TranslateExternalPricelistType(string externalCode)
		{
			if (string.IsNullOrEmpty(externalCode))
			{
				externalCode = preferenceWraper.DefaultMoneyPriceList;
				if (string.IsNullOrEmpty(externalCode)) throw new UnmappingValueException("Není určen výchozí ceník v Money.");
			}
			return base.TranslateExternalPricelistType(externalCode, true);
		}

		#endregion

		#region GetFirstName

		public string GetFirstName(string name)
		{
			if (string.IsNullOrEmpty(name)) return string.Empty;
			// A name with no space has no first name and is left wholly to GetSurname; "Jan Novak"
			// gives "Jan".
			if (name.IndexOf(' ') == -1) return string.Empty;
			return name.Substring(0, name.IndexOf(' '));
		}

		#endregion

		#region GetSurname

		public string GetSurname(string name)
		{
			if (string.IsNullOrEmpty(name)) return string.Empty;
			// Takes all text after the first space; with no space IndexOf gives -1, so
			// Substring(0) returns the whole name: "Jan Novak Jr" gives "Novak Jr", "Novak" gives
			// "Novak".
			return name.Substring(name.IndexOf(' ') + 1);
		}
	
		#endregion

        #region GetStreetName

        public string GetStreetName(string address)
        {
            int number;
            StringBuilder sb = new StringBuilder();
            // Splits on spaces and commas and keeps only tokens that do not parse as an integer,
            // joined by single spaces: "Dlouha 12, Praha" gives "Dlouha Praha", while "12a" or
            // "12/3" stay in the name. A null address throws.
            string[] items = address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in items)
            {
                if (int.TryParse(item, out number))
                    continue;
                if (sb.Length > 0) sb.Append(" ");
                sb.Append(item);
            }
            return sb.ToString();
        }

        #endregion

        #region GetStreetNumber

        public string GetStreetNumber(string address)
        {
            int number;
            StringBuilder sb = new StringBuilder();
            // Inverse filter of GetStreetName: only whole-integer tokens are kept, so "Dlouha 12,
            // Praha" gives "12" and "12/3" gives an empty string.
            string[] items = address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in items)
            {
                if (!int.TryParse(item, out number))
                    continue;
                if (sb.Length > 0) sb.Append(" ");
                sb.Append(item);
            }
            return sb.ToString();
        }
        #endregion

        #region GetPhonePrefix

        public string GetPhonePrefix(string phoneNumber)
		{
            // The prefix is the plus sign and the next three characters: "+420123456789" gives
            // "+420". Numbers without a leading plus or shorter than four characters give an empty
            // prefix.
            if (string.IsNullOrEmpty(phoneNumber) || phoneNumber.Length < 4) return string.Empty;
            if (phoneNumber.StartsWith("+")) return phoneNumber.Substring(0, 4);
			return string.Empty;
		}

		#endregion
		
		#region GetPhoneBody

		public string GetPhoneBody(string phoneNumber)
		{
			if (string.IsNullOrEmpty(phoneNumber)) return string.Empty;
			// The body drops those four characters only when more follow, so "+420123456789" gives
			// "123456789" while "+420" alone is returned unchanged.
			if (phoneNumber.StartsWith("+") && phoneNumber.Length > 4) return phoneNumber.Substring(4);
			return phoneNumber;
		}

		#endregion

		#region CreateProductID

		/// <summary>
		/// Stock GUID first, then card GUID; two 38-character Money GUIDs and the underscore give
		/// the 77-character form that IsStockItem, GetStockID and GetProductID expect.
		/// </summary>
		public string CreateProductMoneyID(string kmKartaGUID, string skladGUID)
		{
			return string.Format("{0}_{1}", skladGUID, kmKartaGUID);
		}

		public string CreateProductInShopID(string kmKartaGUID, string skladGUID)
		{
			// Being 77 characters, the composite ID keeps the default built here: the two GUIDs in
			// shop form, in the same order, 32 + 1 + 32 = 65 characters, the length ToMoneyStockID
			// recognises.
			return TranslateExternalID(CreateProductMoneyID(kmKartaGUID, skladGUID), "Products",
				string.Format("{0}_{1}", GetAsInShopGUID(skladGUID), GetAsInShopGUID(kmKartaGUID)));
		}
		#endregion

		#region GetOrderDescription

		public string GetOrderDescription()
		{
			return preferenceWraper.OrderDescription;
		}

		#endregion
		
		#region ToMoneyStockID

		public string ToMoneyStockID(string inShopID)
		{
			// Each half of the 65-character composite shop ID is converted separately, giving the
			// 77-character Money form; any other input is treated as one GUID.
			if (inShopID.Contains("_") && inShopID.Length == 65) // if this ID is set with stock ID and product ID
				return string.Format("{0}_{1}", GetAsMoneyGUID(inShopID.Split('_')[0]),
					GetAsMoneyGUID(inShopID.Split('_')[1]));
			return GetAsMoneyGUID(inShopID);
		}

		#endregion

		#region IsProductIDExContainsSkladID

		public bool IsStockItem(string externalID)
		{
			return (externalID.Length == 77 && externalID.Contains("_"));
		}

		#endregion

		#region GetProductID

		public string GetProductID(string externalID)
		{
			if (!IsStockItem(externalID))
				throw new DataConnectorException(string.Format("Produk s InShop ID '{0}' nepochází z Money.", externalID));
			// Index 1 is the card GUID and index 0 the stock GUID, matching the order in
			// CreateProductMoneyID.
			return externalID.Split('_')[1];
		}

		#endregion

		#region GetStockID

		public string GetStockID(string externalID)
		{
			if (!IsStockItem(externalID))
				throw new DataConnectorException(string.Format("Produk s InShop ID '{0}' nepochází z Money.", externalID));
			return externalID.Split('_')[0];
		}

		#endregion		

		#region GetSetDeliveryAddressInOrder

		public bool GetSetDeliveryAddressInOrder()
		{
			return preferenceWraper.SetDeliveryAddressInOrder;
		}

		#endregion

		#region GetProductIDES

		public string GetProductIDES(int cardNumber, int stockNumber)
		{
			// Each number is written in lower-case hex and left-padded with zeros to eight digits;
			// an int never has more than eight hex digits, so Substring never gets a negative
			// length. Card 255 and stock 3 give "$000000ff$00000003".
			string stockHexString = "00000000";
			string hexCardNumber = cardNumber.ToString("x");
			string hexStockNumber = stockNumber.ToString("x");
			return string.Format("${0}${1}", 
				stockHexString.Substring(0, stockHexString.Length - hexCardNumber.Length) + hexCardNumber,
				stockHexString.Substring(0, stockHexString.Length - hexStockNumber.Length) + hexStockNumber);
		}

		#endregion

		#region GetThumb

		public string GetThumb(string file, string uniqueNumber)
		{
			return FindPicture(file, "{0}_M.*", uniqueNumber);
		}

		#endregion

		#region GetPicture

		public string GetPicture(string file, string uniqueNumber)
		{
			return FindPicture(file, "{0}_V.*", uniqueNumber);
		}

		#endregion

		#region CreateParameters

		public XPathNodeIterator CreateParameters(string parameterID, string valuesString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// Builds a values element holding one value child per CSV item, with the computed ID
			// as attribute; an empty or null string gives an iterator over no elements.
			xmlDoc.AppendChild(xmlDoc.CreateElement("values"));
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!string.IsNullOrEmpty(valuesString))
			{
				foreach (string value in ExtensionMethods.SplitCSV(valuesString))
				{
					string stringValue = value;
					string id = ParameterValueID(parameterID, stringValue);
					if (values.ContainsKey(id)) continue;
					values.Add(id, null);
					XmlElement valueElement = xmlDoc.CreateElement("value");
					valueElement.SetAttribute("id", id);
					valueElement.AppendChild(xmlDoc.CreateTextNode(stringValue));
					xmlDoc.DocumentElement.AppendChild(valueElement);
				}
			}
			return xmlDoc.DocumentElement.CreateNavigator().Select("*");
		}

		#endregion

		#region ParameterValueID

		public string ParameterValueID(string parameterID, string valueString)
		{
			// The ID is the parameter ID, a colon and the string's hash code; equal strings share
			// one ID, and CreateParameters keeps only the first value per ID.
			return string.Format("{0}:{1}", parameterID, valueString.GetHashCode().ToString());
		}

		#endregion

		#region OrderingLevels

		public XPathNodeIterator OrderingLevels(XPathNodeIterator input)
		{	
			if (preferenceWraper.LevelsOrdering == LevelOrdering.None) return input;

			// ByName sorts on the Name child, any other non-None value on Descript; each node must
			// have that child, or reading its Value throws.
			string field = preferenceWraper.LevelsOrdering == LevelOrdering.ByName ? "Name" : "Descript";

			List<XPathNavigator> navigators = new List<XPathNavigator>();
			foreach (XPathNavigator node in input)
			{
				string value = node.SelectSingleNode(field).Value;
				int index = 0;
				foreach (XPathNavigator navigator in navigators)
				{
					// Insertion sort: a node goes before the first kept node with a strictly
					// greater culture-aware CompareTo value, so equal values keep their input
					// order.
					if (value.CompareTo(navigator.SelectSingleNode(field).Value) < 0)
					{
						navigators.Insert(index, node);
						break;
					}
					index++;
				}
				// Finishing the loop without a break leaves index equal to Count, so no greater
				// value exists; after an Insert, Count has grown and the node is not added twice.
				if (index == navigators.Count)
					navigators.Add(node);
			}

			XmlDocument returnXmlDocument = new XmlDocument();
			returnXmlDocument.LoadXml("<root/>");

			int i = 0;
			foreach (XPathNavigator navigator in navigators)
			{
				XPathNavigator node = navigator;
				using (XmlReader reader = node.ReadSubtree())
				{
					// ReadNode copies the node into the new document, so the Ordering attribute
					// (0, 1, 2 in sorted order) lands on the copy and the input stays unchanged.
					XmlElement elem = (XmlElement) returnXmlDocument.ReadNode(reader);
					elem.SetAttribute("Ordering", i.ToString());
					returnXmlDocument.DocumentElement.AppendChild(elem);
				}
				i++;
			}

			return returnXmlDocument.DocumentElement.CreateNavigator().Select("/root/*");
		}

		#endregion
		
		#region GetIsDeliveryAddressAsItem

		public bool GetIsDeliveryAddressAsItem()
		{
			return preferenceWraper.IsDeliveryAddressAsItem;
		}

		#endregion

		#region GetDeliveryAddressItemDescription

		public string GetDeliveryAddressItemDescription()
		{
			return preferenceWraper.DeliveryAddressItemDescription;
		}

		#endregion

		#region UseRealStateStockStage

		public bool UseRealStateStockStage()
		{
			return preferenceWraper.UseRealStateStockStage;
		}

		#endregion

		#region UseDiscountAsAction

		public bool UseDiscountAsAction()
		{
			return preferenceWraper.UseDiscountAsAction;
		}
		#endregion

		#region CalculateStockStage

		public string CalculateStockStage(float stage, float order, float reserve)
		{
			// With all three flags on, stage 10, order 3 and reserve 15 give 10 + 3 - 15 = -2,
			// clamped to 0; the text uses the current culture's number format.
			float finalStage = stage;
			if (preferenceWraper.UseCountPlusOrders)
				finalStage += order;
			if (preferenceWraper.UseCountMinusReservation)
				finalStage -= reserve;
			if (finalStage < 0 && preferenceWraper.UseNotNegativeCount)
				finalStage = 0;
			return finalStage.ToString();
		}

		#endregion

		#region GetCustomerMoneyCategory

		public string GetCustomerMoneyCategory()
		{
			return preferenceWraper.CustomerMoneyCategory;
		}

		#endregion

		#region GetAsMoneyGUID
		/// <summary>
		/// Převod řetězce do formy Money GUID
		/// </summary>
		/// <param name="sourceString"></param>
		/// <returns></returns>
		public string GetAsMoneyGUID(string sourceString)
		{
			// Source characters fill the 32 placeholders in order; a shorter source is padded with
			// '0' and characters past the 32nd are dropped, so "abc" gives
			// {ABC00000-0000-0000-0000-000000000000}.
			string Template = "{????????-????-????-????-????????????}"; // Format GUID. Znak ? označuje místo pro znak řetězce
			char Placeholder = '?';
			char Filler = '0'; // Znak pro doplnění, pokud se nevejde do formátu

			StringBuilder res = new StringBuilder();

			int index = 0;
			for (int i = 0; i < Template.Length; i++)
			{
				if (Template[i] == Placeholder)
				{
					if (sourceString.Length > index)
						res.Append(sourceString[index++]);
					else
						res.Append(Filler);
				}
				else
				{
					res.Append(Template[i]);
				}
			}
			return res.ToString().ToUpper().Trim();
		}

		#endregion

		#region GetAsInShopGUID
		/// <summary>
		/// Převod Money GUID do tvaru InShopGUID
		/// </summary>
		/// <param name="sourceString"></param>
		/// <returns></returns>
		public string GetAsInShopGUID(string sourceString)
		{
			return sourceString.Replace("-", "").Replace("{", "").Replace("}", "").ToLower().Trim();
		}

        #endregion

		#region GetProductTypeForMoneySet

		public int GetProductTypeForMoneySet()
		{
			return preferenceWraper.ProductTypeForMoneySet;
		}

		#endregion

		#region GetProductTypeForMoneyProduct

		public int GetProductTypeForMoneyProduct()
		{
			return preferenceWraper.ProductTypeForMoneyProduct;
		}

		#endregion

		#region GetItemsInSetAsItemsInOrder

		public bool GetItemsInSetAsItemsInOrder()
		{
			return preferenceWraper.ItemsInSetAsItemsInOrder;
		}

		#endregion

		#region GetDefaultAmountInStore

		public int GetDefaultAmountInStore()
		{
			return preferenceWraper.DefaultAmountInStore;
		}

		#endregion

        #region FindPicture
        private string FindPicture(string file, string pattern, string uniqueNumber)
		{
			try
			{
                string resultPath = string.Empty;
				// Searches the import source folder for the pattern with {0} set to the file name;
				// among several matches the latest LastAccessTime wins, the first found on a tie.
				string[] picPaths = Directory.GetFiles(Configuration.Channels.Import.Locations.SourceFileLocation, string.Format(pattern, file));
				if (picPaths.Length == 0) { 
					return string.Empty; 
				}
				else if (picPaths.Length > 1)
				{
					DateTime mostRecent = DateTime.MinValue;
					foreach (string path in picPaths)
					{
						FileInfo fInfo = new FileInfo(path);
						if (fInfo.LastAccessTime > mostRecent)
						{
							resultPath = path;
							mostRecent = fInfo.LastAccessTime;
						}
					}
				}
				else
				{
					resultPath = picPaths[0];
				}
			
				if (!string.IsNullOrEmpty(resultPath) && File.Exists(resultPath))
				{
					if (string.IsNullOrEmpty(uniqueNumber)) 
						return resultPath;

					foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
						uniqueNumber = uniqueNumber.Replace(invalidFileNameChar, '_');

					// The pattern is cut at its last dot and given the found file's extension:
					// "{0}_V.*", found "123_V.jpg" and uniqueNumber "A/1" produce the overwriting
					// copy "A_1_V.jpg" in the same folder.
					pattern = pattern.Substring(0, pattern.LastIndexOf('.'));
					pattern += Path.GetExtension(resultPath);

					string tmpPath = Path.Combine(Configuration.Channels.Import.Locations.SourceFileLocation, string.Format(pattern, uniqueNumber));
					File.Copy(resultPath, tmpPath, true);
					return tmpPath;
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				// Any failure while searching or copying is logged as a warning and yields an
				// empty path, the same result as a missing picture.
				LogManager.TransformMessage(MessageType.Warning, string.Format("Selhalo načtení obrázku zboží : {0}", ex.ToString()));
				return string.Empty;
			}
		}

        #endregion

        #region ComputeVatRate

        /// <summary>
        /// Price 100 and price with VAT 121 give 100 * 121 / 100 - 100 = 21.
        /// </summary>
        public string ComputeVatRate(double price, double priceWithVAT)
        {
            // The VAT rate on the net price as a whole percent, rounded to the nearest integer.
            return ((Int32)Math.Round(100 * priceWithVAT / price - 100)).ToString();
        }

        #endregion

        #region ComputeVatRateIfNotExists

        public string ComputeVatRateIfNotExists(string rate, double price, double priceWithVAT)
        {
            // A rate already given is returned as is, even when it differs from the prices; only
            // an empty one is computed.
            if (!string.IsNullOrEmpty(rate)) return rate;
            return ComputeVatRate(price, priceWithVAT);
        }
        #endregion

		#region GetUseTreeAsDepartment

		public bool GetUseTreeAsDepartment()
		{
			return preferenceWraper.UseTreeAsDepartment;
		}

		#endregion

		#region UseCatNumfromPLU

		public bool UseCatNumfromPLU()
		{
			return preferenceWraper.UseCatNumfromPLU;
		}

		#endregion

		#region GetOderDescriptionFrom

		public int GetOderDescriptionFrom()
		{
			return preferenceWraper.OrderDescriptionFrom;
		}
		#endregion

        #region StateNameByStateCode

        /// <summary>
        /// Cache keyed by "LanguageID@StateCode", such as "-1@CZ" for the lookup without a
        /// language. Only non-empty results are stored, so a miss queries the database again on the
        /// next call, and without a database engine the result is empty.
        /// </summary>
        Hashtable StateNameByStateCode = null;

        public string ReadStateNameByStateCode(string StateCode)
        {
            return ReadStateNameByStateCode(StateCode, -1);
        }

        public string ReadStateNameByStateCode(string StateCode, int LanguageID)
        {
            if (StateNameByStateCode == null) StateNameByStateCode = new Hashtable();

            string key = LanguageID.ToString() + '@' + StateCode;
            lock (StateNameByStateCode.SyncRoot)
            {
                if (StateNameByStateCode.ContainsKey(key))
                {
                    return (string)StateNameByStateCode[key];
                }

                string res = string.Empty;

                if (DBTransferEngine != null)
                {
                    if (LanguageID == -1)
                    {
                        res = ReadStateNameByStateCodeDB(DBTransferEngine, StateCode);
                    }
                    else
                    {
                        res = ReadStateNameByStateCodeDB(DBTransferEngine, StateCode, LanguageID);
                    }
                }

                if (!String.IsNullOrEmpty(res))
                {
                    StateNameByStateCode.Add(key, res);
                }
                return res;
            }
        }
        #endregion		

		#region GetComponentGroupFromImportSchema

		object ComponentGroupFromImportSchema = null;

		public bool GetComponentGroupFromImportSchema()
		{
			if (ComponentGroupFromImportSchema == null)
			{
				// Set to true before reading, so if the template cannot be read the flag stays
				// true and the file is not read again.
				ComponentGroupFromImportSchema = true;
				try
				{
					using (XPathReader reader = new XPathReader(Configuration.Channels.Import.Locations.ESConnectorTemplatePath, "/EXCHANGE/ComponentGroup/@ItemImportMode"))
					{
						// Reads the ItemImportMode attribute of /EXCHANGE/ComponentGroup in the
						// connector template; only "None" turns the flag off, and a missing
						// attribute leaves it true.
						if (reader.ReadUntilMatch(false))
						{
							switch (((XmlReader)reader).ReadContentAsString())
							{
								case "None":
									ComponentGroupFromImportSchema = false;
									break;
								default:
									ComponentGroupFromImportSchema = true;
									break;
							}
						}
					}
				}
				catch
				{
				}
			}
			return ((bool)ComponentGroupFromImportSchema);
		}

		#endregion
		#endregion
	}
}
