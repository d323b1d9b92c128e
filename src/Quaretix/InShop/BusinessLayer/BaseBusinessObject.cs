/*
 * Gives persisted business entities a common base: each subclass supplies an Attributes record,
 * and this class fills it from a row (ObjectData), tracks a save state and writes changes back
 * through BaseModule requests. Rows come from stored procedures named in the type's
 * BusinessObjectConfig, or from BusinessCore.Cache under a key built from the upper-cased type
 * name. Constructors or the LoadBy* methods store the row and its column prefix and leave the
 * object UNREAD. The first setter or CheckAttributes call then maps columns into attribute fields
 * through AssignDataFromObjectData and marks it UNCHANGED. Typed setters move UNCHANGED to
 * UPDATED, and Save runs Insert, Update or Delete inside a transaction it opens only when none is
 * active, then clears the caches. The same object also resolves dotted property paths by
 * reflection, imports and exports XML, and builds compact objects from templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;

using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.General;
using System.Linq;
using System.Xml;
using System.Threading;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.BusinessLayer.Encryption;
using Quaretix.InShop.BusinessLayer.Compact;

namespace Quaretix.InShop.BusinessLayer
{
	public class BaseBusinessObject : IInShopItem
	{
        /// <summary>
        /// Returns true when no live row exists for ID: it selects the identity column from the
        /// type's table, inner-joined to ISObject rows with bitIsDeleted = 0. A null or DBNull
        /// scalar means nothing matched. For example, ID 42 of a row whose ISObject is flagged
        /// deleted gives no row, so the result is true.
        /// </summary>
        public bool IsInValidISObjectBase(Type typeObject, int ID)
        {
            // The config is looked up by ConfigAttribute name or by the upper-cased class name. A
            // type with no config gives null, and the identity lookup on the next line then
            // throws.
            BusinessObjectConfig cfg = GetConfig(typeObject);
            string identityName = cfg.GetIdentity().Name;
            // The table name fills {0} and the identity column name fills {1}. The integer ID is
            // formatted straight into the WHERE clause.
            string query = string.Format("SELECT {1} FROM {0} inner join ISObject on ISObject.intIDISObject = [{0}].[intIDISobject] and bitIsDeleted=0 WHERE [{0}].[{1}]={2}",
                cfg.SqlTable, identityName, ID);
            object exists = _BusinessCore.DBEngineMod.ExecuteScalar("IsInValidISObjectBase", System.Data.CommandType.Text, query);
            return (exists == null || exists == DBNull.Value);
        }


        #region Oznaceni Valid
        /// <summary>
        /// Priority given to the warning that LogEvaluateTag writes when a GetValue path takes
        /// longer than 100 ms.
        /// </summary>
        public const int LOG_PRIORITY_OF_TAG = 10;
        /// <summary>
        /// Base answer is "valid"; subclasses that can detect invalid rows override this.
        /// </summary>
        public virtual bool IsInValidObject() {
            return false;
        }
        #endregion

        #region oznaceni neplatneho objektu
        /// <summary>
        /// Base hook reports no change of validity; overriding types recheck themselves.
        /// </summary>
        public virtual bool ReCheckItemValidity()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Only a call with onlyInternals false sets the flag. After that,
        /// RemovingFromCacheDisabled returns true, so RemoveFromCache still drops the object from
        /// the container but leaves the shared row and collection caches alone.
        /// </summary>
        public virtual void DisableRemovingFromCache(bool onlyInternals)
        {
            if (!onlyInternals) _removeFromCacheDisabled = true;
        }

        #region Identity
        /// <summary>
        /// Built lazily by CreateIdentity the first time SetIdentity runs.
        /// </summary>
        protected BaseIdentity _Identity = null;
		private void CreateIdentity()
		{
			// An empty Property makes the root node of a composite identity unnamed, so nested
			// identities carry only their association names.
			_Identity = GetObjectIdentity(this.GetConfig(), this.GetType(), _BusinessCore.Config, string.Empty);
		}
        private void SetIdentity()
        {
            // Creates the identity on first use so the type checks below always see an instance.
            if (_Identity == null) CreateIdentity();
            if (_Identity is ISIdentityValue)
            {
                (_Identity as ISIdentityValue).Value = ((ISObjectBase)this).ISObject.ExternalID;
            }
            else
            {
                if (_Identity is IdentityValue)
                {
                    (_Identity as ISIdentityValue).Value = this.PrimaryKey;
                }
                else
                {
                    if (_Identity is IdentityNode)
                    {
                        foreach (BaseIdentity id_item in (_Identity as IdentityNode).Values)
                        {
                        }
                    }
                }
            }
        }
        private object GetValueFromRecordSet(BaseIdentity identity, string ParentProperty)
        {
            object value = null;
            if (identity is ISIdentityValue)
            {
                string isprop = ParentProperty + "." + identity.Property;
                if (this._PropertyName != string.Empty) isprop = this._PropertyName + "." + isprop;
            }
            return value;
        }
        private object ReadValueFromRec(string Property, string ParentProperty){
            object value = null;
            if (_ObjectData != null)
            {
                string prefix;
                MappedTable mt = _ObjectData.FindTable(ParentProperty);
                if (mt != null)
                {
                    prefix = Property;

                }
            }

            return value;
        }

        /// <summary>
        /// Chooses one of three identity shapes. Any ISObjectBase descendant is identified by
        /// ISObject.ExternalID (column strExternalID). A type whose single primary key is also its
        /// identity column gets one IdentityValue on that column. Any other type gets an
        /// IdentityNode with one child per primary key. Keys that point at another entity recurse
        /// into that entity's config, and plain keys become IdentityValue entries. For example, a
        /// link table keyed by (intIDProduct → Product, intOrder) yields a node holding Product's
        /// ExternalID identity and an IdentityValue for intOrder.
        /// </summary>
        public static BaseIdentity GetObjectIdentity(BusinessObjectConfig config, Type type, BusinessLayerConfig boCfg, string Property)
        {
            BaseIdentity ret = null;
            if (StaticFunctions.IsAncestorType(type, typeof(ISObjectBase)))
            {
                ret = new IdentityValue("ISObject.ExternalID", "strExternalID", false);
            }
            else
            {
                MappedColumn mCol = config.GetIdentity();
                MappedColumn[] priKeys = config.GetPrimaryKeys();
                // The single-value shape needs exactly one primary key that is also the identity
                // column; a composite key or a key that is not the identity falls through to the
                // node shape.
                if (priKeys.Length == 1 && mCol.IsPrimaryKey)
                    ret = new IdentityValue(mCol.Property, mCol.Name, true);
                else
                {
                    ret = new IdentityNode(Property, false);
                    foreach (MappedColumn pKey in priKeys)
                    {
                        if (pKey.AssocPropertyByForeignKey != string.Empty)
                        {
                            // The associated property is found case-insensitively among public
                            // instance properties. If it does not exist, pInfo is null and the
                            // next line throws.
                            PropertyInfo pInfo = type.GetProperty(pKey.AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// Lower
                            // The associated type's config is taken from the BusinessObjects table
                            // keyed by its upper-cased short type name.
                            BusinessObjectConfig cfg = (BusinessObjectConfig)boCfg.BusinessObjects[pInfo.PropertyType.Name.ToUpper()];
                            (ret as IdentityNode).Values.Add(GetObjectIdentity(cfg, pInfo.PropertyType, boCfg, pKey.AssocPropertyByForeignKey));
                        }
                        else
                        {
                            (ret as IdentityNode).Values.Add(new IdentityValue(pKey.Property, pKey.Name, true));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Identity of an ISObject-based entity, carried by its external ID alone.
        /// </summary>
        public class ISObjectIdentity : IIdentity
        {
            public string ExternalID;
            /// <summary>
            /// Only another ISObjectIdentity can match, and its ExternalID must compare equal
            /// through string.CompareTo; any other identity type gives false.
            /// </summary>
            public bool Compare(IIdentity Identity)
            {
                bool res = false;
                if (Identity is ISObjectIdentity)
                    res = ExternalID.CompareTo((Identity as ISObjectIdentity).ExternalID) == 0;
                return res;
            }
        }

        /// <summary>
        /// Identity of a composite-key entity as parallel arrays, one slot per primary-key column:
        /// column name, value as string, associated property and attribute property.
        /// </summary>
        public class BindObjectIdentity : IIdentity
        {
            public string[] columns;
            public string[] values;
            public string[] asocproperties;
            public string[] properties;

            /// <summary>
            /// Linear case-insensitive search of the column names; returns the slot index or -1.
            /// </summary>
            public int FindProperty(string name)
            {
                for (int itm = 0; itm < columns.Length; itm++)
                {
                    if (name.ToLower() == columns[itm].ToLower())
                        return itm;
                }
                return -1;
            }
            /// <summary>
            /// Value for a column name. An unknown column gives index -1, and the array access then
            /// throws IndexOutOfRangeException.
            /// </summary>
            public string FindValue(string property)
            {
                return values[FindProperty(property)];
            }
            /// <summary>
            /// Two bind identities match when they hold the same number of values and, for each of
            /// this side's columns, the other side holds the same string under that column name, so
            /// column order does not matter. For example, {A=1,B=2} matches {B=2,A=1}. Two empty
            /// identities never match because Ok starts false and the loop does not run. A column
            /// missing on the other side makes FindValue throw.
            /// </summary>
            public bool Compare(IIdentity Identity)
            {
                bool res = false;
                bool Ok = false;
                if (Identity is BindObjectIdentity)
                {
                    if (values.Length == (Identity as BindObjectIdentity).values.Length)
                    {
                        for (int colID = 0; colID < values.Length; colID++)
                        {
                            Ok = true;
                            // Compares with string inequality, so values differing only in case
                            // count as different.
                            if (values[colID] != (Identity as BindObjectIdentity).FindValue(columns[colID]))
                            {
                                Ok = false;
                                break;
                            }
                        }

                        if (Ok) res = true;
                    }
                }

                return res;

            }

            /// <summary>
            /// For each given table column name, finds the mapped config column with the same name
            /// (ignoring case) and returns its associated property. A name with no match, or a
            /// column with no association, gives an empty string in that slot.
            /// </summary>
            internal string[] GetAssocProps(string[] tableIDs, BusinessObjectConfig cfg)
            {
                string[] Results = new string[tableIDs.Length];
                for (int itm = 0; itm < tableIDs.Length; itm++)
                {
                    Results[itm] = string.Empty;
                    for (int col = 0; col < cfg.MappedColumns.Count; col++)
                    {
                        if (cfg.MappedColumns[col].Name.ToLower() == tableIDs[itm].ToLower())
                        {
                            Results[itm] = cfg.MappedColumns[col].AssocPropertyByForeignKey;
                            break;
                        }
                    }
                }
                return Results;
            }

            /// <summary>
            /// Slot whose value came from the parent's external ID in GetIdentity; -1 when no key
            /// points at the parent.
            /// </summary>
            public int ParentIndex = -1;
        }
        public interface IIdentity
        {
            bool Compare(IIdentity Identity);
        }
        #endregion

		#region Variables
        /// <summary>
        /// Cache priority and lifetime in minutes used for every row and foreign-key entry this
        /// class adds to BusinessCore.Cache.
        /// </summary>
        public const int OBJECTPRIORITY = 3;
        public const int OBJECTCACHEDURATION = 20;

        protected BusinessCore _BusinessCore;

        /// <summary>
        /// Collection holding this object; RemovingFromCacheDisabled consults it and its owner.
        /// </summary>
        protected BasicCollection _ParentCollection = null;
		/// <summary>
		/// int.MinValue marks an object that has not been placed in a collection.
		/// </summary>
		protected int _CollectionIndex = int.MinValue;

		/// <summary>
		/// Life-cycle state: INSERTED for new objects, UNREAD while a row is held but not yet
		/// mapped, UNCHANGED after mapping or saving, UPDATED after a setter changes a value,
		/// DELETED or FORCEDELETED after SignedAsDeleted.
		/// </summary>
		protected EnumSaveState _SaveState = EnumSaveState.UNREAD;
        internal EnumSaveState SaveState { get { return _SaveState; } }

        /// <summary>
        /// Save state captured at the start of a save so RestoreSaveState can roll it back when the
        /// save fails; CleanInnerObjectsList resets it to null.
        /// </summary>
        protected EnumSaveState? _origSaveState = null;

        /// <summary>
        /// Config is loaded lazily by GetProcedureName, GetProcedure and similar helpers. Insert,
        /// Update and Delete read _Config directly only after GetProcedureName has run, which
        /// guarantees it is set.
        /// </summary>
        private BusinessObjectConfig _Config = null;

		/// <summary>
		/// Row this object reads from. Nested objects built from a parent's row share the same
		/// ObjectData, and so share its column mapping cache.
		/// </summary>
		protected ObjectData _ObjectData = null;
		protected int _ObjectDataLang = -1;
        /// <summary>
        /// Column-name prefix of this object's table inside the row; _lPrefix is its lower-case
        /// form, which is what the column lookups use.
        /// </summary>
        protected string _Prefix = string.Empty;
        protected string _lPrefix = string.Empty;
        /// <summary>
        /// Dotted property path of this object inside a shared row, empty for a root object.
        /// </summary>
        protected string _PropertyName = string.Empty;
		/// <summary>
		/// Set when mapping the row failed; CheckAttributes(Name) then skips the full mapping and
		/// reads only the requested field.
		/// </summary>
		private bool _ErrorOnDataLoaded = false;
        /// <summary>
        /// Set by DisableRemovingFromCache; stops invalidation of the type-wide and collection
        /// caches.
        /// </summary>
        protected bool _removeFromCacheDisabled = false;
        /// <summary>
        /// Re-entrancy guard: a Save call for this object made while its own save is running
        /// returns at once.
        /// </summary>
        private bool _saving = false;

        /// <summary>
        /// Objects and collections registered by RegisterInnerObjects overrides for the current
        /// save; used to restore their states on failure and cleared when the owning transaction
        /// ends.
        /// </summary>
        protected List<BaseBusinessObject> _innerObjects = new List<BaseBusinessObject>();
        protected List<BasicCollection> _innerCollections = new List<BasicCollection>();

        /// <summary>
        /// Raised after a successful save with the primary key of the saved object.
        /// </summary>
        public delegate void ChangeStateHandler(int Key);
        public event ChangeStateHandler OnSave;
		#endregion

		#region Properties
		public int CollectionIndex
		{
			get
			{
				return _CollectionIndex;
			}
			set
			{
				_CollectionIndex = value;
			}
		}

		public BasicCollection ParentCollection
		{
			get
			{
				return _ParentCollection;
			}
			set
			{
				_ParentCollection = value;
			}
		}
		#endregion

        #region Constructors
        /// <summary>
        /// Every object starts as INSERTED, and CreateAttributes requires the subclass to provide a
        /// non-null Attributes. The base getter throws, so subclasses must override it.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore)
        {
            _SaveState = EnumSaveState.INSERTED;
            _BusinessCore = inBusinessCore;
            CreateAttributes();
        }

        /// <summary>
        /// Marks the object UNREAD before the language-specific load; the load maps the row and
        /// ends in UNCHANGED.
        /// </summary>
        internal BaseBusinessObject(BusinessCore inBusinessCore, int PrimaryKey, Language inpLanguage)
            : this(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey, EnumProcedureTypes.READOBJECTWITHLANG.ToString(), inpLanguage);
        }

        /// <summary>
        /// Loads the object by key through the cache-first path with the READOBJECT procedure.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, int PrimaryKey)
            : this(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey);
        }

        /// <summary>
        /// Returns null when the row has no table for the property path, which differs from an
        /// empty prefix for a table mapped without one.
        /// </summary>
        private static string FindPrefix(ObjectData Data, string PropertyName)
        {
            string prefix = null;
            MappedTable mt = Data.FindTable(PropertyName);
            if (mt != null)
            {
                prefix = mt.Prefix;
            }
            return prefix;
        }

        /// <summary>
        /// Builds a nested object over a parent's row: the mapped table for PropertyName gives the
        /// prefix, and SetPrimaryKey takes the key from the row. The other attributes stay unmapped
        /// until first access. A path without a table is accepted only for attribute-less types;
        /// any other type throws EPropertyMissing.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : this(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            MappedTable mt = Data.FindTable(PropertyName);
            if (mt != null)
            {
                _Prefix = mt.Prefix;
                _lPrefix = mt.LPrefix;
                _PropertyName = PropertyName;
                // SetPrimaryKey also stores the row and resets the state to UNREAD, so the field
                // assignment after it only repeats that.
                SetPrimaryKey(Data);
                _ObjectData = Data;
            }
            else
            {
                if (!IsAttributeLess) throw new EPropertyMissing("Property " + PropertyName + " Not Found in collection ObjectData");
                _ObjectData = Data;
            }
        }

        /// <summary>
        /// Restores an object from an ObjectAttributes snapshot and marks it UNCHANGED, so no row
        /// is read afterwards.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : this(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            SetObjectAttributes(objAttrs);
            _SaveState = EnumSaveState.UNCHANGED;
        }

        /// <summary>
        /// Parameterless form leaves _BusinessCore null, so anything that needs the core or config
        /// fails until a subclass sets it.
        /// </summary>
        protected BaseBusinessObject()
        {
            _SaveState = EnumSaveState.INSERTED;
            CreateAttributes();
        }

        /// <summary>
        /// Assigns key objects to properties by position; KeyObjects must have at least as many
        /// entries as propertyInfos.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : this(inBusinessCore)
        {
            for (int itm = 0; itm < propertyInfos.Length; itm++)
                propertyInfos[itm].SetValue(this, KeyObjects[itm], null);
        }

        /// <summary>
        /// Business-object properties receive the object through their setter. Any other property
        /// is written straight into the Attributes field of the same name, found
        /// case-insensitively. The value is converted when the field's type differs from the
        /// property's, or when a Guid field receives a string. For example, the string form of a
        /// Guid placed in a Guid field is parsed before SetValue.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : this(inBusinessCore)
        {
            for (int itm = 0; itm < propertyInfos.Length; itm++)
            {
                if (StaticFunctions.IsAncestorType(propertyInfos[itm].PropertyType, typeof(BaseBusinessObject)))
                {
                    propertyInfos[itm].SetValue(this, KeyObjects[itm], null);
                }
                else
                {
                    object value = KeyObjects[itm];
                    FieldInfo fInfo = Attributes.GetType().GetField(propertyInfos[itm].Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                    try
                    {
                        if (value != null && (fInfo.FieldType != propertyInfos[itm].PropertyType || (fInfo.FieldType == typeof(Guid) && value is string)))
                        {
                            value = StaticFunctions.ConvertToSystemType(value, fInfo.FieldType);
                        }
                        fInfo.SetValue(Attributes, value);
                    }
                    catch (ArgumentException e)
                    {
                        // Only ArgumentException from conversion or SetValue is re-thrown, with
                        // the attribute name and the original value added to the message.
                        throw new ArgumentException(e.Message + string.Format(", attribute: '{0}', value: {1}", fInfo.Name, KeyObjects[itm].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves keys given as external IDs. Each business-object property is translated through
        /// its foreign-key column into the Attributes property name, collected together with its
        /// external ID, and the batch is sent to LoadPrimaryIDsFromExtID. Any other property gets
        /// the string directly through its setter. A failed lookup throws the mapped exception with
        /// the procedure, the IDs and the result attached.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, string[] ExtIDs)
            : this(inBusinessCore)
        {
            string procedureName;
            MappedColumn mCol;
            ArrayList columns = new ArrayList();
            ArrayList values = new ArrayList();
            ArrayList attrProperties = new ArrayList();
            BusinessObjectConfig cfg;
            PropertyInfo attrInfo;
            for (int itm = 0; itm < propertyInfos.Length; itm++)
            {
                if (StaticFunctions.IsAncestorType(propertyInfos[itm].PropertyType, typeof(BaseBusinessObject)))
                {
                    cfg = this.GetConfig();
                    mCol = cfg.FindColumnByAssocProperty(propertyInfos[itm].Name);
                    attrInfo = Attributes.GetType().GetProperty(mCol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                    attrProperties.Add(attrInfo);
                    columns.Add(attrInfo.Name);
                    values.Add(ExtIDs[itm]);
                }
                else
                {
                    propertyInfos[itm].SetValue(this, ExtIDs[itm], null);
                }
            }
            procedureName = GetProcedureName(EnumProcedureTypes.LOADPRIMARYIDSFROMEXTID.ToString());
            int[] primaryIDs;
            RESULT_STATE result = _BusinessCore.MicroCore.Bases.BaseModule.LoadPrimaryIDsFromExtID((string[])columns.ToArray(typeof(string)), (string[])values.ToArray(typeof(string)), procedureName, out primaryIDs);
            if (result != RESULT_STATE.SUCCESSFUL)
            {
                // Reading LastException is wrapped so that a failure there does not hide the
                // original result; lastException then stays null.
                Exception lastException = null;
                try
                {
                    lastException = _BusinessCore.MicroCore.Bases.BaseModule.LastException;
                }
                catch
                {
                }
                Exception ex = _BusinessCore.GetExceptionByResult(result, lastException);
                ex.Data.Add("query", procedureName);
                ex.Data.Add("ExtIDs", ExtIDs);
                ex.Data.Add("result", result.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Maps property names to their associated config column names. Requires _Config to be
        /// loaded already, and throws EAttributesMissing for any property that has no association.
        /// </summary>
        private string[] LoadAssociativeList(PropertyInfo[] propertyInfos)
        {
            string[] Results = new string[propertyInfos.Length];
            MappedColumn mCol = null;
            for (int itm = 0; itm < propertyInfos.Length; itm++)
            {
                mCol = _Config.FindColumnByAssocProperty(propertyInfos[itm].Name);
                if (mCol == null) throw new EAttributesMissing(string.Format("Property {0} not associated with attribute at Config", propertyInfos[itm].Name));
                Results[itm] = mCol.Name;
            }
            return Results;
        }

        /// <summary>
        /// Tells whether a nested object's identity column holds DBNull in the row. The column key
        /// is the table prefix plus "_" plus the identity name, lower-cased. For example, prefix
        /// "m" and identity intIDManufacturer give "m_intidmanufacturer". A column absent from the
        /// mapping makes the unboxing cast throw.
        /// </summary>
        public bool ObjectIsNullInRec(string Property, Type ObjectType)
        {
            BusinessObjectConfig cfg = this.GetConfig(ObjectType);
            string identityName = cfg.GetIdentityName();
            MappedTable mt = _ObjectData.FindTable(Property);
            identityName = mt.Prefix == string.Empty ? identityName : mt.Prefix + "_" + identityName;
            int position = (int)_ObjectData.ColumnMapping[identityName.ToLower()];
            return _ObjectData[position] == DBNull.Value;
        }

        /// <summary>
        /// Creates each associated entity through its (core, external ID string, nest ID, true)
        /// constructor, stores it in the matching property and returns the entities' primary keys
        /// in the same order.
        /// </summary>
        private object[] LoadAssociateEntities(object[] foreignKeysValues, PropertyInfo[] propertyInfos)
        {
            object[] primaryKeys = new object[foreignKeysValues.Length];
            BaseBusinessObject[] entities = new BaseBusinessObject[foreignKeysValues.Length];
            object[] parameters;
            for (int itm = 0; itm < foreignKeysValues.Length; itm++)
            {
                parameters = new object[] { _BusinessCore, foreignKeysValues[itm].ToString(), _BusinessCore.UserSession.UserNest.IDNest, true };
                entities[itm] = (ISObjectBase)Activator.CreateInstance(propertyInfos[itm].PropertyType, parameters);
                propertyInfos[itm].SetValue(this, entities[itm], null);
                primaryKeys[itm] = entities[itm].PrimaryKey;
            }
            return primaryKeys;
        }
        #endregion

        #region Property setters
        /// <summary>
        /// CheckAttributes runs first so an UNREAD object is mapped and becomes UNCHANGED.
        /// Otherwise a later lazy mapping would overwrite the new ID, and the UNCHANGED → UPDATED
        /// step below would not apply. The caller stores the returned object in its backing field.
        /// When the ID changes, ValueID takes the new ID; a null newValue sets ValueID to
        /// int.MinValue, the "no reference" marker. For example, ValueID 5 with newValue ID 7 gives
        /// ValueID 7 and an UPDATED state. INSERTED objects stay INSERTED.
        /// </summary>
        protected BaseBusinessObject SetProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref int ValueID, int newValueID)
        {
            CheckAttributes();
            BaseBusinessObject result = null;
            // For ISObject-based entities the ISObject attributes are loaded before the change so
            // their values are in place when the object is saved.
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            if (newValue != null)
            {
                if (ValueID != newValueID)
                {
                    result = newValue;
                    ValueID = newValueID;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
                else
                    result = newValue;
            }
            else
            {
                result = null;
                if (ValueID != newValueID)
                {
                    ValueID = int.MinValue;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
            return result;
        }

        /// <summary>
        /// Same rules as SetProperty, keyed by the referenced object's IDISObject instead of its
        /// primary key.
        /// </summary>
        protected BaseBusinessObject SetISObjectBasePropertyByIDISObject(ISObjectBase Value, ISObjectBase newValue, ref int IDISObject, int newIDISObject)
        {
            CheckAttributes();
            ISObjectBase result = null;
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            if (newValue != null)
            {
                if (IDISObject != newIDISObject)
                {
                    result = newValue;
                    IDISObject = newIDISObject;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
                else
                    result = newValue;
            }
            else
            {
                result = null;
                if (IDISObject != newIDISObject)
                {
                    IDISObject = int.MinValue;
                    if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
                }
            }
            return result;
        }

        /// <summary>
        /// Typed setter pattern used by generated properties: the caller writes the result back,
        /// for example _x = SetAttrribute(ref _x, 3). The ref parameter itself is never assigned.
        /// Only a real change loads ISObject attributes and moves UNCHANGED to UPDATED; INSERTED,
        /// UNREAD and deleted states are left as they are.
        /// </summary>
        protected int SetAttrribute(ref int Value, int newValue)
        {
            CheckAttributes();
            int result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected long SetAttrribute(ref long Value, long newValue)
        {
            CheckAttributes();
            long result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected double SetAttrribute(ref double Value, double newValue)
        {
            CheckAttributes();
            double result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected bool SetAttrribute(ref bool Value, bool newValue)
        {
            CheckAttributes();
            bool result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        /// <summary>
        /// Nullable comparison treats two nulls as equal and null versus a value as a change.
        /// </summary>
        protected bool? SetAttrribute(ref bool? Value, bool? newValue)
        {
            CheckAttributes();
            bool? result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected DateTime SetAttrribute(ref DateTime Value, DateTime newValue)
        {
            CheckAttributes();
            DateTime result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected Guid SetAttrribute(ref Guid Value, Guid newValue)
        {
            CheckAttributes();
            Guid result = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        /// <summary>
        /// When both values are non-null and of the same listed type, the call goes to the typed
        /// overload, which compares by value. Any other pair, including mismatched types or a null
        /// side, is compared with != on object, which compares references. Two separate boxes of an
        /// equal unlisted value type (a Guid or decimal, for example) therefore count as a change.
        /// </summary>
        protected object SetAttrribute(ref object Value, object newValue)
        {
            CheckAttributes();
            object result = Value;
            if (Value != null && newValue != null)
            {
                if (Value is string && newValue is string)
                {
                    string strValue = (string)Value;
                    return SetAttrribute(ref strValue, (string)newValue);
                }
                if (Value is int && newValue is int)
                {
                    int intValue = (int)Value;
                    return SetAttrribute(ref intValue, (int)newValue);
                }
                if (Value is bool && newValue is bool)
                {
                    bool boolValue = (bool)Value;
                    return SetAttrribute(ref boolValue, (bool)newValue);
                }
                if (Value is bool? && newValue is bool?)
                {
                    bool? nullBoolValue = (bool?)Value;
                    return SetAttrribute(ref nullBoolValue, (bool?)newValue);
                }
                if (Value is short && newValue is short)
                {
                    short shortValue = (short)Value;
                    return SetAttrribute(ref shortValue, (short)newValue);
                }
                if (Value is double && newValue is double)
                {
                    double doubleValue = (double)Value;
                    return SetAttrribute(ref doubleValue, (double)newValue);
                }
                if (Value is long && newValue is long)
                {
                    long longValue = (long)Value;
                    return SetAttrribute(ref longValue, (long)newValue);
                }
                if (Value is DateTime && newValue is DateTime)
                {
                    DateTime dateValue = (DateTime)Value;
                    return SetAttrribute(ref dateValue, (DateTime)newValue);
                }
            }
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        /// <summary>
        /// String change detection uses CompareTo. A null current value always counts as a change,
        /// and a non-null current value against a null new value compares as greater, so it also
        /// counts as a change. For example, "abc" → "abc" keeps the state, while "abc" → null marks
        /// it UPDATED.
        /// </summary>
        protected string SetAttrribute(ref string Value, string newValue)
        {
            CheckAttributes();
            string result = Value;
            if (Value == null || Value.CompareTo(newValue) != 0)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        protected short SetAttrribute(ref short Value, short newValue)
        {
            CheckAttributes();
            short result = Value;
            // This overload also maps the row when the object is still UNREAD after
            // CheckAttributes, so the comparison below sees the stored value.
            if (_SaveState == EnumSaveState.UNREAD) AssignDataFromObjectData(_ObjectData);
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Generic form compares with object.Equals, so value types and types overriding Equals are
        /// compared by content.
        /// </summary>
        protected T SetAttrribute<T>(ref T Value, T newValue)
        {
            CheckAttributes();
            T result = Value;
            if (!object.Equals(Value, newValue))
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                result = newValue;
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            return result;
        }

        /// <summary>
        /// Typed wrapper over SetProperty; the result is cast back to T, and a null stays null.
        /// </summary>
        protected T SetProperty<T>(T Value, T newValue, ref int ValueID, int newValueID) where T : BaseBusinessObject
        {
            return (T)SetProperty(Value, (BaseBusinessObject)newValue, ref ValueID, newValueID);
        }

        protected T GetPropertyValue<T>(string PropertyName, T Object, int BindPropertyID) where T : BaseBusinessObject
        {
            return (T)GetPropertyValue(PropertyName, (BaseBusinessObject)Object, BindPropertyID);
        }

		#region Constraints
		/// <summary>
		/// With a row, the constraint is read from the column mapped as "CONSTRAINT_" plus the
		/// upper-cased constraint name, and null is returned when that column is absent. Without a
		/// row, values stored by AddConstrValue are looked up by the lower-cased name. With
		/// neither, EFieldValueUnknown is thrown.
		/// </summary>
		public object GetConstraintValue(ConstraintDef constr)
		{
			if (_ObjectData != null)
			{
				object position = _ObjectData.ColumnMapping["CONSTRAINT_" + constr.Name.ToUpper()];
				if (position != null)
					return _ObjectData[(int)position];
				else
					return null;
			}
			else
				if (_constraintValues != null)
                {
                    if (_constraintValues.ContainsKey(constr.Name.ToLower())) 
						return _constraintValues[constr.Name.ToLower()];
					else
						return null;
                }
				else
					throw new EFieldValueUnknown("RecordSet not found!");
		}

		/// <summary>
		/// Resolves the constraint definition from the core config first; an unknown name throws
		/// EConstraintMissing before any value lookup.
		/// </summary>
		public object GetConstraintValue(string constr)
		{
			ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constr);
			if (constraint == null) throw new EConstraintMissing("Chybí constraint " + constr);
			return GetConstraintValue(constraint);
		}
		#endregion

		#region Get Column Value
		/// <summary>
		/// Reads a raw row column by lower-cased name; returns null when there is no row or no such
		/// column, so callers cannot tell a missing column from a missing row.
		/// </summary>
		public object GetColumnValue(string column)
		{
			if (_ObjectData != null)
			{
				object position = null;
				if (_ObjectData.ColumnMapping.ContainsKey(column.ToLower()))
					position = _ObjectData.ColumnMapping[column.ToLower()];
				if (position != null)
					return _ObjectData[(int)position];
				else
					return null;
			}
			else
				return null;
		 }
		#endregion

		#region SaveObject
        /// <summary>
        /// Flow of a save: snapshot the state, let overrides register inner objects, run
        /// Trigger_BeforeSave (where inner objects are saved), delete or write the attributes, run
        /// Trigger_AfterSave, and commit if this call began the transaction. On any exception,
        /// states are restored, inner lists are cleared, the active transaction is rolled back
        /// (including one begun by a caller), the innermost exception is logged and the original is
        /// rethrown.
        /// </summary>
        public virtual void Save(bool CheckVersion) {
            // A second Save of the same object while its save is still running, for example one
            // reached through an inner object, returns immediately.
            if (_saving) return;
            _saving = true;
            bool ITransactionStarted = StartTransaction();
			try
			{
                // Only the first snapshot is kept, so a nested save cannot replace the state to
                // which an outer failure must return.
                if (!_origSaveState.HasValue) _origSaveState = _SaveState;
                RegisterInnerObjects();
                Trigger_BeforeSave(CheckVersion);
				// Delete requests bypass SaveAttrs; FORCEDELETED passes true so the module
				// performs a forced delete.
				if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
					Delete(_SaveState == EnumSaveState.FORCEDELETED);
				else
                {
                    SaveAttrs(CheckVersion);
                }
                Trigger_AfterSave(CheckVersion);
				if (ITransactionStarted)
				{
                    _BusinessCore.DBEngineMod.CommitTransaction();
                    // Walks change records from newest to oldest and stops at the first one
                    // already confirmed, so only records added since the last commit are marked.
                    // For example, with five records of which the first three are confirmed,
                    // indexes 4 and 3 are marked and the loop stops at 2.
                    if (_BusinessCore.ChangeObjects != null) {
                        for (int i = _BusinessCore.ChangeObjects.Count - 1; i > -1; i--)
                        {
                            if (_BusinessCore.ChangeObjects[i].IsConfirmed) break;
                            _BusinessCore.ChangeObjects[i].IsConfirmed = true;
                        }
                    }
				}
                // OnSave fires after this call's commit. In a nested save that did not open the
                // transaction, it fires before the outer commit.
                if (OnSave != null) OnSave(PrimaryKey);
			}
			catch (Exception e)
			{
                RestoreSaveState();
                CleanInnerObjectsList();
                _BusinessCore.DBEngineMod.RollbackTransaction();
				//logovani
				_BusinessCore.MicroCore.WriteError(e.GetBaseException(), 1);
				throw;
			}
			finally
			{
                // Inner lists and snapshots are cleared only by the call that owns the
                // transaction, so a later failure in an outer save can still restore the nested
                // objects' states.
                if (ITransactionStarted)
                {
                    CleanInnerObjectsList();
                }
                _saving = false;
			}
		}

        /// <summary>
        /// Zaregistruje (vrátí) objekt/y, který se/které se maji při ukládání objektu také uložit.
        /// Uložení probiha v metodě Trigger_BeforeSave, která se zavolá ihned po vytvoření transakce (začátku ukládání)
        /// </summary>
        protected virtual void RegisterInnerObject(BaseBusinessObject innerObject) {
            // Null is ignored, and an object already in the list, as found by IndexOf, is not
            // added twice.
            if (innerObject == null) return;
            if (_innerObjects.IndexOf(innerObject) == -1) _innerObjects.Add(innerObject);
        }
        /// <summary>
        /// Zaregistruje (vrátí) kolekci, která se/které se maji při ukládání objektu také uložit.
        /// Uložení probiha v metodě Trigger_BeforeSave, která se zavolá ihned po vytvoření transakce (začátku ukládání)
        /// </summary>
        protected virtual void RegisterInnerCollection(BasicCollection coll) {
            if (coll == null) return;
            if (_innerCollections.IndexOf(coll) == -1) _innerCollections.Add(coll);
        }
        /// <summary>
        /// Převolá se těsně před uložením objektu, zaregistruje objekty a kolekce, které se mají při ukládání objektu takte uložit.
        /// Registrovat patří pomocí metod RegisterInnerObject a RegisterInnerCollection.
        /// </summary>
        protected virtual void RegisterInnerObjects() {
            // Base implementation only empties both lists; overrides call it and then register
            // what must be saved with this object.
            _innerObjects.Clear();
            _innerCollections.Clear();
        }

        /// <summary>
        /// Pushes the restore down to registered objects and collections. A collection is told to
        /// treat its items as newly inserted when this object was INSERTED and owns that
        /// collection.
        /// </summary>
        protected virtual void RestoreSaveStateInInnerObjects() {
            if (_innerObjects.Count > 0) {
                foreach (BaseBusinessObject innerobj in _innerObjects) {
                    if (innerobj != null) innerobj.RestoreSaveState();
                }
            }
            if (_innerCollections.Count > 0) {
                foreach (BasicCollection innerColl in _innerCollections) {
                    if (innerColl != null)
                        innerColl.RestoreSaveStates(_SaveState == EnumSaveState.INSERTED && innerColl.ParentObject == this);
                }
            }
        }

        /// <summary>
        /// Guard against endless recursion when parent and child objects register each other.
        /// </summary>
        private bool _restoringSaveState = false;

        //musi byt internal, protoze inner objekty musi byt schopne mazat kolekci, ve ktere odkazuji parenty, kdyz si je parent odkazuje v promenne a
        //ta je obsazena
        /// <summary>
        /// Obnoví hodnotu SaveState, pokud bylo při ukládání (BeforeSave atd) SaveState změněno
        /// </summary>
        internal virtual void RestoreSaveState() {
            // Does nothing when no save snapshot exists, that is, outside a save or after
            // CleanInnerObjectsList.
            if (_origSaveState.HasValue) {
                if (_restoringSaveState) return;
                _restoringSaveState = true;
                try {
                    _SaveState = _origSaveState.Value;
                    RestoreSaveStateInInnerObjects();
                } finally {
                    _restoringSaveState = false;
                }
            }
        }

        /// <summary>
        /// Vyčistí objekty zaregistrované v Trigger_BeforeSave
        /// </summary>
        internal virtual void CleanInnerObjectsList() {
            foreach (var innerObj in _innerObjects) {
                innerObj._origSaveState = null;
                innerObj.CleanInnerObjectsList();
            }
            foreach (var innerColl in _innerCollections) {
                innerColl.CleanInnerObjectsList();
            }
            _innerObjects.Clear();
            _innerCollections.Clear();
            _origSaveState = null;
        }

        /// <summary>
        /// Převolá se těsně před uložením objektu, ať už je to insert, update nebo delete
        /// </summary>
        protected virtual void Trigger_BeforeSave(bool CheckVersion) { }
        /// <summary>
        /// Převolá se těsně po uložení objektu, ať už je to insert, update nebo delete
        /// </summary>
        protected virtual void Trigger_AfterSave(bool CheckVersion) { }

        /// <summary>
        /// Convenience save without version checking.
        /// </summary>
        public void Save() {
            Save(false);
        }
		/// <summary>
		/// Returns true only when this call began the transaction; that flag decides who commits
		/// and who clears inner lists.
		/// </summary>
		private bool StartTransaction()
		{
			bool TransOk = false;
			//pokud je transakce shora zapocata nemusime ji startovat
			if (!_BusinessCore.DBEngineMod.IsTransactionActive)
			{
                _BusinessCore.DBEngineMod.BeginTransaction();
                TransOk = true;
            }
			return TransOk;
		}
        /// <summary>
        /// Dispatches on the current state between tracer start and finish. INSERTED and UPDATED
        /// first fill and check the foreign-key key fields. UNREAD and UNCHANGED objects write
        /// nothing and only invalidate caches.
        /// </summary>
        protected virtual void SaveAttrs(bool CheckVersion) {
            _BusinessCore.WriteTracer("SaveAttrs", GetType().Name, string.Empty);
            try {
                switch (SaveState) {
                    case EnumSaveState.INSERTED:
                        // CheckPrimaryKeyObjects copies associated objects' keys into the key
                        // fields and throws if a required key is still unset, before any SQL runs.
                        CheckPrimaryKeyObjects();
                        Insert();
                        break;
                    case EnumSaveState.UPDATED:
                        CheckPrimaryKeyObjects();
                        Update();
                        break;
                    case EnumSaveState.DELETED:
                        Delete(false);
                        break;
                    case EnumSaveState.FORCEDELETED:
                        Delete(true);
                        break;
                    default:
                        RemoveFromCache();
                        break;
                }
            } finally {
                _BusinessCore.FinishTracer();
            }
		}
		/// <summary>
		/// Returns the SQL name of the procedure configured for the given type. It throws
		/// EProcedureMissing when the config lacks it and EConfigMissing when the class has no
		/// config. It also caches _Config, which later code relies on.
		/// </summary>
		protected string GetProcedureName(string ProcedureType)
		{
			if (_Config == null) _Config = this.GetConfig();
			if (_Config != null)
			{
				SimpleProcedure proc = _Config.FindProcedureByType(ProcedureType);
				if (proc != null) return proc.SqlName;
				throw new EProcedureMissing("Procedure for " + ProcedureType + " missing in config " + _Config.Name);
			}
			throw new EConfigMissing("Config missing for  " + this.GetType().Name);
		}
		/// <summary>
		/// Same lookup as GetProcedureName but returns the whole procedure definition, including
		/// its mapped tables and encryption flag.
		/// </summary>
		protected virtual SimpleProcedure GetProcedure(string ProcedureType)
		{
			if (_Config == null) _Config = this.GetConfig();
			if (_Config != null)
			{
				SimpleProcedure proc = _Config.FindProcedureByType(ProcedureType);
				if (proc != null) return proc;
				throw new EProcedureMissing("Procedure for " + ProcedureType + " missing in config " + _Config.Name);
			}
			throw new EConfigMissing("Config missing for  " + this.GetType().Name);
		}
		/// <summary>
		/// Identity column name from config; an empty or missing name throws EConfigMissing.
		/// </summary>
		protected string GetPrimaryKeyLabel()
		{
			if (_Config == null) _Config = this.GetConfig();
			if (_Config != null)
			{
				string Name = _Config.GetIdentityName();
				if (Name != null && Name != string.Empty) return Name;
				throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
			}
			throw new EConfigMissing("Config missing for  " + this.GetType().Name);
		}
        protected string GetUniqueIDLabel()
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                string Name = _Config.GetIdentityName();
                if (Name != null && Name != string.Empty) return Name;
                throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + this.GetType().Name);
        }
        /// <summary>
        /// Lower-case identity name, used to build keys into the row's column mapping, whose keys
        /// are lower-case.
        /// </summary>
        protected virtual string GetPrimaryKeyLabelLower()
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                string Name = _Config.GetIdentityNameLower();
                if (Name != null && Name != string.Empty) return Name;
                throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + this.GetType().Name);
        }
        /// <summary>
        /// pokud se zmeni okvuli zmene DAL(nazev primaben key), je treba opravit temp promennou v clientach.
        /// </summary>
        internal static string GetPrimaryKeyLabel(Type bussObject, BusinessCore core)
        {
            string Name = null;
            BusinessObjectConfig cfg = GetConfig(bussObject, core);
            if (cfg != null)
                Name = cfg.GetIdentityName();
            return Name;
        }
        /// <summary>
        /// Reports whether the row holds a positive integer key for the nested object at Property.
        /// No table for the property, a DBNull or a non-int value all give false. A key column
        /// absent from the mapping makes the cast throw.
        /// </summary>
        public static bool BusinessObjectIsNotNull(ObjectData data, Type bussObject, BusinessCore core, string Property) {
            bool res = false;
            string Pref = FindPrefix(data, Property);
            if (Pref != null) {
                string PrimKeyName = GetPrimaryKeyLabel(bussObject, core);
                string fld = string.Empty; fld += Pref;
                // The underscore is appended only when there is a prefix. For example, prefix "c"
                // and key intIDCountry give "c_intIDCountry", lower-cased before lookup.
                if (fld != string.Empty) fld += "_"; fld += PrimKeyName;
                int pos = (int)data.ColumnMapping[fld.ToLower()];
                if (pos >= 0) {
                    object o = data[pos];
                    if (o != null && o is Int32)
                        res = ((int)o > 0);
                }
            }
            return res;
        }

        /// <summary>
        /// Takes the primary key from the row and puts it in Attributes without mapping the other
        /// fields, then marks the object UNREAD so the rest maps on first access. The label is the
        /// lower-case prefix, "_" and the lower-case identity name. For example, "p" and
        /// intidproduct give "p_intidproduct".
        /// </summary>
        public void SetPrimaryKey(ObjectData data)
		{
			_ObjectData = data;
			string Name = GetPrimaryKeyLabelLower();
			string Label = String.Empty;
			if (!String.IsNullOrEmpty(_Prefix))
			{
                Label += _lPrefix;
                Label += "_";
			}
			Label += Name;
			int indx = 0;
			try
			{
				indx = (int)data.ColumnMapping[Label];
				object keyValue = data[indx];

                // A DBNull key is reported as EPrimaryKeyIsNull and passed on unwrapped. Other
                // non-int values, such as a long or decimal, go through Convert.ToInt32.
                if (!(keyValue is int) && keyValue == DBNull.Value) 
                    throw new EPrimaryKeyIsNull();
                int val;
                if (keyValue is int)
                    val = (int)keyValue;
                else
                    val = Convert.ToInt32(keyValue);
				Attributes.SetPrimaryKey(val);
				_SaveState = EnumSaveState.UNREAD;
				_ErrorOnDataLoaded = false;
			}
			catch (EPrimaryKeyIsNull e)
			{
				throw e;
			}
			catch (Exception e)
			{
				string tablesDescription = String.Empty;
				if (_ObjectData != null && _ObjectData.Tables != null)
					tablesDescription = data.TablesToStr();

				string message = String.Format("prefix:{0}; label:{1};tables:{2}", _Prefix, Name, tablesDescription);
				_BusinessCore.MicroCore.WriteError(e, 1, this.GetType().ToString(), message);
				Exception newE = new EAttributesMissing("Missing PrimaryKey in RecordSet", e);
                newE.Data.Add("index", indx);
                if (data[indx] != null) newE.Data.Add("data[index]", data[indx].ToString());
				throw newE;
			}
		}

        /// <summary>
        /// Writes a new row: the module receives a BaseData referring to Attributes, the insertable
        /// columns and the INSERTOBJECT procedure. The personal-data key is opened when encryption
        /// is on globally and the config marks data protection, and it is closed in finally even
        /// when the request fails. On success the object becomes UNCHANGED and the caches are
        /// invalidated.
        /// </summary>
        private void Insert() {
            BaseData insertData = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            List<MappedColumn> mappedColumns = CreateInsertMappedList();
            // Besides the name, this call makes sure _Config is loaded for the checks that follow.
            string procedureName = GetProcedureName(EnumProcedureTypes.INSERTOBJECT.ToString());

            bool closeKey = false;
            string personalDataKey = "PersonalDataKey";
            string personalDataCert = "PersonalDataCert";

            if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection)
            {
                _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                closeKey = true;
            }
            try
            {
                // A result other than SUCCESSFUL is turned into the core's exception for that
                // result, with procedure and result attached; the state then stays INSERTED.
                RESULT_STATE result = module.CreateObjectRequest(insertData, mappedColumns, procedureName, _Config.UsesDataEncryption, _BusinessCore.IsDataEncrypted, personalDataKey);

                if (result != RESULT_STATE.SUCCESSFUL) {
                    Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                    ex.Data.Add("procedure", procedureName);
                    ex.Data.Add("result", result.ToString());
                    throw ex;
                }
            } finally {
                if (closeKey) _BusinessCore.CloseKey(personalDataKey);
            }
			_SaveState = EnumSaveState.UNCHANGED;
			RemoveFromCache();
		}

		/// <summary>
		/// Mirrors Insert with the UPDATEOBJECT procedure. The column list includes the identity so
		/// the procedure can find the row, and failures also record whether encryption was on.
		/// </summary>
		protected virtual void Update()
		{
			BaseData updateData = AssignDataToMicroCore();
			BaseModule module = Get_Module();
			List<MappedColumn> mappedColumns = CreateUpdateMappedList();
			string procedureName = GetProcedureName(EnumProcedureTypes.UPDATEOBJECT.ToString());

			bool closeKey = false;
			string personalDataKey = "PersonalDataKey";
			string personalDataCert = "PersonalDataCert";

			if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection)
			{
				_BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
				closeKey = true;
			}

			try
			{
				RESULT_STATE result;
				result = module.UpdateObjectRequest(updateData, mappedColumns, procedureName, _Config.UsesDataEncryption, _BusinessCore.IsDataEncrypted, personalDataKey);

				if (result != RESULT_STATE.SUCCESSFUL)
				{
					Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
					ex.Data.Add("procedure", procedureName);
					ex.Data.Add("result", result.ToString());
                    ex.Data.Add("IsDataEncrypted", _BusinessCore.IsDataEncrypted.ToString());
					throw ex;
				}
			}
			finally
			{
				if (closeKey)
				{
					_BusinessCore.CloseKey(personalDataKey);
				}
			}
			_SaveState = EnumSaveState.UNCHANGED;
			RemoveFromCache();
		}

		/// <summary>
		/// Insert columns are every mapped column that is not the identity and is marked
		/// insert-enabled.
		/// </summary>
		protected virtual List<MappedColumn> CreateInsertMappedList()
		{
            List<MappedColumn> retList = new List<MappedColumn>();
			BusinessObjectConfig cfg = this.GetConfig();
			if (cfg != null)
			{
				for (int clm = 0; clm < cfg.MappedColumns.Count; clm++)
				{
                    if (!cfg.MappedColumns[clm].IsIdentity && cfg.MappedColumns[clm].InsertEnabled)
                        retList.Add(cfg.MappedColumns[clm]);
				}
                return retList;
			}
			else
				throw new EConfigMissing("Missing config for " + this.GetType().Name);
		}
        /// <summary>
        /// Builds an ISObject over the row section at Property + ".ISObject", or at "ISObject"
        /// itself for an empty or "ISObject" property. It reads strExternalID with the table
        /// prefix, lower-cased; for example, prefix "m" gives "m_strexternalid". IsNull is true
        /// only when that column exists and holds DBNull. With no row, table or column, the method
        /// returns null with IsNull false, which callers take to mean "not in this row".
        /// </summary>
        internal ISObject CreateISObject(string Property, out bool IsNull) {
            ISObject res = null;
            IsNull = false;
            string fld = "strExternalID";
            if (Property != "ISObject") {
                if (!string.IsNullOrEmpty(Property)) Property += ".";
                Property += "ISObject";
            }
            if (_ObjectData != null) {
                MappedTable mt = _ObjectData.FindTable(Property);
                if (mt != null) {
                    fld = mt.Prefix == string.Empty ? fld.ToLower() : (mt.Prefix + "_" + fld).ToLower();
                    if (_ObjectData.ColumnMapping.Contains(fld)) {
                        object val = _ObjectData[(int)_ObjectData.ColumnMapping[fld]];
                        if (val == DBNull.Value)
                            IsNull = true;
                        else res = new ISObject(_BusinessCore, _ObjectData, mt.Property);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the external ID string from the row without building an ISObject. A property whose
        /// name starts with "isobject" and whose type is ISObject is used as the path itself; any
        /// other path gets ".ISObject" appended. Returns null when the table or column is missing;
        /// a DBNull value makes the string cast throw.
        /// </summary>
        internal string ReadIExternalIDFromRecordSet(string Property) {
            string fld = "strExternalID";
            if (Property != "ISObject") {
                bool ISObjectProperty = false;
                if (!string.IsNullOrEmpty(Property) && Property.ToLower().StartsWith("isobject")) {
                    PropertyInfo pInfo = GetType().GetProperty(Property, BindingFlags.IgnoreCase
                        | BindingFlags.Instance | BindingFlags.Public);
                    if (pInfo != null) {
                        ISObjectProperty = pInfo.PropertyType == typeof(ISObject);
                    }
                }
                if (!ISObjectProperty) {
                    if (!string.IsNullOrEmpty(Property)) Property += ".";
                    Property += "ISObject";
                }
            }
            if (_ObjectData != null) {
                MappedTable mt = _ObjectData.FindTable(Property);
                if (mt != null) {
                    fld = mt.Prefix == string.Empty ? fld.ToLower() : (mt.Prefix + "_" + fld).ToLower();
                    if (_ObjectData.ColumnMapping.Contains(fld)) {
                        return (string)_ObjectData[(int)_ObjectData.ColumnMapping[fld]];
                    }
                }
            }
            return null;
        }

		/// <summary>
		/// Update columns are every update-enabled column plus the identity column, even if it is
		/// not update-enabled.
		/// </summary>
		protected virtual List<MappedColumn> CreateUpdateMappedList()
		{
            List<MappedColumn> retList = new List<MappedColumn>();
			BusinessObjectConfig cfg = this.GetConfig();
			if (cfg != null)
			{
				for (int clm = 0; clm < cfg.MappedColumns.Count; clm++)
				{
                    if (cfg.MappedColumns[clm].UpdateEnabled || cfg.MappedColumns[clm].IsIdentity)
                        retList.Add(cfg.MappedColumns[clm]);
				}
                return retList;
			}
			else
				throw new EConfigMissing("Missing config for " + this.GetType().Name);
		}

		/// <summary>
		/// Deletes the row by key through DELETEOBJECT, with the personal-data key opened only when
		/// data protection and encryption are both on. On success the event listener, if enabled,
		/// is told the key and table before the state becomes UNCHANGED and the caches are cleared.
		/// Failure throws the mapped exception and leaves the delete state in place.
		/// </summary>
		protected virtual void Delete(bool ForceDelete)
		{
			BaseModule module = Get_Module();
			string procedureName = GetProcedureName(EnumProcedureTypes.DELETEOBJECT.ToString());
			string primaryKeyLabel = this.GetPrimaryKeyLabel();

            bool closeKey = false;
            string personalDataKey = "PersonalDataKey";
            string personalDataCert = "PersonalDataCert";

            if (_Config.IsDataProtection && _BusinessCore.IsDataEncrypted)
            {
                _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                closeKey = true;
            }
            RESULT_STATE result;
            try
            {
                result = module.DeleteObjectRequest(this.Attributes.GetPrimaryKey(), ForceDelete, procedureName, primaryKeyLabel);
            } finally {
                if (closeKey) _BusinessCore.CloseKey(personalDataKey);
            }

            if (result == RESULT_STATE.SUCCESSFUL) {
                if (_BusinessCore.EventListenerEnabled) _BusinessCore.EventListener.OnDeleteItem(PrimaryKey, GetConfig().SqlTable);
                _SaveState = EnumSaveState.UNCHANGED;
				RemoveFromCache();
			}
			else
			{
				Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
				ex.Data.Add("procedure", procedureName);
				ex.Data.Add("primaryKeyLabel", primaryKeyLabel);
				ex.Data.Add("result", result.ToString());
				throw ex;
			}
		}
		#endregion

		#region LoadObject

		/// <summary>
		/// Key-only load through the cache-first path with READOBJECT.
		/// </summary>
		protected void LoadByPrimaryKey(int PrimaryKey)
		{
            LoadByPrimaryKey(PrimaryKey, true);
        }
		/// <summary>
		/// useCache false skips the cache read but still stores the fresh row; Refresh uses this.
		/// </summary>
		protected void LoadByPrimaryKey(int PrimaryKey, bool useCache)
		{
            LoadByPrimaryKey(PrimaryKey, EnumProcedureTypes.READOBJECT.ToString(), useCache);
		}

		protected void LoadByPrimaryKey(int PrimaryKey, string ProcedureName)
		{
            LoadByPrimaryKey(PrimaryKey, ProcedureName, true);
        }

		/// <summary>
		/// Cache-first read. A miss runs the procedure, attaches the procedure's mapped tables to
		/// the row, finds the root prefix, maps attributes and stores the row under "$$__" +
		/// upper-cased type name + "_&amp;_" with the key as subkey. A hit reuses the cached row
		/// and maps it. Encryption is requested when either config or procedure uses it. The key is
		/// opened when global encryption is on and the data is either encrypted or protected.
		/// </summary>
		protected void LoadByPrimaryKey(int PrimaryKey, string ProcedureName, bool useCache)
		{

			BaseData readData = AssignDataToMicroCore();
            if (useCache) readData.Data = LoadDataFromCache(PrimaryKey);
            else readData.Data = null;
			if (readData.Data == null)
			{
				BaseModule module = Get_Module();
				SimpleProcedure sp = GetProcedure(ProcedureName);
				string primaryKeyLabel = this.GetPrimaryKeyLabel();
                bool closeKey = false;
                string personalDataKey = "PersonalDataKey";
                string personalDataCert = "PersonalDataCert";

                bool encrypt = _Config.UsesDataEncryption || sp.UsesDataEncryption;
                bool needKey = encrypt || _Config.IsDataProtection;
                if (_BusinessCore.IsDataEncrypted && needKey) {
                    _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }
				RESULT_STATE result;
                try {
                    result = module.ReadObjectRequest(PrimaryKey, ref readData, sp.SqlName, primaryKeyLabel, encrypt, _BusinessCore.IsDataEncrypted, personalDataKey);
                    
                    if (result != RESULT_STATE.SUCCESSFUL)
                    {
                        Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                        ex.Data.Add("PrimaryKey", PrimaryKey);
                        ex.Data.Add("ProcedureName", ProcedureName);
                        if (sp.SqlName != ProcedureName)
                            ex.Data.Add("procedure.SqlName", sp.SqlName);
                        ex.Data.Add("PrimaryKeyLabel", primaryKeyLabel);
                        ex.Data.Add("result", result.ToString());
                        ex.Data.Add("this-Type", this.GetType().Name);
                        throw ex;
                    }
                    // Tables must be attached before GetDataPrefix and AssignDataFromObjectData,
                    // which read them to find prefixes.
                    readData.Data.Tables = sp.MappedTables;
                    _ObjectData = readData.Data;
                    _Prefix = GetDataPrefix(readData);
                    _lPrefix = _Prefix.ToLower();
                    // Records the query name so mapping errors can name the procedure that
                    // produced the row.
                    readData.Data.QueryConfigName = sp.SqlName;
                    AssignDataFromObjectData(readData.Data);
                    SaveDataToCache(_ObjectData);
                } finally {
                    if (closeKey) _BusinessCore.CloseKey(personalDataKey);
                }
			}
			else
			{
				_ObjectData = readData.Data;
				_Prefix = GetDataPrefix(readData);
                _lPrefix = _Prefix.ToLower();
				AssignDataFromObjectData(readData.Data);
			}

		}
		/// <summary>
		/// Language variant: rows are cached under the same type key but with the language's key in
		/// the cache's language position, so each language has its own entry. The read also passes
		/// the default language ID. A cache hit is flagged IsLoadedFromCache before mapping.
		/// </summary>
		protected void LoadByPrimaryKey(int PrimaryKey, string ProcedureName, Language inLanguage)
		{
			SimpleProcedure sp = GetProcedure(ProcedureName);
			if (sp != null)
			{
				BaseData readData = AssignDataToMicroCore();
				// Data read with a language is cached under that language, apart from the data read
				// without one.
				string cacheKey = string.Format("$$__{0}_&_", this.GetType().ToString().ToUpper());
				readData.Data = _BusinessCore.Cache.Get(cacheKey, PrimaryKey.ToString(), 0, inLanguage.PrimaryKey, 0, 0, 0) as ObjectData;
				if (readData.Data == null)
				{
					BaseModule module = Get_Module();
					if (sp == null) sp = GetProcedure(EnumProcedureTypes.READOBJECT.ToString());
					string primaryKeyLabel = this.GetPrimaryKeyLabel();
                    bool closeKey = false;
                    string personalDataKey = "PersonalDataKey";
                    string personalDataCert = "PersonalDataCert";

                    bool encrypt = _Config.UsesDataEncryption || sp.UsesDataEncryption;
                    bool needKey = encrypt || _Config.IsDataProtection;
                    if (_BusinessCore.IsDataEncrypted && needKey) {
                        _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                        closeKey = true;
                    }
					RESULT_STATE result;
                    try {
                        result = module.ReadObjectRequestWithLang(PrimaryKey, ref readData, sp.SqlName, primaryKeyLabel, inLanguage.PrimaryKey, _BusinessCore.GetDefaultLanguageID(), encrypt, _BusinessCore.IsDataEncrypted, personalDataKey);
                    
                        if (result != RESULT_STATE.SUCCESSFUL)
                        {
                            Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                            ex.Data.Add("PrimaryKey", PrimaryKey);
                            ex.Data.Add("ProcedureName", ProcedureName);
                            if (inLanguage != null) ex.Data.Add("inLanguage.IDLanguage", inLanguage.IDLanguage);
                            if (sp.SqlName != ProcedureName)
                                ex.Data.Add("procedure.SqlName", sp.SqlName);
                            ex.Data.Add("PrimaryKeyLabel", primaryKeyLabel);
                            ex.Data.Add("result", result.ToString());
                            throw ex;
                        }
                        readData.Data.Tables = sp.MappedTables;
                        _ObjectData = readData.Data;
                        _Prefix = GetDataPrefix(readData);
                        _lPrefix = _Prefix.ToLower();
                        AssignDataFromObjectData(readData.Data);
                        // Cached with the same priority and 20-minute lifetime
                        // (OBJECTCACHEDURATION) as key-only rows.
                        _BusinessCore.Cache.Add(cacheKey, this.Attributes.GetPrimaryKey().ToString(), _ObjectData, 0, inLanguage.PrimaryKey, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
                    } finally {
                        if (closeKey) _BusinessCore.CloseKey(personalDataKey);
                    }
				}
				else
				{
					_ObjectData = readData.Data;
					_Prefix = GetDataPrefix(readData);
                    _lPrefix = _Prefix.ToLower();
					_ObjectData.IsLoadedFromCache = true;
					AssignDataFromObjectData(readData.Data);
				}
			}
		}
        /// <summary>
        /// True only for rows taken from the cache by the language load; false when no row is held.
        /// </summary>
        public bool IsLoadedFromCache {
            get {
                if (_ObjectData != null) return _ObjectData.IsLoadedFromCache;
                return false;
            }
        }
        /// <summary>
        /// Read time stored on the row; DateTime.MinValue when no row is held.
        /// </summary>
        public DateTime LoadedFromDBTime {
            get {
                if (_ObjectData != null) return _ObjectData.LoadedFromDBTime;
                return DateTime.MinValue;
            }
        }
		/// <summary>
		/// Naplni objekt daty pro cizi klice
		/// </summary>
		/// <param name="ForeignKeys"></param>
		protected void LoadByForeignKeys(string[] ForeignKeys, object[] ForeignKeyValues)
		{
            if (_Config == null) _Config = this.GetConfig();

			BaseData readData = AssignDataToMicroCore();
			int PrimaryKey = LoadPrimaryKeyForForeginKeysToCache(ForeignKeys, ForeignKeyValues);
            Exception ex;
            if (PrimaryKey == -1) {
                ex = _BusinessCore.GetExceptionByResult(RESULT_STATE.NOTEXISTSOBJECT, null);
                ex.Data.Add("PrimaryKey", PrimaryKey);
                ex.Data.Add("ForeignKeys", ForeignKeys);
                throw ex;
            }
			if (PrimaryKey == int.MinValue)
			{
				BaseModule module = Get_Module();
				SimpleProcedure readObject = GetProcedure(EnumProcedureTypes.READOBJECTBYFOREIGNKEYS.ToString());

                string personalDataKey = "PersonalDataKey";
                string personalDataCert = "PersonalDataCert";

                bool closeKey = false;
                bool encrypt = _Config.UsesDataEncryption || readObject.UsesDataEncryption;
                bool needKey = encrypt || _Config.IsDataProtection;
                if (_BusinessCore.IsDataEncrypted && needKey) {
                    _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }

				RESULT_STATE result;
                try {
                    result = module.ReadObjectRequest(ForeignKeys, ForeignKeyValues, ref readData, readObject.SqlName, encrypt, _BusinessCore.IsDataEncrypted, personalDataKey);
                    
                    if (result != RESULT_STATE.SUCCESSFUL) {
                        if (result == RESULT_STATE.NOTEXISTSOBJECT) {
                            // A NOTEXISTSOBJECT answer is cached as -1 so repeated lookups for the
                            // same foreign keys fail fast.
                            SavePrimaryKeyForForeginKeysToCache(ForeignKeys, ForeignKeyValues, -1);
                        }
                        ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                        ex.Data.Add("procedure.SqlName", readObject.SqlName);
                        ex.Data.Add("PrimaryKey", PrimaryKey);
                        ex.Data.Add("ForeignKeys", ForeignKeys);
                        ex.Data.Add("result", result.ToString());
                        throw ex;
                    }
                    readData.Data.Tables = readObject.MappedTables;
                    _Prefix = GetDataPrefix(readData);
                    _lPrefix = _Prefix.ToLower();
                    // Only the key is taken from the row here, so the object stays UNREAD and maps
                    // the other attributes on first access.
                    SetPrimaryKey(readData.Data);
                    SaveDataToCache(_ObjectData);
                    // Caches both the row under the new primary key and the mapping from these
                    // foreign-key values to that key.
                    SavePrimaryKeyForForeginKeysToCache(ForeignKeys, ForeignKeyValues);
                } finally {
                    if (closeKey) _BusinessCore.CloseKey(personalDataKey);
                }
			}
			else
			{
				LoadByPrimaryKey(PrimaryKey);
			}
		}

		/// <summary>
		/// Reads by Guid through READOBJECTBYGUID, first trying the row cache under the object's
		/// current primary key. The Guid parameter is named after the configured Guid column. Data
		/// protection adds the encryption flag and key-name parameters, and opens the key when
		/// global encryption is on.
		/// </summary>
		protected void LoadByGuid(Guid uid)
		{
            SimpleProcedure sp = GetProcedure(EnumProcedureTypes.READOBJECTBYGUID.ToString());
            if (sp != null)
            {
			    BaseData readData = AssignDataToMicroCore();
			    readData.Data = LoadDataFromCache(this.PrimaryKey);
                if (readData.Data == null)
                {
                    string personalDataKey = "PersonalDataKey";
                    string personalDataCert = "PersonalDataCert";


                    BaseModule module = Get_Module();
                    SqlParameter[] par = new SqlParameter[1];
					if (_Config.IsDataProtection)
					{
						par = new SqlParameter[3];
					}					
					string Column = GetGuidColumnName();
				    par[0] = new SqlParameter(Column, uid);
					if (_Config.IsDataProtection)
					{
						par[1] = new SqlParameter("bitEncryptData", _BusinessCore.IsDataEncrypted);
						par[2] = new SqlParameter("strKeyName", personalDataKey);
					}

                    bool closeKey = false;
                    if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection)
                    {
                        _BusinessCore.OpenKey(personalDataKey, personalDataCert, _BusinessCore.PersonalDataKeyPassword);
                        closeKey = true;
                    }

                    RESULT_STATE result;
                    try
                    {
                        result = module.ReadObjectByParams(ref readData, sp.SqlName, par);

                        if (result != RESULT_STATE.SUCCESSFUL)
                        {
                            Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                            ex.Data.Add("uid", uid.ToString());
                            ex.Data.Add("ProcedureName", sp.SqlName);
                            ex.Data.Add("GuidColumn", Column);
                            ex.Data.Add("result", result.ToString());
                            throw ex;
                        }
                        readData.Data.Tables = sp.MappedTables;
				        _ObjectData = readData.Data;
				        _Prefix = GetDataPrefix(readData);
                        _lPrefix = _Prefix.ToLower();
				        AssignDataFromObjectData(readData.Data);
                        SaveDataToCache(_ObjectData);
                    } finally {
                        if (closeKey) { _BusinessCore.CloseKey(personalDataKey); }
                    }
                }
                else
                {
                    _ObjectData = readData.Data;
                    _Prefix = GetDataPrefix(readData);
                    _lPrefix = _Prefix.ToLower();
                    AssignDataFromObjectData(readData.Data);
                }
            }
			// The object ends UNREAD even after mapping, so the next attribute access maps the row
			// again.
			_SaveState = EnumSaveState.UNREAD;
		}

		private string GetGuidColumnName()
		{
			BusinessObjectConfig cfg = this.GetConfig();
			return cfg.GetGuidColumnName();
		}

        /// <summary>
        /// Only marks the object; the row is removed at the next Save. ForceDelete chooses
        /// FORCEDELETED, which is passed on as a forced delete.
        /// </summary>
        public virtual bool SignedAsDeleted(bool ForceDelete) {
            PrepareForUpdate();
            if (ForceDelete)
                _SaveState = EnumSaveState.FORCEDELETED;
            else
                _SaveState = EnumSaveState.DELETED;
            return true;
        }
        /// <summary>
        /// Clears a delete mark by setting UNCHANGED, whatever the state was before marking; an
        /// INSERTED object marked deleted also becomes UNCHANGED.
        /// </summary>
        public void ResetDeleted()
        {
            if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
                _SaveState = EnumSaveState.UNCHANGED;
        }
		#endregion

		#region Object Attributes

        /// <summary>
        /// Subclasses must override this to return their attribute record; the base getter always
        /// throws.
        /// </summary>
        protected virtual BaseAttributes Attributes
        {
            get
            {
                throw new Exception("Get Attributes Not Implemented");
            }
        }

        /// <summary>
        /// Base check that the subclass provides attributes; a null result throws.
        /// </summary>
        protected virtual void CreateAttributes()
        {
            if(this.Attributes == null)
                throw new Exception("CreateAttributes Not Implemented");
        }

        /// <summary>
        /// Prefers a (core, attributes, parent) constructor whose parent type is exactly this
        /// object's runtime type, and otherwise passes (core, attributes).
        /// </summary>
        protected virtual object[] GetConstructorParams(Type objectType, ObjectAttributes attrs)
        {
            bool withParent = false;
            object[] result = null;
            Type[] paramTypes = new Type[] { _BusinessCore.GetType(), attrs.GetType(), GetType() };
            ConstructorInfo cInfo = objectType.GetConstructor(paramTypes);
            if (cInfo != null) withParent = true;
            if (withParent)
                result = new object[] { _BusinessCore, attrs, this };
            else
                result = new object[] { _BusinessCore, attrs };
            return result;
        }

        /// <summary>
        /// Fills this object from a snapshot. Every field derived from BaseAttributes receives the
        /// snapshot's record, and each field whose name is a child key gets a child object or
        /// collection built from that child snapshot. When there are no children, the loop stops at
        /// the first attribute field. Failures while building a child are swallowed and leave the
        /// field as it was. Missing children or no attribute field throw EAttributesMissing.
        /// </summary>
        protected virtual void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            FieldInfo[] fInfos = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            bool attributesAssigned = false;
            if (objAttrs == null || objAttrs.children == null)
            {
                throw new EAttributesMissing();
            }
            foreach (FieldInfo fi in fInfos)
            {
                if (fi.FieldType.IsSubclassOf(typeof(BaseAttributes)))
                {
                    attributesAssigned = true;
                    fi.SetValue(this, objAttrs.Attributes);
                    if (objAttrs.children.Count == 0) break;
                }
                if (objAttrs.children.ContainsKey(fi.Name))
                {
                    try
                    {
                        if (fi.FieldType.IsSubclassOf(typeof(BaseBusinessObject)))
                        {
                            object[] parameters = new object[] { _BusinessCore, objAttrs.children[fi.Name] };
                            BaseBusinessObject child = (BaseBusinessObject)Activator.CreateInstance(fi.FieldType, parameters);
                            fi.SetValue(this, child);
                        }
                        else if (fi.FieldType.IsSubclassOf(typeof(BasicCollection)))
                        {
                            object[] parameters = GetConstructorParams(fi.FieldType, objAttrs.children[fi.Name]);
                            BasicCollection childColl = (BasicCollection)Activator.CreateInstance(fi.FieldType, parameters);
                            fi.SetValue(this, childColl);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (!attributesAssigned) throw new EAttributesMissing();
        }

        /// <summary>
        /// Only UNREAD objects are touched. A full mapping is tried unless an earlier one failed;
        /// if it fails, only the named field is read from the row. If that also fails, the object
        /// is reloaded by primary key. Reading a single field leaves the object UNREAD.
        /// </summary>
        protected void CheckAttributes(string Name)
        {
            if (_SaveState == EnumSaveState.UNREAD)
            {
                try
                {
                    if (!_ErrorOnDataLoaded)
                    {
                        try
                        {
                            AssignDataFromObjectData(_ObjectData);
                        }
                        catch
                        {
                            GetValueFromDataObject(_Prefix, Name, _ObjectData);
                        }
                    }
                    else
                        GetValueFromDataObject(_Prefix, Name, _ObjectData);
                }
                catch
                {
                    LoadByPrimaryKey(Attributes.GetPrimaryKey());
                }
            }
        }

        /// <summary>
        /// Maps the whole row for an UNREAD object. Any failure, including a null row, falls back
        /// to reloading by primary key through the cache-first path.
        /// </summary>
        protected void CheckAttributes()
        {
            if (_SaveState == EnumSaveState.UNREAD)
            {
                try
                {
                    AssignDataFromObjectData(_ObjectData);
                }
                catch
                {
                    LoadByPrimaryKey(Attributes.GetPrimaryKey());
                }
            }
        }

        /// <summary>
        /// Calls CheckAttributes first so ObjectID holds the mapped value. Returns true when the
        /// related object is already held or when the ID is int.MinValue, meaning there is nothing
        /// to load.
        /// </summary>
        protected bool IsPropertyLoaded(BaseBusinessObject Object, int ObjectID)
        {
            CheckAttributes();
            return Object != null || ObjectID == int.MinValue;
        }

        /// <summary>
        /// True when the current row holds a table for the given property path, so the related
        /// object can be built from the same row.
        /// </summary>
        protected bool IsExistsPropertyObjectData(string PropertyName)
        {
            if (_ObjectData != null)
                return _ObjectData.FindTable(PropertyName) != null;
            else
                return false;
        }

        /// <summary>
        /// "this" denotes the root object and maps to an empty path so callers can prefix child
        /// paths without a leading dot.
        /// </summary>
        protected string GetThisPropertyName()
        {
            if (_PropertyName.CompareTo("this") == 0)
                return string.Empty;
            else
                return _PropertyName;
        }

        /// <summary>
        /// Default data-access module; overriding types can route requests elsewhere.
        /// </summary>
        protected virtual BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }
		#endregion

		#region Support Functions

		/// <summary>
		/// Takes a row delivered by the module together with its language, resets the error flag,
		/// finds the root prefix and maps the attributes.
		/// </summary>
		protected void AssignDataFromMicroCore(BaseData inData)
		{
			_ErrorOnDataLoaded = false;
			_ObjectData = inData.Data;
			_ObjectDataLang = inData.IDLanguage;
            _Prefix = GetDataPrefix(inData);
            _lPrefix = _Prefix.ToLower();
            this.AssignDataFromObjectData(inData.Data);
		}
        /// <summary>
        /// Prefix of the table mapped to "this" or to an empty property; an empty string when no
        /// such table exists. Requires Tables to be attached to the row.
        /// </summary>
        protected static string GetDataPrefix(BaseData inData)
        {
            string prefix = "";
            for (int i = 0; i < inData.Data.Tables.Count; i++) {
                if (inData.Data.Tables[i].Property.CompareTo("this") == 0 ||
                    inData.Data.Tables[i].Property.CompareTo(string.Empty) == 0) {
                    prefix = inData.Data.Tables[i].Prefix;
                    break;
                }
            }
            return prefix;
        }

		/// <summary>
		/// Wraps the live Attributes object, not a copy, so the module reads from and writes into
		/// this object's fields directly.
		/// </summary>
		protected BaseData AssignDataToMicroCore()
		{
			BaseData returnValue = new BaseData();
			returnValue.Attributes = Attributes;
            return returnValue;
		}

		/// <summary>
		/// Maps a single attribute. The field is found case-insensitively, then its config column,
		/// then the row position under the prefixed column name. A field missing from the
		/// attributes or config throws. Any other failure is logged, sets the error flag and is
		/// wrapped in EAttributesMissing.
		/// </summary>
		private void GetValueFromDataObject(string prefix, string property, ObjectData data)
		{
			Type _tAttributes = Attributes.GetType();
			FieldInfo _fAttr = _tAttributes.GetField(property, BindingFlags.IgnoreCase
				| BindingFlags.Instance | BindingFlags.Public);	// inshensitive
			if (_fAttr == null)	throw new EConfigMissing(string.Format("Missing definition of field {0}", property));

			if (_Config == null) _Config = this.GetConfig();
            if (_Config == null) throw new EConfigMissing("Missing definition of PrimaryKey " + this.GetType().Name);
			MappedColumn mCol = _Config.FindColumn(property);
			if (mCol == null)
			{
				_ErrorOnDataLoaded = true;
				throw new EAttributesMissing("Missing " + property + " Attribute in Config File. MappedColumn not found");
			}
			try
			{
                string PrefProp = prefix == string.Empty ? prefix : prefix + "_";
                if (data.ColumnMapping[PrefProp + mCol.Name] == null)
					throw new EAttributesMissing("Missing " + property + " Attribute in RecordSet for class " + GetType().Name);
                int indx = (int)data.ColumnMapping[(PrefProp + mCol.Name).ToLower()];
				SetAttributeValue(_fAttr, data[indx]);
			}
			catch (EAttributesMissing)
			{
				throw;
			}
			catch (Exception e)
			{
				_BusinessCore.MicroCore.WriteError(e, 1);
				_ErrorOnDataLoaded = true;
				throw new EAttributesMissing("Missing " + property + "Attribute in RecordSet", e);
			}
		}

        /// <summary>
        /// Fields mapped by AssignDataFromObjectData. Overrides may return EnhFieldInfo wrappers so
        /// the lower-case name is computed once per field.
        /// </summary>
        protected virtual IEnumerable<FieldInfo> GetAttributeFields()
        {
            Type _tAttributes = Attributes.GetType();
            FieldInfo[] _fAttributes = _tAttributes.GetFields();
            return _fAttributes;
        }

        /// <summary>
        /// Vrati pozici atributu v ColumnMapping
        /// </summary>
        /// <param name="confg">Konfigurace objektu</param>
        /// <param name="inObjectData">ObjectData obsahujici data objektu</param>
        /// <param name="ParentPropertyName">Nazev parent Property</param>
        /// <param name="attributeName">Nazev atributu</param>
        /// <returns></returns>
        internal static int GetAttributeColumnIndex(BusinessObjectConfig confg, ObjectData inObjectData, string ParentPropertyName, string attributeName)
        {
            int res = -1;
            MappedColumn mCol = null;
            object position = null;
            string Pref = string.Empty;
            string lAttrName = attributeName.ToLower();
            bool hasPref = false;
            string pProp = string.Empty;
            if (ParentPropertyName != null) pProp = ParentPropertyName.ToLower();
            if (!string.IsNullOrEmpty(pProp))
            {
                Pref = pProp + "_";
                hasPref = true;
            }
            string ciKey = "*" + Pref + lAttrName;
            position = inObjectData.ColumnMapping[ciKey];

            if (position == null) {
                mCol = confg.FindLowercaseColumn(lAttrName);
                if (mCol == null) {
                    throw new EAttributesMissing("Missing " + attributeName + " Attribute in Config File");
                }

                string Key;
                if (hasPref) Key = Pref + mCol.LName;
                else Key = mCol.LName;

                position = inObjectData.ColumnMapping[Key];
                if (position != null && ((int)position != -1))
                    inObjectData.ColumnMapping.Add(ciKey, position);
            }
            if (position != null && position is int)
                res = (int)position;
            return res;
        }
		/// <summary>
		/// Main row mapper. For each attribute field it finds the column position (shortcut key
		/// first, then config), picks the decrypted or raw value and writes it through
		/// SetAttributeValue. A fully mapped object becomes UNCHANGED. Shortcut keys are added to
		/// the shared column mapping, so later objects over the same row skip the config lookup.
		/// </summary>
		protected virtual void AssignDataFromObjectData(ObjectData inObjectData)
		{

			if (_Config == null) _Config = this.GetConfig();
			string ObjProperty = string.Empty;
            string lObjProperty = string.Empty;
			string ColumnName = string.Empty;
			Type _tAttributes = null;
			IEnumerable<FieldInfo> _fAttributes = null;

            _fAttributes = GetAttributeFields(); 
            if (_fAttributes == null) {
                _tAttributes = Attributes.GetType();
                _fAttributes = _tAttributes.GetFields();
            }

			int pos  = -1;
            int posProp = -1;
			int count = 0;
			if (_fAttributes is FieldInfo[]) count = (_fAttributes as FieldInfo[]).Length - 1;
            string Pref = _lPrefix;
            bool hasPref = false;
            if (Pref != string.Empty) {
                Pref += "_"; hasPref = true; }
            BusinessObjectConfig cfg = null;
            bool needDecrypt = false;
            bool withPossibleEncryption = false;
            // Decryption is considered only when encryption is on and the config uses it. The
            // row's prefixed bitencrypted column then decides whether decrypted companion columns
            // are preferred. For example, prefix "p" checks "p_bitencrypted".
            if (_BusinessCore.IsDataEncrypted && _Config.UsesDataEncryption)
            {
                if (inObjectData.ColumnMapping.ContainsKey(Pref + "bitencrypted"))
                {
                    withPossibleEncryption = true;
                    int colNum = Convert.ToInt32(inObjectData.ColumnMapping[Pref + "bitencrypted"]);
                    bool isObjEncr = Convert.ToBoolean(inObjectData[colNum]);
                    if (isObjEncr)
                        needDecrypt = true;
                }
            }

			foreach(FieldInfo _fAttr in _fAttributes)
			{
                posProp = -1;
				ObjProperty = _fAttr.Name;
                FieldInfo fInfo = _fAttr;
                // Wrapped fields supply a cached lower-case name, and their source FieldInfo is
                // the one written to.
                if (_fAttr is EnhFieldInfo) {
			        lObjProperty = (_fAttr as EnhFieldInfo).LName;
                    fInfo = (_fAttr as EnhFieldInfo).Source;
                } else
                    lObjProperty = ObjProperty.ToLower();
                MappedColumn mCol = null;
			    object position1 = null, position2 = null;
                // Shortcut keys, for example "*p_name", and, when decryption may apply,
                // "*p_name_dec" for the decrypted column.
                string ciKey = "*" + Pref + lObjProperty, ciKey2 = string.Empty;
                if (withPossibleEncryption)
                    ciKey2 = ciKey + "_dec";
                position1 = inObjectData.ColumnMapping[ciKey];
                if (needDecrypt)
                    position2 = inObjectData.ColumnMapping[ciKey2];
                if (position1 == null) {
                    if (cfg == null) {
						cfg = this.GetConfig();
					}
					mCol = cfg.FindLowercaseColumn(lObjProperty);
					if (mCol == null)
					{
                        _ErrorOnDataLoaded = true;
						throw new EAttributesMissing("Missing " + ObjProperty + " Attribute in Config File for class " 
                            + GetType().Name + ", Query: " + inObjectData.QueryConfigName);
					}
                    string decrCol = string.Empty, colInTable;
                    if (hasPref) colInTable = Pref + mCol.LName;
                    else colInTable = mCol.LName;
                    if (withPossibleEncryption) {
                        // A decrypted companion column is named like the raw one with "_decrypted"
                        // appended, for example "p_strname_decrypted".
                        if (inObjectData.ColumnMapping.ContainsKey(colInTable + "_decrypted")) {
                            decrCol = colInTable + "_decrypted";
                            position2 = inObjectData.ColumnMapping[decrCol];
                        }
                    }
                    position1 = inObjectData.ColumnMapping[colInTable];
                    // Only found positions are stored as shortcuts, so absent columns are looked
                    // up again on every mapping.
                    if (position1 != null && ((int)position1 != -1)) {
                        bool syncLock = false;
                        try {
                            // The column mapping can be shared by many objects over the same
                            // cached row, so additions are made under its SyncRoot lock and only
                            // when the key is not there yet.
                            Monitor.Enter(inObjectData.ColumnMapping.SyncRoot, ref syncLock);
                            if (!inObjectData.ColumnMapping.ContainsKey(ciKey))
                                inObjectData.ColumnMapping.Add(ciKey, position1);
                            if (withPossibleEncryption && position2 != null) {
                                if (!inObjectData.ColumnMapping.ContainsKey(ciKey2))
                                    inObjectData.ColumnMapping.Add(ciKey2, position2);
                            }
                        } finally {
                            if (syncLock) Monitor.Exit(inObjectData.ColumnMapping.SyncRoot);
                        }
                    }
				}
				try
				{
                    if (position1 != null) pos = (int)position1;
                    else {
						System.Diagnostics.Debug.Assert(mCol != null, "Chyba: mCol je prazdny");
						// A missing column throws unless the column is optional, or it is not
						// required and the row is flagged as short data. For example, a
						// non-required description column missing from a short list query is
						// simply set to its null value.
						if (!mCol.IsOptional && (mCol.Required || !inObjectData.OnlyShortData)) {
                            if (this is ISObject)
                                throw new Exception(string.Format("ColumnMapping does not contain {0} in isobject query: [{1}]", Pref + mCol.Name,
                                    inObjectData.TablesToStr()));
                            else
							throw new Exception(string.Format("ColumnMapping does not contain {0} in object {1}", Pref + mCol.Name, this.GetType().Name));
                        }
						pos = -1;
					}
                    if (needDecrypt && position2 != null) {
                        posProp = (int)position2;
                    }
					if (pos != -1)	// Nezapisuj pokud neni ve velkem querny FullTable
					{
                        object val = null;
                        if (needDecrypt && posProp != -1) val = inObjectData[posProp];
                        // Falls back to the raw value when decryption is not needed or the
                        // decrypted cell is null or DBNull.
                        if (!needDecrypt || val == null || val == DBNull.Value)
                            val = inObjectData[pos];
                        SetAttributeValue(fInfo, val);
					}
                    else
                    {
                        SetAttributeValue(fInfo, null);
                    }
				}
				catch (Exception e)
				{
					_BusinessCore.MicroCore.WriteError(e, 1);
					_ErrorOnDataLoaded = true;
                    string detail = string.Format("fields:{0}; mappings:{1}; columns:{2}", inObjectData.Count, inObjectData.ColumnMapping.Count,
                        inObjectData.ColumnsToStr());

                    EAttributesMissing newEx = new EAttributesMissing("Missing " + ObjProperty + 
                        "Attribute in RecordSet For Object " + GetType().ToString() + " ("
                        + inObjectData.TablesToStr() + ")\n" + detail
                        );
                    _BusinessCore.MicroCore.WriteError(newEx, 1);
					throw newEx;
				}
			}
			_SaveState = EnumSaveState.UNCHANGED;
		}
        /// <summary>
        /// Equal when it is the same instance, or when both have the same runtime type and the same
        /// primary key that is not int.MinValue. Two unsaved objects of one type therefore never
        /// compare equal.
        /// </summary>
        public virtual bool Compare(BaseBusinessObject CompareObject)
		{
			int comPK;
			if (CompareObject == this)
				return true;
			else
				if (CompareObject == null)
					return false;
				else
					if (CompareObject.GetType() != this.GetType())
						return false;
					else
					{
						comPK = CompareObject.PrimaryKey;
						if (comPK != int.MinValue && comPK == this.PrimaryKey)
							return true;
					}
			return false;

		}
        /// <summary>
        /// Kontroluje jestli primary key objecty maji svuj primarykey, pokud ve svem primary key property maji FK
        /// </summary>
		protected virtual void ComparePrimaryKeyObjects(BaseBusinessObject CompareObject)
		{
			// Copies associated objects' keys into key fields, then throws
			// EPrimaryObjectsNotAssigned for any association key field still at int.MinValue.
			// Unlike CheckPrimaryKeyObjects, nullable keys are not excused.
			if (_Config == null) _Config = this.GetConfig();
			AssignObjects();
			foreach (MappedColumn mCol in _Config.MappedColumns)
			{
				if (mCol.IsPrimaryKey && mCol.AssocPropertyByForeignKey != string.Empty)
				{
					FieldInfo fInfo = this.Attributes.GetType().GetField(mCol.Property, BindingFlags.IgnoreCase
						| BindingFlags.Instance | BindingFlags.Public);	// Lower
					if (((int)(fInfo.GetValue(Attributes))) == int.MinValue)
						throw new EPrimaryObjectsNotAssigned(fInfo.Name);
				}
			}
		}
		/// <summary>
		/// Null or DBNull writes the null marker of the field type: int.MinValue, short 0,
		/// DBEngine.DATETIME_NULL_VALUE, empty string, false, or null for bool?. Fields of other
		/// types keep their previous value. Non-null data is converted with Convert.ChangeType when
		/// its type differs; for example, a long 5 becomes int 5 and a decimal becomes double.
		/// </summary>
		protected virtual void SetAttributeValue(FieldInfo fInfo, object colData)
		{
            if (colData == DBNull.Value || colData == null) {
                switch (Type.GetTypeCode(fInfo.FieldType)) {
                    case TypeCode.Int32:
                        fInfo.SetValue(Attributes, int.MinValue);
                        break;
                    case TypeCode.Int16:
                        fInfo.SetValue(Attributes, (short)0);
                        break;
                    case TypeCode.DateTime:
                        fInfo.SetValue(Attributes, DBEngine.DATETIME_NULL_VALUE);
                        break;
                    case TypeCode.String:
                        fInfo.SetValue(Attributes, string.Empty);
                        break;
                    case TypeCode.Boolean:
                        fInfo.SetValue(Attributes, false);
                        break;
                    default:
                        if (fInfo.FieldType == typeof(bool?)) {
                                fInfo.SetValue(Attributes, null);
                        }
                        break;
                }
            } else {
                if (fInfo.FieldType == typeof(bool?)) {
                    // A bool? field expects the column to deliver a bool; any other value type
                    // makes this cast throw.
                    bool b = (bool)colData;
                    bool? bn = new Nullable<bool>(b);
                    fInfo.SetValue(Attributes, bn);
                } else {
                    object dataConverted = colData;
                    if (colData != null && colData.GetType() != fInfo.FieldType) {
                        dataConverted = Convert.ChangeType(colData, fInfo.FieldType);
                    }
                    fInfo.SetValue(Attributes, dataConverted);
                }
            }
        }

        /// <summary>
        /// Sets a dotted path, for example "Manufacturer.Name". Each segment's PropertyInfo is
        /// taken from the object reached so far, and every intermediate object must be non-null or
        /// EObjectIsNull is thrown. The last segment is written through its setter, so the setter's
        /// change tracking applies.
        /// </summary>
        public virtual void SetValue(string Name, object NewValue)
		{
			string[] parts = Name.Split(new char[1] {'.'}, StringSplitOptions.RemoveEmptyEntries);
			string property = string.Empty;
			object parentObject = this;
            PropertyInfo pind = null;
			object childObject = null;
			for (int itm = 0; itm < parts.Length; itm++) {
                property = parts[itm].Trim();
                // The PropertyInfo is looked up on the current parent object.
                pind = GetPropertyInfo(parentObject, property);
                if (itm == parts.Length - 1) {
					//pokud je jen jeden prvek
					SetPInfoValue(pind, parentObject, NewValue, null);
				} else {
					if (GetPropertyInfo(parentObject, property) != null) childObject = GetObject(parentObject, property);
					if (childObject == null) throw new EObjectIsNull(property);
					else parentObject = childObject;
				}
			}
		}

        /// <summary>
        /// Follows a dotted path and returns the last value. It returns null as soon as a segment
        /// is unknown or yields null; for example, "Manufacturer.Country.Name" with no manufacturer
        /// gives null. A known but unreadable property throws EPropertyNotFound. Calls longer than
        /// 100 ms are logged as warnings.
        /// </summary>
        public virtual object GetValue(string Name)
		{
            DateTime Start = DateTime.Now;
            string[] parts = Name.Split(new char[] {'.' }, StringSplitOptions.RemoveEmptyEntries);
			string property = string.Empty;
			object parentObject = this;
			object childObject = null;
			int itm = 0;
			for (; itm < parts.Length; itm++)
			{
				property = parts[itm].Trim();
				if (GetPropertyInfo(parentObject, property) != null) childObject = GetObject(parentObject, property);
				else
				{
					childObject = null;
				}
				if (childObject == null) 
				{
					break;
				}
				parentObject = childObject;
			}
		    TimeSpan TotalTime = DateTime.Now - Start;

            if (TotalTime.TotalMilliseconds > 100) LogEvaluateTag(Name, TotalTime.TotalMilliseconds);

			return childObject;
        }

        /// <summary>
        /// Walks the path through property types instead of values, so no object is loaded. Returns
        /// the PropertyInfo of the last segment, or null when a segment is missing.
        /// </summary>
        public PropertyInfo GetPropertyInfoEx(string Name)
        {
            string[] parts = Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string property = string.Empty;
            Type parentObject = this.GetType();
            PropertyInfo childObject = null;
            for (int itm = 0; itm < parts.Length; itm++)
            {
                property = parts[itm].Trim();
                childObject = GetPropertyInfoEx(parentObject, parts[itm]);
                if (childObject == null)
                {
                    break;
                }
                parentObject = childObject.PropertyType;
            }
            return childObject;
        }

        /// <summary>
        /// Case-insensitive lookup that returns null when the property is missing. Other reflection
        /// errors get the type and property name attached and are rethrown.
        /// </summary>
        public PropertyInfo GetPropertyInfoEx(Type ParentObject, string Name)
        {
            try
            {
                return ParentObject.GetProperty(Name,
                    BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// inshensitive
            } catch (Exception e){
                e.Data.Add("Type", ParentObject.Name);
                e.Data.Add("PropertyName", Name);
                throw;
            }
        }
        /// <summary>
        /// Writes the slow-path warning to the SQL log with the account of the current session.
        /// </summary>
        private void LogEvaluateTag(string Name, double msec)
        {
            MessageLogRequest request = new MessageLogRequest(LOG_PRIORITY_OF_TAG, "Function GetValue: " + Name + " : total time:" + msec.ToString());
            request.LogFileID = LogFileIdentifier.SQLLOG;
            request.RequestType = LogRequestType.REQUEST_WARNING;
            request.UserID = _BusinessCore.UserSession.IDAccount;
            _BusinessCore.LogModule.WriteMessage(request);

        }

        /// <summary>
        /// Type of the last segment of a path. An unknown segment throws EPropertyNotFound from
        /// GetPropertyTypeIn, so the null check never ends the loop.
        /// </summary>
        public static Type GetPropertyType(Type parentType, string Name)
        {
            string[] parts = Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string property = string.Empty;
            Type childType = null;
            for (int itm = 0; itm < parts.Length; itm++)
            {
                property = parts[itm].Trim();
                childType = GetPropertyTypeIn(parentType, property);
                if (childType == null)
                {
                    break;
                }
                parentType = childType;
            }
            return childType;
        }
        /// <summary>
        /// Same walk as GetPropertyType, but an unknown segment returns null instead of throwing.
        /// </summary>
        public static Type GetPropertyTypeEx(Type parentType, string Name)
        {
            string[] parts = Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string property = string.Empty;
            Type childType = null;
            for (int itm = 0; itm < parts.Length; itm++)
            {
                property = parts[itm].Trim();
                childType = GetPropertyTypeInEx(parentType, property);
                if (childType == null)
                {
                    break;
                }
                parentType = childType;
            }
            return childType;
        }

        private static Type GetPropertyTypeInEx(Type ParentType, string Name)
        {
            Type returnType = null;
            PropertyInfo pInfo = ParentType.GetProperty(Name,
                BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// insensitive
            if (pInfo != null) returnType = pInfo.PropertyType;
            else
            {
                returnType = null;
            }

            return returnType;
        }

        private static Type GetPropertyTypeIn(Type ParentType, string Name)
        {
            Type returnType = null;
            PropertyInfo pInfo = ParentType.GetProperty(Name,
                BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// insensitive
            if (pInfo != null) returnType = pInfo.PropertyType;
            else
            {
                EPropertyNotFound ex = new EPropertyNotFound();
                ex.Data.Add("ParentType", ParentType.Name);
                ex.Data.Add("Name", Name);
                throw ex;
            }

            return returnType;
        }

        /// <summary>
        /// Returns null for a null or write-only property instead of throwing.
        /// </summary>
        protected object GetObject(object parentObject, PropertyInfo pInfo)
		{
			object childObject = null;
            if (pInfo != null && pInfo.CanRead) childObject = pInfo.GetValue(parentObject, null); 
			return childObject;
		}
		/// <summary>
		/// Unlike the PropertyInfo overload, a missing or unreadable property throws
		/// EPropertyNotFound with the name attached.
		/// </summary>
		protected virtual object GetObject(object parentObject, string name)
		{
			object childObject = null;
			PropertyInfo pInfo = GetPropertyInfo(parentObject, name);
            if (pInfo != null && pInfo.CanRead)
            {
                childObject = pInfo.GetValue(parentObject, null);
            }
            else
            {
                EPropertyNotFound ex = new EPropertyNotFound(name);
                ex.Data.Add("name", name);
                throw ex;
            }
			return childObject;
		}
        public PropertyInfo GetPropertyInfo(string Name)
        {
            return GetPropertyInfo(this, Name);
        }
        /// <summary>
        /// Vrati PropertyInfo na vlastnost v objektu
        /// </summary>
        /// <returns></returns>
        public PropertyInfo GetPropertyInfo(object ParentObject, string Name)
        {
            // PropertyInfos are cached in the core's ReflexeTable under "P_" + the parent's
            // ToString() + "_" + lower-case name. Only found properties are stored, so misses
            // repeat the reflection lookup.
            string key = "P_" + ParentObject.ToString() + "_" + Name.ToLower();
            if (_BusinessCore.ReflexeTable.ContainsKey(key)) return (PropertyInfo)_BusinessCore.ReflexeTable[key];
            PropertyInfo pInfo = ParentObject.GetType().GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// inshensitive
            if (pInfo != null) {
                _BusinessCore.ReflexeTable.Add(key, pInfo);
            }

            return pInfo;
        }
		/// <summary>
		/// Builds the related object from the shared row through its (core, row, path) constructor
		/// when the row holds a table for the path; otherwise returns null. The path is prefixed
		/// with this object's own path.
		/// </summary>
		protected BaseBusinessObject GetPropertyValue(string PropertyName,BaseBusinessObject Object)
		{
			object[] parameters;
			PropertyInfo pInfo = null;
            string ParentPropertyName = GetThisPropertyName();
            if (ParentPropertyName != string.Empty)
                ParentPropertyName += ".";
            if (IsExistsPropertyObjectData(ParentPropertyName + PropertyName))
			{
                pInfo = GetPropertyInfo(PropertyName);
                if (pInfo == null)
                    throw new EPropertyMissing(string.Format("Property {0} not exist at object {1}", PropertyName, this.GetType().ToString()));
				parameters = new object[3] {_BusinessCore, _ObjectData, ParentPropertyName + PropertyName};
				Object = (BaseBusinessObject)Activator.CreateInstance(pInfo.PropertyType, parameters);
				return Object;
			}
			else
				return null;
		}
		/// <summary>
		/// Resolves a related object only when none is held yet and the ID is set. The order is:
		/// the ISObject container cache for cacheable types, keyed by ID under "id"; then the
		/// shared row; then a (core, ID) constructor that loads by key. A newly built cacheable
		/// object is added to the container. Constructor failures are unwrapped to the inner
		/// exception, wrapped with property, ID and type, logged and rethrown.
		/// </summary>
		protected BaseBusinessObject GetPropertyValue(string PropertyName, BaseBusinessObject Object, int BindPropertyID)
		{
			object[] parameters;
			PropertyInfo pInfo = null;
            try {
                if (Object == null && BindPropertyID != int.MinValue) {
                    string ParentPropertyName = GetThisPropertyName();
                    if (ParentPropertyName != string.Empty)
                        ParentPropertyName += ".";
                    pInfo = GetPropertyInfo(PropertyName);
                    bool needCaching = false;
                    if (_BusinessCore.ISObjectCachingEnabled) {
                        if (pInfo.PropertyType.IsSubclassOf(typeof(ISObjectBase))
                            && IsCacheableISObject(pInfo.PropertyType)) {
                            Object = (BaseBusinessObject)_BusinessCore.GetObjectFromContainer(BindPropertyID.ToString(), "id", pInfo.PropertyType);
                            needCaching = true;
                            if (Object != null) return Object;
                        }
                    }
                    if (IsExistsPropertyObjectData(ParentPropertyName + PropertyName)) {
                        if (pInfo == null) throw new EPropertyMissing(string.Format("Property {0} not exist at object {1}", PropertyName, this.GetType().ToString()));
                        parameters = new object[] { _BusinessCore, _ObjectData, ParentPropertyName + PropertyName };
                        Object = (BaseBusinessObject)Activator.CreateInstance(pInfo.PropertyType, parameters);
                    } else {
                        if (pInfo == null) pInfo = this.GetType().GetProperty(PropertyName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// inshensitive
                        if (Object == null) {
                            parameters = new object[] { _BusinessCore, BindPropertyID };
                            Object = (BaseBusinessObject)Activator.CreateInstance(pInfo.PropertyType, parameters);
                        }
                    }
                    if (needCaching)
                        _BusinessCore.AddObjectToContainer(BindPropertyID.ToString(), "id", pInfo.PropertyType, Object);
                }
                return Object;
            } catch (System.Reflection.TargetInvocationException e) {
                Exception innerEx;
                if (e.InnerException == null) innerEx = e;
                else innerEx = e.InnerException;
                Exception newEx = new Exception("CreateInstance of property \"" + PropertyName + "\" of type \"" +
                    (pInfo != null ? pInfo.PropertyType.Name : "unknown") + "\" failed in object of type \"" +
                    this.GetType().Name + "\".", innerEx);
                newEx.Data.Add("PropertyName", PropertyName);
                newEx.Data.Add("BindPropertyID", BindPropertyID);
                newEx.Data.Add("this-Type", this.GetType().Name);
                if (pInfo != null) newEx.Data.Add("PropertyType", pInfo.PropertyType.FullName);
                _BusinessCore.MicroCore.WriteError(newEx, 1);
                throw newEx;
            } catch (Exception e) {
                _BusinessCore.MicroCore.WriteError(e, 1, string.Format("BindPropertyID :{0}", BindPropertyID));
				throw e;
            }
		}

		/// <summary>
		/// ISObject-keyed variant. After the container cache under "idisobject", it first builds
		/// the ISObject (from the row at path + "ISObject", or by IDISObject) to learn the external
		/// ID. It then builds the property object with the (core, external ID, nest ID, true)
		/// constructor and caches it when cacheable.
		/// </summary>
		protected ISObjectBase GetISObjectBasePropertyValueByIDISObject(string PropertyName,ISObjectBase Object, int IDISObject)
		{
			object[] parameters;
			PropertyInfo pInfo = null;
			try
			{
				if(Object == null && IDISObject != int.MinValue)
				{
                    string ParentPropertyName = GetThisPropertyName();
                    if (ParentPropertyName != string.Empty)
                        ParentPropertyName += ".";
					pInfo = GetType().GetProperty(PropertyName,
						BindingFlags.IgnoreCase	| BindingFlags.Instance
						|BindingFlags.Public);	// inshensitive
                    bool needCaching = false;
                    if (_BusinessCore.ISObjectCachingEnabled) {
                        if (pInfo.PropertyType.IsSubclassOf(typeof(ISObjectBase))
                            && IsCacheableISObject(pInfo.PropertyType)) {
                            Object = (ISObjectBase)_BusinessCore.GetObjectFromContainer(IDISObject.ToString(), "idisobject", pInfo.PropertyType);
                            needCaching = true;
                        }
                    }
                    if (Object == null) {
                        ISObject prop;
                        if (IsExistsPropertyObjectData(ParentPropertyName + "ISObject")) {
                            parameters = new object[] { _BusinessCore, _ObjectData, ParentPropertyName + "ISObject" };
                            prop = (ISObject)Activator.CreateInstance(typeof(ISObject), parameters);
                        } else {
                            parameters = new object[] { _BusinessCore, IDISObject };
                            prop = (ISObject)Activator.CreateInstance(typeof(ISObject), parameters);
                        }
                        int userID = _BusinessCore.UserSession.UserNest.IDNest;
                        parameters = new object[] { _BusinessCore, prop.ExternalID, userID, true };

                        Object = (ISObjectBase)Activator.CreateInstance(pInfo.PropertyType, parameters);
                        if (needCaching) _BusinessCore.AddObjectToContainer(IDISObject.ToString(), "idisobject", pInfo.PropertyType, Object);
                    }
				}
				return Object;
			}
			catch(System.Reflection.TargetInvocationException ex)
			{
				Exception innerEx;
				if (ex.InnerException == null) innerEx = ex;
				else innerEx = ex.InnerException;

                Exception newEx = new Exception("CreateInstance of property \"" + PropertyName + "\" of type \"" +
                    (pInfo != null ? pInfo.PropertyType.Name : "unknown") + "\" failed in object of type \"" +
                    this.GetType().Name + "\".", innerEx);
                newEx.Data.Add("PropertyName", PropertyName);
                newEx.Data.Add("IDISObject", IDISObject);
                newEx.Data.Add("this-Type", this.GetType().Name);
                if (pInfo != null) newEx.Data.Add("PropertyType", pInfo.PropertyType.FullName);
                _BusinessCore.MicroCore.WriteError(newEx, 1);
                throw newEx;
				
			}
			catch (Exception e)
			{
				_BusinessCore.MicroCore.WriteError(e, 1, string.Format("IDISObject :{0}",IDISObject));
				throw e;
			}
		}

        /// <summary>
        /// Config name comes from the class's ConfigAttribute, or else from the upper-cased class
        /// name; a name absent from BusinessObjects gives null.
        /// </summary>
        public virtual BusinessObjectConfig GetConfig() {
            BusinessObjectConfig cfg = null;
            string confName;
            object[] configName = GetType().GetCustomAttributes(typeof(ConfigAttribute), false);
            if (configName.Length > 0)
                confName = ((ConfigAttribute)configName[0]).Name;
            else
                confName = this.GetType().Name.ToUpper();
            cfg = (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[confName];
            return cfg;
        }
        public BusinessObjectConfig GetConfig(Type BussObject)
        {
            BusinessObjectConfig cfg = null;
            string confName;
            object[] configName = BussObject.GetCustomAttributes(typeof(ConfigAttribute), false);
            if (configName.Length > 0) confName = ((ConfigAttribute)configName[0]).Name;
            else confName = BussObject.Name.ToUpper();
            cfg = (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[confName];
            return cfg;
        }
        public static BusinessObjectConfig GetConfig(Type BussObject, BusinessCore core) {
            BusinessObjectConfig cfg = null;
            string confName;
            object[] configName = BussObject.GetCustomAttributes(typeof(ConfigAttribute), false);
            if (configName.Length > 0) confName = ((ConfigAttribute)configName[0]).Name;
            else confName = BussObject.Name.ToUpper();
            cfg = (BusinessObjectConfig)core.Config.BusinessObjects[confName];
            return cfg;
        }
        #region cache
        /// <summary>
        /// Drops cached collections whose items are of this object's type.
        /// </summary>
        protected virtual void RemoveCollectionFromCache() {
            BasicCollection.RemoveFromCacheBySubitemType(this.GetType().ToString(), _BusinessCore);
        }
        /// <summary>
        /// Invalidation is skipped when the cache is off, when this object disabled it, or when its
        /// parent collection or that collection's owner disabled it; the check climbs one owner
        /// level per call.
        /// </summary>
        protected virtual bool RemovingFromCacheDisabled() {
            if (!_BusinessCore.Cache.Enabled || _removeFromCacheDisabled) return true;
            if (ParentCollection != null) {
                if (ParentCollection.RemovingFromCacheDisabled()) return true;
                if (ParentCollection.ParentObject != null && ParentCollection.ParentObject.RemovingFromCacheDisabled()) return true;
            }
            return false;
        }
        /// <summary>
        /// Always removes this object from the core container by primary key, and by unique ID for
        /// ISObject-based types. It then drops every cached row of this type and the related
        /// collections unless removal is disabled. Errors are logged, tagged with the key and
        /// rethrown, and the tracer is closed in finally.
        /// </summary>
        protected void RemoveFromCache() {
            _BusinessCore.WriteTracer("RemoveFromCache", this.GetType().Name, string.Empty);
            try {
                try {
                    _BusinessCore.Container.RemoveByKeys(PrimaryKey.ToString(), GetType());
                    if (this is ISObjectBase) _BusinessCore.Container.Remove(((this as ISObjectBase).UniqueID), "uid", GetType());
                    if (!RemovingFromCacheDisabled()) {
                        RemoveThisObjectFromCache();
                        RemoveCollectionFromCache();
                    }
                } catch (Exception e) {
                    _BusinessCore.MicroCore.WriteError(e, 1);
                    e.Data.Add("this.PrimaryKey", this.PrimaryKey);
                    throw;
                }
            } finally {
                _BusinessCore.FinishTracer();
            }
        }

        protected virtual void RemoveThisObjectFromCache() {
            try {
                // Removes all cached entries of this type, not only this object's row, since other
                // cached rows may embed this object.
                _BusinessCore.Cache.RemoveAllByObjectType(this.GetType());
            } catch (Exception e) {
                _BusinessCore.MicroCore.WriteError(e, 1);
                e.Data.Add("this.GetType()", this.GetType().ToString().ToUpper());
                throw e;
            }
        }

        /// <summary>
        /// Stores the row under "$$__" + upper-cased full type name + "_&amp;_" with the primary
        /// key as subkey. For example, key 42 of a type named Ns.Item goes under
        /// "$$__NS.ITEM_&amp;_" and "42".
        /// </summary>
        protected virtual void SaveDataToCache(ObjectData Data) {
            string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_&_", key);
			_BusinessCore.Cache.Add(key, this.Attributes.GetPrimaryKey().ToString(), Data, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
		}

        /// <summary>
        /// Reads a cached row for the key; any other cached value type is treated as a miss.
        /// </summary>
        protected virtual ObjectData LoadDataFromCache(int PrimaryKey)
		{
			string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_&_", key);
            object res = null;
                res = _BusinessCore.Cache.Get(key, PrimaryKey.ToString(), 0, 0, 0, 0, 0);
            if (res != null && res is ObjectData) return (ObjectData)res;
            else return null;
		}
		/// <summary>
		/// Rows looked up by code use their own "$$__CODE:" key so they cannot clash with rows
		/// keyed by primary key.
		/// </summary>
		protected virtual ObjectData LoadDataFromCacheByCode(string code)
		{
			string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__CODE:{0}_&_", key);
			object res = null;
			res = _BusinessCore.Cache.Get(key, code, 0, 0, 0, 0, 0);
			if (res != null && res is ObjectData) return (ObjectData)res;
			else return null;
		}
        protected virtual void SaveDataToCacheByCode(ObjectData Data, string code)
        {
            string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__CODE:{0}_&_", key);
			_BusinessCore.Cache.Add(key, code, Data, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
		}

		/// <summary>
		/// Records that the current foreign-key values lead to this object's primary key.
		/// </summary>
		protected void SavePrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues)
        {
            SavePrimaryKeyForForeginKeysToCache(ForeignKeys, ForeignKeyValues, this.Attributes.GetPrimaryKey());

        }

        /// <summary>
        /// The subkey joins "name=value" pairs with "_". For example, keys {intIDA, intIDB} with
        /// values {3, 7} give "intIDA=3_intIDB=7", which cannot equal a numeric primary-key subkey.
        /// The id may be -1 to record a missing object.
        /// </summary>
        protected virtual void SavePrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues, int id)
		{
			string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_&_", key);
			string wherekey = string.Empty;
			for (int wc = 0; wc < ForeignKeys.Length; wc++)
			{
				if (wherekey != string.Empty) wherekey += "_";
				wherekey = wherekey + ForeignKeys[wc] + "=";
				wherekey += ForeignKeyValues[wc].ToString();
			}
			_BusinessCore.Cache.Add(key, wherekey, id, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
		}

		/// <summary>
		/// Returns the cached primary key for the foreign-key values, int.MinValue on a miss, and
		/// -1 for a recorded missing object.
		/// </summary>
		protected virtual int LoadPrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues)
		{
			string key = this.GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_&_", key);
			string wherekey = string.Empty;
			for (int wc = 0; wc < ForeignKeys.Length; wc++)
			{
				if (wherekey != string.Empty) wherekey += "_";
				wherekey = wherekey + ForeignKeys[wc] + "=";
				wherekey += ForeignKeyValues[wc].ToString();
			}

			object id = _BusinessCore.Cache.Get(key, wherekey, 0, 0, 0, 0, 0);
			if (id != null && id is int)
				return (int)id;
			else
				return int.MinValue;
		}
        #endregion
        #endregion


		#region CheckEqualityWithRecordSet
		/// <summary>
		/// Compares values with object.Equals, so equal numbers in different boxes compare as
		/// equal.
		/// </summary>
		internal bool CompareValues(string[] propertyNames, object[] PropertyValues)
		{
			object VCheckValue;
			for (int itm = 0; itm < propertyNames.Length; itm++)
			{
				VCheckValue = GetValue(propertyNames[itm]);
				if (!object.Equals(VCheckValue, PropertyValues[itm])) return false;
			}
			return true;
		}
		internal bool CompareValue(string propertyName, object PropertyValue)
		{
			// == on object compares references, so unlike CompareValues two separately boxed equal
			// numbers compare as different.
			object VCheckValue = GetValue(propertyName);
			return (VCheckValue == PropertyValue);
		}
		#endregion


		#region Functions
		/// <summary>
		/// Primary key as stored in Attributes; unsaved objects typically report int.MinValue.
		/// </summary>
		public int PrimaryKey
		{
			get
			{
				return Attributes.GetPrimaryKey();
			}
		}

		/// <summary>
		/// Constraint values kept when no row is held; keys are lower-case.
		/// </summary>
		Dictionary<string, object> _constraintValues;
		/// <summary>
		/// With a row, the value is appended to it and mapped under the constraint name as given; a
		/// name already mapped keeps its first position. Without a row, the value goes to the
		/// dictionary under its lower-case name, and Dictionary.Add throws on a duplicate.
		/// </summary>
		internal void AddConstrValue(string Constraint, object Value)
		{
            if (_ObjectData != null)
            {
                int position = _ObjectData.Add(Value);
                if (!_ObjectData.ColumnMapping.ContainsKey(Constraint))
					_ObjectData.ColumnMapping.Add(Constraint, position);
			}
			else
			{
				if (_constraintValues == null)
					_constraintValues = new Dictionary<string, object>();
				_constraintValues.Add(Constraint.ToLower(), Value);
			}
		}

		/// <summary>
		/// Reloads from the database, bypassing the cached row but still caching the fresh one.
		/// </summary>
		public virtual void Refresh()
		{
			LoadByPrimaryKey(this.PrimaryKey, false);
		}
		/// <summary>
		/// Creates a new instance through the (core, int) constructor, which loads the stored state
		/// by key, so unsaved changes of this instance are not carried over.
		/// </summary>
		public BaseBusinessObject Copy()
		{
			Type type = GetType();
			object[] param = new object[2] {_BusinessCore, PrimaryKey};
			return (BaseBusinessObject) Activator.CreateInstance(type, param);
		}
		

        /// <summary>
        /// Base hook only reads the ISObject version of ISObject-based entities; it runs before
        /// deletes, XML loads and clones.
        /// </summary>
        public virtual void PrepareForUpdate()
        {
            if (this is ISObjectBase)
            {
                int version = ((ISObjectBase)this).ISObject.VersionID;
            }
        }

		/// <summary>
		/// Copies associated keys via AssignObjects, then throws EPrimaryObjectsNotAssigned for any
		/// association key field still at int.MinValue unless the column allows a nullable key.
		/// </summary>
		protected virtual void CheckPrimaryKeyObjects()
		{
			if (_Config == null) _Config = this.GetConfig();
			AssignObjects();
			foreach (MappedColumn mCol in _Config.MappedColumns)
			{
				if (mCol.IsPrimaryKey && mCol.AssocPropertyByForeignKey != string.Empty)
				{
					FieldInfo fInfo = this.Attributes.GetType().GetField(mCol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// Lower
					if (((int)(fInfo.GetValue(Attributes))) == int.MinValue && !mCol.IsNullableKey)
						throw new EPrimaryObjectsNotAssigned(fInfo.Name);
				}
			}
		}
		/// <summary>
		/// For each column linked to an associated property whose stored ID is negative, reads the
		/// associated object and copies its primary key. If the copied key is still negative (the
		/// associated object is unsaved), EPrimaryObjectsNotSaved is thrown, except for
		/// mutual-reference columns while this object is being inserted. Columns with a
		/// non-negative ID are left as they are.
		/// </summary>
		protected virtual void AssignObjects()
		{
			int iVal;
			FieldInfo fInfo;
			object objOwner;
			foreach (MappedColumn mCol in _Config.MappedColumns)
			{
				if (mCol.AssocPropertyByForeignKey != string.Empty)
				{
					fInfo = this.Attributes.GetType().GetField(mCol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// Lower
					iVal = (int) fInfo.GetValue(Attributes);
                    if (iVal < 0)
                    {
                        objOwner = GetType().GetProperty(mCol.AssocPropertyByForeignKey,
                            BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public).GetValue(this, null);
						if (objOwner != null)
						{
							fInfo.SetValue(Attributes, ((BaseBusinessObject)objOwner).PrimaryKey);
							if (((int)(fInfo.GetValue(Attributes))) < 0 && !(mCol.MutualReference && _SaveState == EnumSaveState.INSERTED))
								throw new EPrimaryObjectsNotSaved(fInfo.Name);
						}
					}
				}
			}
		}

		public virtual void PrefillValues()
		{ }

        /// <summary>
        /// Free slot for caller data; never read by this class.
        /// </summary>
        private object _Tag = null;
        public object Tag
        {
            get {
                return _Tag;
            }
            set {
                _Tag = value;
            }
        }

        #endregion

        private SaveInfos _SaveInfos = null;
        public SaveInfos SaveInfos {
            get { return _SaveInfos; }
        }
        /// <summary>
        /// Reports the deepest change state and lists changed paths in SaveInfos. Deleted and
        /// inserted objects return their own state without scanning. UPDATED records "this" and
        /// still collects property changes. Otherwise GetPropertiesState decides, and its base
        /// returns UNCHANGED. The list is cleared on each call.
        /// </summary>
        public EnumSaveState GetTotalSaveState()
        {
            if (_SaveInfos != null) _SaveInfos.Clear();
            EnumSaveState res;
            switch (SaveState)
            {
                case EnumSaveState.DELETED:
                    res = EnumSaveState.DELETED;
                    break;
                case EnumSaveState.FORCEDELETED:
                    res = EnumSaveState.FORCEDELETED;
                    break;
                case EnumSaveState.INSERTED:
                    res = EnumSaveState.INSERTED;
                    break;
                case EnumSaveState.UPDATED:
                    if (_SaveInfos == null) _SaveInfos = new SaveInfos();
                    _SaveInfos.Add(new SaveInfo("this", SaveState));
                    res = EnumSaveState.UPDATED;
                    GetPropertiesState();
                    break;
                default:
                    if (_SaveInfos == null) _SaveInfos = new SaveInfos();
                    res = GetPropertiesState();
                    break;
            }
            return res;
        }

        protected virtual EnumSaveState GetPropertiesState()
        {
            return EnumSaveState.UNCHANGED;
        }

        /// <summary>
        /// A collection in any state other than UNCHANGED is recorded as UPDATED under the
        /// lower-case property name; SaveInfos must already exist, as GetTotalSaveState ensures.
        /// </summary>
        protected EnumSaveState WriteCollectionToSaveInfos(BasicCollection Coll, string property)
        {
            EnumSaveState ssResult = EnumSaveState.UNCHANGED;
            if (Coll != null)
                if ((ssResult = Coll.GetTotalSaveState()) != EnumSaveState.UNCHANGED)
                    _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.UPDATED));
            return ssResult;
        }
        /// <summary>
        /// Records a child's delete or insert under the lower-case property name. An updated
        /// child's entries are copied with the property prefixed: "this" becomes the property
        /// itself and any other entry becomes "property.entry". For example, Address with entry
        /// Country gives "Address.Country".
        /// </summary>
        protected EnumSaveState WriteSinglePropertyToSaveInfos(BaseBusinessObject propObject, string property)
        {
            EnumSaveState ssResult = EnumSaveState.UNCHANGED;
            if (propObject != null)
            {
                ssResult = propObject.GetTotalSaveState();
                switch (ssResult)
                {
                    case EnumSaveState.DELETED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.DELETED));
                        break;
                    case EnumSaveState.FORCEDELETED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.FORCEDELETED));
                        break;
                    case EnumSaveState.INSERTED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.INSERTED));
                        break;
                    case EnumSaveState.UPDATED:
                        foreach (SaveInfo sInfo in propObject.SaveInfos) {
							if (sInfo.Property == "this")
								this.SaveInfos.Add(new SaveInfo(property, sInfo.SaveState));
							else
                            this.SaveInfos.Add(new SaveInfo(property + "." + sInfo.Property, sInfo.SaveState));
                        }
                        break;
                }
            }
            return ssResult;
        }

        #region Import

        /// <summary>
        /// True when the named property exists and its type derives from ISObjectBase.
        /// </summary>
        private bool PropertyISObjectBase(string name) {
            bool res = false;
            PropertyInfo pi = GetPropertyInfo(name);
            res = pi != null && pi.PropertyType.IsAncestorType(typeof(ISObjectBase));
            return res;
        }
        private bool PropertyIsCollection(string name) {
            bool res = false;
            PropertyInfo pi = GetPropertyInfo(name);
            res = pi != null && pi.PropertyType.IsAncestorType(typeof(BasicCollection));
            return res;
        }
        /// <summary>
        /// Looks up the external ID of an associated object from the foreign-key value alone,
        /// without loading the object. Only a positive integer value leads to a lookup; anything
        /// else gives null.
        /// </summary>
        private string GetExternalIDForProperty(string Property) {
            string externalID = null;
            BusinessObjectConfig cfg = this.GetConfig();
            if (cfg != null) {
                MappedColumn mc = cfg.FindColumnByAssocProperty(Property);
                PropertyInfo pi = GetPropertyInfo(Property);
                if (mc != null && pi != null) {
                    object value = GetValue(mc.Property);
                    if (value is int && (int)value > 0)
                        externalID = _BusinessCore.GetExternalID((int)value, pi.PropertyType.Name);
                }
            }
            return externalID;
        }

        /// <summary>
        /// Writes an empty element named after the upper-cased property, with a UniqueID attribute,
        /// only when an external ID exists; returns whether a node was written.
        /// </summary>
        private bool WriteExternalToNode(XmlNode parent, string Property) {
            bool res = false;
            XmlNode node;
            string externalID = GetExternalIDForProperty(Property);
            if (!string.IsNullOrEmpty(externalID)) {
                XmlAttribute att = parent.OwnerDocument.CreateAttribute("UniqueID");
                att.Value = externalID;
                node = parent.OwnerDocument.CreateElement(Property.ToUpper());
                node.Attributes.Append(att);
                parent.AppendChild(node);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Serialises the configured child items into element with two spaces of indentation per
        /// level. Leaf ISObject properties are taken from the row when possible, and otherwise
        /// written as an ID reference without loading the object. Collections and objects recurse
        /// one level deeper. Scalars are AES-encrypted when exchange encryption is on and the item
        /// is protected, with encrypted="true" added. Other strings are stripped of characters
        /// invalid in XML. Values that IsNull treats as empty produce an empty element. A missing
        /// property is logged and skipped.
        /// </summary>
        public virtual void ToXml(XmlElement element, ExchConfigItem cfgItem, int level) {
            object item;
            XmlElement ownerNode;
            bool needExternalIDForIsObject;
            for (int i = 0; i < cfgItem.ChildItems.Length; i++) {
                try {
                    item = null;
                    bool cont = true;
                    needExternalIDForIsObject = false;
                    ExchConfigItem it = cfgItem.ChildItems[i];
                    if (it.ChildItems.Length == 0 && PropertyISObjectBase(it.Property)) {
                        // When the row holds DBNull for the ISObject, the out flag is true. The
                        // item then stays null, GetValue is skipped and an empty element is
                        // written.
                        item = CreateISObject(cfgItem.ChildItems[i].Property, out needExternalIDForIsObject);
                        if (item == null && !needExternalIDForIsObject)
                            if (WriteExternalToNode(element, cfgItem.ChildItems[i].Property))
                                cont = false;
                    }
                    if (cont) {
                        if (item == null && !needExternalIDForIsObject) {
                            item = GetValue(it.Property);
                        }
                        ownerNode = element.OwnerDocument.CreateElement(it.Property.ToUpper());
                        if (!IsNull(item)) {
                            if (item is BasicCollection) {
                                (item as BasicCollection).ToXml(ownerNode, it, level + 1);
                                // Trailing indentation lines up the collection's closing tag with
                                // its opening tag.
                                ownerNode.InnerXml += new string(' ', 2 * level);
                            } else if (item is EnhInshopCollection) {
                                EnhInshopCollection col = item as EnhInshopCollection;
                                col.ToXml(ownerNode, it);
                            } else if (item is BaseBusinessObject) {
                                ownerNode.InnerXml += "\r\n";
                                (item as BaseBusinessObject).ToXml(ownerNode, it, level + 1);
                            } else {
                                if (item != null && _BusinessCore.IsExchangeEncryption && it.Protection != EnumDataProtection.NONE) {
                                    string bef = item.ToString();
                                    string encrStr = AesEncryption.Encrypt(bef, _BusinessCore.ExchangeEncryptionKey);
                                    item = encrStr;
                                    ownerNode.SetAttribute("encrypted", "true");
                                }else if (item != null && item is string) {
                                    string tmp = item.ToString();
                                    string tmp2 = StringUtils.RemoveInvalidXmlChars(tmp);
                                    item = tmp2;
                                }
                                ownerNode.InnerText = XmlFormatter.Format(item);
                            }
                        }
                        string nodeStr = new string(' ', 2 * level) + ownerNode.OuterXml;
                        if (string.IsNullOrEmpty(element.InnerXml) && !string.IsNullOrEmpty(nodeStr)) element.InnerXml += "\r\n";

                        element.InnerXml += nodeStr;
                        element.InnerXml += "\r\n";
                    }
                } catch (EPropertyNotFound e) {
                    _BusinessCore.MicroCore.WriteError(e, 5);
                }
            }
        }
        /// <summary>
        /// Imports a scalar from a node when CanWriteInProperty allows it. Non-string values are
        /// trimmed, and encrypted nodes are decrypted with the exchange key, which must be present.
        /// Conversion errors are rethrown as FormatException naming value, property and class.
        /// </summary>
        private void SetSimpleProperty(XmlNode node, PropertyInfo pInfo)
        {
            if (pInfo != null)
            if (CanWriteInProperty(pInfo))
            {
                object value = null;
                try
                {
                    string exValue = node.InnerText;
                    if (pInfo.PropertyType != typeof(string) && exValue != null) exValue = exValue.Trim();
                    if (_BusinessCore.IsExchangeEncryption)
                    {
                        bool encr = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(node, "encrypted"), false);
                        if (encr)
                        {
                            if (_BusinessCore.ExchangeEncryptionKey == null) throw new EDataEncryptionError("Nelze importovat šifrovaná data, není k dispozici šifrovací klíč!");
                            string decrStr = AesEncryption.Decrypt(exValue, _BusinessCore.ExchangeEncryptionKey);
                            exValue = decrStr;
                        }
                    }
                    
                    value = StaticFunctions.ConvertValueFromString(exValue, pInfo.PropertyType);
                    SetPInfoValue(pInfo, this, value, null);
                }
                catch (System.FormatException fe)
                {
                    string msg = string.Format("Chyba při konverzi hodnoty '{0}' vlastnosti '{1}' objektu '{2}'", node.InnerText, pInfo.Name, this.GetType().Name);
                    throw new System.FormatException(msg, fe);
                }
            }
        }

        /// <summary>
        /// String-input variant used for configured default values; the same trimming, conversion
        /// and error wrapping apply, without decryption.
        /// </summary>
        private void SetSimpleProperty(string value, PropertyInfo pInfo) {
            if (pInfo != null) {
                if (CanWriteInProperty(pInfo)) {
                    object val = null;
                    try {
                        if (pInfo.PropertyType != typeof(string) && value != null)
                            value = value.Trim();
                        val = StaticFunctions.ConvertValueFromString(value, pInfo.PropertyType);
                        SetPInfoValue(pInfo, this, val, null);
                    } catch (System.FormatException fe) {
                        string msg = string.Format("Chyba při konverzi hodnoty '{0}' vlastnosti '{1}' objektu '{2}'", value, pInfo.Name, this.GetType().Name);
                        throw new System.FormatException(msg, fe);
                    }
                }
            }
        }

        /// <summary>
        /// A node without attributes gives an empty identity. A node with attributes but no
        /// UniqueID makes the lookup null, and reading its value throws.
        /// </summary>
        public static string GetIdentity(XmlNode node) {
            if (node.Attributes.Count > 0) {
                XmlNode att = node.Attributes.GetNamedItem("UniqueID");
                return att.Value;
            } else
                return string.Empty;
        }

        /// <summary>
        /// Assigns an ISObject property from a node. An empty UniqueID clears the property when it
        /// is writable. A leaf node is compared with the object found in the row or in the current
        /// property, possibly replaced by a cached copy; a differing external ID (ignoring case)
        /// triggers a reload. A node with children either loads into the existing object with the
        /// same ID or triggers a reload.
        /// </summary>
        private void SetISObjectProperty(XmlNode node, PropertyInfo pInfo, ExchConfigItem exchConfigItem) {
            ISObjectBase obj;
            ISObjectBase val = null;
            string uniqueId = GetIdentity(node);
            if (uniqueId == string.Empty || uniqueId == null) {
                if (pInfo.CanWrite)
                    pInfo.SetValue(this, null, null);
            } else {
                bool LoadNeeded = false;
                if (node.ChildNodes.Count == 0) {
                    bool ISObjectExists = false;
                    ISObject isobj = null;
                    isobj = CreateISObject(pInfo.Name, out ISObjectExists);
                    // No ISObject data in the row at all, so the current property value decides;
                    // this may load it.
                    if (isobj == null && !ISObjectExists) {
                        obj = (ISObjectBase)pInfo.GetValue(this, null);
                        if (obj != null) {
                            bool needCaching = false;
                            if (!obj.ISObjectAssigned && _BusinessCore.ISObjectCachingEnabled) {
                                if (pInfo != null && IsCacheableISObject(pInfo.PropertyType)) {
                                    ISObjectBase fromCache = (ISObjectBase)_BusinessCore.GetObjectFromContainer(obj.PrimaryKey.ToString(), "id", pInfo.PropertyType);
                                    needCaching = fromCache == null || !fromCache.ISObjectAssigned;
                                    if (fromCache != null && fromCache.ISObjectAssigned) obj = fromCache;
                                }
                            }
                            LoadNeeded = !(obj.ISObject.ExternalID.ToLower().CompareTo(uniqueId.ToLower()) == 0);
                            if (needCaching && _BusinessCore.ISObjectCachingEnabled) {
                                _BusinessCore.AddObjectToContainer(obj.PrimaryKey.ToString(), "id", obj.GetType(), obj);
                            }
                        } else
                            LoadNeeded = true;
                    } else {
                        // The row holds either an ISObject or DBNull, so a reload is needed when
                        // none was built or its external ID differs.
                        LoadNeeded = (isobj != null && !(isobj.ExternalID.ToLower().CompareTo(uniqueId.ToLower()) == 0)) || isobj == null;
                    } 
                } else {
                    obj = (ISObjectBase)pInfo.GetValue(this, null);
                    if (obj != null && obj.ISObject.ExternalID.ToLower().CompareTo(uniqueId.ToLower()) == 0) {
                        obj.LoadFromXml((XmlElement)node, exchConfigItem);
                    } else
                        LoadNeeded = true;
                }
                // A reload replaces the value. Leaf references may come from the container by
                // "uid". Otherwise the type is constructed from (core, uid, nest ID, flag), with
                // the flag true for leaf references and false when child data follows. A
                // not-exists error from the database, direct or inner, yields null. New objects
                // get PrefillValues before loading their child XML.
                if (LoadNeeded) {
                    if (CanWriteInProperty(pInfo)) {
                        bool needCaching = false;
                        if (_BusinessCore.ISObjectCachingEnabled && IsCacheableISObject(pInfo.PropertyType)) {
                            if (node.ChildNodes.Count == 0) {
                                needCaching = true;
                                val = (ISObjectBase)_BusinessCore.GetObjectFromContainer(uniqueId, "uid", pInfo.PropertyType);
                            }
                        }
                        object[] cPar;
                        if (node.ChildNodes.Count == 0)
                            cPar = new object[4] { _BusinessCore, uniqueId, _BusinessCore.UserSession.UserNest.IDNest, true };
                        else
                            cPar = new object[4] { _BusinessCore, uniqueId, _BusinessCore.UserSession.UserNest.IDNest, false };
                        try {
                            if (val == null) {
                                val = (ISObjectBase)Activator.CreateInstance(pInfo.PropertyType, cPar);
                                if (needCaching) _BusinessCore.AddObjectToContainer(uniqueId, "uid", pInfo.PropertyType, val);
                            }
                        } catch (Exception ex) {
                            Exception message = ex;
                            if (ex.InnerException != null) message = ex.InnerException;
                            if (message is EdbItmNotExists) {
                                val = null;
                            } else {
                                throw ex;
                            }
                        }
                        if (node.ChildNodes.Count > 0 && val != null) {
                            if (val.GetTotalSaveState() == EnumSaveState.INSERTED) val.PrefillValues();
                            val.LoadFromXml((XmlElement)node, exchConfigItem);
                        }
                        SetPInfoValue(pInfo, this, val, null);
                    }
                }
            }
        }

        /// <summary>
        /// A configured list of cacheable types wins when present. Otherwise only ISObjectBase
        /// types among the nine listed are cacheable, and any non-ISObject type is not.
        /// </summary>
        public bool IsCacheableISObject(Type type) {
            if (_BusinessCore.CacheableISObjects != null) {
                int Position = Array.IndexOf(_BusinessCore.CacheableISObjects, type);
                return !(Position == -1);
            } else if (type.IsSubclassOf(typeof(ISObjectBase))) {
                bool res = type == typeof(Level);
                res = res || type == typeof(Manufacturer);
                res = res || type == typeof(PriceList);
                res = res || type == typeof(Currency);
                res = res || type == typeof(Language);
                res = res || type == typeof(VATRate);
                res = res || type == typeof(Property);
                res = res || type == typeof(Supplier);
                res = res || type == typeof(Country);
                return res;
            } else return false;

        }

        private void SetPInfoValue(PropertyInfo pInfo, object target, object value, object[] index) {
                pInfo.SetValue(target, value, index);
        }

        /// <summary>
        /// Reads the first ExchangeAttrs (inherited included): the property that points back at the
        /// parent inside a collection item, and through the ref parameter the owner property. Both
        /// stay empty without the attribute.
        /// </summary>
        private string GetPropertyForParentInItem(PropertyInfo pInfo, ref string ownerPropertyInOwner) {
            string res = string.Empty;
            object[] attrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), true);
            if (attrs.Length > 0) {
                res = (attrs[0] as ExchangeAttrs).ParentPropInItem;
                ownerPropertyInOwner = (attrs[0] as ExchangeAttrs).OwnerPropertyInOwner;
            }
            return res;
        }

        /// <summary>
        /// A null element is ignored; otherwise loads as a non-bind import.
        /// </summary>
        public void LoadFromXml(XmlElement element, ExchConfigItem exchConfigItem) {
            if (element == null) return;
            LoadFromXml(element, false, exchConfigItem);
        }
        /// <summary>
        /// Imports child elements into properties of the same name. Comments and whitespace are
        /// skipped, and an unknown name throws EPropertyNodDefined. Encrypted nodes need exchange
        /// encryption. When a config item exists, its import mode decides whether the property is
        /// set; without one the node is always imported. Each property is then handled as a
        /// collection, an ISObject, another business object or a scalar. Errors are rethrown with
        /// the node name prepended. Config items that have defaults and no element in the XML get
        /// their default afterwards.
        /// </summary>
        public virtual void LoadFromXml(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem) {
            PrepareForUpdate();
            PropertyInfo pInfo;
            BasicCollection bascoll;
            // Z exchConfigItem filtruji jenom prvky s DefaultValue.. ty jsou naimportovany pak vsechny
            // kazda opakovana Property je automaticky jen jednou
            // nepodporujeme import dvou stejne pojmenovanych prvku.
            // V Config je jako jeden prvek a v xmlu je samozrejme podle konfigurace vice prvku vedle sebe

            ExchConfigItem childExchConfigItem = null;

            List<ExchConfigItem> propsWithDefaultValue = null;

            if (exchConfigItem != null && exchConfigItem.ChildsWithDefault != null && exchConfigItem.ChildsWithDefault.Count > 0)
            {
                propsWithDefaultValue = new List<ExchConfigItem>();
                propsWithDefaultValue.AddRange(exchConfigItem.ChildsWithDefault);
            }

            for (int i = 0; i < element.ChildNodes.Count; i++) {
                if (element.ChildNodes[i].NodeType == XmlNodeType.Comment || element.ChildNodes[i].NodeType == XmlNodeType.Whitespace) continue;
                XmlNode node = element.ChildNodes[i];
                try {
                    pInfo = GetPropertyInfo(node.Name);
                    if (pInfo == null) {
                        EPropertyNodDefined ex = new EPropertyNodDefined();
                        ex.Data.Add("PropertyName", node.Name);
                        ex.Data.Add("ObjectName", GetType().ToString());
                        throw ex;
                    }

                    bool encrFlag = false;
                    encrFlag = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(node, "encrypted"), false);
                    if (!_BusinessCore.IsExchangeEncryption && encrFlag)
                        throw new EDataEncryptionError("Nelze importovat šifrovaná data, není k dispozici šifrovací klíč!");
                    bool cont = false;
                    childExchConfigItem = null;
                    if (exchConfigItem != null) childExchConfigItem = exchConfigItem.FindSubItem(pInfo.Name);
                    if (childExchConfigItem == null) cont = true;
                    else
                    {
                        // Items met in the XML are removed from the defaults list so their
                        // defaults are not applied over imported values.
                        if (propsWithDefaultValue != null)
                            propsWithDefaultValue.Remove(childExchConfigItem);
                        cont = getXmlCanSetPropertyValue(childExchConfigItem, cont);
                    }
                    if (cont) {
                        if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BasicCollection))) {
                            _BusinessCore.WriteTracer("LoadCollection", pInfo.Name, string.Empty);
                            try {
                                bascoll = pInfo.GetValue(this, null) as BasicCollection;
                                string bind = StaticFunctions.GetAttributeValue(node, "BindCollection", string.Empty);
                                // Marks the collection as manually filled only for bind imports
                                // whose node carries a non-empty BindCollection attribute.
                                if (bascoll != null && IsBind != false && bind != string.Empty) bascoll.ManuallyFilled = true;
                                string ownerPropertyInOwner = string.Empty;
                                string parentPropInItem = GetPropertyForParentInItem(pInfo, ref ownerPropertyInOwner);
                                bool CreateISObjectsEnabled = getCreateISObjectsEnabled(node.Name);
                                DefaultPropertyValueAttribute[] defPropertyValues = null;
                                object[] attrs = pInfo.GetCustomAttributes(typeof(DefaultPropertyValueAttribute), true);
                                if (attrs.Length > 0)
                                {
                                    defPropertyValues = attrs.Cast<DefaultPropertyValueAttribute>().ToArray();
                                }
                                // A null collection with data to import is created by the method
                                // named in ExchangeAttrs.CreateCollectionMethod. Without that
                                // method name, or if the method does not exist, the import throws.
                                if (bascoll == null) {
                                    if (node.HasChildNodes) {
                                        string methodName = getCreateCollectionMethodForProperty(pInfo);
                                        if (!string.IsNullOrEmpty(methodName)) {
                                            MethodInfo mInfo = GetType().GetMethod(methodName);
                                            if (mInfo != null) {
                                                mInfo.Invoke(this, null);
                                                bascoll = pInfo.GetValue(this, null) as BasicCollection;
                                                if (bascoll != null && IsBind != false && bind != string.Empty) bascoll.ManuallyFilled = true;
                                            } else
                                                throw new System.MissingMethodException(string.Format("Class '{0} does not contain method {1} specified in CreateCollectionMethod in ExchangeAttr!'", GetType().Name, methodName));
                                        } else
                                            throw new ECollectionPropertyIsNull(string.Format("Property '{0}' of class '{1} is NULL and no CreateCollectionMethod in ExchangeAttr specified!'", pInfo.Name, GetType().Name));
                                    }
                                }
                                if (bascoll != null)
                                    bascoll.LoadFromXml((XmlElement)node, parentPropInItem, (this is ISObjectBase) ? ((this as ISObjectBase).ISObject.ExternalID) : string.Empty, ownerPropertyInOwner, childExchConfigItem, CreateISObjectsEnabled, defPropertyValues);
                            } finally {
                                _BusinessCore.FinishTracer();
                            }
                        } else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(ISObjectBase)))
                        {
                            // ISObject properties that are not part of the primary key are
                            // replaced or updated. A read-only property only lets child data flow
                            // into the existing object, and if that object is missing the import
                            // throws with its UniqueID.
                            if (!this.GetConfig().AsspocPropertyIsPrimaryKey(pInfo.Name))
                            {
                                _BusinessCore.WriteTracer("SetISObjectProperty", pInfo.Name, string.Empty);
                                try
                                {
                                    if (!pInfo.CanWrite)
                                    {
                                        //pokud nelze nastavit nova data,muzu prozkoumat zda mam vlastni isobjekt a pokud ano
                                        // jeho podrizene prvky (pokud jsou ve stromu)
                                        if (node.ChildNodes.Count > 0)
                                        {
                                            ISObjectBase ownISobj = GetObject(this, pInfo) as ISObjectBase;
                                            if (ownISobj != null)
                                            {
                                                bool CreateNew = ownISobj.CanSaveInLoadFromXml(this);
                                                if (ownISobj != null) ownISobj.LoadFromXml((XmlElement)node, IsBind, CreateNew, childExchConfigItem);
                                            }
                                            else
                                            {
                                                string uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                                                throw new Exception(string.Format("Nelze importovat vlastnosti neexistujícího objektu {0} s uid='{1}'", pInfo.Name, uid));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        SetISObjectProperty(node, pInfo, childExchConfigItem);
                                    }
                                }
                                finally
                                {
                                    _BusinessCore.FinishTracer();
                                }
                            } else
                            {
                                // For a key-forming ISObject only its own child data may be
                                // imported, and only when the node has no UniqueID.
                                if (node.ChildNodes.Count > 0)
                                {
                                    string uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                                    if (string.IsNullOrEmpty(uid))
                                    {
                                        ISObjectBase ownISobj = GetObject(this, pInfo) as ISObjectBase;
                                        if (ownISobj != null)
                                        {
                                            bool CreateNew = ownISobj.CanSaveInLoadFromXml(this);
                                            if (ownISobj != null) ownISobj.LoadFromXml((XmlElement)node, IsBind, CreateNew, childExchConfigItem);
                                        }

                                    }
                                }
                            }

                        }
                        else {
                            if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BaseBusinessObject))) {
                                bool zagatUpdateDisabled = false;
                                if (childExchConfigItem != null)
                                    zagatUpdateDisabled = childExchConfigItem.UpdateDisabled;

                                // Objects without child data are left untouched. A null object is
                                // created through CreateObjectMethod, and its absence throws
                                // MissingMethodException.
                                if (node.HasChildNodes)
                                {
                                    BaseBusinessObject property = pInfo.GetValue(this, null) as BaseBusinessObject;
                                    bool propertyNotNulLL = true;
                                    if (property == null)
                                    {
                                        propertyNotNulLL = false;
                                        string methodName = getCreateObjectMethodForProperty(pInfo);
                                        if (!string.IsNullOrEmpty(methodName))
                                        {
                                            MethodInfo mInfo = GetType().GetMethod(methodName);
                                            if (mInfo != null)
                                            {
                                                mInfo.Invoke(this, null);
                                                property = pInfo.GetValue(this, null) as BaseBusinessObject;
                                            }
                                            else
                                                throw new System.MissingMethodException(string.Format("Class '{0}' does not contain method {1} specified in CreateObjectMethod in ExchangeAttr!'", GetType().Name, methodName));
                                        }
                                        else
                                            throw new System.MissingMethodException(string.Format("Object in property '{0}' of class '{1}' is null and CreateObjectMethod attribute isn't defined in its ExchangeAttr!'", pInfo.Name, GetType().Name));
                                    }
                                    if (property != null)
                                    {
                                        // With UpdateDisabled set, an object that already existed
                                        // is left unchanged, while one just created is still
                                        // filled from the XML.
                                        if (propertyNotNulLL && zagatUpdateDisabled)
                                        { }
                                        else
                                            property.LoadFromXml((XmlElement)node, childExchConfigItem);
                                    }
                                }

                            } else {
                                _BusinessCore.WriteTracer("SetSimpleProperty", pInfo.Name, string.Empty);
                                try {
                                    SetSimpleProperty(node, pInfo);
                                } finally {
                                    _BusinessCore.FinishTracer();
                                }
                            }
                        }
                    }
                } catch (Exception ex) {
                    throw new Exception(node.Name + ": " + ex.Message, ex);
                }
            }

            if (propsWithDefaultValue != null && propsWithDefaultValue.Count > 0)
            {
                foreach (ExchConfigItem childExchConfItemWithDefValue in propsWithDefaultValue)
                {
                    pInfo = GetPropertyInfo(childExchConfItemWithDefValue.Property);
                    if (pInfo == null)
                    {
                        EPropertyNodDefined ex = new EPropertyNodDefined();
                        ex.Data.Add("PropertyName", childExchConfItemWithDefValue.Property);
                        ex.Data.Add("ObjectName", GetType().ToString());
                        throw ex;
                    }

                    // Defaults can only feed scalar properties; business objects and collections
                    // throw.
                    if (!isSimplePropertyType(pInfo.PropertyType))
                        throw new Exception("Property with default value can be only simple type");

                    SetSimpleProperty(childExchConfItemWithDefValue.DefaultValue, pInfo);
                }

            }


        }

        /// <summary>
        /// Applies a compact object's attributes by name and saves with version checking. Any
        /// exception, including an unknown property name, is caught and returned through exception
        /// with the result false. Scalar types here are primitives, DateTime and string; properties
        /// of other types, such as decimal or Guid, are skipped unless they are ISObjects or
        /// collections.
        /// </summary>
        public bool UpdateObjectByCompact(BaseCompactObject compObject, out Exception exception)
        {

            ObjectAttribute attr;
            PropertyInfo pInfo;

            bool updated = false;
            exception = null;

            try
            {

                for (int i = 0; i < compObject.Attributes.Count; i++)
                {
                    string prop = compObject.Attributes[i].Name;
                    object value = compObject.Attributes[i].Value;

                    pInfo = GetPropertyInfo(prop);

                    if (pInfo.PropertyType.IsPrimitive || pInfo.PropertyType == typeof(DateTime) || pInfo.PropertyType == typeof(string))
                    {
                        //simple type
                        bool can = CanWriteInProperty(pInfo);

                        if (can)
                        {

                            // A null for int, double or float becomes int.MinValue; for a double
                            // property, for example, the boxed int is converted below to
                            // -2147483648.0. A null DateTime becomes DateTime.MinValue.
                            if (value == null)
                            {
                                if (pInfo.PropertyType == typeof(int) || pInfo.PropertyType == typeof(double) || pInfo.PropertyType == typeof(float))
                                {
                                    value = int.MinValue;
                                }
                                else if (pInfo.PropertyType == typeof(DateTime))
                                    value = DateTime.MinValue;
                            }

                            // Strings are converted to the property type, and so are value types
                            // of another boxed type, for example an int arriving for a long
                            // property.
                            if (pInfo.PropertyType == typeof(DateTime) && value is string)
                            {
                                string strDate = value.ToString();
                                value = StaticFunctions.ConvertToSystemType(strDate, pInfo.PropertyType);
                            }
                            else if (pInfo.PropertyType != typeof(string) && value is string)
                            {
                                try
                                {
                                    value = StaticFunctions.ConvertToSystemType(value, pInfo.PropertyType);
                                }
                                catch (InvalidCastException e) {
                                    throw new InvalidCastException("Hodnotu '" + value.ToString() + "' nelze převést na typ " + pInfo.PropertyType.Name + ". Objekt: " + this.GetType().Name + ", vlastnost: " + pInfo.Name, e);
                                }
                            }
                            else if (!pInfo.PropertyType.IsClass && value != null && pInfo.PropertyType != value.GetType())
                            {
                                try
                                {
                                    value = StaticFunctions.ConvertToSystemType(value, pInfo.PropertyType);
                                }
                                catch (InvalidCastException e) {
                                    throw new InvalidCastException("Hodnotu '" + value.ToString() + "' nelze převést na typ " + pInfo.PropertyType.Name + ". Objekt: " + this.GetType().Name + ", vlastnost: " + pInfo.Name, e);
                                }
                            }

                            try
                            {
                                SetValue(prop, value);
                            }
                            catch (ArgumentException e)
                            {
                                string v = "null";
                                if (value != null) v = value.ToString();
                                throw new ArgumentException(string.Format("Chyba při přiřazení vlastnosti '{0}' třídy '{1}', hodnota '{2}'", prop, this.GetType().Name, v), e);
                            }
                        }
                    }
                    else if (pInfo.PropertyType.IsClass && pInfo.PropertyType.IsSubclassOf(typeof(ISObjectBase)))
                    {
                        //ISObject type
                        ISObjectBaseCompactObject obj = value as ISObjectBaseCompactObject;
                        if (obj != null)
                        {
                            // ISObject values are resolved by the ISObject type name and the
                            // compact object's UniqueID. They are assigned only when the property
                            // is writable, while a null compact value clears the property.
                            string typeN = ISObjectBase.GetISObjectTypeNameByType(pInfo.PropertyType);
                            ISObjectType iSType = new ISObjectType(_BusinessCore, typeN);
                            if (pInfo.CanWrite)
                            {
                                ISObjectBase o = _BusinessCore.GetISObjectByExternalID(iSType, obj.UniqueID, true);
                                SetValue(prop, o);
                            }
                        }
                        else
                            SetValue(prop, null);
                    }
                    else if (pInfo.PropertyType.IsClass && pInfo.PropertyType.IsSubclassOf(typeof(BasicCollection)))
                    {
                        // Collection values must be arrays of compact objects. They are turned
                        // into XML and loaded through the collection's XML import with no exchange
                        // config, creating the collection first when needed.
                        if (!(value is BaseCompactObject[])) throw new InvalidCastException("Property " + pInfo.Name + " requires array of BaseCompactObjects");

                        BaseCompactObject[] comp = value as BaseCompactObject[];
                        BasicCollection baseColl = pInfo.GetValue(this, null) as BasicCollection;

                        string ownerPropertyInOwner = string.Empty;
                        string parentPropInItem = GetPropertyForParentInItem(pInfo, ref ownerPropertyInOwner);
                        bool CreateISObjectsEnabled = getCreateISObjectsEnabled(prop);
                        DefaultPropertyValueAttribute[] defPropertyValues = null;
                        object[] attrs = pInfo.GetCustomAttributes(typeof(DefaultPropertyValueAttribute), true);
                        if (attrs.Length > 0)
                        {
                            defPropertyValues = attrs.Cast<DefaultPropertyValueAttribute>().ToArray();
                        }

                        if (baseColl == null)
                        {
                            if (comp.Length > 0)
                            {
                                string methodName = getCreateCollectionMethodForProperty(pInfo);
                                if (!string.IsNullOrEmpty(methodName))
                                {
                                    MethodInfo mInfo = GetType().GetMethod(methodName);
                                    if (mInfo != null)
                                    {
                                        mInfo.Invoke(this, null);
                                        baseColl = pInfo.GetValue(this, null) as BasicCollection;
                                    }
                                    else
                                        throw new System.MissingMethodException(string.Format("Class '{0} does not contain method {1} specified in CreateCollectionMethod in ExchangeAttr!'", GetType().Name, methodName));
                                }
                                else
                                    throw new ECollectionPropertyIsNull(string.Format("Property '{0}' of class '{1} is NULL and no CreateCollectionMethod in ExchangeAttr specified!'", pInfo.Name, GetType().Name));
                            }

                        }

                        if (baseColl != null)
                        {
                            XmlElement node = null;
                            try
                            {
                                node = BaseCompactObject.ArrayToXML(pInfo.Name, pInfo.Name, comp);
                                baseColl.LoadFromXml(node, parentPropInItem, (this is ISObjectBase) ? (this as ISObjectBase).ISObject.ExternalID : string.Empty, ownerPropertyInOwner, null, CreateISObjectsEnabled, defPropertyValues);
                            }
                            catch (Exception ex)
                            {
                                string nodeString = string.Empty;
                                if (node != null) nodeString = node.OuterXml;
                                throw new Exception(string.Format("Error loading collection from XML into property '{0}' of class '{1}'. Message: {2}. XML: {3}", new object[] { pInfo.Name, this.GetType().Name, ex.Message, nodeString }), ex);
                            }
                        }

                    }

                }

                // Saving here means a failed save rolls back and its exception is returned through
                // the out parameter, not thrown.
                Save(true);

                updated = true;

            }
            catch (Exception ex)
            {
                exception = ex;
                updated = false;
            }

            return updated;

        }

        /// <summary>
        /// Without a WriteLimitationAttribute, any writable property may be set. ALWAYS allows it.
        /// Otherwise the listed flags work as alternatives: built import mode for BUILTINMODE,
        /// exchange in server mode for EXCHANGETOSERVER, an INSERTED object for ONOBJECTCREATION.
        /// Listing any of them and matching none gives false. For example,
        /// BUILTINMODE|ONOBJECTCREATION allows writing to an INSERTED object but not to an UPDATED
        /// one outside built mode.
        /// </summary>
        private bool CanWriteInProperty(PropertyInfo info)
        {
            if (!info.CanWrite) return false;

            bool result = true;

            WriteLimitationAttribute[] limitAttrs = null;
            object[] atts = info.GetCustomAttributes(typeof(WriteLimitationAttribute), true);
            if (atts.Length > 0)
            {
                limitAttrs = atts.Cast<WriteLimitationAttribute>().ToArray();
                if (limitAttrs.Length > 0)
                {
                    EnumPropertyWriteLimitation limit = limitAttrs[0].Limitation;
                    if (limit == EnumPropertyWriteLimitation.ALWAYS) return true;

                    //within built mode (set dtm)
                    if ((limit & EnumPropertyWriteLimitation.BUILTINMODE) == EnumPropertyWriteLimitation.BUILTINMODE)
                    {
                        result = false;    //we suppose that if anything else is specified only one of HOW can return true - OR logical operation
                        if (_BusinessCore.BuiltImportMode) return true;
                    }

                    //is exchange to server
                    if ((limit & EnumPropertyWriteLimitation.EXCHANGETOSERVER) == EnumPropertyWriteLimitation.EXCHANGETOSERVER)
                    {
                        result = false;    //we suppose that if anything else is specified only one of HOW can return true - OR logical operation
                        if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
                        {
                            return true;
                        }
                    }

                    //on object creating
                    if ((limit & EnumPropertyWriteLimitation.ONOBJECTCREATION) == EnumPropertyWriteLimitation.ONOBJECTCREATION)
                    {
                        result = false;    //we suppose that if anything else is specified only one of HOW can return true - OR logical operation
                        if (this.SaveState == EnumSaveState.INSERTED)
                        {
                            return true;
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Anything that is neither a business object nor a collection counts as simple.
        /// </summary>
        private bool isSimplePropertyType(Type type)
        {
            if (type.IsAncestorType(typeof(BaseBusinessObject))) return false;
            if (type.IsAncestorType(typeof(BasicCollection))) return false;
            return true;
        }

        /// <summary>
        /// NONE keeps the caller's value, false, so the node is skipped. ALWAYS and unlisted modes
        /// import. ONLYNEW imports only into objects added during this import.
        /// </summary>
        private bool getXmlCanSetPropertyValue(ExchConfigItem childExchConfigItem, bool cont)
        {

            switch (childExchConfigItem.ImportMode)
            {
                case ExchConfigItem.EnumItemImportMode.NONE:
                    break;
                case ExchConfigItem.EnumItemImportMode.ALWAYS:
                default:
                    cont = true;
                    break;
                case ExchConfigItem.EnumItemImportMode.ONLYNEW:
                    if (IsAddedInThisImport())
                        cont = true;
                    break;

            }

            return cont;
        }

        /// <summary>
        /// Je objekt pridan v tomto importu
        /// </summary>
        /// <returns>true pokud byl v tomto importu pridan</returns>
        protected virtual bool IsAddedInThisImport()
        {
            return _SaveState == EnumSaveState.INSERTED;
        }

        /// <summary>
        /// True when any ExchangeAttrs declared directly on the property enables creating new
        /// ISObjects; the property is found case-insensitively.
        /// </summary>
        private bool getCreateISObjectsEnabled(string propertyName)
        {
            bool res = false;
            PropertyInfo pInfo = GetType().GetProperty(propertyName,
                                                        BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);    // inshensitive
            if (pInfo != null)
            {
                object[] attrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);
                foreach (object a in attrs)
                {
                    if (a is ExchangeAttrs)
                    {
                        ExchangeAttrs ea = a as ExchangeAttrs;
                        if (ea.CreateNewISObjectEnabled) res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// First non-empty CreateCollectionMethod among the property's own ExchangeAttrs, or null.
        /// </summary>
        private string getCreateCollectionMethodForProperty(PropertyInfo pInfo)
        {
            object[] attrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);
            foreach (object a in attrs)
            {
                if (a is ExchangeAttrs)
                {
                    ExchangeAttrs ea = a as ExchangeAttrs;
                    if (!string.IsNullOrEmpty(ea.CreateCollectionMethod)) return ea.CreateCollectionMethod;
                }
            }
            return null;

        }

        /// <summary>
        /// First non-empty CreateObjectMethod among the property's own ExchangeAttrs, or null.
        /// </summary>
        private string getCreateObjectMethodForProperty(PropertyInfo pInfo)
        {
            object[] attrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);
            foreach (object a in attrs)
            {
                if (a is ExchangeAttrs)
                {
                    ExchangeAttrs ea = a as ExchangeAttrs;
                    if (!string.IsNullOrEmpty(ea.CreateObjectMethod)) return ea.CreateObjectMethod;
                }
            }
            return null;

        }

        private void CloneAttributes(BaseAttributes targetAttrs)
        {
            CloneAttributes(targetAttrs, null);
        }
        /// <summary>
        /// Copies every config-mapped field that is not a key or identity and is update-enabled,
        /// except names listed exactly in omitFields. Returns true when any copied value differed
        /// from the target's (null versus value, or not Equals). The target's attributes must be of
        /// the same type as this object's, since the source FieldInfos are used on them.
        /// </summary>
        private bool CloneAttributes(BaseAttributes targetAttrs, string[] omitFields)
        {
            bool res = false;
            CheckAttributes();
            FieldInfo[] inshopFields = this.Attributes.GetType().GetFields();
            BusinessObjectConfig cfg = this.GetConfig();
            foreach (FieldInfo property in inshopFields)
            {
                MappedColumn mc = cfg.FindColumn(property.Name);
                if (mc != null && !mc.IsPrimaryKey && !mc.IsIdentity && mc.UpdateEnabled) {
                    bool Copy = true;
                    if (omitFields != null) {
                        int pos = Array.IndexOf(omitFields, property.Name);
                        if (pos != -1) Copy = false;
                    }
                    if (Copy) {
                        object targ = property.GetValue(targetAttrs);
                        object src = property.GetValue(Attributes);
                        property.SetValue(targetAttrs, src);
                        if ((targ == null && src != null) || (targ != null && !targ.Equals(src)))
                        {
                            res = true;
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Copies every config-mapped field, keys included, after making sure this object's
        /// attributes are mapped.
        /// </summary>
        private void CopyAttributes(BaseAttributes attrs)
        {
            CheckAttributes();
            FieldInfo[] inshopFields = this.Attributes.GetType().GetFields();
            BusinessObjectConfig cfg = this.GetConfig();
            foreach (FieldInfo property in inshopFields)
            {
                MappedColumn mc = cfg.FindColumn(property.Name);
                if (mc != null) {
                    property.SetValue(attrs, property.GetValue(Attributes));
                }
            }
        }

        public virtual BaseBusinessObject CloneItem(BaseBusinessObject target)
        {
            return CloneItem(target, null);
        }
        /// <summary>
        /// Copies attributes into target and marks it UPDATED only if something changed and it was
        /// UNCHANGED; INSERTED or UNREAD targets keep their state.
        /// </summary>
        public virtual BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            this.PrepareForUpdate();
            if (CloneAttributes(target.Attributes, omitFields))
            {
                if (target._SaveState == EnumSaveState.UNCHANGED)
                    target._SaveState = EnumSaveState.UPDATED;
            }
            return target;
        }
        /// <summary>
        /// Full copy of mapped fields, and the target also takes over this object's save state.
        /// </summary>
        public virtual void CopyTo(BaseBusinessObject target) {
            CopyAttributes(target.Attributes);
            target._SaveState = this._SaveState;
        }

        #endregion Import

        /// <summary>
        /// Recognises the null markers written by SetAttributeValue: int.MinValue for ints,
        /// DATETIME_NULL_VALUE for dates, int.MinValue for doubles, 0 for shorts and the empty
        /// string. Any other non-null value, including false, is not treated as empty.
        /// </summary>
        protected bool IsNull(object Value)
        {
            if(Value == null) return true;
            string Hash = Value.GetType().ToString();
            if (Value is bool? && !(Value is bool)) {
                bool? b = (bool?) Value;
                bool? r = b.HasValue ? !b.GetValueOrDefault() : new bool?();
                return r.HasValue;
            }
            switch(Hash)
            {
                case "System.Int32":
                    return ((int)Value == int.MinValue);
                case "System.DateTime":
                    return ((DateTime)Value == DBEngine.DATETIME_NULL_VALUE);
                case "System.Double":
                    return ((double)Value == int.MinValue);
                case "System.Int16":
                    return ((short)Value == 0);
                case "System.String":
                    return ((string)Value == string.Empty);
                default:
                    return (Value == null);
            }
        }

        /// <summary>
        /// Builds a bind identity for types whose identity column is not a primary key; identity
        /// columns that are primary keys throw. GETEXTERNALIDS returns a row of external IDs for
        /// this object. Each primary-key slot gets its column, property and association. A slot
        /// whose association matches the parent property (Property, or Parent when Property is
        /// empty or "this") takes the given ExternalID and becomes ParentIndex. A row column named
        /// like the association, or like the property for plain keys, supplies or overrides the
        /// value.
        /// </summary>
        public virtual IIdentity GetIdentity(string Parent, string Property, string ExternalID)
        {
            BusinessObjectConfig cfg = this.GetConfig();
            MappedColumn identityColumn = cfg.GetIdentity();
            BindObjectIdentity result = new BindObjectIdentity();
            if (identityColumn.IsPrimaryKey) throw new Exception("Identity not defined");
            BaseData readData = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            string procedureName = GetProcedureName(EnumProcedureTypes.GETEXTERNALIDS.ToString());
            RESULT_STATE sqlResult = module.GetExternalIDs(ref readData, procedureName, PrimaryKey);
            if (sqlResult != RESULT_STATE.SUCCESSFUL)
            {
                Exception ex = _BusinessCore.GetExceptionByResult(sqlResult, module.LastException);
                ex.Data.Add("procedure", procedureName);
                ex.Data.Add("sqlresult", sqlResult.ToString());
                ex.Data.Add("Parent", Parent);
                ex.Data.Add("Property", Property);
                ex.Data.Add("ExternalID", ExternalID);
                throw ex;
            }
            List<MappedColumn> primaryKeys = new List<MappedColumn>();
            // For example, a link keyed by Product and Category called with Property "Category"
            // sets ParentIndex to the Category slot, while the Product slot is filled from the
            // returned row.
            string parentProperty = (Property == string.Empty || Property == "this") ? Parent : Property;
            foreach (MappedColumn mCol in cfg.MappedColumns)
            {
                if (mCol.IsPrimaryKey) primaryKeys.Add(mCol);
            }
            string[] values = new string[primaryKeys.Count];
            string[] columns = new string[primaryKeys.Count];
            string[] properties = new string[primaryKeys.Count];
            string[] assocProperties = new string[primaryKeys.Count];
            for (int itm = 0; itm < primaryKeys.Count; itm++)
            {
                columns[itm] = primaryKeys[itm].Name;
                properties[itm] = primaryKeys[itm].Property;
                assocProperties[itm] = primaryKeys[itm].AssocPropertyByForeignKey;
                if (primaryKeys[itm].AssocPropertyByForeignKey.ToLower() == parentProperty.ToLower())
                {
                    result.ParentIndex = itm;
                    values[itm] = ExternalID;
                }
                foreach (string key in readData.Data.ColumnMapping.Keys)
                {
                    if (assocProperties[itm] != null && assocProperties[itm] != string.Empty)
                    {
                        if (key.ToLower() == assocProperties[itm].ToLower())
                            values[itm] = (string)readData.Data[(int)readData.Data.ColumnMapping[key]];
                    }
                    else if (key.ToLower() == properties[itm].ToLower())
                        values[itm] = (string)readData.Data[(int)readData.Data.ColumnMapping[key]];
                }
            }
            result.columns = columns;
            result.values = values;
            result.asocproperties = assocProperties;
            return result;
        }

		/// <summary>
		/// Hooks with neutral defaults: no pictures, no path rewrite and thumbnails allowed;
		/// media-bearing types override them.
		/// </summary>
		public virtual PictureInfo[] GetPictureInfos()
		{
			return null;


		}

		public virtual void ReUpdateFilePaths(string AbsolutePath)
		{
			;
		}

		public virtual bool ThumbIsDisabled(string property)
		{
			return false;
		}

        #region Ordering
        /// <summary>
        /// Zjisti vlastnost, ktera se pouziva pro razeni vychiziho objektu
        /// </summary>
        public virtual string GetOrderingProperty()
        {
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Base types report language texts as present and copy nothing.
        /// </summary>
        public virtual bool ExistLangTexts(Language lang) {
            return true;
        }
        public virtual void CopyLangTexts(Language lang) {
        }

        #region Delete Handle

        /// <summary>
        /// Returns the config columns whose associated table matches AssocTable, ignoring case; an
        /// empty array when none do.
        /// </summary>
        internal static MappedColumn[] IsAssociateObject(BusinessObjectConfig cfg, string AssocTable)
        {
            List<MappedColumn> SltLst = new List<MappedColumn>();
            foreach (MappedColumn col in cfg.MappedColumns)
            {
                if (col.AssociateTable.ToLower() == AssocTable.ToLower())
                {
                    SltLst.Add(col);
                }
            }
            return SltLst.ToArray();
        }
        // jestlize object je asociovan na tabelu, ktera se da smazat
        public bool ObjectNotValid
        {
            get
            {
                return this._ObjectNotValid;
            }
        }

        // Pokud se ptam na objekt a je zavisly na cizim primari , vyhodnotim zda existuji zavislosti
        private bool _ObjectNotValid = false;
        /// <summary>
        /// Vyhodnoceni, zdali se object po smazani objektu pretahovanych z jineho objectu stale muze uskutecnit.
        /// </summary>
        internal void OnDeleteObject(MappedColumn[] mpCs, int PrimaryKey)
        {
            foreach (MappedColumn mc in mpCs)
            {
                object o = GetValue(mc.Property);
                if (o != null && o is int)
                {
                    int iObj = (int)o;
                    if (PrimaryKey == iObj)
                    {
                        if (mc.IsPrimaryKey)
                            _ObjectNotValid = true;
                        else
                        {
                            SetValue(mc.AssocPropertyByForeignKey, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same reaction, but the columns are chosen from this object's config by their associated
        /// table.
        /// </summary>
        internal void OnDeleteObject(string AssocTable, int PrimaryKey)
        {
            BusinessObjectConfig cfg = GetConfig();
            //zkusime jestli objekty muzou existovat bez svazku

            foreach (MappedColumn col in cfg.MappedColumns)
            {
                if (col.AssociateTable.ToLower() == AssocTable.ToLower())
                {
                    object o = GetValue(col.Property);
                    if (o != null && o is int)
                    {
                        int iObj = (int)o;
                        if (PrimaryKey == iObj)
                        {
                            if (col.IsPrimaryKey)
                                _ObjectNotValid = true;
                            else
                            {
                                SetValue(col.AssocPropertyByForeignKey, null);
                            }
                        }
                    }
                }
            }

        }

        #endregion Delete Handle

        #region Compact

        /// <summary>
        /// Produces one attribute per template child, in template order. Unknown names get a null
        /// value and type. Business objects become nested compact objects built with the same
        /// template child. Collections become arrays, with their cache turned off when requested.
        /// Null business objects fall through to a plain attribute with a null value. Read errors
        /// are logged to the database and rethrown with the object type, key and innermost message.
        /// </summary>
        protected virtual void FillCompactObject(BaseCompactObject compactObject, System.Xml.XmlNode Template, bool cacheDisabled)
        {
            ObjectAttribute attr;
            object obj;

            foreach (XmlNode child in Template.ChildNodes)
            {
                PropertyInfo pInfo = GetPropertyInfo(child.Name);

                if (pInfo != null)
                {
                    try
                    {
                        obj = GetValue(child.Name);
                        
                    }
                    catch (Exception e) {
                        Exception newEx = e;
                        _BusinessCore.LogToDB(e.Message, e.ToString());                        
                        string msg = e.Message;

                        if (e.InnerException != null) {
                                newEx = e.InnerException;
                                msg = e.InnerException.Message + ";\r\nStackTrace: " + newEx.StackTrace.ToString();
                                if (e.InnerException.InnerException != null) 
                                    msg = e.InnerException.InnerException.Message;                            
                        }

                        throw new Exception("Error reading value of property '" + child.Name + "' of object " + this.GetType().Name
                            + " with PrimaryKey: " + this.PrimaryKey + ": " + msg, newEx);
                    }

                    attr = new ObjectAttribute();
                    attr.Name = pInfo.Name;

                    if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BaseBusinessObject)) && obj != null)
                    {
                        //basobj
                        BaseBusinessObject baseObj = obj as BaseBusinessObject;

                        BaseCompactObject bsCompactObj = baseObj.CreateCompactObject(child, cacheDisabled);
                        attr.Value = bsCompactObj;

                        if (obj is ISObjectBase)
                        {
                            attr.Type = "ISobjectBaseCompactObject";
                            attr.IDISObjectType = ((ISObjectBase)obj).ISObject.IDISObjectType;
                        }
                        else
                            attr.Type = "BaseCompactObject";

                        attr.SourceType = obj.GetType().AssemblyQualifiedName;

                    }
                    else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BasicCollection)))
                    {
                        //basColl
                        List<BaseCompactObject> objects = new List<BaseCompactObject>();
                        BasicCollection coll = obj as BasicCollection;

                        if (cacheDisabled)
                            coll.CacheEnabled = false;

                        for (int i = 0; i < coll.Count; i++)
                        {
                            BaseBusinessObject baseObject = (BaseBusinessObject)coll[i];
                            BaseCompactObject bsCompactObj = baseObject.CreateCompactObject(child, cacheDisabled);

                            // Type and SourceType are overwritten for each item, so the attribute
                            // ends up describing the last item of the collection.
                            if (baseObject is ISObjectBase)
                            {
                                attr.Type = "ISobjectBaseCompactObject";
                                attr.IDISObjectType = ((ISObjectBase)baseObject).ISObject.IDISObjectType;
                            }
                            else
                                attr.Type = "BaseCompactObject";

                            attr.SourceType = baseObject.GetType().AssemblyQualifiedName;

                            objects.Add(bsCompactObj);
                        }
                        attr.Value = objects.ToArray();


                    }
                    else
                    {
                        //ostatni
                        attr.Value = obj;
                        attr.Type = pInfo.PropertyType.Name;
                    }


                }
                else
                {
                    attr = new ObjectAttribute();
                    attr.Name = child.Name;
                    attr.Value = null;
                    attr.Type = null;
                }

                compactObject.Attributes.Add(attr);

            }

        }

        /// <summary>
        /// Compact header: config name as type and the primary key as ID.
        /// </summary>
        protected virtual BaseCompactObject InitBaseCompactObject()
        {
            BaseCompactObject retCompObject = CompactLayer.CreateBaseCompactObject();
            retCompObject.Type = this.GetConfig().Name;
            retCompObject.ID = this.PrimaryKey;
            return retCompObject;
        }

        public BaseCompactObject CreateCompactObject(System.Xml.XmlNode Template, bool cacheDisabled)
        {
            BaseCompactObject retCompObject = InitBaseCompactObject();
            FillCompactObject(retCompObject, Template, cacheDisabled);
            return retCompObject;
        }

        #endregion Compact

        /// <summary>
        /// Encrypts through the crypto provider only when the property needs encryption and the
        /// value is not already encrypted, so already encrypted input is not encrypted twice.
        /// Without a provider, the value is stored as given.
        /// </summary>
        protected string SetAttributeEncrypted(string Value, string newValue, string property)
        {
            IInShopCryptoProvider cryptoProvider = _BusinessCore.CryptoProvider;
            if (cryptoProvider == null)
                return SetAttrribute(ref Value, newValue);
            if (!cryptoProvider.NeedEncryption(this, property) || cryptoProvider.getIsEncrypted(newValue))
            {
                return SetAttrribute(ref Value, newValue);
            }
            else
            {
                string encrString = (string)cryptoProvider.EncryptProperty(this, property, newValue);
                return SetAttrribute(ref Value, encrString);
            }
        }

        /// <summary>
        /// Decrypts only values the provider marks as encrypted for properties that need it;
        /// anything else is returned unchanged.
        /// </summary>
        protected string GetAttributeDecrypted(string Value, string property)
        {
            IInShopCryptoProvider cryptoProvider = _BusinessCore.CryptoProvider;
            if (cryptoProvider == null)
                return Value;
            if (!cryptoProvider.NeedEncryption(this, property) || !cryptoProvider.getIsEncrypted(Value))
            {
                return Value;
            }
            else
                return (string)cryptoProvider.DecryptProperty(this, property, Value);
        }

        #region Import-Export

        internal virtual ObjectAttributes GetObjectAttributes()
        {
            return GetObjectAttributes(0);
        }

        /// <summary>
        /// Level 0 returns the attribute record plus, for ISObject-based entities, the ISObject's
        /// record under "ISObject". Deeper levels return null for objects whose attribute type is
        /// [Serializable]. Otherwise they add child objects with non-serializable attributes at the
        /// same depth and collections at one level deeper.
        /// </summary>
        internal ObjectAttributes GetObjectAttributes(int deepLevel)
        {
            if (Attributes == null) return null;
            ObjectAttributes ret = new ObjectAttributes(Attributes);
			    if (this is ISObjectBase && deepLevel == 0)
                {
                    ISObjectBase obj = this as ISObjectBase;
				    if (obj.ISObject != null) ret.children.Add("ISObject", obj.ISObject.GetObjectAttributes(0));
                }
            if (deepLevel == 0)
            {
                return ret;
            }
            if(HasSerializableAttributes()) return null;

            FieldInfo[] fInfo = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo fi in fInfo)
            {
                if (fi.FieldType.IsSubclassOf(typeof(BaseBusinessObject)))
                {
                    BaseBusinessObject value = fi.GetValue(this) as BaseBusinessObject;
                    if (value != null)
                    {
                        if (!value.HasSerializableAttributes())
                        {
                            ObjectAttributes values = value.GetObjectAttributes(deepLevel);
                            ret.Add(fi.Name, values);
                        }
                    }
                }
                if (fi.FieldType.IsSubclassOf(typeof(BasicCollection)))
                {
                    BasicCollection coll = fi.GetValue(this) as BasicCollection;
                    if (coll != null)
                    {
                        ObjectAttributesList childColl = coll.getObjectAttributesList(deepLevel + 1);
                        if (childColl != null) ret.Add(fi.Name, childColl);
                    }
                }
            }
            return ret;
	    }

        /// <summary>
        /// Checks only the attribute type's own SerializableAttribute, not inherited ones.
        /// </summary>
        private bool HasSerializableAttributes()
        {
            object[] objects = Attributes.GetType().GetCustomAttributes(typeof(SerializableAttribute), false);
            if (objects != null && objects.Length > 0) return true;
            return false;
        }

        /// <summary>
        /// True when the attribute type has no public fields; such types may be built over a row
        /// without a table of their own.
        /// </summary>
        public bool IsAttributeLess
        {
            get {
                FieldInfo[] inshopFields = this.Attributes.GetType().GetFields();
                return inshopFields.Length == 0;
            }
        }

        #endregion Import-Export

        /// <summary>
        /// Applies each default through SetValue, so dotted paths and setter change tracking apply.
        /// </summary>
        internal void SetDefaultValues(DefaultPropertyValueAttribute[] defPropertyValues)
        {
            foreach (DefaultPropertyValueAttribute dp in defPropertyValues)
            {
                SetValue(dp.PropertyName, dp.Value);
            }
        }

        /// <summary>
        /// Base objects can always be deleted; overrides may refuse, for example during import.
        /// </summary>
        internal virtual bool CanBeDeleted(bool import)
        {
            return true;
        }

        /// <summary>
        /// Finds the first key column whose associated property holds exactly parentObject, the
        /// same instance, and resets its positive key field to int.MinValue. AssignObjects will
        /// then copy the parent's current key at the next save. Non-public properties are searched
        /// too, and the loop stops after the first match.
        /// </summary>
        internal void ResetParentPrimaryKey(BaseBusinessObject parentObject)
        {
            if (_Config == null) _Config = this.GetConfig();
            foreach (MappedColumn mCol in _Config.MappedColumns)
            {
                if (mCol.IsPrimaryKey && !string.IsNullOrEmpty(mCol.AssocPropertyByForeignKey))
                {
                    PropertyInfo pi = this.GetType().GetProperty(mCol.AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (pi != null)
                    {
                        BaseBusinessObject parent = pi.GetValue(this, null) as BaseBusinessObject;
                        if (parent != null && object.ReferenceEquals(parent, parentObject))
                        {
                            FieldInfo fInfo = this.Attributes.GetType().GetField(mCol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);	// Lower
                            int Now = ((int)(fInfo.GetValue(Attributes)));
                            if (Now > 0)
                                fInfo.SetValue(Attributes, int.MinValue);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties every collection the exchange config flags for clearing and saves once if any
        /// non-empty collection was cleared. Returns whether anything was cleared; a null config
        /// returns false at once.
        /// </summary>
        public bool ClearCollections(ExchConfigItem exchConfig) {
            if (exchConfig == null) return false;
            bool result = false;
            PropertyInfo pInfo;
            BasicCollection bascoll;

            foreach (ExchConfigItem childExchConfigItem in exchConfig.ChildItems) {
                if (childExchConfigItem.ClearCollection) {
                    pInfo = GetPropertyInfo(childExchConfigItem.Property);
                    if (pInfo != null) {
                        if (pInfo.PropertyType.IsClass && pInfo.PropertyType.IsSubclassOf(typeof(BasicCollection))) {
                            bascoll = GetValue(pInfo.Name) as BasicCollection;
                            if (bascoll != null) {
                                if (bascoll.Count > 0) {
                                    bascoll.ClearItems();
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            if (result) Save();
            return result;
        }

        /// <summary>
        /// FieldInfo wrapper that caches the field's lower-case name for row lookups. Other members
        /// forward to the wrapped field, and AssignDataFromObjectData writes through Source.
        /// </summary>
        protected class EnhFieldInfo : FieldInfo
        {
            private FieldInfo _source;
            private string _lName = null;
            public string LName
            {
                get
                {
                    // Computed on first use and reused for every later mapping.
                    if (_lName == null) _lName = _source.Name.ToLower();
                    return _lName;
                }
            }
            public FieldInfo Source
            {
                get {
                    return _source;
                }
            }
            public EnhFieldInfo(FieldInfo source) {
                _source = source;
            }
            public override Type ReflectedType
            {
                get { return _source.ReflectedType; }
            }

            public override Type DeclaringType
            {
                get { return _source.DeclaringType; }
            }

            public override Type FieldType
            {
                get { return _source.FieldType; }
            }

            public override string Name
            {
                get { return _source.Name; }
            }

            public override bool IsDefined(Type attributeType, bool inherit)
            {
                return _source.IsDefined(attributeType, inherit);
            }

            public override object[] GetCustomAttributes(bool inherit)
            {
                return _source.GetCustomAttributes(inherit);
            }

            public override object[] GetCustomAttributes(Type attributeType, bool inherit)
            {
                return _source.GetCustomAttributes(attributeType, inherit);
            }

            public override FieldAttributes Attributes
            {
                get { return _source.Attributes; }
            }

            public override RuntimeFieldHandle FieldHandle
            {
                get { return _source.FieldHandle; }
            }

            public override bool Equals(object obj)
            {
                return _source.Equals(obj);
            }

            public override IList<CustomAttributeData> GetCustomAttributesData()
            {
                return _source.GetCustomAttributesData();
            }

            public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, System.Globalization.CultureInfo culture)
            {
                _source.SetValue(obj, value, invokeAttr, binder, culture);
            }

            public override object GetValue(object obj)
            {
                return _source.GetValue(obj);
            }
        }
    }
}
