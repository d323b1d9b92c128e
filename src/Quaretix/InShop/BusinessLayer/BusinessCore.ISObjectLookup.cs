/*
 * Turns numeric ISObject type codes, external IDs, names and primary keys into business objects
 * and collections, holds the exchange and export mode flags, and recalculates product ordering by
 * price. Most type-driven methods share one chain: they resolve an ISObjectType, upper-case its
 * config name, look it up in Config.BusinessObjects or Config.Collections, load the configured
 * assembly, and create the configured type by reflection with this core as the first constructor
 * argument. The CollectionStore hashtable is a shared cache. It holds exchange-mode collections
 * and external-ID maps under different key shapes until ClearCollectionStore empties it. The
 * price-ordering methods run a fixed sequence of stored procedures and then repeat a per-context
 * step for each price context row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {
        #region --- public methods ---

        /// <summary>
        /// Vrati vlastnost <code>property</code> podle daneho klice
        /// </summary>
        /// <param name="UniqueID">Vlastni externi ID dane instance vlastnosti</param>
        /// <returns><code>Property</code></returns>
        public Quaretix.InShop.BusinessLayer.Property GetProperty(string UniqueID)
        {
            // In server mode outside exchange, properties come from the in-memory fast searcher by
            // external ID; in every other case each call builds a Property from its external ID.
            if (_ServerMode && ! _ForExchange)
            {
                FastSearcheableCollection<Property> coll = GetFastSearcher<Property>();
                return coll.FindByExternalID(UniqueID);
            }
            else
            {
                Property v_prop = null;
                try
                {
                    // If the property does not exist, the constructor throws EdbItmNotExists; the
                    // catch below turns that into a null result, so callers test for null instead
                    // of catching.
                    v_prop = new Property(this, UniqueID, 1, true);
                }
                catch (EdbItmNotExists)
                {
                    v_prop = null;
                }
                return v_prop;
            }
        }




        /// <summary>
        /// Vrati kolekci skupin vlastnosti
        /// </summary>
        /// <returns><code>PropertyGroupCollection</code></returns>
        public PropertyGroupCollection GetPropertyGroups(bool WithLangAttrs)
        {
            // The collection is created under the config key PropertyGroups; ForCurrentLang is set
            // on its dynamic SQL only when WithLangAttrs is true, otherwise the collection keeps
            // its default SQL setting.
            PropertyGroupCollection Colm = new PropertyGroupCollection(this, "PropertyGroups");
            if (WithLangAttrs) Colm.DynamicSql.ForCurrentLang = true;
            return Colm;
        }

        /// <summary>
        /// Vytvari skupinu vlastnosti nikoliv jen v kolekci, ale napriklad i v XML schematu
        /// </summary>
        /// <returns><code>PropertyGroup</code></returns>
        public Quaretix.InShop.BusinessLayer.PropertyGroup CreatePropertyGroup()
        {
            // Creation uses the one-argument constructor, while GetPropertyGroup uses the (core,
            // ID) overload to load an existing group.
            return new PropertyGroup(this);
        }

        /// <summary>
        /// Vrati skupinu vlastnosti podle daneho ID
        /// </summary>
        /// <param name="IDPropertyGroup">IDPropertyGroup</param>
        /// <returns><code>PropertyGroup</code></returns>
        public Quaretix.InShop.BusinessLayer.PropertyGroup GetPropertyGroup(int IDPropertyGroup)
        {
            // Unlike GetComponentGroup, no EdbItmNotExists is caught here, so whatever the
            // constructor throws for an unknown ID reaches the caller.
            return new PropertyGroup(this, IDPropertyGroup);
        }

        /// <summary>
        /// Nazev:      GetISObjectByType
        /// Popis:      Vrací objekt podle ISObject typu.        
        /// Upozorneni: Objekt je urcen predevsim pro volani Update().
        /// </summary>
        /// <param name="PrimaryKey">ID</param>
        public BaseBusinessObject GetISObjectByType(int Type, int PrimaryKey)
        {
            // Resolution chain: type code, then ISObjectType, then its upper-cased ConfigName,
            // then the BusinessObjectConfig, then the assembly and item type loaded by reflection,
            // and finally an instance built from (core, PrimaryKey).
            try
            {
                ISObjectType objectType      = new ISObjectType(this, Type);
                String configName         = objectType.ConfigName.ToUpper();   //CONFIG NAME
                // Config entries are looked up by upper-case name, so a ConfigName of "Product" is
                // read from the table as "PRODUCT".
                BusinessObjectConfig  Conf = (BusinessObjectConfig)Config.BusinessObjects[configName.ToUpper()];
                System.Reflection.Assembly ass    = System.Reflection.Assembly.Load(Conf.Assembly);
                System.Type itemType = ass.GetType(Conf.ItemType);

                // The configured item type needs a public constructor matching (core, int); the
                // primary key is handed to it to load that record.
                object[] ConstParams = new object[] { this, PrimaryKey };
                return (BaseBusinessObject)Activator.CreateInstance(itemType, ConstParams);
            } catch(EdbItmNotExists)
            {
                // An EdbItmNotExists raised directly inside the try block, for example from the
                // ISObjectType lookup, gives null instead of an exception; other exceptions
                // propagate.
                return null;
            }
        }
        
        /// <summary>
        /// Nazev:      CreateISObjectByExternalID
        /// Popis:      Dopredna inicializuje objekt podle EID a zarani jej do strukturexistujicich objektu ISObject
        /// </summary>
        /// <param name="ExternalID">External ID</param>
        public ISObjectBase CreateISObjectByExternalID(ISObjectType Type,
                                                        String ExternalID)
        {

            // Same reflection chain as GetISObjectByType, but the instance is built with the
            // one-argument (core) constructor and is not loaded from any key.
            String configName = Type.ConfigName.ToUpper();   //CONFIG NAME
            BusinessObjectConfig Conf = (BusinessObjectConfig)Config.BusinessObjects[configName.ToUpper()];

            System.Reflection.Assembly ass = System.Reflection.Assembly.Load(Conf.Assembly);
            System.Type            itemType = ass.GetType(Conf.ItemType);

            object[] ConstParams = new object[] { this };
            ISObjectBase retIsm = (ISObjectBase)Activator.CreateInstance(itemType, ConstParams);
            // The requested external ID is written onto the new object's ISObject before it is
            // returned, so the caller receives it already tagged with that ID.
            retIsm.ISObject.ExternalID = ExternalID;
            return retIsm;
        }

        /// <summary>
        /// Nazev:      GetISObjectByExternalID
        /// Popis:      SOZDANE podle isobjecttype 
        /// </summary>
        /// <param name="ExternalID">External ID</param>
        public ISObjectBase GetISObjectByExternalID(ISObjectType Type,
                                                       String ExternalID)
        {
            // Delegates with InvokeErrorOnMissing false, so the constructor of the item type
            // decides what happens when nothing matches the external ID.
            return GetISObjectByExternalID(Type, ExternalID, false);
        }

        /// <summary>
        /// Nazev:      GetISObjectByExternalID
        /// Popis:      SOZDANE podle isobjecttype - pro znovupouziti (napr.Payment),
        ///             po jeho posledni exportu, pri kterem zkontola zdali je zdroj s danym EID
        ///             jiz v DB nebo jde o novy zaznam
        ///             v pripade vyvolani metody Update je extistujici zaznam aktualizovan.
        /// </summary>
        /// <param name="ExternalID">External ID</param>
        public ISObjectBase GetISObjectByExternalID(ISObjectType Type,
                                                       String ExternalID,
                                                       bool InvokeErrorOnMissing)
        {
            String configName = Type.ConfigName.ToUpper();    // CONFIG NAME
            // Unlike the other lookups, only the config name is upper-cased here, once, before the
            // table lookup.
            BusinessObjectConfig Conf = (BusinessObjectConfig)Config.BusinessObjects[configName];
            
            System.Reflection.Assembly ass    = System.Reflection.Assembly.Load(Conf.Assembly);
            System.Type            itemType = ass.GetType(Conf.ItemType);

            // Assembly.GetType returns null for a type name it cannot find, so that case becomes a
            // config error naming the item type, the config key and the assembly.
            if (itemType == null)
                throw new ETypeByConfigNotFoundInAssembly("Business Config Error: Item Type " + Conf.ItemType + " not found for business object {" + configName + "} in Assembly " + ass.FullName);

            // The item constructor gets (core, external ID, the current user's nest ID,
            // InvokeErrorOnMissing); it loads or initialises the object itself and sets its
            // SaveState.
            object[] ConstParams = new object[] { this, ExternalID, UserSession.UserNest.IDNest, InvokeErrorOnMissing };
            ISObjectBase retIsm = (ISObjectBase)Activator.CreateInstance(itemType, ConstParams);

            // The external ID is copied onto the ISObject only when the constructor left the
            // object in the INSERTED save state; objects in any other state keep whatever
            // ExternalID they already had.
            if(retIsm.SaveState == EnumSaveState.INSERTED)
                retIsm.ISObject.ExternalID  = ExternalID;
            return retIsm;
            
        }

        /// <summary>
        /// Nazev:      GetISObjectsByISObjectType
        /// Popis:      Nacte kolekci podle isobjecttype
        /// </summary>
        public ISObjectCollection GetISObjectsByISObjectType(ISObjectType Type)
        {
            // Returns the collection filtered to the given ISObject type;
            // GetBindCollectionWithAllISObjects builds on this collection.
            return new ISObjectCollectionForISObjectType (this, Type);
        }

        /// <summary>
        /// Nastaveni rezimu pro export, do BD bude generovano XML 
        /// a pri updatu a insertu budou odstraneny hodnoty, ktere
        /// by se nemely v eshopu projevit dal
        /// </summary>
        public bool ServerMode
        {
            set    
            {
                // GetProperty reads this flag: when it is true and _ForExchange is false, property
                // lookups use the in-memory fast searcher.
                _ServerMode = value;
            }
            get
            {
                return _ServerMode;
            }
        }


        /// <summary>
        /// Nastaveni rezimu pro export
        /// </summary>
        public bool MasterExchangeMode
        {
            set
            {
                _MasterExchangeMode = value;
            }
            get
            {
                return _MasterExchangeMode;
            }
        }

        /// <summary>
        /// Vrati platebni metodu  podle daneho jmena
        /// </summary>
        /// <param name="Name">Nazev platebni metody</param>
        /// <returns><code>PaymentMethod</code></returns>
        public Quaretix.InShop.BusinessLayer.PaymentMethod GetPaymentMethodByName(String Name)
        {
            PaymentMethod v_PaymentMethod;
            try
            {
                // The lookup is by name within the current user's nest; a missing method makes the
                // constructor throw EdbItmNotExists, which is turned into a null result below.
                v_PaymentMethod = new PaymentMethod(this, Name, UserSession.UserNest.IDNest, true);
            }
            catch (EdbItmNotExists)
            {
                v_PaymentMethod = null;
            }
            return v_PaymentMethod;
        }
        /// <summary>
        /// Vrati typ ISObjectType
        /// </summary>
        /// <param name="Type">Tpy</param>
        /// <returns><code>ISObjectType</code></returns>
        public ISObjectType GetISObjectType(Int32 Type)
        {
            try
            {
                // Any exception raised while loading the type, not only a missing-item error, is
                // mapped to null.
                return new ISObjectType(this, Type);
            } catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Nazev:      GetBindCollection(.., BindTo .,..)
        /// Popis:      Kolekce se nenaplnuje z DB, je rucne vyplohena 
        /// </summary>
        public ISObjectCollection GetBindCollection(ExchConfig cfg)
        {
            // ManuallyFilled is set before LoadCollection runs, which fits the doc comment that
            // this collection is filled by hand rather than from the database; LoadCollection then
            // reads from cfg with its flag set to false.
            ISObjectCollection outColl = new ISObjectCollection(this);
            outColl.ManuallyFilled = true;
            outColl.LoadCollection(cfg, false);
            return outColl;
        }

        /// <summary>
        /// Nazev:      GetBindCollectionWithAllISObjects(.., BindTo .,..)
        /// Popis:      Kolekce obsahujici jak prave tak vsechny XSD_EID vazby
        /// </summary>
        public ISObjectCollection GetBindCollectionWithAllISObjects(ExchConfig cfg, int isobjecttype)
        {
            // Unlike GetBindCollection, this starts from the collection filtered by type and calls
            // LoadCollection with its flag set to true.
            ISObjectType ismtm = new ISObjectType(this, isobjecttype);
            ISObjectCollection extColl = GetISObjectsByISObjectType(ismtm);
            extColl.LoadCollection(cfg, true);
            return extColl;
        }
        /// <summary>
        /// Nazev:      GetCollectionByISObjectType
        /// </summary>
        public BasicCollection GetCollectionByISObjectType(int Type)
        {
            try
            {
                // Same reflection chain as GetISObjectByType, but it goes through ConfigCollection
                // and Config.Collections, and the collection constructor receives (core,
                // upper-cased config name).
                ISObjectType objectType      = new ISObjectType(this, Type);
                String configName         = objectType.ConfigCollection.ToUpper();   //CONFIG NAME
                BusinessCollectionConfig  Conf = (BusinessCollectionConfig)Config.Collections[configName];
                System.Reflection.Assembly ass    = System.Reflection.Assembly.Load(Conf.Assembly);
                System.Type itemType = ass.GetType(Conf.ItemType);

                object[] ConstParams = new object[] { this, configName};
                return (BasicCollection)Activator.CreateInstance(itemType, ConstParams);
            } catch(Exception)
            {
                // Any failure along the chain, such as a missing config entry, a failed assembly
                // load or a missing type, gives null.
                return null;
            }
        }

        public EnumExportMode ExportMode
        {
            set
            {
                _ExportMode = value;
            }
            get
            {
                return _ExportMode;
            }
        }


        /// <summary>
        /// ATTENTION:: zeby funcne je treba pouzit SPECIAL SQL
        /// Nazev:      ForCurrentLanguageDefault
        /// </summary>
        public bool ForCurrentLanguageDefault
        {
            set
            {
                _ForCurrentLanguageDefault = value;
            }
            get
            {
                return _ForCurrentLanguageDefault;
            }
        }

        /// <summary>
        /// Nazev:      GetEmptyCollectionByISObjectType
        /// Popis:      Nacte prazdnu kolekci podle isobjecttype, vypneme automaticke
        ///             nacitani do kolekci
        /// </summary>
        public BasicCollection GetEmptyCollectionByISObjectType(int Type)
        {
            try
            {
                // Built exactly like GetCollectionByISObjectType; ManuallyFilled is then set on
                // the new instance, which, according to the doc comment, turns off its automatic
                // loading.
                ISObjectType objectType      = new ISObjectType(this, Type);
                String configName         = objectType.ConfigCollection.ToUpper();   //CONFIG NAME
                BusinessCollectionConfig  Conf = (BusinessCollectionConfig)Config.Collections[configName];
                System.Reflection.Assembly ass    = System.Reflection.Assembly.Load(Conf.Assembly);
                System.Type itemType = ass.GetType(Conf.ItemType);

                object[] ConstParams = new object[] { this, configName};

                BasicCollection retcol = (BasicCollection)Activator.CreateInstance(itemType, ConstParams);
                retcol.ManuallyFilled = true;
                return retcol;
            } catch(Exception)
            {
                // As in GetCollectionByISObjectType, any failure gives null instead of an
                // exception.
                return null;
            }
        }

        /// <summary>
        /// Nazev:      GetEmptyCollection
        /// Popis:      Nacte prazdnu kolekci podle typu kolekce, vypneme automaticke
        ///             nacitani do kolekci
        /// </summary>
        public BasicCollection GetEmptyCollection(Type CollType)
        {
            try
            {
                // The config name passed to the collection is the simple type name, so a type
                // named ComponentGroupCollection is created with "ComponentGroupCollection"; the
                // type needs a public (core, string) constructor, and any failure gives null.
                object[] ConstParams = new object[] { this, CollType.Name };

                BasicCollection retcol = (BasicCollection)Activator.CreateInstance(CollType, ConstParams);
                retcol.ManuallyFilled = true;
                return retcol;
            } catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Vrátí skupinu komponent.
        /// </summary>
        /// <param name="IDComponentGroup">ID skupiny komponent</param>
        /// <returns>skupina komponent</returns>
        public ComponentGroup GetComponentGroup(int IDComponentGroup)
        {
            ComponentGroup cGroup = null;
            try
            {
                // Only a missing group is swallowed, leaving cGroup null; any other exception from
                // the constructor propagates.
                cGroup = new ComponentGroup(this, IDComponentGroup);
            }
            catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
            {}
            return cGroup;
        }

        /// <summary>
        /// Vytvoří skupinu komponent.
        /// </summary>
        /// <returns>skupina komponent</returns>
        public ComponentGroup CreateComponentGroup()
        {
            return new ComponentGroup(this);
        }

        /// <summary>
        /// Vrátí kolekci skupin komponent.
        /// </summary>
        /// <returns>kolekce skupin komponent</returns>
        public ComponentGroupCollection GetComponentGroups()
        {
            ComponentGroupCollection cGroupC = null;
            // The collection is created under the config key ComponentGroups.
            return new ComponentGroupCollection(this, "ComponentGroups");
        }

        /// <summary>
        /// Vrátí podle jména novou instanci ISObject a typu.
        /// </summary>
        /// <param name="Name">Jméno</param>
        /// <returns><seecode="ISObjectType">typ ISObject</see></returns>
        public ISObjectType GetISObjectTypeByConfigName(String Name)
        {
            // Resolves the type through the constructor overload that takes a config name instead
            // of a numeric code.
            return new ISObjectType(this, Name);
        }

        /// <summary>
        /// Returns OrderPaymentMethod object by its VarSymbol.
        /// </summary>
        /// <param name="VarSymbol">Variable symbol</param>
        /// <param name="IDPaymentMethod">ID of PaymentMethod</param>
        /// <returns><seecode="OrderPaymentMethod">OrderPaymentMethod Object</see></returns>
        public OrderPaymentMethod GetOrderPaymentMethodByVarSymbol(String VarSymbol, int IDPaymentMethod)
        {
            OrderPaymentMethod v_OrderPaymentMethodV = null;
            try
            {
                // Looks up the record by variable symbol within one payment method; a missing
                // record leaves the result null.
                v_OrderPaymentMethodV = new OrderPaymentMethod(this, VarSymbol, IDPaymentMethod);
            }
            catch (EdbItmNotExists)
            {}
            return v_OrderPaymentMethodV;
        }

        /// <summary>
        /// Returns OrderPaymentMethod object by its transaction id and VarSymbol.
        /// </summary>
        /// <param name="transactionId">Transaction id</param>
        /// <param name="VarSymbol">Variable symbol</param>
        /// <param name="IDPaymentMethod">ID of PaymentMethod</param>
        /// <returns><seecode="OrderPaymentMethod">OrderPaymentMethod Object</see></returns>
        public OrderPaymentMethod GetOrderPaymentMethodByTransactionId(String transactionId, String VarSymbol, int IDPaymentMethod)
        {
            OrderPaymentMethod v_OrderPaymentMethodV = null;
            try
            {
                // Same as the variable-symbol lookup, but the transaction ID is passed to the
                // constructor as well.
                v_OrderPaymentMethodV = new OrderPaymentMethod(this, transactionId, VarSymbol, IDPaymentMethod);
            }
            catch (EdbItmNotExists)
            { }
            return v_OrderPaymentMethodV;
        }

        /// <summary>
        /// Returns value indicating that everything should be exported
        /// </summary>
        public bool ExchangeAllMode
        {
            set
            {
                _ExchangeAllMode = value;
            }
            get
            {
                return _ExchangeAllMode;
            }
        }

        /// <summary>
        /// Returns OrderNumberConstructor class for construction of OrderNumbers
        /// </summary>
        public OrderNumberConstructor OrderNumber
        {
            get
            {
                // Initialised lazily: the first read calls ReadOrdernumberClass, and later reads
                // return the stored instance as long as it is non-null.
                if (_OrderNumber == null)
                    ReadOrdernumberClass();
                
                return _OrderNumber;
            }
        }
        #endregion

        /// <summary>
        /// Keeps one exchange-mode instance per collection type in CollectionStore, keyed by the
        /// lower-cased full type name, so a type Ns.FooCollection is stored under
        /// "ns.foocollection".
        /// </summary>
        internal BasicCollection GetCollectionInAllExchangeMode(System.Type CollType) {
            BasicCollection   coll;
            if (CollectionStore != null && CollectionStore.ContainsKey(CollType.ToString().ToLower()))
                coll = CollectionStore[CollType.ToString().ToLower()] as BasicCollection;
            else {
                object[] ConstParams = new object[] { this, CollType.Name.ToString() };
                // A new instance gets (core, simple type name) and has ForExchange set on its
                // dynamic SQL before it is cached, so later calls for the same type return this
                // same configured instance.
                coll = Activator.CreateInstance(CollType, ConstParams) as BasicCollection;
                coll.DynamicSql.ForExchange  = true;
                // CollectionStore is created on first use here and in the ID-map methods, so it
                // can still be null before any of them has run.
                if (CollectionStore == null)
                    CollectionStore = new System.Collections.Hashtable();
                CollectionStore.Add(CollType.ToString().ToLower(), coll);
            }
            return coll;
        }

        /// <summary>
        /// Returns Language of enabled languages
        /// </summary>
        /// <returns>Language</returns>
        public Language[] GetEnabledLangs()
        {
            // Returns an empty array when there is no active profile; otherwise it returns one
            // entry per ProfileLanguages item, in collection order, each taken from that item's
            // Language value.
            List<Language> langs = new List<Language>();
            if (ActiveProfile != null)
            {
                BasicCollection ProfileLanguages =  ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
                for (int i = 0; i < ProfileLanguages.Count; i++)
                {
                    langs.Add((ProfileLanguages[i] as BaseBusinessObject).GetValue("Language") as Language);
                }
            }
            return langs.ToArray();
        }
        
        //Nazev:   ClearCollectionStore()
        //Popis:   Clears Colections store
        public void ClearCollectionStore() {
            // Every cached entry is dropped, both exchange collections and ID maps, because they
            // share the same store; later calls rebuild them.
            if (CollectionStore != null)
                CollectionStore.Clear();
        }


        /// <summary>
        /// Vrací Hashtabulku s ID v string keys.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private Hashtable GetIDsForExternalIDEx(String config)
        {
            // najit konfigurak
            BusinessObjectConfig boc = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            // The upper-cased config name must exist in Config.BusinessObjects; if it does not,
            // EConfigMissing is thrown with the name as given.
            if (boc == null)
                throw new EConfigMissing(String.Format("Business Object config missing: {0}.", config));
            // ziskej readids
            SimpleProcedure procedureConfig = boc.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
            // The config's READIDS procedure supplies the map; a config without one is treated as
            // an error rather than returning an empty map.
            if (procedureConfig == null) {
                throw new EProcedureMissing(String.Format("Business Object config error: Procedure READIDS missing for object {0}.", config));
            }
            string procName = procedureConfig.SqlName;

            Hashtable oldIDS;
            // LoadIDs fills oldIDS through its out parameter; on any result other than OK, the
            // module's last exception is translated and tagged in Exception.Data with the config
            // and procedure names before it is thrown.
            RESULT_STATE rs = _MicroCore.Bases.BaseModule.LoadIDs(procName, out oldIDS);
            if (rs != RESULT_STATE.OK) {
                Exception ex = GetExceptionByResult(rs, _MicroCore.Bases.BaseModule.LastException);
                ex.Data.Add("config", config);
                ex.Data.Add("proc", procName);
                throw ex;
            }
            return oldIDS;
        }

        /// <summary>
        /// Vrací Hashtabulku s ISObject ID v string keys.
        /// </summary>
        /// <param name="ISObjectType"></param>
        /// <returns></returns>
        private Hashtable GetISObjectIDsForExternalIDEx(ISObjectTypeEnum ISObjectType) {
            // najit konfigurak
            BusinessObjectConfig boc = (BusinessObjectConfig)Config.BusinessObjects["ISOBJECT"];
            // Always uses the ISOBJECT config, whatever the requested type; the type only narrows
            // the procedure call below.
            if (boc == null)
                throw new EConfigMissing(String.Format("Business Object config missing: {0}.", "ISObject"));
            // ziskej readids
            SimpleProcedure procedureConfig = boc.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
            if (procedureConfig == null) {
                throw new EProcedureMissing(String.Format("Business Object config error: Procedure READIDS missing for object {0}.", "ISObject"));
            }
            string procName = procedureConfig.SqlName;

            Hashtable oldIDS;
            // The enum is passed to the procedure as its integer value; on failure the exception
            // data also records the type, so the failing call can be identified.
            RESULT_STATE rs = _MicroCore.Bases.BaseModule.LoadISObjectIDs(procName, (int)ISObjectType, out oldIDS);
            if (rs != RESULT_STATE.OK) {
                Exception ex = GetExceptionByResult(rs, _MicroCore.Bases.BaseModule.LastException);
                ex.Data.Add("config", "ISObject");
                ex.Data.Add("ISObjectType", ISObjectType);
                ex.Data.Add("proc", procName);
                throw ex;
            }
            return oldIDS;
        }


        /// <summary>
        /// Vrací Hashtabulku s ID v string keys.
        /// </summary>
        /// <param name="objectypeconfig"></param>
        /// <returns></returns>
        public Hashtable GetIDsForExternalID(String objectypeconfig)
        {
            // Results are cached in the shared CollectionStore under the lower-cased config name,
            // so "Product" and "PRODUCT" share one entry and the database is read once per config
            // until ClearCollectionStore runs.
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            if (CollectionStore.ContainsKey(objectypeconfig.ToLower())) {
                return (Hashtable)CollectionStore[objectypeconfig.ToLower()];
            }
            else {
                Hashtable newColl = GetIDsForExternalIDEx(objectypeconfig);
                CollectionStore.Add(objectypeconfig.ToLower(), newColl);
                return newColl;
            }
        }

        /// <summary>
        /// Vrací Hashtabulku s ISObject ID v string keys.
        /// </summary>
        /// <param name="ISObjectType"></param>
        /// <returns></returns>
        public Hashtable GetISObjectIDsForExternalID(ISObjectTypeEnum ISObjectType) {
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            // The prefix separates these keys from the plain config-name keys; the enum name is
            // used without lower-casing, so a value named X is cached under "isobject|X".
            string cacheKey = "isobject|" + ISObjectType.ToString();

            if (CollectionStore.ContainsKey(cacheKey)) {
                return (Hashtable)CollectionStore[cacheKey];
            }
            else {
                Hashtable newColl = GetISObjectIDsForExternalIDEx(ISObjectType);
                CollectionStore.Add(cacheKey, newColl);
                return newColl;
            }
        }

        /// <summary>
        /// Creates the collection under the config key ISObjectTypes.
        /// </summary>
        public Quaretix.InShop.BusinessLayer.ISObjectTypeCollection GetISObjectTypeCollection() {
            return new ISObjectTypeCollection(this, "ISObjectTypes");
        }


        /// <summary>
        /// prepocitas seradil pokud je to nutne
        /// </summary>
        public void GenerateOrderingQByPriceForClient(bool Enhanced) {
            // Recalculation runs only when ReOrderingNeeded reports newer data; the stored
            // timestamp is updated only after the chosen generation step returns, so if that step
            // throws, the next call tries again.
            if (ReOrderingNeeded())
            {
                if (Enhanced)
                {
                    GenerateOrderingQByPrice();
                }
                else
                {
                    GenerateSimpleOrderingQByPrice();
                }
                UpdateReOrderingDateTime();
            }
        }
        
        /// <summary>
        /// Vrati bool, zdali je nutne v BD provest aktualizaci dat
        /// </summary>
        /// <returns></returns>
        private bool ReOrderingNeeded()
        {
            // Takes the newest change time, falling back to the creation time, over ISObject rows
            // with type code 4 that are not deleted.
            string sql = @"Select TOP 1 isNull(datChangedOn,datCreatedOn) as dt From [ISObject] WHERE [intIDISObjectType] = 4 AND bitIsDeleted = 0 ORDER BY isNull(datChangedOn,datCreatedOn) desc";
          
            object dtComponents = DBEngineMod.ExecuteScalar("ReOrderingNeeded1", System.Data.CommandType.Text, sql);

            // No rows, or a value that is not a DateTime (a database NULL comes back as DBNull),
            // means there is nothing to reorder.
            if (dtComponents == null || !(dtComponents is DateTime))
                return false;
            
            DateTime dtC = (DateTime)dtComponents;

            // The time of the last run is kept as text in SVR_GARBAGE under CLIENTREORDERING,
            // written by UpdateReOrderingDateTime.
            sql = @"SELECT strValue FROM [SVR_GARBAGE] WHERE [strKey] = 'CLIENTREORDERING'";
            object dtClientLastUpdated = DBEngineMod.ExecuteScalar("ReOrderingNeeded2", System.Data.CommandType.Text, sql);
            
            // If no run time is stored yet, reordering is always needed.
            if (dtClientLastUpdated == null)
                return true;            

            // The stored text is parsed with XmlFormatter, the same formatter that wrote it, so
            // both sides share one format.
            DateTime dtCLU = (DateTime) XmlFormatter.Parse(dtClientLastUpdated.ToString(), typeof(DateTime));
            
            // Example: a newest change at 10:05 against a stored run at 10:00 gives true; equal
            // times give false.
            return dtC > dtCLU;
        }

        private void UpdateReOrderingDateTime()
        {
            SqlParameter[] pars = new SqlParameter[2];
            pars[0] = new SqlParameter("@strKey", "CLIENTREORDERING");
            // The run time is DateTime.Now, taken after generation has finished, and is later
            // compared with the database's datChangedOn and datCreatedOn values.
            pars[1] = new SqlParameter("@strValue", XmlFormatter.Format(DateTime.Now));

            DBEngineMod.ExecuteNonQuery("SVR_Insert_Garbage", System.Data.CommandType.StoredProcedure, "SVR_Insert_Garbage", pars);
        }

        public void GenerateSimpleOrderingQByPrice()
        {
            // The simple variant passes only the default price list, currency and country to a
            // single procedure, and it runs on DBEngineMod rather than on _DBEngine.
            SqlParameter[] pars = new SqlParameter[3];
            pars[0] = new System.Data.SqlClient.SqlParameter("@IDDefPriceList", this.PriceModule.IDDefaultPriceList);
            pars[1] = new System.Data.SqlClient.SqlParameter("@IDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            pars[2] = new System.Data.SqlClient.SqlParameter("@IDDefaultCountry", this.PriceModule.DefaultCountry.IDCountry);

            this.DBEngineMod.ExecuteNonQuery("spUpdateSimpleProductOrderingByPriceQ", System.Data.CommandType.StoredProcedure, "spUpdateSimpleProductOrderingByPriceQ", pars);
        }


        /// <summary>
        /// Nazev: GenerateOrderingQByPrice.
        /// Popis: Vypocita ceny a zaradi produkty do olferu
        /// </summary>

        public void GenerateOrderingQByPrice()
        {
            // Aktivace vypoctu ceny            
            double defRecDiscount = 0;
            double defBuyingMargin = 0;
            double defMinBuyingMargin = 0;
            // The root level's discounts, the customer role and the anonymous account provide the
            // defaults and rights holders that the procedures below are called with.
            Level rootLevel = this.GetLevelRoot();
            SqlParameter[] pars;
            Discount dscnt;
            Role loccustomerRole = this.GetRole(EnumRole.CUSTOMER);
            Account locuserAccount = this.GetAnonymousAccount();
            // Each default margin stays 0 unless its price-module feature is enabled and the root
            // level has a customer-role discount of the matching type, whose Value is then used.
            if (this.PriceModule.UsingBuyingPrice)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (dscnt != null) defBuyingMargin = dscnt.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (dscnt != null) defRecDiscount = dscnt.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (dscnt != null) defMinBuyingMargin = dscnt.Value;
            }
            // The procedures run one after another in this order: product prices, discounts,
            // simple prices and component prices go to temp first, and then the ordering update
            // runs.
            pars = new SqlParameter[4];
            pars[0] = new System.Data.SqlClient.SqlParameter("intAccountID", locuserAccount.IDAccount);
            pars[1] = new System.Data.SqlClient.SqlParameter("intIDDEfaultPriceList", this.PriceModule.IDDefaultPriceList);
            pars[2] = new System.Data.SqlClient.SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            // When there is no default action price list, -1 is passed in its place.
            if (this.PriceModule.DefaultActionPriceList != null)
                pars[3] = new System.Data.SqlClient.SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                pars[3] = new System.Data.SqlClient.SqlParameter("intIDActionPriceList", -1);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTemp", System.Data.CommandType.StoredProcedure, "spInsertProductPricesToTemp", pars);
            pars = new SqlParameter[3];
            pars[0] = new System.Data.SqlClient.SqlParameter("intAccountRH", locuserAccount.IDRightsHolder);
            pars[1] = new System.Data.SqlClient.SqlParameter("intRoleRH", loccustomerRole.IDRightsHolder);
            pars[2] = new System.Data.SqlClient.SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTemp", System.Data.CommandType.StoredProcedure, "spInsertProductDiscountToTemp", pars);
            pars = new SqlParameter[5];
            pars[0] = new System.Data.SqlClient.SqlParameter("defRecDiscount", defRecDiscount);
            pars[1] = new System.Data.SqlClient.SqlParameter("defBuyingMargin", defBuyingMargin);
            pars[2] = new System.Data.SqlClient.SqlParameter("defMinBuyingMargin", defMinBuyingMargin);
            pars[3] = new System.Data.SqlClient.SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            pars[4] = new System.Data.SqlClient.SqlParameter("bitActionPriceOnlyWhenDiscount", this.PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTemp", System.Data.CommandType.StoredProcedure, "spInsertSimplePricesToTemp", pars);
            pars = new SqlParameter[1];
            pars[0] = new System.Data.SqlClient.SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTemp", System.Data.CommandType.StoredProcedure, "spInsertCompPricesToTemp", pars);
            // Passing null for the parameters calls this procedure with no arguments.
            _DBEngine.ExecuteNonQuery("spUpdateProductOrderingByPriceQ", System.Data.CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ", null);
            // Nalezneme vsechny ProfilePriceContexty
            string cmdTxt =
                @"Select intIDPriceContext from dbo.PriceContext as PC";
            // After the global pass, every PriceContext row gets its own run of
            // GenerateOrderingQByPriceExForProfile; the using block closes the reader even if one
            // of those runs throws.
            using (SqlDataReader dr = _DBEngine.ExecuteReader("GenerateOrderingQByPrice-contexts", System.Data.CommandType.Text, cmdTxt))
            {
                while (dr.Read())
                {
                    int idContext = dr.GetInt32(0);
                    GenerateOrderingQByPriceExForProfile(idContext);
                }
            }
        }

        /// <summary>
        /// Logika pro prepocet cen u produktu
        /// Spocita se pro locendefaultni cenu, pro 
        /// </summary>
        /// <param name="product"></param>
        public void GenerateOrderingQByPriceForProduct(Product product)
        {            
            // Aktivace vypoctu ceny
            double defRecDiscount = 0;
            // Same default margins and the same procedure order as GenerateOrderingQByPrice, but
            // each call uses the _ForProduct procedure and gets product.IDProduct as an extra
            // argument.
            double defBuyingMargin = 0;
            double defMinBuyingMargin = 0;
            Level rootLevel = this.GetLevelRoot();
            SqlParameter[] pars;
            Discount dscnt;
            Role loccustomerRole = this.GetRole(EnumRole.CUSTOMER);
            Account locuserAccount = this.GetAnonymousAccount();
            // As in the full recalculation, each margin is taken from the root level's
            // customer-role discount only when its price-module feature is enabled.
            if (this.PriceModule.UsingBuyingPrice)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (dscnt != null) defBuyingMargin = dscnt.Value;
            }
            if (this.PriceModule.UsingRecommendedPrice)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (dscnt != null) defRecDiscount = dscnt.Value;
            }
            if (this.PriceModule.CheckBuyingPriceEnabled)
            {
                dscnt = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (dscnt != null) defMinBuyingMargin = dscnt.Value;
            }
            pars = new SqlParameter[5];
            pars[0] = new System.Data.SqlClient.SqlParameter("intIDProduct", product.IDProduct);
            pars[1] = new System.Data.SqlClient.SqlParameter("intAccountID", locuserAccount.IDAccount);
            pars[2] = new System.Data.SqlClient.SqlParameter("intIDDEfaultPriceList", this.PriceModule.IDDefaultPriceList);
            pars[3] = new System.Data.SqlClient.SqlParameter("intIDDefaultCurrency", this.PriceModule.DefaultCurrency.IDCurrency);
            // When there is no default action price list, -1 is passed in its place, as in the
            // full recalculation.
            if (this.PriceModule.DefaultActionPriceList != null) 
                pars[4] = new System.Data.SqlClient.SqlParameter("intIDActionPriceList", this.PriceModule.DefaultActionPriceList.IDPriceList);
            else
                pars[4] = new System.Data.SqlClient.SqlParameter("intIDActionPriceList", -1);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTemp_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductPricesToTemp_ForProduct", pars);
            pars = new SqlParameter[4];
            pars[0] = new System.Data.SqlClient.SqlParameter("intIDProduct", product.IDProduct);
            pars[1] = new System.Data.SqlClient.SqlParameter("intAccountRH", locuserAccount.IDRightsHolder);
            pars[2] = new System.Data.SqlClient.SqlParameter("intRoleRH", loccustomerRole.IDRightsHolder);
            pars[3] = new System.Data.SqlClient.SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTemp_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertProductDiscountToTemp_ForProduct", pars);
            pars = new SqlParameter[6];
            pars[0] = new System.Data.SqlClient.SqlParameter("intIDProduct", product.IDProduct);
            pars[1] = new System.Data.SqlClient.SqlParameter("defRecDiscount", defRecDiscount);
            pars[2] = new System.Data.SqlClient.SqlParameter("defBuyingMargin", defBuyingMargin);
            pars[3] = new System.Data.SqlClient.SqlParameter("defMinBuyingMargin", defMinBuyingMargin);
            pars[4] = new System.Data.SqlClient.SqlParameter("defCountry", this.PriceModule.DefaultCountry.IDCountry);
            pars[5] = new System.Data.SqlClient.SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTemp_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertSimplePricesToTemp_ForProduct", pars);
            pars = new SqlParameter[2];
            pars[0] = new System.Data.SqlClient.SqlParameter("intIDProduct", product.IDProduct);
            pars[1] = new System.Data.SqlClient.SqlParameter("@defCountry", this.PriceModule.DefaultCountry.IDCountry);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTemp_ForProduct", System.Data.CommandType.StoredProcedure, "spInsertCompPricesToTemp_ForProduct", pars);
            pars = new SqlParameter[1];
            pars[0] = new System.Data.SqlClient.SqlParameter("intIDProduct", product.IDProduct);
            // The final update for the product is called with only the product ID.
            _DBEngine.ExecuteNonQuery("spUpdateProductOrderingByPriceQ_ForProduct", System.Data.CommandType.StoredProcedure, "spUpdateProductOrderingByPriceQ_ForProduct", pars);
            // Nalezneme vsechny ProfilePriceContexty
            string cmdTxt =
                @"Select intIDPriceContext from dbo.PriceContext as PC";
            // Every price context is still read in full, and each one runs
            // GenerateOrderingQByPriceExForProfileForProduct for this product.
            using (SqlDataReader dr = _DBEngine.ExecuteReader("GenerateOrderingQByPrice-contexts", System.Data.CommandType.Text, cmdTxt))
            {
                while (dr.Read())
                {
                    int idContext = dr.GetInt32(0);
                    GenerateOrderingQByPriceExForProfileForProduct(idContext, product);
                }
            }
        }
    }
}
