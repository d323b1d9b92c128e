/*
 * Supplies helper methods that transformations call while moving records between the shop and an
 * external database. The public methods take and return strings, numbers, booleans and XPath
 * iterators or navigators. ID translation methods keep pairs of InShop and external IDs in the
 * relation database: each looks a pair up and, when none exists, inserts one whose new side is
 * taken from a default, converted from the other ID or freshly generated. File helpers decode or
 * move product images and attachments read from the database into the configured import folder;
 * TranslateExternalIDAsImgFilePath records the saved path and GetFullPathProductImg later reads it
 * back. Flag and own-field mappings are built from the configuration on first use, and
 * PrepareUserDataDictionary must run for a product before the UserData lookups return anything for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using System.IO;


using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.MoneySxConnectors.Utils;
using Quaretix.InShop.MoneyS5Connectors;
using GenerateMoneySxID = Quaretix.InShop.MoneyS5Connectors.GenerateMoneyS5ID;



namespace Quaretix.InShop.MoneySxConnectors
{
    /// <summary>
    /// One instance serves a connector run and carries state between calls: a progress counter,
    /// lazily created SQL access, the two mapping dictionaries and the current product's user-data
    /// dictionary.
    /// </summary>
    public class MoneySxXslExtension : DataConnectorXslExtension
    {

        /// <summary>
        /// Typed preferences read once in LoadVariablesFromConfig; every preference getter below
        /// reads from this object, so it must be set before any of them runs.
        /// </summary>
        private MoneySxPreferenceWraper preferenceWraper = null;

        /// <summary>
        /// Backing field for Access; it is null both before first use and after a failed creation,
        /// so the getter tries to create the object again on the next read.
        /// </summary>
        private MoneySxAccess _Access = null;

        /// <summary>
        /// Creates the SQL access on first read from the provider's connection string. If the new
        /// object has no command set, one is built from the SQLAccess parameters of the export
        /// binding. Any exception is swallowed and null is returned, which
        /// GetSqlResultByConfigAccess treats as an empty result.
        /// </summary>
        private MoneySxAccess Access
        {
            get
            {
                if (_Access == null)
                {
                    try
                    {
                        _Access = new MoneySxAccess(_sqlProvider.DBEngine.ConnectionString);
                        // Commands are loaded only when the new object does not already provide
                        // them.
                        if (_Access.SQLAccesCommands == null)
                        {
                            List<SQLAccess> ListSqlAccess = this.Configuration.Channels.Export.Binding.GetParameterByType<SQLAccess>();
                            _Access.SQLAccesCommands = new MoneySxSQLAccessCommands(ListSqlAccess);
                        }
                    }
                    catch
                    {
                        // Cleared so that a partly built object is never kept; the next read of
                        // the property starts over.
                        _Access = null;
                    }
                }
                return _Access;
            }
        }


        #region pommocná třída pro mapování příznaků
        /// <summary>
        /// One parsed mapping entry: the kind of target, taken from the prefix of the configured
        /// external code, and the code later used to find the value.
        /// </summary>
        private class MapFlag
        {
            private MoneySxPropertyPrefixMapping.ePropertyMapping _Type;
            private string _MoneyCode;

            public MapFlag(MoneySxPropertyPrefixMapping.ePropertyMapping Type, string MoneyCode)
            {
                this.Type = Type;
                this.MoneyCode = MoneyCode;
            }

            public MoneySxPropertyPrefixMapping.ePropertyMapping Type
            {
                get
                {
                    return _Type;
                }
                internal set
                {
                    _Type = value;
                }
            }

            public string MoneyCode
            {
                get
                {
                    return _MoneyCode;
                }
                internal set
                {
                    _MoneyCode = value;
                }
            }
        }
        #endregion

        #region inicializace mapování příznaků a vlastních polí
        /// <summary>
        /// Parses the prefix of each ExternalCode with GetTypeFromPrefixedString and skips entries
        /// whose prefix yields no type. Keys are the InShop codes in lower case, so every lookup
        /// must lower-case the name too. Two InShop codes that differ only in case make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private void InitMapping(List<Mapping> lMapping, Dictionary<string, MapFlag> dictMapping)
        {
            foreach (Mapping map in lMapping)
            {
                string MoneyCodeToCheck;
                MoneySxPropertyPrefixMapping.ePropertyMapping? PropType = MoneySxPropertyPrefixMapping.GetTypeFromPrefixedString(map.ExternalCode, out MoneyCodeToCheck);

                if (PropType != null)
                {
                    string MoneyCode = MoneyCodeToCheck;
                    // For ProductKey entries the stored code is "b" plus the InShop code as
                    // written, and the rest of the external code is not used; InShop code "Sale"
                    // gives "bSale".
                    if (PropType == MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey)
                    {
                        MoneyCode = "b" + map.InShopCode;
                    }
                    MapFlag mapFlag = new MapFlag(PropType.Value, MoneyCode);
                    dictMapping.Add(map.InShopCode.ToLower(), mapFlag);
                }
            }
        }

        private Dictionary<string, MapFlag> _mappingFlags = null;
        /// <summary>
        /// Filled on first read from Configuration.FlagsTypesMapping and then kept for the life of
        /// the instance.
        /// </summary>
        private Dictionary<string, MapFlag> MappingFlags
        {
            get
            {
                if (_mappingFlags == null)
                {
                    _mappingFlags = new Dictionary<string, MapFlag>();
                    InitMapping(Configuration.FlagsTypesMapping, _mappingFlags);
                }
                return _mappingFlags;
            }
        }

        private Dictionary<string, MapFlag> _mappingOwnFields = null;
        /// <summary>
        /// Built the same way as MappingFlags, from Configuration.OwnFieldsMapping.
        /// </summary>
        private Dictionary<string, MapFlag> MappingOwnFields
        {
            get
            {
                if (_mappingOwnFields == null)
                {
                    _mappingOwnFields = new Dictionary<string, MapFlag>();
                    InitMapping(Configuration.OwnFieldsMapping, _mappingOwnFields);
                }
                return _mappingOwnFields;
            }
        }
        #endregion

        // pro hlášení stavů
        private int _ProgressPosition = 0;

        /// <summary>
        /// Export binding parameter "eShopGUID", stored upper-cased and returned by GetGUIDeShop.
        /// </summary>
        private string eShopGUID;
        private MoneySxConnector _connector;
        private MoneySxSQLDataProvider _sqlProvider;
        /// <summary>
        /// These three values come from export binding parameters of the same names, are stored
        /// upper-cased and are returned unchanged by their getters.
        /// </summary>
        private string _ExportUserID;
        private string _ExportSchemaKodCustommer;
        private string _ExportSchemaKodOrder;

        /// <summary>
        /// konstruktor, který se NESMÍ použít
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="relationDatabase"></param>
        private MoneySxXslExtension(Quaretix.InShop.DataConnectors.Configurations.Configuration configuration, IRelationDatabase relationDatabase)
            : base(configuration, relationDatabase)
        {
            LoadVariablesFromConfig();
        }

        /// <summary>
        /// Keeps the connector for progress reporting and parameter lookup, and takes its SQL data
        /// provider, whose connection string Access uses later.
        /// </summary>
        public MoneySxXslExtension(Quaretix.InShop.DataConnectors.Configurations.Configuration configuration, IRelationDatabase relationDatabase, MoneySxConnector connector)
            : base(configuration, relationDatabase)
        {
            _connector = connector;
            _sqlProvider = connector.getSqlDataProvider();
            // Runs after the base constructor, so Configuration is already available.
            LoadVariablesFromConfig();
        }
        /// <summary>
        /// Reads the preference wrapper and four export binding parameters by name and upper-cases
        /// each one. Calling ToUpper on a null Value throws, so each of the four parameters must
        /// carry a value.
        /// </summary>
        private void LoadVariablesFromConfig()
        {
            this.preferenceWraper = base.Configuration.GetPreferenceWraper<MoneySxPreferenceWraper>();
            this.eShopGUID = this.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value;
            this.eShopGUID = this.eShopGUID.ToUpper();
            this._ExportUserID = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportUserID").Value;
            this._ExportUserID = this._ExportUserID.ToUpper();
            this._ExportSchemaKodCustommer = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodCustommer").Value;
            this._ExportSchemaKodCustommer = this._ExportSchemaKodCustommer.ToUpper();
            this._ExportSchemaKodOrder = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodOrder").Value;
            this._ExportSchemaKodOrder = this._ExportSchemaKodOrder.ToUpper();
        }
        /// <summary>
        /// Counts every call but forwards the count to the transformer only on every 50th call (50,
        /// 100, …), passing 0 as the total. It returns an empty string, so calling it adds no text
        /// to the output.
        /// </summary>
        public string ReportProgress()
        {
            _ProgressPosition++;
            if (_ProgressPosition % 50 == 0)
                _connector.DataTransformator.ReportTransformProgress(this, _ProgressPosition, 0, null);
            return string.Empty;
        }
        /// <summary>
        /// Reports the given position and total on every call; it also returns an empty string.
        /// </summary>
        public string ReportProgress(int index, int count)
        {
            _connector.DataTransformator.ReportTransformProgress(this, index, count, null);
            return string.Empty;
        }

        /// <summary>
        /// zjistuje, jestli dany externalID je uz prenesen/aktualizovan pred touto aktualizaci
        /// </summary>
        /// <param name="externalID"></param>
        /// <returns></returns>
        public override bool IsNewRecordByExternalID(string externalID, string relationTable)
        {
            // Only an extended relation database can tell whether a record was updated; with any
            // other database every record is reported as not new.
            if (this.RelationDatabase is IExtendRelationDatabase)
            {
                // A record counts as new when it has not been updated under this external ID in
                // the given relation table.
                return !((this.RelationDatabase as IExtendRelationDatabase).UpdatedByExternalID(externalID, relationTable));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// nastavuje cas posledniho rpchodu zaznamu zadanych pomoci klice
        /// </summary>
        /// <param name="inshopID"></param>
        /// <param name="relationTable"></param>
        public override void UpdateTimeRecordByInshopID(string inshopID, string relationTable)
        {
            // Stamps the record with the current local time.
            this.UpdateTimeRecordByInshopID(inshopID, relationTable, DateTime.Now);
        }

        /// <summary>
        /// nastavuje cas posledniho rpchodu zaznamu zadanych pomoci klice
        /// </summary>
        /// <param name="inshopID"></param>
        /// <param name="relationTable"></param>
        /// <param name="dateTime"></param>
        public void UpdateTimeRecordByInshopID(string inshopID, string relationTable, DateTime dateTime)
        {
            // Resolves the external ID through the two-argument TranslateInShopID. An empty or
            // null result means there is no pair to stamp, so nothing is updated.
            string ExternalID = this.TranslateInShopID(inshopID, relationTable);
            if (!string.IsNullOrEmpty(ExternalID))//u zakazniku ExternalID muze byt null
            {
                this.RelationDatabase.UpdateLastTransferTime(inshopID, ExternalID, relationTable, dateTime);
            }
        }

        /// <summary>
        /// vraci inshopID na zaklade externiho ID (bez vracetni ExternalID)
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public override string TranslateExternalID(string externalID, string relationTable, string defaultInShopID)
        {
            // Uses ConvertToInshopID with the format check on. The check runs before the lookup,
            // so an external ID that is not 36 characters throws even when a pair for it already
            // exists.
            return this.TranslateExternalID(externalID, relationTable, defaultInShopID, GenerateInshopID.ConvertToInshopID);
        }


        /// <summary>
        /// vraci inshopID na zaklade externiho ID (bez vracetni ExternalID) bez kontroly
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public string TranslateNonMoneyExternalID(string externalID, string relationTable)
        {
            // Passes a null default, so an unmapped external ID gets a freshly generated InShop
            // ID.
            return this.TranslateNonMoneyExternalID(externalID, relationTable, null);
        }


        /// <summary>
        /// vraci inshopID na zaklade externiho ID (bez vracetni ExternalID) bez kontroly
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <param name="defaultInShopID"></param>
        /// <returns></returns>
        public string TranslateNonMoneyExternalID(string externalID, string relationTable, string defaultInShopID)
        {
            // Skips the format check and generates a new 32-character InShop ID for unmapped IDs,
            // so any external key format is accepted.
            return this.TranslateExternalID(externalID, relationTable, defaultInShopID, GenerateInshopID.GenereteNewInshopID, false);
        }

        /// <summary>
        /// vraci inshopID na zaklade externiho ID (bez vracetni ExternalID)
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <param name="defaultInShopID"></param>
        /// <returns></returns>
        public string TranslateExternalID(string externalID, string relationTable, string defaultInShopID, GenerateInshopID newGUID)
        {
            // Always asks for the format check; it takes effect only when newGUID is
            // ConvertToInshopID.
            return this.TranslateExternalID(externalID, relationTable, defaultInShopID, newGUID, true);
        }

        /// <summary>
        /// Stores ImgFilePath as the InShop side of the pair, so the relation table maps a database
        /// image key to the path of its saved file. If a pair already exists, its stored path is
        /// returned and ImgFilePath is ignored. With an empty ImgFilePath, NoAction stores the
        /// external ID itself.
        /// </summary>
        public string TranslateExternalIDAsImgFilePath(string externalID, string relationTable, string ImgFilePath)
        {
            return this.TranslateExternalID(externalID, relationTable, ImgFilePath, GenerateInshopID.NoAction, false);
        }

        public void DeleteExternalIDAsImgFilePath(string externalID, string relationTable)
        {
            // Existence is checked first, so deleting an unknown key does nothing.
            if (this.RelationDatabase.ExistsByExternalID(externalID, relationTable))
                this.RelationDatabase.DeleteByExternalID(externalID, relationTable);
        }

        /// <summary>
        /// vraci inshopID na zaklade externiho ID (bez vracetni ExternalID), bez vyjimky, pokud nenajde vraci empry string
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public string TryTranslateExternalID(string externalID, string relationTable)
        {
            // Read-only lookup: it never inserts a pair, never throws for a missing one, and
            // unlike the translating methods does not trim the result.
            Record record = this.RelationDatabase.GetRecordByExternalID(externalID, relationTable);
            if (record != null)
                return record.InShopID;
            else
                return string.Empty;
        }

        /// <summary>
        /// vraci inshopID na zaklade externiho ID
        /// </summary>
        /// <param name="externalID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        private string TranslateExternalID(string externalID, string relationTable, string defaultInShopID, GenerateInshopID newGUID, bool CheckInShopFormat)
        {
            // Core of every TranslateExternalID overload. It looks the pair up by external ID and,
            // when none exists, inserts one whose InShop ID is the non-empty default or else comes
            // from the generation mode. With the check on and ConvertToInshopID, an externalID
            // that is not exactly 36 characters raises EmptyOrBadInshopIDException before any
            // lookup.
            if (CheckInShopFormat && newGUID == GenerateInshopID.ConvertToInshopID)
            {
                // The dashed 8-4-4-4-12 GUID form is 36 characters; the 32-character form without
                // dashes fails this test.
                if (string.IsNullOrEmpty(externalID) || externalID.Length != 36)
                    throw new EmptyOrBadInshopIDException(string.Format("ExternalID: \"{0}\" je prázdné nebo má špatný formát.", externalID));
            }
            Record record = this.RelationDatabase.GetRecordByExternalID(externalID, relationTable);
            if (record == null)
            {
                string inShopID;
                // A non-empty default always takes priority over the generation mode.
                if (string.IsNullOrEmpty(defaultInShopID))
                {
                    if (newGUID == GenerateInshopID.NoAction)
                    {
                        inShopID = externalID;
                    }
                    else if (newGUID == GenerateInshopID.ConvertToInshopID)
                    {
                        // Converts the dashed form to 32 lower-case characters with no dashes; for
                        // example "ABCDEF01-2345-6789-ABCD-EF0123456789" becomes
                        // "abcdef0123456789abcdef0123456789".
                        inShopID = GetAsInShopGUID(externalID);
                    }
                    else if (newGUID == GenerateInshopID.GenereteNewInshopID)
                    {
                        inShopID = CreateNewInshopID();
                    }
                    else
                    {
                        inShopID = externalID;
                    }
                }
                else
                {
                    inShopID = defaultInShopID;
                }
                // The new pair is stored at once, so later calls for the same externalID return
                // the same InShop ID instead of generating another.
                record = this.RelationDatabase.Insert(inShopID, externalID, relationTable);
            }
            LogManager.TransformMessage(string.Format("Překlad externího ID : '{0}' => '{1}'", externalID, record.InShopID));
            // Only the returned copy is trimmed; the stored value stays as it is.
            return record.InShopID.Trim();
        }

        /// <summary>
        /// vraci InshopID na zaklade InshopID a vyrobi nove externi ID a ulozi je do mapovaci tabulky
        /// </summary>
        /// <param name="inShopID"></param>
        /// <returns></returns>
        public string TranslateInShopIDAsNewID(string inShopID)
        {
            // Uses the default relation table of the current route.
            return this.TranslateInShopIDAsNewID(inShopID, base.Route.DefaultRelationTable);
        }

        /// <summary>
        /// vraci externiID na zaklade InshopID a vyrobi nove externi ID a ulozi je do mapovaci tabulky
        /// </summary>
        /// <param name="inShopID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public string TranslateInShopIDAsNewID(string inShopID, string relationTable)
        {
            // Generates a new external ID only when inShopID has no pair yet; an existing pair's
            // external ID is returned unchanged. The format check is not applied, because it
            // covers only ConvertToMoneyID.
            return this.TranslateInShopID(inShopID, relationTable, null, GenerateMoneySxID.GenereteNewMoneyID, true);
        }

        /// <summary>
        /// vraci externiID na zaklade InshopID
        /// </summary>
        /// <param name="inShopID"></param>
        /// <param name="relationTable"></param>
        /// <item name="defaultExternalID"></item>
        /// <item name="GenerateMoneyID"></item>
        /// <returns></returns>
        public override string TranslateInShopID(string inShopID, string relationTable, string defaultExternalID)
        {
            // Converts the InShop ID into the external dashed GUID form when no pair exists. The
            // ID must be 32 characters with no dash, except in the "Customers" table, where the
            // full overload substitutes a new ID.
            return this.TranslateInShopID(inShopID, relationTable, defaultExternalID, GenerateMoneySxID.ConvertToMoneyID, true);
        }

        /// <summary>
        /// vraci externiID na zaklade nondInshopID - tak jak se nachazi v InShopID
        /// </summary>
        /// <param name="nonInShopID"></param>
        /// <param name="relationTable"></param>
        /// <item name="defaultExternalID"></item>
        /// <item name="GenerateMoneyID"></item>
        /// <returns></returns>
        public string TranslateNonInShopID(string inShopID, string relationTable)
        {
            // An empty default counts as no default, so an unmapped ID gets a newly generated
            // external ID.
            return this.TranslateNonInShopID(inShopID, relationTable, string.Empty);
        }
        public string TranslateNonInShopID(string inShopID, string relationTable, string defaultExternalID)
        {
            // No format check is made, so any InShop key is accepted and an unmapped one gets a
            // newly generated external ID.
            return this.TranslateInShopID(inShopID, relationTable, defaultExternalID, GenerateMoneySxID.GenereteNewMoneyID, false);
        }

        /// <summary>
        /// vraci externiID na zaklade InshopID, bez vyjimky, pokud nenajde vraci empry string
        /// </summary>
        /// <param name="inShopID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public string TryTranslateInShopID(string inShopID, string relationTable)
        {
            // Read-only counterpart of TranslateInShopID: no insert, no exception for a missing
            // pair, and the result is not trimmed.
            Record record = this.RelationDatabase.GetRecordByInShopID(inShopID, relationTable);
            if (record != null)
                return record.ExternalID;
            else
                return string.Empty;
        }

        /// <summary>
        /// vraci externiID na zaklade InshopID
        /// </summary>
        /// <param name="inShopID"></param>
        /// <param name="relationTable"></param>
        /// <returns></returns>
        public string TranslateInShopID(string inShopID, string relationTable, string defaultExternalID, GenerateMoneySxID newGUID, bool CheckInShopFormat)
        {
            // Full InShop-to-external translation, the mirror of the private TranslateExternalID.
            // With the check on and ConvertToMoneyID, inShopID must be exactly 32 characters and
            // contain no dash.
            if (CheckInShopFormat && newGUID == GenerateMoneySxID.ConvertToMoneyID)
            {
                if (string.IsNullOrEmpty(inShopID) || inShopID.Length != 32 || inShopID.Contains("-"))
                {
                    // Customer IDs may be empty or malformed: instead of throwing, the mode
                    // switches to a new random external ID, so the pair is still created. An empty
                    // customer ID, for example, is paired with a fresh external GUID.
                    if (relationTable == "Customers")
                    {//pro zakazniky novy guid
                        newGUID = GenerateMoneySxID.GenereteNewMoneyID;
                    }
                    else
                        throw new EmptyOrBadInshopIDException(string.Format("InshopID: \"{0}\" je prázdné nebo má špatný formát.", inShopID));
                }
            }
            Record record = this.RelationDatabase.GetRecordByInShopID(inShopID, relationTable);
            if (record == null)
            {
                string externalID;
                // As in the reverse direction, a non-empty default wins over the generation mode,
                // and NoAction or an unknown mode copy the InShop ID unchanged.
                if (string.IsNullOrEmpty(defaultExternalID))
                {
                    if (newGUID == GenerateMoneySxID.NoAction)
                    {
                        externalID = inShopID;
                    }
                    else if (newGUID == GenerateMoneySxID.ConvertToMoneyID)
                    {
                        // For example "0123456789abcdef0123456789abcdef" becomes
                        // "01234567-89AB-CDEF-0123-456789ABCDEF".
                        externalID = GetAsMoneyGUID(inShopID);
                    }
                    else if (newGUID == GenerateMoneySxID.GenereteNewMoneyID)
                    {
                        externalID = CreateNewExternalID();
                    }
                    else
                    {
                        externalID = inShopID;
                    }
                }
                else
                {
                    externalID = defaultExternalID;
                }
                // Stored immediately, so every later translation of this InShop ID returns the
                // same external ID.
                record = this.RelationDatabase.Insert(inShopID, externalID, relationTable);
            }
            LogManager.TransformMessage(string.Format("Překlad InShop ID : '{0}' => '{1}'", inShopID, record.ExternalID));
            return record.ExternalID.Trim();
        }

        /// <summary>
        /// vrací nové MoneyID
        /// </summary>
        /// <returns></returns>
        public override string CreateNewExternalID()
        {
            // Guid text with the dashes removed is 32 lower-case hex digits. GetAsMoneyGUID puts
            // the dashes back in the 8-4-4-4-12 layout and upper-cases the result, which is the
            // same shape that ConvertToMoneyID produces.
            string ret = GetAsMoneyGUID(Guid.NewGuid().ToString().Replace("-", ""));//forma je odladena
            LogManager.TransformMessage(string.Format("Bylo vygenerováno nové MoneyID '{0}'.", ret));
            return ret;
        }

        /// <summary>
        /// vrací nové InshopID
        /// </summary>
        /// <returns></returns>
        public string CreateNewInshopID()
        {
            // Gives 32 lower-case hex digits without dashes, the shape that the InShop format
            // check in TranslateInShopID accepts.
            string ret = Guid.NewGuid().ToString().Replace("-", "");
            LogManager.TransformMessage(string.Format("Bylo vygenerováno nové InshopID '{0}'.", ret));
            return ret;
        }

        /// <summary>
        /// Returns the InnerXml of the first node with non-empty content, so any child markup of an
        /// element is included. An empty iterator or nodes that are all empty give an empty string.
        /// The iterator is consumed.
        /// </summary>
        public string GetNotNullOrEmptyItemFromList(XPathNodeIterator nodes)
        {
            string value;
            foreach (XPathNavigator nav in nodes)
            {
                value = nav.InnerXml;
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return string.Empty;
        }

        public override string TranslateExternalCurrencyType(string externalCode)
        {
            // An empty code stands for the home currency from GetExternalHomeCurrency. If that is
            // also empty, the transformation fails with UnmappingValueException instead of
            // silently mapping nothing.
            if (string.IsNullOrEmpty(externalCode))//nastavena vychozi mena
            {
                externalCode = this.GetExternalHomeCurrency();
                if (string.IsNullOrEmpty(externalCode))
                    throw new UnmappingValueException("Není nastavena základní měna Money.");
            }

            return base.TranslateExternalCurrencyType(externalCode);
        }
        /// <summary>
        /// Empty codes are never translatable; other codes go to the base check with the flag set
        /// to true, the same flag TranslateExternalPricelistType passes.
        /// </summary>
        public override bool CanTranslateExternalPricelistType(string externalCode)
        {
            if (string.IsNullOrEmpty(externalCode))
            {
                return false;
            }
            return base.CanTranslateExternalPricelistType(externalCode, true);
        }
        /// <summary>
        /// Returns true at the first node whose InnerXml passes the two-argument check with the
        /// flag true; nodes after a match are not read.
        /// </summary>
        public bool ExistAnyPriceListMapping(XPathNodeIterator nodes)
        {
            string value;
            foreach (XPathNavigator nav in nodes)
            {
                value = nav.InnerXml;
                if (this.CanTranslateExternalPricelistType(value, true))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same early-exit scan as ExistAnyPriceListMapping, for language codes.
        /// </summary>
        public bool ExistAnyLanguageMapping(XPathNodeIterator nodes)
        {
            string value;
            foreach (XPathNavigator nav in nodes)
            {
                value = nav.InnerXml;
                if (this.CanTranslateExternalLanguageCode(value))
                {
                    return true;
                }
            }
            return false;
        }

        public override XPathNodeIterator TranslateExternalPricelistType(string externalCode)
        {
            return base.TranslateExternalPricelistType(externalCode, true);
        }

        /// <summary>
        /// An unmapped country code is returned unchanged instead of failing the transformation.
        /// </summary>
        public override string TranslateInShopCountryType(string inShopCode)
        {
            try
            {
                return base.TranslateInShopCountryType(inShopCode);
            }
            catch (UnmappingValueException)
            {
                return inShopCode;
            }
        }

        /// <summary>
        /// prevadi hodnotu z objektu XPathNavigator na string,
        /// spravne resii problem se ziskavanim hodnoty elementu, atributu, komentare
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        public string XmlNodeToString(XPathNavigator rootNode)
        {
            // Any exception while reading InnerXml, including one caused by a null navigator,
            // yields an empty string.
            try
            {
                return rootNode.InnerXml;
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Advances each iterator once and tests only its first node for children; the first
        /// iterator whose first node has children is returned. That iterator is already positioned
        /// on the node.
        /// </summary>
        public XPathNodeIterator GetSafeAddress(XPathNodeIterator lNodeAdress1, XPathNodeIterator lNodeAdress2, XPathNodeIterator lNodeAdress3)
        {
            //najde prvni nenulovou adresu
            if (lNodeAdress1.MoveNext())
            {
                if (lNodeAdress1.Current.HasChildren)
                    return lNodeAdress1;
            }

            if (lNodeAdress2.MoveNext())
            {
                if (lNodeAdress2.Current.HasChildren)
                    return lNodeAdress2;
            }

            if (lNodeAdress3.MoveNext())
            {
                if (lNodeAdress3.Current.HasChildren)
                    return lNodeAdress3;
            }

            // Fallback when none of the three first nodes has children, even if the first address
            // is missing.
            return lNodeAdress1;
        }

        /// <summary>
        /// Joins the parts as "titles firstName surname, titlesSuff", adding each separator only
        /// when text comes before it and the next part is non-empty. "Dr.", "Ann", "Lee" and "PhD"
        /// give "Dr. Ann Lee, PhD"; empty titles and first name with surname "Lee" give "Lee". Any
        /// part whose trim flag is set must not be null, since Trim is called on it.
        /// </summary>
        public string GetSafeName(string titles, bool bTitlesTrim, string firstName, bool bFirstNameTrim, string surname, bool bSurnameTrim, string titlesSuff, bool bTitlesSuffTrim)
        {
            string name = bTitlesTrim ? titles.Trim() : titles;
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(firstName))
            {
                name = name + " ";
            }
            name = name + (bFirstNameTrim ? firstName.Trim() : firstName);
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(surname))
            {
                name = name + " ";
            }
            name = name + (bSurnameTrim ? surname.Trim() : surname);
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(titlesSuff))
            {
                name = name + ", ";
            }
            name = name + (bTitlesSuffTrim ? titlesSuff.Trim() : titlesSuff);
            return name;
        }

        /// <summary>
        /// Joins street and number with one space when both are non-empty; "Main" and "12" give
        /// "Main 12". A part whose trim flag is set must not be null.
        /// </summary>
        public string GetStreetWithNumber(string street, bool bStreetTrim, string number, bool bNumberTrim)
        {
            string addr = bStreetTrim ? street.Trim() : street;
            if (!string.IsNullOrEmpty(street) && !string.IsNullOrEmpty(number))
            {
                addr = addr + " ";
            }
            addr = addr + (bNumberTrim ? number.Trim() : number);
            return addr;
        }

        /// <summary>
        /// This and the following three getters return values cached by LoadVariablesFromConfig,
        /// already upper-cased.
        /// </summary>
        public string GetGUIDeShop()
        {
            return this.eShopGUID;
        }

        public string GetExportUserID()
        {
            return this._ExportUserID;
        }

        public string GetExportSchemaKodCustommer()
        {
            return this._ExportSchemaKodCustommer;
        }

        public string GetExportSchemaKodOrder()
        {
            return this._ExportSchemaKodOrder;
        }

        /// <summary>
        /// Lower-cases the state text and maps the known names to numeric codes returned as
        /// strings. Some states are accepted both with and without diacritics, and any other text,
        /// including an empty string, gives "5". "Storno" gives "4". A null state throws at
        /// ToLower.
        /// </summary>
        public override string TranslateExternalOrderState(string state)
        {
            int OrderState = 0;
            switch (state.ToLower())
            {
                case "expedována":
                case "expedovana":
                case "vyřízena":
                    OrderState = 8;
                    break;
                case "na cestě":
                case "naceste":
                    OrderState = 7;
                    break;
                case "prijata":
                    OrderState = 2;
                    break;
                case "storno":
                    OrderState = 4;
                    break;
                default:
                    OrderState = 5;
                    break;
            }
            return OrderState.ToString();
        }

        /// <summary>
        /// Thin wrappers that hand the shop's delivery and payment IDs to the base translations.
        /// </summary>
        public string TranslateDeliveryInshopID(string InshopDeliveryID)
        {
            return TranslateInShopDeliveryMethod(InshopDeliveryID);
        }

        public string TranslatePaymentInshopID(string InshopPaymentID)
        {
            return TranslateInShopPaymentType(InshopPaymentID);
        }

        #region pomocne metody GetParamMapingFromXml
        /// <summary>
        /// Picks up only attributes named exactly "name" and "value"; other attributes are ignored.
        /// </summary>
        private void GetParamMapingFromXml_ParseAttribute(XPathNavigator node, ref string name, ref string value)
        {
            switch (node.Name)
            {
                case "name":
                    name = node.Value;
                    break;
                case "value":
                    value = node.Value;
                    break;
            }
        }

        /// <summary>
        /// Walks every attribute of one SqlParam element and adds a mapping only when both name and
        /// value are non-empty. The navigator passed in is left on its last attribute and is not
        /// moved back.
        /// </summary>
        private void GetParamMapingFromXml(XPathNavigator node, List<MoneySxSQLAccessCommands.CommandParamMapping> map)
        {
            string name = string.Empty;
            string value = string.Empty;
            if (node.HasAttributes)
            {
                node.MoveToFirstAttribute();
                GetParamMapingFromXml_ParseAttribute(node, ref name, ref value);
                while (node.MoveToNextAttribute())
                {
                    GetParamMapingFromXml_ParseAttribute(node, ref name, ref value);
                }
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                    map.Add(new MoneySxSQLAccessCommands.CommandParamMapping(name, value));
            }
        }
        #endregion
        #region pomocne metody GetSqlResultByConfigAccess
        /// <summary>
        /// Turns rows into &lt;SqlResult&gt;&lt;SqlColumn …/&gt;…&lt;/SqlResult&gt;, one SqlColumn
        /// element per row with each named item as an attribute. Items with an empty key are
        /// dropped, a repeated key overwrites the earlier value through SetAttribute, and a key
        /// that is not a valid XML name makes SetAttribute throw. An empty list yields just the
        /// root element.
        /// </summary>
        private XPathNavigator DBRowsToXml(List<MoneySxSQLAccessCommands.CommandResultRow> DBRows)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.AppendChild(xdoc.CreateElement("SqlResult"));
            XmlElement element;
            foreach (MoneySxSQLAccessCommands.CommandResultRow row in DBRows)
            {
                element = xdoc.CreateElement("SqlColumn");
                foreach (MoneySxSQLAccessCommands.CommandResultRowItem item in row.Row)
                {
                    if (!string.IsNullOrEmpty(item.Key))
                        element.SetAttribute(item.Key, item.Value);
                }
                xdoc.DocumentElement.AppendChild(element);
            }
            return xdoc.CreateNavigator();
        }
        /// <summary>
        /// Runs the configured SQL command named AccessName. Its parameters come from the first
        /// node of paramsPathIter: each SqlParams/SqlParam child that has both name and value
        /// attributes becomes one parameter. When Access could not be created, the caller gets an
        /// empty SqlResult instead of an error.
        /// </summary>
        public XPathNavigator GetSqlResultByConfigAccess(string AccessName, XPathNodeIterator paramsPathIter)
        {
            if (this.Access != null)
            {
                List<MoneySxSQLAccessCommands.CommandParamMapping> commandParamMapping = new List<MoneySxSQLAccessCommands.CommandParamMapping>();
                
                XPathNodeIterator paramsIter;

                // Only the first node of the parameter iterator is read; a null or empty iterator
                // runs the command with no parameters.
                if ((paramsPathIter != null) && (paramsPathIter.MoveNext()))
                {
                    paramsIter = paramsPathIter.Current.Select("SqlParams/SqlParam");
                    foreach (XPathNavigator node in paramsIter)
                    {
                        if (node.HasAttributes)
                        {
                            this.GetParamMapingFromXml(node, commandParamMapping);
                        }
                    }
                }
                List<MoneySxSQLAccessCommands.CommandResultRow> result = this.Access.GetResultFromSQLAccessByQueryName(AccessName, commandParamMapping);
                return this.DBRowsToXml(result);
            }
            else
                return this.DBRowsToXml(new List<MoneySxSQLAccessCommands.CommandResultRow>());
        }
        #endregion

        /// <summary>
        /// Case-insensitive search of the connector's current channel binding. It returns null when
        /// no parameter matches, and unlike LoadVariablesFromConfig it reads the current channel,
        /// not the export channel.
        /// </summary>
        private string getBindParameter(string name)
        {
            foreach (Parameter param in _connector.CurrentChannel.Binding.Parameters)
            {
                if (param.Name.ToUpper() == name.ToUpper())
                    return param.Value;
            }
            return null;
        }

        /// <summary>
        /// Copies the characters of sourceString into the '?' slots of the 8-4-4-4-12 pattern and
        /// upper-cases the result. Shorter input is padded with '0', and input longer than 32
        /// characters is cut off. Dashes already in the input are copied like any other character,
        /// so pass the dashless form. "abc" gives "ABC00000-0000-0000-0000-000000000000".
        /// </summary>
        public string GetAsMoneyGUID(string sourceString)
        {
            //delam format pro data SX GUID XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX
            string format = "????????-????-????-????-????????????";
            char charNum = '?';
            char charStr = '0';
            StringBuilder result = new StringBuilder();
            int start = 0;
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == charNum)
                {
                    if (sourceString.Length > start)
                        result.Append(sourceString[start++]);
                    else
                        result.Append(charStr);
                }
                else
                {
                    result.Append(format[i]);
                }
            }

            return result.ToString().ToUpper().Trim();
        }

        /// <summary>
        /// Removes every dash and lower-cases, which reverses GetAsMoneyGUID for 32-character
        /// inputs.
        /// </summary>
        public string GetAsInShopGUID(string sourceString)
        {
            return sourceString.Replace("-", "").ToLower().Trim();
        }

        /// <summary>
        /// Returns the order's customer price minus the sum of its line totals. With withVat true
        /// it reads CUSTOMERPRICEWITHVAT and ALLPIECESPRICEWITHVAT, otherwise CUSTOMERPRICE and
        /// ALLPIECESPRICE. A customer price of 1000 with lines of 400 and 550 gives 50.
        /// </summary>
        public double CalculateOrderPriceDifference(XPathNodeIterator orderNode, string withVat)
        {
            string moneyField = string.Empty;
            if (GetBoolean(withVat))//bere se CUSTOMERPRICEWITHVAT
                moneyField = "WITHVAT";
            // Moves onto the order element, so the iterator must still be positioned before it.
            // DOCUMENTNUMBER and the customer price element must exist, or SelectSingleNode
            // returns null and reading InnerXml throws.
            orderNode.MoveNext();

            string DOCUMENTNUMBER = orderNode.Current.SelectSingleNode("DOCUMENTNUMBER").InnerXml.Trim();

            decimal priceCustomerWithVat = 0;
            string sPriceCustomerWithVat = orderNode.Current.SelectSingleNode("CUSTOMERPRICE" + moneyField).InnerXml.Trim();
            // Parsed with the current culture first, then again with dots turned into commas, so
            // "12.5" also parses where the decimal separator is a comma. A customer price that
            // fails both attempts stays 0 and is not reported.
            if (!decimal.TryParse(sPriceCustomerWithVat, out priceCustomerWithVat))
                decimal.TryParse(sPriceCustomerWithVat.Replace('.', ','), out priceCustomerWithVat);
            decimal priceProductWithVat = 0;
            XPathNodeIterator nodestop = orderNode.Current.Select("ORDEREDPRODUCTS/ORDEREDPRODUCT/ALLPIECESPRICE" + moneyField);
            string sProductPrice;
            decimal productPrice;
            foreach (XPathNavigator node in nodestop)
            {
                sProductPrice = node.InnerXml.Trim();
                if (decimal.TryParse(sProductPrice, out productPrice) || decimal.TryParse(sProductPrice.Replace('.', ','), out productPrice))
                {
                    priceProductWithVat += productPrice;
                }
                else
                {
                    // A line price that cannot be parsed is reported through
                    // ThrowDataTransformException, naming both the bad value and the order number.
                    ThrowDataTransformException(string.Format("Nelze spočítat cenu položek objednávky {1}, hodnotu {0} se nepodařilo převést na číslo", sProductPrice, DOCUMENTNUMBER));
                }

            }
            decimal diff = priceCustomerWithVat - priceProductWithVat;
            return (double)diff;
        }

        /// <summary>
        /// Prefers the country of the invoice address and falls back to the delivery address when
        /// the invoice address gives no TEXTCODE. Any exception, for example from an empty order
        /// iterator, is swallowed and an empty string is returned.
        /// </summary>
        public string GetCountryTextCode(XPathNodeIterator orderNode)
        {
            string result = string.Empty;
            try
            {
                orderNode.MoveNext();
                XPathNodeIterator accountNode = orderNode.Current.Select("INVOICEADDRESS");
                result = GetCountryTextCodeFromAccount(accountNode);
                if (string.IsNullOrEmpty(result))
                {
                    accountNode = orderNode.Current.Select("DELIVERYADDRESS");
                    result = GetCountryTextCodeFromAccount(accountNode);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Reads COUNTRY/TEXTCODE under the first account node; the result is empty when either
        /// node is missing.
        /// </summary>
        public string GetCountryTextCodeFromAccount(XPathNodeIterator accountNode)
        {
            string result = string.Empty;
            if (accountNode.MoveNext())
            {
                XPathNodeIterator countryNode = accountNode.Current.Select("COUNTRY/TEXTCODE");               
                if (countryNode.MoveNext())
                {
                    result = countryNode.Current.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the ExternalCode of the first DefaultStandardRateMapping entry whose InShopCode
        /// equals the country code exactly (case-sensitive), or an empty string when none matches.
        /// </summary>
        public string GetDefaultVatRateValueByCountry(string CountryTextCode)
        {
            string resultCode = string.Empty;
            List<Mapping> lstMapping = Configuration.DefaultStandardRateMapping.Where(i => i.InShopCode == CountryTextCode).ToList<Mapping>();
            if (lstMapping.Count >= 1)
            {
                resultCode = lstMapping[0].ExternalCode;
            }
            return resultCode;
        }

        public int GetProductTypeForMoneySet()
        {
            return this.preferenceWraper.ProductTypeForMoneySet;
        }
        public int GetProductTypeForMoneyProduct()
        {
            return this.preferenceWraper.ProductTypeForMoneyProduct;
        }

        /// <summary>
        /// Falls back to the DefaultDeliveryTime preference when the text cannot be parsed.
        /// </summary>
        public double GetDeliveryTimeFromMoneySx(string value)
        {
            return GetDeliveryTimeFromMoneySx(value, this.preferenceWraper.DefaultDeliveryTime);
        }
        /// <summary>
        /// Strips a leading "do " in any letter case, keeps the text up to the first space, and
        /// parses it as a number in the current culture. "do 5 days" becomes "5 days", then "5",
        /// which gives 5; "3-5 days" becomes "3-5", which fails and gives defaultValue. value must
        /// not be null.
        /// </summary>
        public double GetDeliveryTimeFromMoneySx(string value, double defaultValue)
        {
            string workWith = value;
            if (workWith.ToUpper().StartsWith("DO "))
                workWith = workWith.Substring(3, workWith.Length - 3);

            int pos = workWith.IndexOf(' ');
            if (pos > 0)
                workWith = workWith.Substring(0, pos);

            double time = 0;
            if (double.TryParse(workWith, out time))
                return time;
            return defaultValue;
        }

        public bool ImportCategoryImg()
        {
            return this.preferenceWraper.ImportCategoryImg;
        }
        /// <summary>
        /// Path.Combine returns fileName alone when it is an absolute path, so the image folder
        /// only applies to relative names.
        /// </summary>
        public string GetFullPathCategoryImg(string fileName)
        {
            return Path.Combine(Configuration.Channels.Import.Locations.SourceFileLocationImgCategory, fileName);
        }

        /// <summary>
        /// Decides whether a product image comes from the database. With database import off the
        /// result is false. With database import on and file import off it is true. With both on it
        /// is true when PrioritizeImageFromDB is set, otherwise only when the product has no file
        /// name (sNonDBName empty).
        /// </summary>
        public bool ImportProductImgFromDB(string sNonDBName)
        {
            bool bImport = false;
            if (this.preferenceWraper.ImportProductImgDB)
            {
                if (this.preferenceWraper.ImportProductImg)
                {
                    if (this.preferenceWraper.PrioritizeImageFromDB)
                        bImport = true;
                    else
                        if (string.IsNullOrEmpty(sNonDBName))
                        bImport = true;
                }
                else
                {
                    bImport = true;
                }
            }
            return bImport;
        }

        /// <summary>
        /// Writes the bytes to the path and reports success; any I/O error yields false.
        /// File.OpenWrite does not truncate an existing file, which is why SaveFileFromDB deletes
        /// the old file before calling this.
        /// </summary>
        private bool SaveData(string FileNamePath, byte[] Data)
        {
            try
            {
                using (FileStream fs = File.OpenWrite(FileNamePath))
                {
                    using (BinaryWriter writer = new BinaryWriter(fs))
                    {
                        writer.Write(Data);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes every file in FilePath that matches FileName used as a search pattern, so
        /// wildcard characters in the name widen the match. Errors such as a missing folder are
        /// ignored.
        /// </summary>
        private void DeleteFile(string FilePath, string FileName)
        {
            try
            {
                string[] paths = Directory.GetFiles(FilePath, FileName);
                for (int i = 0; i < paths.Length; i++)
                {
                    File.Delete(paths[i]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resolves both paths to full form and checks, case-insensitively, that the path starts
        /// with the folder plus a trailing separator. The separator stops "C:\img" from accepting
        /// "C:\img2\a.png". An empty folder means the working directory, and a name that climbs out
        /// with ".." or a path that cannot be resolved gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFull += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tests whether Data may be a file path. It must be at least five characters long, its
        /// first character must not be '0', its second must not be 'x', and it must not start with
        /// "Error".
        /// </summary>
        private bool TestByteFileByNameInternalBytes(string Data)
        {
            if ((Data.Length >= 2) && ((Data[0] != '0') && (Data[1] != 'x')))//nejsou data typu pointer - bez velikosti
            {
                if ((Data.Length >= 5) && (Data.Substring(0, 5) != "Error"))//nejsou to ERROR data, ktere jsou vraceny z Money
                {
                    // nastal priklad, kdy v DB byl dulezitejsi Data atribut s nulami a pod timto adresaren byl fyzicky soubor
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when the file exists with exactly Size bytes, the exception text
        /// when FileInfo fails, and a fixed mismatch message otherwise, including when the file is
        /// missing.
        /// </summary>
        private string TestByteFileByNameInternalSize(String FileName, int Size)
        {
            try
            {
                FileInfo fi = new FileInfo(FileName); //otevře soubor
                if (fi.Exists && (fi.Length == Size))  // a porovná jeho velikost
                    return string.Empty;
            }
            catch (Exception err)
            {
                return err.ToString();
            }
            return "Nesouhlasí velikost souboru a požadovaná velikost!";
        }

        /// <summary>
        /// Combines both checks for the fallback branch of SaveFileFromDB and drops the mismatch
        /// message.
        /// </summary>
        private bool TestByteFileByName(string Data, int Size)
        {
            if (TestByteFileByNameInternalBytes(Data))
            {
                if (TestByteFileByNameInternalSize(Data, Size) == string.Empty)
                    return true;                    
           }
 
            return false;            
        }

        /// <summary>
        /// Saves one file read from the database into SourceFileLocationFromDB under sFileName and
        /// returns the full path, or an empty string on any failure. DataAttribute "DataInFile;N"
        /// means Data is the path of an existing file of N bytes; "DataInString;N" means Data is
        /// base64 text of N bytes. Without a usable attribute a Size threshold chooses between the
        /// two. A mismatch between Size and N is logged but does not stop the save.
        /// </summary>
        public string SaveFileFromDB(string sFileName, int Size, string Data, string DataAttribute)
        {
            // A zero size or empty data means there is nothing to store.
            if ((Size == 0) || (string.IsNullOrEmpty(Data)))
                return string.Empty;
            bool fromFile = false;
            byte[] bData = null;
            int FileSize = 0;
            bool dataFormatOk = false;
            if (!string.IsNullOrEmpty(DataAttribute))
            {
                string[] args = DataAttribute.Split(';');
                // Exactly two parts are required; "DataInString" alone or with a third part goes
                // straight to the fallback.
                if ((args != null) && (args.Length == 2))
                {
                    if (args[0] == "DataInFile")
                    {
                        fromFile = true;
                        dataFormatOk = true;
                    }
                    else if (args[0] == "DataInString")
                    {
                        fromFile = false;
                        dataFormatOk = true;
                    }
                    // Runs whenever the size part is numeric. With an unrecognised kind it takes
                    // the base64 branch while dataFormatOk stays false, so the fallback below runs
                    // as well.
                    if (int.TryParse(args[1], out FileSize))
                    {                        
                        if (fromFile)
                        {
                            #region soubor je v Data
                            // In file mode Data must look like a path and the file must have
                            // exactly the attribute's byte count; either failure is logged and
                            // aborts the save.
                            if (!TestByteFileByNameInternalBytes(Data))
                            {
                                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Selhalo načtení souboru zboží({0}): {1}", sFileName, Data));
                                return string.Empty;
                            }
                            {
                                string result = TestByteFileByNameInternalSize(Data, FileSize);
                                if (result != string.Empty)
                                {
                                    LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Selhalo načtení souboru zboží({0}): {1}", sFileName, result));
                                    return string.Empty;
                                }
                            }
                            // Only logged: the attribute's size governs, and a different database
                            // Size does not block the save.
                            if (Size != FileSize)
                            {
                                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Při načtení souboru zboží({0}) neodpovídá velikost v DB({1}) a velikost souboru({2})", sFileName, Size, FileSize));
                            }
                            #endregion
                        }
                        else
                        {
                            // prevod na byte
                            #region data jsou z base64 prevest na bin
                            try
                            {
                                // Bad base64 raises FormatException here, which is logged and ends
                                // the call with an empty string.
                                bData = System.Convert.FromBase64String(Data);
                            }
                            catch (Exception err)
                            {
                                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Selhalo načtení souborových dat zboží({0}): {1}", sFileName, err.ToString()));
                                return string.Empty;
                            }
                            // A mismatch between the decoded length, the attribute size and Size
                            // is only logged; the decoded bytes are still written.
                            if ((bData.Length != FileSize) || (Size != FileSize))
                            {
                                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Při načtení souborových dat zboží({0}) neodpovídá velikost v DB({1}), velikost dat v xml({2}) a velikost dat({3})", sFileName, Size, FileSize, bData.Length));
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // A non-numeric size part sends the call to the fallback.
                        dataFormatOk = false;
                    }
                }
            }
            if (!dataFormatOk)
            {
                // Fallback. When a threshold is set (not int.MaxValue) and Size reaches it, Data
                // is taken as a temporary file path that must exist with exactly Size bytes;
                // otherwise Data is decoded as base64 and must be exactly Size bytes. With a
                // threshold of 1000, Size 5000 takes the file branch and Size 200 the base64
                // branch.
                if ((preferenceWraper.SizeByteDBArrayToTempFile != int.MaxValue) && (preferenceWraper.SizeByteDBArrayToTempFile <= Size))
                {
                    //soubor je ulozen v dbEngine
                    if (TestByteFileByName(Data, Size))
                    {
                        fromFile = true;                                               
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    //soubor je ulozen v dbEngine
                    bData = System.Convert.FromBase64String(Data);
                    // In this branch a FormatException from bad base64 is not caught and leaves
                    // the method.
                    if (bData.Length != Size)
                    {
                        return string.Empty;
                    }
                }
            }

            // Errors while creating the folder are ignored; a folder that still does not exist
            // makes the later save fail and return an empty string.
            string FilePath = Configuration.Channels.Import.Locations.SourceFileLocationFromDB;
            try
            {
                if (!Directory.Exists(FilePath))
                    Directory.CreateDirectory(FilePath);
            }
            catch { }

            // Checked after combining, so an empty name, an absolute name or one that climbs out
            // of the folder is logged and rejected.
            string dest = Path.Combine(FilePath, sFileName);
            if (string.IsNullOrEmpty(sFileName) || !IsPathInsideFolder(FilePath, dest))
            {
                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Název souboru zboží({0}) neodpovídá cílovému adresáři.", sFileName));
                return string.Empty;
            }

            // vymazani jiz existujicich souboru        
            DeleteFile(FilePath, sFileName);

            // Old files of the same name were deleted just before this, so the move does not hit
            // an existing target and a write leaves no trailing bytes of a longer old file.
            if (fromFile)
            {
                // The file is moved, not copied, so the source named by Data is gone afterwards;
                // if the move fails, the method returns an empty string.
                FileInfo file = new FileInfo(Data);               
                try
                {
                    file.MoveTo(dest);
                    return dest;
                }
                catch 
                {
                    // pokus o kopirovani made v MoveTo, muze selhat
                }                
            }
            else
            {
                // soubor byl z base64 prevede na pole              
                if (SaveData(dest, bData))
                {
                    return dest;
                }               
            }
            return string.Empty; 
        }

        /// <summary>
        /// Images and attachments both go through SaveFileFromDB unchanged.
        /// </summary>
        public string SaveProductImgFromDB(string sFileName, int Size, string Data, string DataAttribute)
        {
            return SaveFileFromDB(sFileName, Size, Data, DataAttribute);
        }

        public string SaveProductAttachmentFromDB(string sFileName, int Size, string Data, string DataAttribute)
        {
            return SaveFileFromDB(sFileName, Size, Data, DataAttribute);
        }

        /// <summary>
        /// When ImportProductImgFromDB says the database image applies, looks up the path stored
        /// for GUIDefaultDBImage in relationTable by TranslateExternalIDAsImgFilePath, and a found
        /// path wins. Otherwise, with file import on and a file name given, returns that name in
        /// the product image folder; in all other cases it returns an empty string.
        /// </summary>
        public string GetFullPathProductImg(string fileName, string GUIDefaultDBImage, string relationTable)
        {
            if (ImportProductImgFromDB(fileName))
            {
                string directPath = this.TryTranslateExternalID(GUIDefaultDBImage, relationTable);
                if (!string.IsNullOrEmpty(directPath))
                    return directPath;
            }
            if ((preferenceWraper.ImportProductImg) && (!string.IsNullOrEmpty(fileName)))
            {
                return Path.Combine(Configuration.Channels.Import.Locations.SourceFileLocationImgProduct, fileName);
            }
            else
            {
                return string.Empty;
            }
        }

        public bool ImportProductFilesImgFromDB()
        {
            return this.preferenceWraper.ImportProductImgDB;
        }

        public bool ImportProductAttachmentFromDB()
        {
            return this.preferenceWraper.ImportProductAttachmentDB;
        }

        public bool UseAdrKeyCustomer()
        {
            return this.preferenceWraper.UseAdrKeyCustomer;
        }

        public bool UseAdrKeySendNews()
        {
            return this.preferenceWraper.UseAdrKeySendNews;
        }

        public string AdrKeyCustomer()
        {
            return this.preferenceWraper.AdrKeyCustomer;
        }

        public string AdrKeySendNews()
        {
            return this.preferenceWraper.AdrKeySendNews;
        }

        public bool OrderCustomerAsFirm()
        {
            return this.preferenceWraper.OrderCustomerAsFirm;
        }

        public bool OrderCurrencyToDefaultCurrency()
        {
            return this.preferenceWraper.OrderCurrencyToDefaultCurrency;
        }
        /// <summary>
        /// Negated form of the preference, so a caller can test either sense directly; the same
        /// pairing is used for the Coupled/Component getters below.
        /// </summary>
        public bool OrderCurrencyNotToDefaultCurrency()
        {
            return !this.preferenceWraper.OrderCurrencyToDefaultCurrency;
        }

        public bool UseKatKeyRoot()
        {
            return this.preferenceWraper.UseKatKeyRoot;
        }
        public string KatKeyRoot()
        {
            return this.preferenceWraper.KatKeyRoot;
        }

        public bool UseProductKeyElectornic()
        {
            return this.preferenceWraper.UseProductKeyElectornic;
        }
        public string ProductKeyElectornic()
        {
            return this.preferenceWraper.ProductKeyElectornic;
        }

        public bool UseProductKeyService()
        {
            return this.preferenceWraper.UseProductKeyService;
        }
        public string ProductKeyService()
        {
            return this.preferenceWraper.ProductKeyService;
        }

        public bool UseProductKeySeconhand()
        {
            return this.preferenceWraper.UseProductKeySeconhand;
        }
        public string ProductKeySeconhand()
        {
            return this.preferenceWraper.ProductKeySeconhand;
        }

        public bool UseProductKeyReconditioned()
        {
            return this.preferenceWraper.UseProductKeyReconditioned;
        }
        public string ProductKeyReconditioned()
        {
            return this.preferenceWraper.ProductKeyReconditioned;
        }

        public bool UseProductKeyDamaged()
        {
            return this.preferenceWraper.UseProductKeyDamaged;
        }
        public string ProductKeyDamaged()
        {
            return this.preferenceWraper.ProductKeyDamaged;
        }

        /// <summary>
        /// Returns the code of the first true flag in the order electronic "1", service "2",
        /// second-hand "3", reconditioned "4", damaged "5", or "0" when none is set. Service and
        /// damaged both true give "2".
        /// </summary>
        public string GetProductKindByProductKeys(bool bKindElectornic, bool bKindService, bool bKindSeconhand, bool bKindReconditioned, bool bKindDamaged)
        {
            if (bKindElectornic)
                return "1";
            if (bKindService)
                return "2";
            if (bKindSeconhand)
                return "3";
            if (bKindReconditioned)
                return "4";
            if (bKindDamaged)
                return "5";
            return "0";
        }

        public bool AlternativaIsCoupled()
        {
            return this.preferenceWraper.AlternativaIsCoupled;
        }
        public bool AlternativaIsComponent()
        {
            return !this.preferenceWraper.AlternativaIsCoupled;
        }

        public bool DoplnekIsCoupled()
        {
            return this.preferenceWraper.DoplnekIsCoupled;
        }
        public bool DoplnekIsComponent()
        {
            return !this.preferenceWraper.DoplnekIsCoupled;
        }

        public bool NahradaIsCoupled()
        {
            return this.preferenceWraper.NahradaIsCoupled;
        }
        public bool NahradaIsComponent()
        {
            return !this.preferenceWraper.NahradaIsCoupled;
        }
       
        public string KeyAltCoupled()
        {
            return this.preferenceWraper.KeyAltCoupled;
        }

        /// <summary>
        /// Maps the configured key to a significance code: "alt" gives "5", "dop" "3", "dopEx" "4"
        /// and "skup" "6". Any other value, including null, falls back to "5".
        /// </summary>
        public string KeyAltCoupledAsXmlSignificance()
        {
            switch (this.preferenceWraper.KeyAltCoupled)
            {
                case "alt":
                    return "5";
                case "dop":
                    return "3";
                case "dopEx":
                    return "4";
                case "skup":
                    return "6";
            }
            return "5";
        }

        public string KeyAltComponent()
        {
            return this.preferenceWraper.KeyAltComponent;
        }
        
        public string KeyDoplCoupled()
        {
            return this.preferenceWraper.KeyDoplCoupled;
        }

        /// <summary>
        /// Same table as KeyAltCoupledAsXmlSignificance, but an unknown or null value falls back to
        /// "3".
        /// </summary>
        public string KeyDoplCoupledAsXmlSignificance()
        {
            switch (this.preferenceWraper.KeyDoplCoupled)
            {
                case "alt":
                    return "5";
                case "dop":
                    return "3";
                case "dopEx":
                    return "4";
                case "skup":
                    return "6";
            }
            return "3";
        }

        public string KeyDoplComponent()
        {
            return this.preferenceWraper.KeyDoplComponent;
        }

        public string KeyNahrCoupled()
        {
            return this.preferenceWraper.KeyNahrCoupled;
        }

        /// <summary>
        /// Same table again, with "4" as the fallback.
        /// </summary>
        public string KeyNahrCoupledAsXmlSignificance()
        {
            switch (this.preferenceWraper.KeyNahrCoupled)
            {
                case "alt":
                    return "5";
                case "dop":
                    return "3";
                case "dopEx":
                    return "4";
                case "skup":
                    return "6";
            }
            return "4";
        }

        public string KeyNahrComponent()
        {
            return this.preferenceWraper.KeyNahrComponent;
        }

        public bool UseAltProductAsComponent()
        {
            return this.preferenceWraper.UseAltProductAsComponent;
        }
        public bool UseDoplProductAsComponent()
        {
            return this.preferenceWraper.UseDoplProductAsComponent;
        }
        public bool UseNahrProductAsComponent()
        {
            return this.preferenceWraper.UseNahrProductAsComponent;
        }

        /// <summary>
        /// Each component kind that is present (count above zero) votes according to its
        /// preference: "konf" marks a kit and "nekonf" a set, while other values add nothing. A kit
        /// beats a set. With neither, the result is "3" when the product is itself a component of a
        /// kind whose Use…ProductAsComponent preference is on, else "0". Two alternatives set to
        /// "nekonf" plus one substitute set to "konf" give "2".
        /// </summary>
        public string GetProductTypeByComponentProperty(int AlternativeComponentCount, int SubstituteComponentCount, int SupplementComponentCount, bool ISAlternativeComponent, bool ISSubstituteComponent, bool ISSupplementComponent)
        {
            bool bConfigurationSet = false;
            bool bConstructionKitSet = false;
            if (AlternativeComponentCount > 0)
            {
                switch (this.preferenceWraper.KeyAltComponent)
                {
                    case "konf":
                        bConstructionKitSet = true;
                        break;
                    case "nekonf":
                        bConfigurationSet = true;
                        break;
                }
            }
            if (SubstituteComponentCount > 0)
            {
                switch (this.preferenceWraper.KeyNahrComponent)
                {
                    case "konf":
                        bConstructionKitSet = true;
                        break;
                    case "nekonf":
                        bConfigurationSet = true;
                        break;
                }
            }
            if (SupplementComponentCount > 0)
            {
                switch (this.preferenceWraper.KeyDoplComponent)
                {
                    case "konf":
                        bConstructionKitSet = true;
                        break;
                    case "nekonf":
                        bConfigurationSet = true;
                        break;
                }
            }

            if (bConstructionKitSet)
            {
                return "2";//kit
            }
            else if (bConfigurationSet)
            {
                return "1";//set
            }
            else if ((ISAlternativeComponent && this.UseAltProductAsComponent())
                || (ISSubstituteComponent && this.UseNahrProductAsComponent())
                || (ISSupplementComponent && this.UseDoplProductAsComponent()))
            {
                return "3";
            }

            return "0";
        }

        /// <summary>
        /// Picks one of the four code columns by the preference name (exact, case-sensitive match);
        /// an unknown or empty preference returns Kod.
        /// </summary>
        public string MapCatalogueNumberFromDB(string Kod, string Katalog, string Carovykod, string PLU)
        {

            switch (this.preferenceWraper.MapCatalogueNumber)
            {
                case "Kod":
                    return Kod;
                case "Katalog":
                    return Katalog;
                case "CarovyKod":
                    return Carovykod;
                case "PLU":
                    return PLU;
            }
            return Kod;
        }

        /// <summary>
        /// Same selection for EAN; the fallback is Carovykod.
        /// </summary>
        public string MapEANFromDB(string Kod, string Katalog, string Carovykod, string PLU)
        {

            switch (this.preferenceWraper.MapEAN)
            {
                case "Kod":
                    return Kod;
                case "Katalog":
                    return Katalog;
                case "CarovyKod":
                    return Carovykod;
                case "PLU":
                    return PLU;
            }
            return Carovykod;
        }

        /// <summary>
        /// Same selection for ISBN; the fallback is PLU.
        /// </summary>
        public string MapISBNFromDB(string Kod, string Katalog, string Carovykod, string PLU)
        {

            switch (this.preferenceWraper.MapISBN)
            {
                case "Kod":
                    return Kod;
                case "Katalog":
                    return Katalog;
                case "CarovyKod":
                    return Carovykod;
                case "PLU":
                    return PLU;
            }
            return PLU;
        }

        /// <summary>
        /// Returns the argument named by DBOption with an exact, case-sensitive match; an unknown
        /// or empty option returns DefaultValue, which each public caller chooses.
        /// </summary>
        private string MapProductTextsFromDB(string DBOption, string DefaultValue
            , string Nazev
            , string HtmlPopis1
            , string HtmlPopis2
            , string HtmlPopis3
            , string HtmlPopis1_Popis
            , string HtmlPopis2_Popis
            , string HtmlPopis3_Popis
            , string Popis1
            , string Popis2
            , string Popis3
            , string Popis1_Popis
            , string Popis2_Popis
            , string Popis3_Popis
            , string Poznamka)
        {

            switch (DBOption)
            {
                case "Nazev":
                    return Nazev;
                case "HtmlPopis1":
                    return HtmlPopis1;
                case "HtmlPopis2":
                    return HtmlPopis2;
                case "HtmlPopis3":
                    return HtmlPopis3;
                case "HtmlPopis1_Popis":
                    return HtmlPopis1_Popis;
                case "HtmlPopis2_Popis":
                    return HtmlPopis2_Popis;
                case "HtmlPopis3_Popis":
                    return HtmlPopis3_Popis;
                case "Popis1":
                    return Popis1;
                case "Popis2":
                    return Popis2;
                case "Popis3":
                    return Popis3;
                case "Popis1_Popis":
                    return Popis1_Popis;
                case "Popis2_Popis":
                    return Popis2_Popis;
                case "Popis3_Popis":
                    return Popis3_Popis;
                case "Poznamka":
                    return Poznamka;
            }
            return DefaultValue;
        }
        public string MapProductNameFromDB(
            string Nazev
            , string HtmlPopis1
            , string HtmlPopis2
            , string HtmlPopis3
            , string HtmlPopis1_Popis
            , string HtmlPopis2_Popis
            , string HtmlPopis3_Popis
            , string Popis1
            , string Popis2
            , string Popis3
            , string Popis1_Popis
            , string Popis2_Popis
            , string Popis3_Popis
            , string Poznamka)
        {
            // A product name falls back to Nazev.
            return MapProductTextsFromDB(this.preferenceWraper.MapProductName, Nazev, Nazev, HtmlPopis1, HtmlPopis2, HtmlPopis3, HtmlPopis1_Popis, HtmlPopis2_Popis, HtmlPopis3_Popis, Popis1, Popis2, Popis3, Popis1_Popis, Popis2_Popis, Popis3_Popis, Poznamka);
        }
        public string MapProductDescriptionFromDB(
            string Nazev
            , string HtmlPopis1
            , string HtmlPopis2
            , string HtmlPopis3
            , string HtmlPopis1_Popis
            , string HtmlPopis2_Popis
            , string HtmlPopis3_Popis
            , string Popis1
            , string Popis2
            , string Popis3
            , string Popis1_Popis
            , string Popis2_Popis
            , string Popis3_Popis
            , string Poznamka)
        {
            // A description falls back to HtmlPopis1.
            return MapProductTextsFromDB(this.preferenceWraper.MapProductDescription, HtmlPopis1, Nazev, HtmlPopis1, HtmlPopis2, HtmlPopis3, HtmlPopis1_Popis, HtmlPopis2_Popis, HtmlPopis3_Popis, Popis1, Popis2, Popis3, Popis1_Popis, Popis2_Popis, Popis3_Popis, Poznamka);
        }

        public string MapProductEnhancedDescriptionFromDB(
            string Nazev
            , string HtmlPopis1
            , string HtmlPopis2
            , string HtmlPopis3
            , string HtmlPopis1_Popis
            , string HtmlPopis2_Popis
            , string HtmlPopis3_Popis
            , string Popis1
            , string Popis2
            , string Popis3
            , string Popis1_Popis
            , string Popis2_Popis
            , string Popis3_Popis
            , string Poznamka)
        {
            // An enhanced description falls back to HtmlPopis2.
            return MapProductTextsFromDB(this.preferenceWraper.MapProductEnhancedDescription, HtmlPopis2, Nazev, HtmlPopis1, HtmlPopis2, HtmlPopis3, HtmlPopis1_Popis, HtmlPopis2_Popis, HtmlPopis3_Popis, Popis1, Popis2, Popis3, Popis1_Popis, Popis2_Popis, Popis3_Popis, Poznamka);
        }

        /// <summary>
        /// The name is lower-cased to match the keys built by InitMapping, so lookups ignore case;
        /// a null name throws at ToLower.
        /// </summary>
        public bool ExistFlagMapping(string FlagName)
        {
            if (MappingFlags.ContainsKey(FlagName.ToLower()))
            {
                return true;
            }
            return false;
        }

        public bool ExistOwnFieldsMapping(string FieldName)
        {
            if (MappingOwnFields.ContainsKey(FieldName.ToLower()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for mapped flags whose prefix type is ProductKey; unmapped names give false.
        /// </summary>
        public bool IsFlagMappingProductKey(string FlagName)
        {
            string FlagNameLower = FlagName.ToLower();
            if (MappingFlags.ContainsKey(FlagNameLower))
            {                
                return (MappingFlags[FlagNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey);
            }
            return false;            
        }

        public bool IsOwnFieldMappingProductKey(string FieldName)
        {
            string FieldNameLower = FieldName.ToLower();
            if (MappingOwnFields.ContainsKey(FieldNameLower))
            {
                return (MappingOwnFields[FieldNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey);
            }
            return false;
        }

        public bool IsFlagMappingUserData(string FlagName)
        {
            string FlagNameLower = FlagName.ToLower();
            if (MappingFlags.ContainsKey(FlagNameLower))
            {
                return (MappingFlags[FlagNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.UserData);
            }
            return false;
        }      

        public bool IsOwnFieldMappingUserData(string FieldName)
        {
            string FieldNameLower = FieldName.ToLower();
            if (MappingOwnFields.ContainsKey(FieldNameLower))
            {
                return (MappingOwnFields[FieldNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.UserData);
            }
            return false;
        }      

        /// <summary>
        /// For ProductKey flags this is "b" plus the InShop code; for other types it is the code
        /// after the prefix. Unmapped names give an empty string.
        /// </summary>
        public string GetFlagMappingMoneyCode(string FlagName)
        {
            string FlagNameLower = FlagName.ToLower();
            if (MappingFlags.ContainsKey(FlagNameLower))
            {
                return MappingFlags[FlagNameLower].MoneyCode;
            }
            return string.Empty;          
        }


        /// <summary>
        /// User data of the current product, keyed by element name plus "_" plus catalogue number;
        /// each PrepareUserDataDictionary call replaces it.
        /// </summary>
        private Dictionary<string, string> _currentUserDataMapping = null;
        /// <summary>
        /// Parses the UserData XML and stores the text of every element other than UserData under
        /// "name_catalogue". "&lt;UserData&gt;&lt;Color&gt;red&lt;/Color&gt;&lt;/UserData&gt;" with
        /// catalogue "A1" stores "red" under "Color_A1". Malformed XML or a repeated element name
        /// stops parsing without a report, keeping the entries read so far.
        /// </summary>
        public void PrepareUserDataDictionary(string UserData, string CatalogueNumber)
        {
            // The previous product's entries are dropped even if parsing then fails.
            _currentUserDataMapping = new Dictionary<string, string>();
            
            try
            {
                using (XmlReader xLocalReader = XmlReader.Create(new StringReader(UserData)))
                {
                    while (xLocalReader.Read())
                    {
                        if (xLocalReader.NodeType == XmlNodeType.Element)
                        {
                            if (xLocalReader.LocalName != "UserData")
                            {
                                string LocalName = xLocalReader.LocalName;
                                string Value = null;
                                try
                                {
                                    // ReadString consumes the element's text, so the outer Read
                                    // loop continues after it; a failure here skips only this
                                    // element.
                                    Value = xLocalReader.ReadString();
                                }
                                catch
                                {
                                }
                                if (Value != null)
                                {
                                    _currentUserDataMapping.Add(LocalName + "_" + CatalogueNumber, Value);                               
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties the dictionary but keeps the instance; lookups return empty strings until the
        /// next PrepareUserDataDictionary call.
        /// </summary>
        public void ClearUserDataDictionary()
        {
            if (_currentUserDataMapping != null)
            {
                _currentUserDataMapping.Clear();
            }            
        }

        /// <summary>
        /// Returns user data only for flags mapped with the UserData type. The key is the mapping's
        /// code plus "_" plus CatalogueNumber, matched case-sensitively against element names; code
        /// "Color" with "A1" looks up "Color_A1". The result is empty when the flag is unmapped, of
        /// another type, not yet prepared, or missing.
        /// </summary>
        public string GetValueFlagMappingFromUserDataDictionary(string FlagName, string CatalogueNumber)
        {
            string FlagNameLower = FlagName.ToLower();
            if (MappingFlags.ContainsKey(FlagNameLower))
            {
                if (MappingFlags[FlagNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.UserData)
                {
                    if (_currentUserDataMapping != null)
                    {
                        string key = MappingFlags[FlagNameLower].MoneyCode + "_" + CatalogueNumber;
                        if (_currentUserDataMapping.ContainsKey(key))
                        {
                            return _currentUserDataMapping[key];
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetValueFlagMappingFromUserDataDictionary, through the own-field
        /// mappings.
        /// </summary>
        public string GetValueOwnFieldMappingFromUserDataDictionary(string FieldName, string CatalogueNumber)
        {
            string FieldNameLower = FieldName.ToLower();
            if (MappingOwnFields.ContainsKey(FieldNameLower))
            {
                if (MappingOwnFields[FieldNameLower].Type == MoneySxPropertyPrefixMapping.ePropertyMapping.UserData)
                {
                    if (_currentUserDataMapping != null)
                    {
                        string key = MappingOwnFields[FieldNameLower].MoneyCode + "_" + CatalogueNumber;
                        if (_currentUserDataMapping.ContainsKey(key))
                        {
                            return _currentUserDataMapping[key];
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Splits a "type_guid" preference at its first underscore and returns the part before it;
        /// "abc_123" gives "abc". A value without an underscore gives an empty string, and a null
        /// value throws.
        /// </summary>
        private string GetTypeFromMapDimensions(string MapDimension)
        {
            int indexOfUnderscore = MapDimension.IndexOf("_");
            if ((indexOfUnderscore != -1) && (!string.IsNullOrEmpty(MapDimension)))
            {
                return MapDimension.Substring(0, indexOfUnderscore);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns everything after the first underscore, so further underscores remain: "a_b_c"
        /// gives "b_c".
        /// </summary>
        private string GetGuidFromMapDimensions(string MapDimension)
        {
            int indexOfUnderscore = MapDimension.IndexOf("_");
            if ((indexOfUnderscore != -1) && (!string.IsNullOrEmpty(MapDimension)))
            {
                return MapDimension.Substring(indexOfUnderscore + 1);
            }
            return string.Empty;
        }

        public bool UseMapSizeToPropertyHeight()
        {
            return this.preferenceWraper.UseMapSizeToPropertyHeight;            
        }

        /// <summary>
        /// Type and GUID parts of the height preference; width, length and weight below follow the
        /// same pattern.
        /// </summary>
        public string GetTypeMapSizeToPropertyHeight()        
        {                       
            return GetTypeFromMapDimensions(this.preferenceWraper.MapSizeToPropertyHeight);
        }
        public string GetGUIDMapSizeToPropertyHeight()
        {
            return GetGuidFromMapDimensions(this.preferenceWraper.MapSizeToPropertyHeight);
        }

        public bool UseMapSizeToPropertyWidth()
        {
            return this.preferenceWraper.UseMapSizeToPropertyWidth;
        }

        public string GetTypeMapSizeToPropertyWidth()
        {
            return GetTypeFromMapDimensions(this.preferenceWraper.MapSizeToPropertyWidth);
        }
        public string GetGUIDMapSizeToPropertyWidth()
        {
            return GetGuidFromMapDimensions(this.preferenceWraper.MapSizeToPropertyWidth);
        }

        public bool UseMapSizeToPropertyLength()
        {
            return this.preferenceWraper.UseMapSizeToPropertyLength;
        }

        public string GetTypeMapSizeToPropertyLength()
        {
            return GetTypeFromMapDimensions(this.preferenceWraper.MapSizeToPropertyLength);
        }
        public string GetGUIDMapSizeToPropertyLength()
        {
            return GetGuidFromMapDimensions(this.preferenceWraper.MapSizeToPropertyLength);
        }

        public bool UseMapSizeToPropertyWeight()
        {
            return this.preferenceWraper.UseMapSizeToPropertyWeight;
        }

        public string GetTypeMapSizeToPropertyWeight()
        {
            return GetTypeFromMapDimensions(this.preferenceWraper.MapSizeToPropertyWeight);
        }
        public string GetGUIDMapSizeToPropertyWeight()
        {
            return GetGuidFromMapDimensions(this.preferenceWraper.MapSizeToPropertyWeight);
        }

        /// <summary>
        /// Delegates to the base helper, using "." as the separator it searches for.
        /// </summary>
        public int StringNormalizeLastIndexOfDot(string str)
        {            
            return base.StringNormalizeLastIndexOf(str, ".");
        }


        /// <summary>
        /// A value that base.GetBoolean cannot convert is logged with the product's catalogue
        /// number and yields false, so the transformation continues.
        /// </summary>
        public bool GetBoolean(string expression, string catNumber)
        {
            bool ret = false;
            try
            {
                ret = base.GetBoolean(expression);
            }
            catch (Exception ex)
            {
                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Hodnotu \"{0}\" u výrobku {1} nelze převést na boolean({2}): ", expression, catNumber, ex.ToString()));               
            }
            return ret;
        }
        /// <summary>
        /// Commas are turned into dots before base.GetNumber, so "12,5" is passed on as "12.5".
        /// Empty input or a failed conversion returns Int32.MinValue (-2147483648) instead of
        /// throwing.
        /// </summary>
        public double GetNumber(string number, string catNumber)
        {
            double ret = System.Int32.MinValue;
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    if (number.IndexOf(',') != (-1))
                    {
                        number = number.Replace(',', '.');
                    }
                    ret = base.GetNumber(number);
                }
                catch (Exception ex)
                {
                    LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Hodnotu \"{0}\" u výrobku {1} nelze převést na číslo({2}): ", number, catNumber, ex.ToString()));
                }
            }
            return ret;
        }

        /// <summary>
        /// Parses with the current culture; a null or unparseable value is logged and
        /// DateTime.MinValue is used. Either way the result is the DateTime formatted in the
        /// current culture, not the input text.
        /// </summary>
        public string GetDate(string dateTime, string catNumber)
        {
            DateTime ret = DateTime.MinValue;
            try
            {
                ret = DateTime.Parse(dateTime);
            }
            catch (Exception ex)
            {
                LogManager.TransformMessage(MessageType.LogAndAdd, string.Format("Hodnotu \"{0}\" u výrobku {1} nelze převést na datum({2}): ", dateTime, catNumber, ex.ToString()));
            }
            return ret.ToString();
        }

    }
}
