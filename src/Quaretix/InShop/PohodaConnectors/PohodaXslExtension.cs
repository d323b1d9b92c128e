namespace Quaretix.InShop.PohodaConnectors
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Xml.XPath;
	using Quaretix.InShop.DataConnectors;
	using Quaretix.InShop.DataConnectors.Configurations;
	using Quaretix.InShop.DataConnectors.DataExchangeLayer;
	using Quaretix.InShop.DataConnectors.Exceptions;
	using Quaretix.InShop.DataConnectors.Log;
	using Quaretix.InShop.DataConnectors.Relations;
	using Quaretix.InShop.PohodaConnectors.Utils;
	using System.IO;
	using Quaretix.InShop.DatabaseLayer;
	using System.Data.SqlTypes;

	public class PohodaXslExtension : DataConnectorXslExtension
	{
		private const Char StockDelimeter = '#';

		private PohodaPreferenceWraper preferenceWraper;
		private string _EntitesName;
		private List<string>  processesLevelsPath = new List<string>();
		private int _DBTransferLangueID = 0;
		private DBEngine _DBEngine = null;

		/// <summary>
		///  pomocné pole pro parsování EntitiesName při vyplňování proměnných _actualFirstName , _actualSurName , _actualTitles, _actualTitlesSuff
		/// </summary>
		private string[] _actualPartNames = new string[0];

		/// <summary>
		/// Vytvoří novou instanci.
		/// </summary>
		/// <param name="configuration">Konfigurace konektoru.</param>
		/// <param name="relationDatabase">Databáze propojení položek InShopu a externího systému.</param>
		public PohodaXslExtension(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
			this.preferenceWraper = base.Configuration.GetPreferenceWraper<PohodaPreferenceWraper>();
		}

		public string EntitesName
		{
			get { return _EntitesName; }
			set { _EntitesName = value; }
		}

		private DBEngine DBTransferEngine
		{
			get
			{
					if (_DBEngine == null && RelationDatabase != null)
						_DBEngine = RelationDatabase.GetDBEngine() as DBEngine;
					return _DBEngine;
			}

		}


		private Int32 DBTransferLangueID
		{
			get
			{
				if (_DBTransferLangueID == 0)
				{
					if (preferenceWraper.ImportWithSelectedLanguague)
						_DBTransferLangueID = preferenceWraper.ImportWithSelectedLanguagueID;
					else
					{
						if (DBTransferEngine != null)
							_DBTransferLangueID = base.ReadDefaultLanguageIDFromDB(DBTransferEngine);
					}
				}
				return _DBTransferLangueID;
			}

		}
		
		/// <summary>
		/// Copies an image from the "Obrázky" subfolder of the import source into the target data
		/// folder and returns the target path; empty input or any failure gives an empty string.
		/// </summary>
		public override string GetFullThumbPath(string file)
		{
			string fullFilePath;
			string fullDestinationFilePath;

			if (String.IsNullOrEmpty(file))
				return string.Empty;

			try
			{
				string sourceFolder = Path.Combine(Configuration.Channels.Import.Locations.SourceFileLocation, "Obrázky");
				fullFilePath = Path.Combine(sourceFolder, file);
				// Path.Combine returns the second argument alone when it is rooted, and ".."
				// segments can climb out of the folder; either case is rejected here and logged as
				// a warning.
				if (!IsInsideFolder(sourceFolder, fullFilePath))
					throw new ArgumentException("file");
			}
			catch
			{
				// Any failure building the path (bad characters, rejected folder, null location)
				// ends with an empty result instead of an exception, so the style sheet keeps
				// running.
				LogWarningMessage("Cestu k zdrojovému souboru obrázku nelze vytvořit: '" + Configuration.Channels.Import.Locations.SourceFileLocation + @"'\Obrázky\'" + file + "'");
				return String.Empty;
			}

			if (File.Exists(fullFilePath))
			{
				try
				{
					fullDestinationFilePath = Path.Combine(Configuration.Channels.Import.Locations.TargetDataLocation, file);
					if (!IsInsideFolder(Configuration.Channels.Import.Locations.TargetDataLocation, fullDestinationFilePath))
						throw new ArgumentException("file");
				}
				catch
				{
					LogWarningMessage("Cestu k cílovému souboru obrázku nelze vytvořit: '" + Configuration.Channels.Import.Locations.TargetDataLocation  + @"'\'" + file + "'");
					return String.Empty;
				}

				// An existing target file is reused as is and never overwritten, so a changed
				// source image with the same name is not copied again.
				if (File.Exists(fullDestinationFilePath))
				{
					return fullDestinationFilePath;
				}
				
				try
				{
					// Copy failures (locked file, missing target folder) are only logged, and the
					// method falls through to the empty result.
					File.Copy(fullFilePath, fullDestinationFilePath);
					return fullDestinationFilePath;
				}
				catch (Exception ex)
				{
					LogWarningMessage(ex.ToString());
				}
			}
			else
			{
				LogWarningMessage("Soubor obrázku nenalezen: " + fullFilePath);
			}
			return String.Empty;
		}
		/// <summary>
		/// Vrací cestu ke kopii souvisejícího soubor. Pokud se soubor nepodaří najít nebo zkopírovat do cíle, vrací prázdný řetězec.
		/// </summary>
		/// <param name="file">Název souboru</param>
		/// <returns>Plná cesta k souboru</returns>
		public string GetFullProductFilePath(string file)
		{
			string fullFilePath;
			string fullDestinationFilePath;
			string directoryName = string.Empty;

			// Only SK uses the Slovak folder name; CZ and any other value fall back to the Czech
			// name.
			switch (preferenceWraper.ESInstalledLanguageVersion)
			{
				case ESLanguageVersion.SK: 
					directoryName = "Súvisiace súbory";
					break;
				case ESLanguageVersion.CZ:
					directoryName = "Související soubory";
					break;
				default:
					directoryName = "Související soubory"; 
					break;
			}

			try
			{
				string sourceFolder = Path.Combine(Configuration.Channels.Import.Locations.SourceFileLocation, directoryName);
				fullFilePath = Path.Combine(sourceFolder, file);
				if (!IsInsideFolder(sourceFolder, fullFilePath))
					throw new ArgumentException("file");
			}
			catch
			{
				LogWarningMessage("Cestu k zdrojovému souvisejícímu souboru nelze vytvořit: '" + Configuration.Channels.Import.Locations.SourceFileLocation + @"'\" + directoryName + @"\'" + file + "'");
				return String.Empty;
			}

			if (File.Exists(fullFilePath))
			{
				try
				{
					fullDestinationFilePath = Path.Combine(Configuration.Channels.Import.Locations.TargetDataLocation, file);
					if (!IsInsideFolder(Configuration.Channels.Import.Locations.TargetDataLocation, fullDestinationFilePath))
						throw new ArgumentException("file");
				}
				catch
				{
					LogWarningMessage("Cestu k cílovému souvisejícímu souboru nelze vytvořit: '" + Configuration.Channels.Import.Locations.TargetDataLocation + @"'\'" + file + "'");
					return String.Empty;
				}

				// už jsem jej zkopíroval, není nutné znovu kopírovat
				if (File.Exists(fullDestinationFilePath))
				{
					return fullDestinationFilePath;
				}
				
				try
				{
					File.Copy(fullFilePath, fullDestinationFilePath);
					return fullDestinationFilePath;
				}
				catch (Exception ex)
				{
					LogWarningMessage(ex.ToString());
				}
			}
			else
			{
				LogWarningMessage("Soubor k produktu nenalezen: " + fullFilePath);
			}
			return String.Empty;
		}

		private static bool IsInsideFolder(string baseFolder, string path)
		{
			// An empty or null base folder is resolved against the current directory.
			string root = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;
			// Prefix test on full paths; the trailing separator added above keeps a sibling folder
			// such as "base2" from matching "base". Comparison ignores case, matching Windows
			// paths.
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public Boolean InstalledLanguageVersionIsCZ()
		{
			return this.preferenceWraper.ESInstalledLanguageVersion == ESLanguageVersion.CZ;
		}

		/// <summary>
		/// Vytvoří ID produktu v inShopu.
		/// </summary>
		/// <param name="kmKartaGUID">GUID kmenové karty.</param>
		/// <param name="skladGUID">GUID skladu.</param>
		/// <returns>ID produktu v inShopu.</returns>
		public String CreateProductInShopID(String kmKartaGUID, String skladGUID)
		{
			// Stock item IDs have the form "stock#card", e.g. "S1" and "K9" give "S1#K9";
			// GetStockID and GetProductID split on the same '#'.
			var result = String.Format("{0}{1}{2}", skladGUID, StockDelimeter, kmKartaGUID);

			LogManager.TransformMessage(String.Format("Vytvořeno nové InShop ID produktu '{0}'.", result)); ;

			return result;
		}
		/// <summary>
		/// Rozhodne, zda je IDkem skladové zásoby.
		/// </summary>
		/// <param name="inShopID">Inshop ID produktu.</param>
		/// <returns>Je skladové zásoby.</returns>
		public Boolean IsStockItem(String inShopID)
		{
			// A null ID throws here. Any '#' makes the ID count as a stock item, even one taken
			// from an unrelated value.
			return inShopID.Contains(StockDelimeter.ToString());
		}

		/// <summary>
		/// Vrací ID produktu z InShopu.
		/// </summary>
		/// <param name="inShopID">Inshop ID produktu.</param>
		/// <returns>ID produktu.</returns>
		public String GetProductID(String inShopID)
		{
			if (!IsStockItem(inShopID))
				throw new DataConnectorException(String.Format("Produkt s InShop ID '{0}' nepochází z Pohoda.", inShopID));

			// If a GUID itself contained '#', the split would return only the part after the first
			// delimiter; "S1#K9" gives "K9".
			return inShopID.Split(StockDelimeter)[1];
		}

		/// <summary>
		/// Vrací ID skladu z InShopu.
		/// </summary>
		/// <param name="inShopID">Inshop ID produktu.</param>
		/// <returns>ID skladu.</returns>
		public String GetStockID(String inShopID)
		{
			if (!IsStockItem(inShopID))
				throw new DataConnectorException(String.Format("Produkt s InShop ID '{0}' nepochází z Pohoda.", inShopID));

			return inShopID.Split(StockDelimeter)[0];
		}

		public string GetIco()
		{
			return preferenceWraper.Ico;			
		}

		/// <summary>
		/// Vytvoři uživatelské jméno z daného ID a emailu.
		/// </summary>
		/// <param name="id">ID.</param>
		/// <param name="email">Email.</param>
		/// <returns>Uživatelské jméno</returns>
		public string GenerateUserName(string id, string email)
		{
			// An empty email becomes "user", so id "15" gives "user.15".
			if (string.IsNullOrEmpty(email))
				email = "user";

			return String.Format("{0}.{1}", email, id);
		}

		/// <summary>
		/// Vrací ulici z celé adresy
		/// </summary>
		/// <param name="address">celá adresa</param>
		/// <returns>Ulice</returns>
		/// <remarks>Vynechávají se všechny číselné části adresy, vrací se zbytek adresy.
		/// </remarks>
		public string GetStreetName(string address)
		{
			StringBuilder returnValue = new StringBuilder();
			Int32 iValue;

			// Splits on spaces and commas and drops every token that parses as Int32, e.g. "Main
			// 12, 3" gives "Main". Tokens such as "12a" or "12/3" do not parse and stay in the
			// street name. A null address throws.
			foreach (string part in address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries))	// převezmeme jen ulici
			{
				if (Int32.TryParse(part, out iValue))
					continue;

				if (returnValue.Length > 0)
					returnValue.Append(" ");
				returnValue.Append(part);
			}

			return returnValue.ToString();
		}

		/// <summary>
		/// Vrací číslo popisné z celé adresy
		/// </summary>
		/// <param name="address">celá adresa</param>
		/// <returns>Číslo popisné</returns>
		/// <remarks>Vrací všechny číselné části adresy oddělené mezerou.
		/// </remarks>
		public string GetStreetNumber(string address)
		{
			StringBuilder returnValue = new StringBuilder();
			Int32 iValue;

			// The counterpart of GetStreetName: only whole Int32 tokens are kept, joined by single
			// spaces, e.g. "Main 12, 3" gives "12 3" and "Main 12a" gives an empty string.
			foreach (string part in address.Split(new string[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries))	// převezmeme jen čísla
			{
				if (!Int32.TryParse(part, out iValue))
					continue;

				if (returnValue.Length > 0)
					returnValue.Append(" ");
				returnValue.Append(part);
			}

			return returnValue.ToString();
		}


		public string NewLevelParentLevel()
		{
			return this.preferenceWraper.NewLevelParentLevel;
		}


		/// <summary>
		/// Builds one &lt;value&gt; element per path segment, each one the parent of the next and
		/// the first under the configured root level. The id is the hash of the concatenated
		/// segment names without separators, so "a/bc" and "ab/c" get the same last id.
		/// </summary>
		public XPathNodeIterator GetLevels(string levelsPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("values"));


			XmlElement el;

			//bráno vždy z daného nastavení
			string parentId = preferenceWraper.RootLevel;
			Dictionary<string, object> sourcesArray = new Dictionary<string, object>();

			if (!String.IsNullOrEmpty(levelsPath))
			{

				//toto pole nemůžu mít staticky, ale nejsem schopný toto pole mít předdefinováno v configurakčním xml
				//je to kvůli českým a slovenským znakům
				List<string> orders = new List<string>() { "a", "á", "b", "c", "č", "d", "ď", "e", "é", "ě", "f", "g", "h", "ch", "i", "í", "j", "k", "l", "m", "n", "ň", "o", "ó", "p", "q", "r", "ř", "s", "š", "t", "ť", "u", "ú", "ů", "v", "w", "x", "y", "ý", "z", "ž", };

				//nastavuji od kořenu
				int type = 3;
				StringBuilder helper = new StringBuilder();
				string[] siblingNames = levelsPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i =0;i< siblingNames.Length;i++)
				{
					string siblingName = siblingNames[i];

					//postupně se vytvářejí urovně z daného stromu dle jména
					helper.Append(siblingName);
					// String.GetHashCode is not guaranteed stable between runtimes or processes,
					// so these ids are meaningful only within a single run.
					string id = helper.ToString().GetHashCode().ToString();


					//pro klíčování nemůžu použít objekt - string, musí se jednat o single helper - string, který se nebude opakovat
					//proto používám id, které by mě mělo zaručit, že se toto bude pro každou uroveň pokud nedojde ke kolizi hashKodu
					if (!sourcesArray.ContainsKey(id))
					{
						sourcesArray.Add(id, null);

						el = doc.CreateElement("value");
						el.SetAttribute("id", id);
						el.SetAttribute("parentId", parentId);
						el.SetAttribute("type", type.ToString());
						//musí se jednat o řetězec složený z unikátních prvků, jinak to nepůjde

						el.SetAttribute("order", orders.IndexOf(siblingName.ToLower()[0].ToString()).ToString());
						el.AppendChild(doc.CreateTextNode(siblingName));

						doc.DocumentElement.AppendChild(el);

						parentId = id;
						if(type > 1)
							type--;
					}
				}
			}

			return doc.DocumentElement.CreateNavigator().Select("*");
		}

		public XPathNodeIterator CreateLevels(string levelsPath)
		{
			//vyhnu se duplicitnímu volání funkce
			if (processesLevelsPath.Contains(levelsPath.ToLower()))
			{
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.CreateElement("values"));
				return doc.DocumentElement.CreateNavigator().Select("*");
			}
			else
			{
				processesLevelsPath.Add(levelsPath.ToLower());
				return this.GetLevels(levelsPath);
			}
		}

		/// <summary>
		/// Přepočítá cenu na domácí jednotky
		/// </summary>
		/// <param name="coefficient">Koeficient přepočtu</param>
		/// <param name="price">Cena k přepočtu</param>
		/// <returns>Cena v domácích jednotkách</returns>
		/// <remarks>
		/// Výpočet probíhá se zaokrouhlením na tři desetinná místa.
		/// </remarks>
		public double CalculateToHomeUnit(double coefficient, double price)
		{
			// Rounds to three decimals, e.g. 1.5 × 2.3456 = 3.5184 gives 3.518. NaN, e.g. from 0 ×
			// infinity, gives 0; infinities pass through unchanged.
			double result = coefficient * price;

			// result.Equals(NaN) is true for NaN (unlike ==), so this check works.
			if (!result.Equals(double.NaN))
				result = Math.Round(result * 1000) / 1000;

			if (!result.Equals(double.NaN))
				return result;
			else
				return 0;
		}

		/// <summary>
		/// Podmíněně přepočte cenu na domácí jednotky
		/// </summary>
		/// <param name="condition">Podmínka</param>
		/// <param name="coefficient">Koeficient přepočtu</param>
		/// <param name="price">Cena k přepočtu</param>
		/// <returns>Cena v domácích jednotkách v případě, že je podmínka splněna. V opačném případě je původní cena</returns>
		/// <remarks>
		/// Výpočet probíhá se zaokrouhlením na tři desetinná místa.
		/// </remarks>
		public double ConditionCalculateToHomeUnit(Boolean condition, double coefficient, double price)
		{
			if (condition)
				return this.CalculateToHomeUnit(coefficient, price);
			else
				return price;
		}

		public bool GetUseStorageTreeAsLevels()
		{
			return this.preferenceWraper.UseStorageTreeAsLevels;
		}

		public bool GetUseTreeAsDepartment()
		{
			return this.preferenceWraper.UseTreeAsDepartment;
		}

		public string NewGuid()
		{
			return Guid.NewGuid().ToString().Replace("-", "");
		}

		public bool WithVat(string withVat)
		{
			if (string.IsNullOrEmpty(withVat))
				return false;
			try
			{
				return GetBoolean(withVat);
			}
			catch(Exception ex)
			{
				LogInfoMessage(ex.ToString());
				return false;
			}
		}

		public string GetMeasureUnitNameForSale()
		{
			return this.preferenceWraper.MeasureUnitNameForSale;
		}

		/// <summary>
		/// Porovnavá vstupní hodnoty s preferovanou.
		/// </summary>
		/// <param name="UnitName1">Název 1</param>
		/// <param name="UnitName2">Název 2</param>
		/// <param name="PredefinedMeasureUnit">Preferovaná hodnota</param>
		/// <returns>Index odpovídající hodnoty</returns>
		private int CompareMeasureUnits(string UnitName1, string UnitName2, string PredefinedMeasureUnit)
		{
			// 1 or 2 says which unit name equals the preferred name exactly (case-sensitive), 0
			// says neither; the first unit wins when both match.
			if (!string.IsNullOrEmpty(UnitName1) && UnitName1 == PredefinedMeasureUnit)
				return 1;
			else if (!string.IsNullOrEmpty(UnitName2) && UnitName2 == PredefinedMeasureUnit)
				return 2;
			else
				return 0;
		}

		public int MeasureUnitNameForSale(string UnitName1, string UnitName2)
		{
			return CompareMeasureUnits(UnitName1, UnitName2, this.preferenceWraper.MeasureUnitNameForSale);
		}

		public int MeasureUnitNameForSalePrice(string UnitName1, string UnitName2)
		{
			return CompareMeasureUnits(UnitName1, UnitName2, this.preferenceWraper.MeasureUnitNameForSalePrice);
		}

		public string GetActionDiscountValue(string value1, string value2, int index, bool isSaleIndex, string priceEndCustomer)
		{
			double value, TmpPrice;
			string result;
			// Decimal commas are turned into points before the invariant-culture parse. A null
			// argument throws here, before the try block.
			value1 = value1.Replace(",", ".");
			value2 = value2.Replace(",", ".");
			priceEndCustomer = priceEndCustomer.Replace(",", ".");

			if (isSaleIndex)
			{
				// In sale mode the value of the selected group is returned as text without
				// conversion; an index other than 1 or 2 gives an empty string.
				if (index == 1)
				{
					result = value1;
				}
				else
				{
					if (index == 2)
					{
						result = value2;
					}
					else
					{
						result = string.Empty;
					}
				}
			}
			else
			{
				try
				{
					TmpPrice = double.Parse(priceEndCustomer, CultureInfo.InvariantCulture);

					// An index other than 1 or 2 compares the price with itself and gives
					// "0.000000".
					value = TmpPrice;
					if (index == 1)
						value = double.Parse(value1, CultureInfo.InvariantCulture);
					if (index == 2)
						value = double.Parse(value2, CultureInfo.InvariantCulture);

					// Percentage discount from the end price, e.g. value 80 with end price 100
					// gives "20.000000". An end price of 0 gives infinity or NaN as text, not an
					// exception.
					result = (100 - 100 * value / TmpPrice).ToString("0.000000",CultureInfo.InvariantCulture);
				}
				catch(Exception ex)
				{
					// Parse errors are rethrown with the three raw inputs; empty inputs are shown
					// as "EMPTY!".
					throw new Exception(String.Format("Double counting error. Input param: {0}, {1}, {2}", string.IsNullOrEmpty(value1) ? "EMPTY!" : value1 ,string.IsNullOrEmpty(value2) ? "EMPTY!" : value2, string.IsNullOrEmpty(priceEndCustomer) ? "EMPTY!" : priceEndCustomer), ex);
				}
			}
			return result;
		}

		/// <summary>
		/// Volí hodnotu podle nastavení
		/// </summary>
		/// <param name="value1">hodnota odpovídající InShopu</param>
		/// <param name="value2">hodnota odpovídající Pohodě</param>
		/// <param name="ActionSaleIndex">index skupiny</param>
		/// <param name="ActionSalePriceIndex">index skupiny</param>
		/// <param name="priceEndCustomer">konečná cena pro zákazníka</param>
		/// <returns>Volí hodnotu podle nastavení</returns>
		public string ChoiceActionDiscountValue(string value1, string value2, int ActionSaleIndex, int ActionSalePriceIndex, string priceEndCustomer)
		{
			if (preferenceWraper.UseSaleAsPreferValue)
			{
				return GetActionDiscountValue(value1, value2, ActionSaleIndex, true, priceEndCustomer);
			}
			else
			{
				return GetActionDiscountValue(value1, value2, ActionSalePriceIndex, false, priceEndCustomer);
			}
		}

		public string GetProductImportRequestType()
		{
			return preferenceWraper.ProductImportRequestType.ToString();
		}

		public string GetProductImportRequestValue()
		{
			return preferenceWraper.ProductImportRequestValue;
		}

		public bool GetSurnameToCompaneyName()
		{
			return preferenceWraper.SurnameToCompaneyName;	
		}

		public bool GetUnregisteredToAddressbook()
		{
			return preferenceWraper.UnregisteredToAddressbook;
		}

		public int CatalogueNumberFrom()
		{
			return preferenceWraper.CatalogueNumberFrom;
		}

		public string GetNameFrom(string Name, string ShortName, string Text)
		{
			switch (preferenceWraper.NameFrom)
			{
				case ProductImportNameFrom.Name:
					return Name;
				case ProductImportNameFrom.ShortName:
					return ShortName;
				case ProductImportNameFrom.Text:
					return Text;
				default:
					return Name;
			}
		}

		private string GetDescription(ProductImportDescriptionFrom desc, ProductImportDescriptionFrom descDefault, string Description, string EnhancedDescription, string Note)
		{
			switch (desc)
			{
				case ProductImportDescriptionFrom.Description:
					return Description;
				case ProductImportDescriptionFrom.EnhancedDescription:
					return EnhancedDescription;
				case ProductImportDescriptionFrom.Note:
					return Note;
				default:
					// An unknown setting falls back to the default source; the default is always
					// one of the three handled cases, so the recursion stops after one step.
					return GetDescription(descDefault, descDefault, Description, EnhancedDescription, Note);
			}
		}

		public string GetDescriptionFrom(string Description, string EnhancedDescription, string Note)
		{
			return GetDescription(preferenceWraper.DescriptionFrom, ProductImportDescriptionFrom.Description, Description, EnhancedDescription, Note);
		}
		
		public string GetEnhancedDescriptionFrom(string Description, string EnhancedDescription, string Note)
		{
			return GetDescription(preferenceWraper.EnhancedDescriptionFrom, ProductImportDescriptionFrom.EnhancedDescription, Description, EnhancedDescription, Note);
		}

		public bool GetUseBatchAsProduct()
		{
			return preferenceWraper.UseBatchAsProduct;
		}

		public XPathNodeIterator GetAddressFromTo(XPathNodeIterator lNodeContactAdress, XPathNodeIterator lNodeInvoiceAdress)
		{
			switch (preferenceWraper.AddressFromTo)
			{
				case CustomerImportExportAddressFromTo.ContactAddress:
					return lNodeContactAdress;
				case CustomerImportExportAddressFromTo.InvoiceAddress:
					// Pokud je faktrurační adresa prázdná, pak vratim kontaktní.
					Boolean invoiceAddressIsEmpty = true;
					// Moves the iterator forward, so when the invoice address is returned it is
					// already on its first node. An address with no child nodes counts as empty,
					// and the contact address is used instead.
					if (lNodeInvoiceAdress.MoveNext())
					{
						if (lNodeInvoiceAdress.Current.HasChildren)
							invoiceAddressIsEmpty = false;
					}
					if (invoiceAddressIsEmpty)
						return lNodeContactAdress;
					else
						return lNodeInvoiceAdress;
				default:
					return lNodeContactAdress;
			}
		}

		public bool IsAddressInvoiceAddress()
		{
			if (preferenceWraper.AddressFromTo == CustomerImportExportAddressFromTo.InvoiceAddress)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Vrátí podmíněný uzel. Pokud je delivery address není definovaná (nemá children), vrací uzel contact address jinak delivery address
		/// </summary>
		/// <param name="lNodeDeliveryAdress"></param>
		/// <param name="lNodeContactAdress"></param>
		/// <returns></returns>
		public XPathNodeIterator GetSafeDeliveryAddress(XPathNodeIterator lNodeDeliveryAdress, XPathNodeIterator lNodeContactAdress)
		{
			// Pokud je doručovací adresa prázdná, pak vratim kontaktní.
			Boolean deliveryAddressIsEmpty = true;
			// Same rule as the invoice address: the delivery iterator is advanced here and
			// returned in that state.
			if (lNodeDeliveryAdress.MoveNext())
			{
				if (lNodeDeliveryAdress.Current.HasChildren)
					deliveryAddressIsEmpty = false;
			}
			if (deliveryAddressIsEmpty)
				return lNodeContactAdress;
			else
				return lNodeDeliveryAdress;	
		}

		/// <summary>
		/// Vrací nastavení xslt, zda se má použí nastavení měny Pohod.
		/// </summary>
		/// <returns>True, pokud se má použít nastavení měny Pohod, jinak false.</returns>
		public bool OrderCurrencyToDefaultCurrency()
		{
			return preferenceWraper.OrderCurrencyToDefaultCurrency;
		}

		/// <summary>
		/// Vrací nastavení xslt, zda se nemá použí nastavení měny Pohod.
		/// </summary>
		/// <returns>True, pokud se nemá použít nastavení měny Pohod, jinak false.</returns>
		public bool OrderCurrencyNotToDefaultCurrency()
		{
			return !preferenceWraper.OrderCurrencyToDefaultCurrency;
		}

		/// <summary>
		/// Vrací napočtené množství z poskytnutých hodnot
		/// </summary>
		/// <param name="Count"></param>
		/// <param name="CountReceivedOrders"></param>
		/// <param name="CountReservation"></param>
		/// <returns></returns>
		public string GetComputedCount(float Count, float CountReceivedOrders, float CountReservation)
		{
			float result = Count;
			
			if (preferenceWraper.UseCountMinusReceivedOrders)
			{
				result -= CountReceivedOrders;
			}
			if (preferenceWraper.UseCountMinusReservation)
			{
				result -= CountReservation;
			}
			// Subtracting orders and reservations can go below zero; the result is clamped to 0
			// only when the setting asks for it. The float is formatted in the current culture.
			if (result < 0 && preferenceWraper.UseNotNegativeCount)
			{
				result = 0;
			}

			return result.ToString();
		}

		/// <summary>
		/// Vrací typ šarže produktu podle nastavení
		/// </summary>
		/// <returns></returns>
		public int GetBatchProductType()
		{
			return preferenceWraper.BatchProductType;
		}

		public bool IsBatchProductID(string PohodaID)
		{
			// Any '-' marks a batch ID; the part before the first '-' is the product ID and the
			// rest is the serial number, e.g. "A-1-2" gives "A" and "1-2".
			int pos = PohodaID.IndexOf('-');
			if (pos != -1)
				return true;
			else
				return false;
		}

		public string GetIDFromBatchProductID(string PohodaID)
		{
			int pos = PohodaID.IndexOf('-');
			if (pos == -1)
				return PohodaID;
			else
				return PohodaID.Substring(0, pos);
		}

		public string GetSerialNumberFromBatchProductID(string PohodaID)
		{
			int pos = PohodaID.IndexOf('-');
			// An ID with no '-' is returned whole as both product ID and serial number.
			if (pos == -1)
				return PohodaID;
			else
			{
				pos ++;
				return PohodaID.Substring(pos, PohodaID.Length - pos);
			}
		}

		/// <summary>
		/// Vrací validní číslo dokladu objednávky na základě desky na vstupu
		/// </summary>
		/// <param name="testDocumentNumber">Deska na vstupu</param>
		/// <returns>Validní číslo dokladu</returns>
		public string ValidDocumentNumberOfOrder(string testDocumentNumber)
		{
			long retVal;
			// Purely numeric input is returned as is. Otherwise the longest run of digits is used,
			// the earliest one winning a tie, e.g. "OBJ12-3456" gives "3456". Input with no digits
			// is returned unchanged.
			if (long.TryParse(testDocumentNumber, out retVal))
				return testDocumentNumber;

			string maxSerie = string.Empty;
			string actualSerie = string.Empty;

			foreach (char c in testDocumentNumber)
			{
				if (long.TryParse(c.ToString(), out retVal))
				{
					actualSerie = actualSerie + c;
				}
				else
				{
					if (actualSerie.Length > maxSerie.Length) maxSerie = actualSerie;
					actualSerie = string.Empty;
				}
			}
			if (actualSerie.Length > maxSerie.Length) maxSerie = actualSerie;
			return maxSerie.Length > 0 ? maxSerie : testDocumentNumber;
		}

		/// <summary>
		/// Vrací jméno firmy. Pokud je jméno firmy prázdné, pak vrací příjmení (pokud je nastaveno surnameToCompanyName) 
		/// </summary>
		/// <param name="firmName">Literal atribut companyName</param>
		/// <param name="surname">Literal atribut surname</param>
		/// <returns>Jméno firmy</returns>
		public string GetSafeCompanyName(string firmName, string surname)
		{
			string retValue = string.Empty;
			if(firmName != null) firmName = firmName.Trim();

			// The surname is used only when the trimmed company name is empty and the setting
			// allows it; a null surname throws on Trim.
			if (string.IsNullOrEmpty(firmName) && GetSurnameToCompaneyName()) retValue = surname.Trim();
			else retValue = firmName;

			// Limit je 96 znaků. Pokud i to nestačí, tak nic víc není v našich možnostech
			if (retValue.Length > 96) retValue = retValue.Substring(0, 96);

			return retValue;
		}

		public string GetSettlingExtraPayCodes()
		{
			return (preferenceWraper.SettlingExtraPayCodes ?? string.Empty).ToLower().Trim();
		}

		public string GetAuthorExtraPayCodes()
		{
			return (preferenceWraper.AuthorExtraPayCodes ?? string.Empty).ToLower().Trim();
		}

		public Boolean GetIsExtraPayWithVat()
		{
			return this.preferenceWraper.IsExtraPayWithVat;
		}

		/// <summary>
		/// Vytvoří ID slevy z typu, ID a ceny
		/// </summary>
		/// <param name="id"></param>
		/// <param name="price"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public string CreateDiscountID(string id, string price, string type)
		{
			// The ID has the form "type-id-price", e.g. "D-7-100"; a '-' inside a part makes it
			// ambiguous.
			return string.Format("{0}-{1}-{2}", type, id, price);
		}

		/// <summary>
		/// Vrací formátovaný text podle nastavení
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="paymentName"></param>
		/// <param name="deliveryName"></param>
		/// <param name="lNodeDeliveryAdress"></param>
		/// <param name="taxPaperNeeded"></param>
		/// <returns></returns>
		public string UseOrderCommentFormator(string comment, string paymentName, string deliveryName, XPathNodeIterator lNodeDeliveryAdress, string taxPaperNeeded, bool LineBreaksAsEntities)
		{
			return UseOrderCommentFormator(comment, paymentName, deliveryName, lNodeDeliveryAdress, taxPaperNeeded, null, LineBreaksAsEntities);
		}

		/// <summary>
		/// Vrací formátovaný text podle nastavení
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="paymentName"></param>
		/// <param name="deliveryName"></param>
		/// <param name="lNodeDeliveryAdress"></param>
		/// <param name="taxPaperNeeded"></param>
		/// <returns></returns>
		public string UseOrderCommentFormator(string comment, string paymentName, string deliveryName, XPathNodeIterator lNodeDeliveryAdress, string taxPaperNeeded, XPathNodeIterator lNodeEetLastRecord, bool LineBreaksAsEntities)
		{
			OrderDescribeFormator format = new OrderDescribeFormator();

			format.ShowComment = comment;
			format.ShowPaymentName = paymentName;
			format.ShowDeliveryName = deliveryName;
			format.DeliveryAddressOrder = lNodeDeliveryAdress;
			format.TaxPaperNeeded = GetBoolean(taxPaperNeeded);
			format.EETLastTransferRecord = lNodeEetLastRecord;
			format.EETFormatString = preferenceWraper.OrderEetFormatString;

			var result = format.Format(preferenceWraper.OrderComment);

			if (LineBreaksAsEntities)
			{
				// Line breaks become character references so they survive as text when the result
				// is written out.
				result = result.Replace("\r", "&#xD;").Replace("\n", "&#xA;");
			}

			return result;
		}

		/// <summary>
		/// Vrací formátovaný text podle nastavení
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="paymentName"></param>
		/// <param name="deliveryName"></param>
		/// <param name="lNodeDeliveryAdress"></param>
		/// <param name="taxPaperNeeded"></param>
		/// <returns></returns>
		public string UseOrderTextFormator(string comment, string paymentName, string deliveryName, XPathNodeIterator lNodeDeliveryAdress, string taxPaperNeeded, bool LineBreaksAsEntities)
		{
			return UseOrderTextFormator(comment, paymentName, deliveryName, lNodeDeliveryAdress, taxPaperNeeded, null, LineBreaksAsEntities);
		}

		/// <summary>
		/// Vrací formátovaný text podle nastavení
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="paymentName"></param>
		/// <param name="deliveryName"></param>
		/// <param name="lNodeDeliveryAdress"></param>
		/// <param name="taxPaperNeeded"></param>
		/// <returns></returns>
		public string UseOrderTextFormator(string comment, string paymentName, string deliveryName, XPathNodeIterator lNodeDeliveryAdress, string taxPaperNeeded, XPathNodeIterator lNodeEetLastRecord, bool LineBreaksAsEntities)
		{
			OrderDescribeFormator format = new OrderDescribeFormator();

			format.ShowComment = comment;
			format.ShowPaymentName = paymentName;
			format.ShowDeliveryName = deliveryName;
			format.DeliveryAddressOrder = lNodeDeliveryAdress;
			format.TaxPaperNeeded = GetBoolean(taxPaperNeeded);
			format.EETLastTransferRecord = lNodeEetLastRecord;
			format.EETFormatString = preferenceWraper.OrderEetFormatString;

			var result = format.Format(preferenceWraper.OrderText);

			if (LineBreaksAsEntities)
			{
				result = result.Replace("\r", "&#xD;").Replace("\n", "&#xA;");
			}

			return result;
		}

		/// <summary>
		/// Vrací, zda je nastaven zrcadlový nebo absenční režim výměny
		/// </summary>
		/// <returns>návratová hodnota v závislosti na nastavení</returns>
		public bool IsChangeExchangeMode()
		{
			if (Mode == Mode.FullMirror || Mode == Mode.IncrementalMirror || Mode == Mode.FullAbsentation || Mode == Mode.IncrementalAbsentation)
				return true;
			else
				return false;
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
		/// Vrací nastavení datumu posledního importu
		/// </summary>
		/// <param name="entityName"></param>
		/// <param name="onlyReadDateTime"></param>
		/// <returns></returns>
		public string LastImportExchange(string entityName, bool onlyReadDateTime)
		{
			// Unlike DBTransferEngine, this asks for the engine on every call and throws if
			// RelationDatabase is null.
			DBEngine dbEngine = this.RelationDatabase.GetDBEngine() as DBEngine;

			// Pokud není dostupná engine, pak pouze u konverze vracím výchozí čas
			if (dbEngine == null)
			{
				// Without a database only the "Conversion" entity gets a default time,
				// SqlDateTime.MinValue (1753-01-01), so everything counts as changed since then.
				if (EntitesName == "Conversion")
				{
					return ((DateTime)SqlDateTime.MinValue).ToString("yyyy-MM-ddTHH:mm:ss");
				}
				else
				{
					throw new Exception("Cannot initialize dbEngine for LastImportExchange");
				}
			}

			if (!onlyReadDateTime)
			{
				// The write mode first stores the current time under entityName + "Temp", then
				// returns the previous stored time for entityName itself. The read-only mode skips
				// the write.
				Quaretix.InShop.DataConnectors.DBLastTransfer.setLastTransfer(dbEngine, "PohodaConnector", entityName + "Temp", DateTime.Now);
			}
			SqlDateTime lastupdated = Quaretix.InShop.DataConnectors.DBLastTransfer.getLastTransfer(dbEngine, "PohodaConnector", entityName);
			DateTime test = (DateTime)lastupdated;
			string result = test.ToString("yyyy-MM-ddTHH:mm:ss");

			return result;
		}

		public string GetDefaultIntMinValue()
		{
			return Int32.MinValue.ToString();
		}

		/// <summary>
		/// Aktualizuje TextStoreStates, podle nody pohody
		/// </summary>
		/// <param name="globalTextStoreStates">old value</param>
		/// <param name="localTextStoreStates">new value</param>
		/// <returns>updated value</returns>
		public string UpdateTextStoreStates(string globalTextStoreStates, string localTextStoreStates)
		{
			SortedDictionary<string, string> storeDict = new SortedDictionary<string, string>();

			// Entries are "store:amount" separated by ';'. Local entries come first, so they win
			// over global ones with the same store key; malformed entries are dropped. The output
			// is sorted by key with ordinal-free default string order, e.g. global "A:1;B:2" and
			// local "B:5" give "A:1;B:5".
			foreach (string store in localTextStoreStates.Split(';'))
			{
				string[] values = store.Split(':');
				if (values.Length == 2 && !storeDict.ContainsKey(values[0]))
				{
					storeDict.Add(values[0], store);
				}
			}

			foreach (string store in globalTextStoreStates.Split(';'))
			{
				string[] values = store.Split(':');
				if (values.Length == 2 && !storeDict.ContainsKey(values[0]))
				{
					storeDict.Add(values[0], store);
				}
			}

			string result = string.Empty;

			foreach (KeyValuePair<string, string> store in storeDict)
			{
				if (string.IsNullOrEmpty(result))
				{
					result += store.Value;
				}
				else
				{
					result = result + ";" + store.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Vrací vypočítané množství ze všech skladů
		/// </summary>
		/// <param name="TextAmountInStore"></param>
		/// <returns></returns>
		public string GetComputedCountTextAmountInStore(string TextAmountInStore)
		{
			int sum = 0;

			foreach (string store in TextAmountInStore.Split(';'))
			{
				string[] values = store.Split(':');
				if (values.Length == 2)
				{
					int actual;
					// Amounts that do not parse as int are skipped; a sum past Int32.MaxValue
					// wraps around.
					if (int.TryParse(values[1], out actual))
					{
						sum += actual;
					}
				}
			}

			return sum.ToString();
		}

		/// <summary>
		/// Provracti vypocitane mnozstvi dle urcenych skladu
		/// </summary>
		/// <param name="TextAmountInStore"></param>
		/// <param name="DefinedStore"></param>
		/// <returns></returns>
		public string GetComputedCountTextAmountInDefinedStore(string TextAmountInStore, string DefinedStore)
		{
			int sum = 0;

			string[] defString = DefinedStore.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			// Empty entries are dropped; an empty DefinedStore leaves no entries and falls back to
			// the total of all stores.
			if (defString.Length <= 0)
			{
				return GetComputedCountTextAmountInStore(TextAmountInStore);
			}

			// Each defined store is counted once, even when it is listed twice.
			foreach (string def in new HashSet<string>(defString))
			{
				foreach (string store in TextAmountInStore.Split(';'))
				{
					string[] values = store.Split(':');
					if (values.Length == 2)
					{
						// An exact match, so definition "S1" does not count "S10".
						if (values[0] == def)
						{
							int actual;
							if (int.TryParse(values[1], out actual))
							{
								sum += actual;
							}
						}
					}
				}
			}

			return sum.ToString();
		}

		public bool ImportIndividualPrice()
		{
			return Configuration.PreferenceWraper.ImportIndividualPrice;
		}

		/// <summary>
		/// Pouziti ceniku pro vyber akci.
		/// </summary>
		/// <returns>True,pokud se maji akce určovat pomoci ceniku  se cenou</returns>
		public bool UseActionPriceList()
		{
			return preferenceWraper.UseActionPriceList;
		}

		/// <summary>
		/// Pouziti slev pro vyber akci.
		/// </summary>
		/// <returns>True,pokud se akce nemaji určovat pomoci ceniku  se cenou</returns>
		public bool UseActionSales()
		{
			return !preferenceWraper.UseActionPriceList;
		}

		/// <summary>
		/// Použití Sale nebo SalePrice
		/// </summary>
		/// <returns>True,pokud se SalePrice upřednostňuje před Sale.</returns>
		public bool UseSalePriceAsPreferValue()
		{
			return !preferenceWraper.UseSaleAsPreferValue;
		}

		/// <summary>
		/// Parsuje HTML kód a vrací iterátor na nalezené uzly
		/// </summary>
		/// <param name="html">HTML kód k parsování</param>
		/// <returns>iterátor na nalezené uzly</returns>
		public XPathNodeIterator ParseFileFromHtmlHRef(string html)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("files"));

			// Captures the href value and the link text of each <a> tag. IgnorePatternWhitespace
			// is set, but the pattern has no literal spaces, so it matches as written.
			string empty = "<a[\\s]+[^>]*?href[\\s]?=[\\s\\\"']+(?<href>.*?)[\\\"\\']+.*?>(?<fileName>[^<]+|.*?)?<\\/a>";

			MatchCollection mc = Regex.Matches(html, empty, ((RegexOptions.Compiled | RegexOptions.Multiline) | RegexOptions.IgnorePatternWhitespace) | RegexOptions.IgnoreCase);
			if (mc.Count > 0)
			{
				foreach (Match mt in mc)
				{
					XmlElement el = doc.CreateElement("file");
					el.SetAttribute("fileName",mt.Groups["fileName"].Value);
					el.SetAttribute("href",mt.Groups["href"].Value);
					doc.DocumentElement.AppendChild(el);
				}
			}

			return doc.DocumentElement.CreateNavigator().Select("*");
		}


		public string ReadProductLanguagePropertyByCatalogueNumberFromDB(string CatalogueNumber, string property)
		{
			if ((DBTransferEngine != null) && (DBTransferLangueID != 0))
			{
				object value = base.ReadProductLanguagePropertyByCatalogueNumberFromDB(DBTransferEngine, CatalogueNumber, property, DBTransferLangueID);
				try
				{
					if (value != null)
						return value.ToString();
				}
				catch
				{
				}
			}
			return String.Empty;
		}

		public string ReadProductNumberPropertyByCatalogueNumberFromDB(string CatalogueNumber, string property)
		{
			if (DBTransferEngine != null)
			{
				object value = base.ReadProductNumberPropertyByCatalogueNumberFromDB(DBTransferEngine, CatalogueNumber, property);
				try
				{
					if (value != null)
						return value.ToString();
				}
				catch
				{
				}
			}
			return String.Empty;
		}

		public void ParseFullNameBySetting(string fullName)
		{
			if (preferenceWraper.ParseNameTitles)
			{
 				base.ParseFullName(fullName);
			}
			else
			{
				// pokud nechci parsovat tituly, parsuji s používáním jen _actualFirstName _actualSurName a ostatni hodnoty neplním
				// funkce GetActualFirstNameBySetting a GetActualSurNameBySetting pak bere někde ze dvou verzí, kterou si zvolili
				this._actualPartNames = fullName.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

				if (_actualPartNames.Length != 2)
				{
					base.ParseFullName(fullName);
				}
			}
		}

		public string GetActualTitlesBySetting()
		{
			if (preferenceWraper.ParseNameTitles && preferenceWraper.ParseNameTitlesIndependently)
			{
				return base.GetActualTitles();
			}
			else return string.Empty;
		}

		public string GetActualFirstNameBySetting()
		{
			if(preferenceWraper.ParseNameTitles)
			{
				if(preferenceWraper.ParseNameTitlesIndependently)
				{
					return base.GetActualFirstName();
				}
				else
				{
					return base.GetActualFirstNameWithActualTitles();
				}
			}
			else
			{
				// _actualPartNames is kept from the last ParseFullNameBySetting call. It is never
				// reset when title parsing is on, so these getters depend on that call order.
				if ( this._actualPartNames.Length == 2 )
				{
					return this._actualPartNames[0];
				}
				else
				{
					return base.GetActualFirstNameWithActualTitles();
				}
			}
		}

		public string GetActualSurNameBySetting()
		{
			if (preferenceWraper.ParseNameTitles)
			{
				if (preferenceWraper.ParseNameTitlesIndependently)
				{
					return base.GetActualSurName();
				}
				else
				{
					return base.GetActualSurNameWithActualTitlesSuff();
				}
			}
			else
			{
				if (this._actualPartNames.Length == 2)
				{
					return this._actualPartNames[1];
				}
				else
				{
					return base.GetActualSurNameWithActualTitlesSuff();
				}
			}
		}

		public string GetActualTitlesSuffBySetting()
		{
			if (preferenceWraper.ParseNameTitles && preferenceWraper.ParseNameTitlesIndependently)
			{
				return base.GetActualTitlesSuff();
			}
			else return string.Empty;
		}

		public string GetSafeCustomerNameEx(string titles, string firstName, string surname, string titlesSuff)
		{
			// A null title, first name, surname or suffix throws on Trim. The separators are
			// tested on the untrimmed arguments, so a blank part can still add a space or ", ".
			string retValue = titles.Trim();

			if(!string.IsNullOrEmpty(retValue) && !string.IsNullOrEmpty(firstName))
			{
				retValue += " ";
			}
			retValue += firstName.Trim();
			if (!string.IsNullOrEmpty(retValue) && !string.IsNullOrEmpty(surname))
			{
				retValue += " ";
			}
			retValue += surname.Trim();

			if (!string.IsNullOrEmpty(retValue) && !string.IsNullOrEmpty(titlesSuff))
			{
				retValue += ", ";
			}
			retValue += titlesSuff.Trim();

			// Limit je 32 znaků. Pokud i to nestačí, tak nic víc není v našich možnostech
			return (retValue.Length > 32 ? retValue.Substring(0, 32) : retValue);
		}

		/// <summary>
		/// Vrací příjmení z celého jména
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetSurname(string name)
		{
			// Někdo to má v opačném pořádku jméno a příjmení.
			int index = name.IndexOf(' ');
			// The surname is taken after the first space with the space kept, e.g. "Jan Novak"
			// gives " Novak"; a single word is returned whole.
			return (index < 0 ? name : name.Substring(index));
		}

		/// <summary>
		/// Vrací bezpečné jméno zákazníka. Jméno a příjmení je zkráceno na 32 znaků.
		/// </summary>
		/// <param name="firstName">Literal atribut firstName</param>
		/// <param name="surname">Literal atribut surname</param>
		/// <returns>Jméno zákazníka</returns>
		public string GetSafeCustomerName(string firstName, string surname)
		{
			string retValue = firstName.Trim();

			// As in GetSafeCustomerNameEx, the separator test uses the untrimmed surname, and the
			// result is cut at 32 characters.
			if (!string.IsNullOrEmpty(retValue) && !string.IsNullOrEmpty(surname)) retValue += " ";
			retValue += surname.Trim();

			// Limit je 32 znaků. Pokud i to nestačí, tak nic víc není v našich možnostech
			return (retValue.Length > 32 ? retValue.Substring(0, 32) : retValue);
		}

		/// <summary>
		/// Presnosti prekladu v cizi mene. Pokud bude fungovat preklad a hodnota nebude znamena nulu, vrati se presnost true. V ostatnich 
		///	pripadech false.
		/// </summary>
		/// <param name="externalCode">Hodnota, ktera se preklada z Externi aplikace InShopu. Ocekava se hodnota v atributu "from".</param>
		/// <returns><c>True</c>, pokud se podarilo prelozit a nebyla to nula. V ostatnich pripadech <c>False</c>.</returns>
		public override Boolean CanTranslateExternalPricelistType(String externalCode)
		{
			return base.CanTranslateExternalPricelistType(externalCode, true, true);
		}

		/// <summary>
		/// Preklada hodnoty na typy ceniku ze vstupniho suffixu, adresare nebo razeni pro vstup. Pokud se preklad nepodari, je nastavovan atribut
		/// "founded" na "false" a vraci se vzdy hodnota 0. Pokud se preklad povede, je atribut "founded" nastaven na "true" a hodnota je manigulova
		/// podle hodnoty "ExternalHomeCurrency" v XML.
		/// </summary>
		/// <param name="externalCode">Hodnota, ktera se preklada z Externi aplikace InShopu. Ocekava se hodnota v atributu "from".</param>
		/// <returns>Nastaveny atrubut s hodnotu odpovidajicich obsahu externalCode</returns>
		public override XPathNodeIterator TranslateExternalPricelistType(String externalCode)
		{
			return base.TranslateExternalPricelistType(externalCode, true, true);
		}

		/// <summary>
		/// Vraci preklad hodnot ze vstupniho suffixu InShopu na odpovidajici prefix vystupniho suffixu z prekladove tabulky InShopu nebo adresare Pohody 
		/// nebo razeni pro prodej. Pop. s preferenci hodnoty v InShopu a pak vystupniho suffixu. V ostatnich pripadech je vracena domaci mena externiho systemu.
		/// </summary>
		/// <param name="inshopCode">Kod pro suffix v InShopu, ktery se ma prevest na kod suffixu v Pohode z prekladove tabulky, ktery se ma 
		/// preklada. Pokud je prazdny retezec, nebo NULL je pouzita vychozi. Pokud je prazdny retezec, je pouzita cena z InShopu.</param>
		/// <param name="externalCode">Kod pro suffix v Pohode, ktery se ma prevest na odpovidajici v InShopu z prekladove tabulky. Pokud je 
		/// prazdny retezec, nebo NULL je pouzita vychozi. Pokud je prazdny retezec, je pouzita cena z InShopu.</param>
		/// <returns>Vraci preklad hodnot ze vstupniho suffixu InShopu na odpovidajici prefix vystupniho suffixu z prekladove tabulky InShopu nebo 
		/// adresare Pohody nebo razeni pro prodej. V ostatnich pripadech je vracena domaci mena externiho systemu.</returns>
		public String GetCurencyByInShopAndExternalCodeMapping(String inshopCode, String externalCode)
		{
			String suffix = base.GetSuffixMappingByInShopAndExternalCode(base.Configuration.PricelistMapping, inshopCode, externalCode);
			
			// pokud neni, vratim domaci menu externiho systemu
			if (String.IsNullOrEmpty(suffix))
			{
				// When no mapping is found, the home currency of the external system is returned.
				return base.Configuration.PreferenceWraper.ExternalHomeCurrency;
			}
			else
				return suffix;
			
		}
	}
}
