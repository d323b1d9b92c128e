/*
 * Loads a secondary data set bound to a parent collection and reuses the parent's filter and
 * ordering objects. Loading is lazy: the indexer, Count and both lookup methods call ReadItems on
 * first use. ReadItems first tries the shared cache, keyed by the type string and the SQL
 * procedure hash. On a miss it runs the procedure through the parent's module, opening an
 * encryption key around the read when one is needed, and stores the result in the cache. Either
 * path then adds CONSTRAINT_ aliases to the column mapping, which FindValueByID relies on. Any
 * change to the query's conditions calls Clear, so the next access reads again.
 */
using System;
using System.Collections;
using System.Text;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Metody pro naplňování kolekcí objektù z databáze na základě spec. konfigurace.
	/// </summary>
	public class SubQueryCollection
	{
		/// <summary>
		/// Set once a load from the database or the cache finishes; every lazy accessor checks it,
		/// and Clear resets it.
		/// </summary>
		protected bool _IsRead = false;
		/// <summary>
		/// Replaced by the cached DataList on a cache hit, and by a new empty list on Clear.
		/// </summary>
		protected DataList _ObjectDataList = new DataList();
		protected BasicCollection _ParentCollection;
		protected DynSql.DynSql _DynamicSql = null;
		protected BusinessCore _BusinessCore;
		protected string _Name;

		/// <summary>
		/// MinValue turns the age check in ReadItemsFromCache off; a later value marks cached data
		/// loaded before it as stale.
		/// </summary>
		protected DateTime _cacheExpirationTime = DateTime.MinValue;
		/// <summary>
		/// Stale cached data is still used while its age stays at or below this span.
		/// </summary>
		protected TimeSpan _minCacheLifeTime = new TimeSpan(0);
        /// <summary>
        /// Duration of the last database load; it is not updated when the data comes from the
        /// cache.
        /// </summary>
        protected TimeSpan _OpeningTime = System.TimeSpan.Zero;

		#region Properties
		public string Name
		{
			get
			{
				return _Name;
			}
		}

        public Quaretix.InShop.BusinessLayer.DynSql.DynSql DynamicSql
        {
            get
            {
                return _DynamicSql;
            }
        }

		/// <summary>
		/// Колекция родитель.
		/// </summary>
		public BasicCollection ParentCollection
		{
			get
			{
				return _ParentCollection;
			}
		}

		public BusinessCore BusinessCore
		{
			get
			{
				return _BusinessCore;
			}
		}

		/// <summary>
		/// Ссылка на poloľku jednoho záznamu.
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Patriòièná třída <see cref="BaseData"/> nezávislá na konkrétním objektu.</returns>
		public BaseData this[int index]
		{
			get
			{
				if (!_IsRead)
					ReadItems();

				return _ObjectDataList[index];
			}
		}

		/// <summary>
		/// Indikátor, zda již byla kolekce načtena z databáze.
		/// </summary>
		public bool IsRead
		{
			get
			{
				return _IsRead;
			}
		}

		/// <summary>
		/// Počet objektù v kolekci.
		/// </summary>
		public int Count
		{
			get
			{
				if (!_IsRead)
					ReadItems();

				return _ObjectDataList.Count;
			}
		}
		public DateTime CacheExpirationTime
		{
			get
			{
				return _cacheExpirationTime;
			}
			set
			{
				_cacheExpirationTime = value;
			}
		}
		public TimeSpan MinCacheLifeTime
		{
			get
			{
				return _minCacheLifeTime;
			}
			set
			{
				_minCacheLifeTime = value;
			}
		}
		public TimeSpan OpeningTime
		{
			get
			{
				return _OpeningTime;
			}
		}
		private bool _cacheEnabled = true;
		public bool CacheEnabled
		{
			get
			{
				return _cacheEnabled;
			}
			set
			{
				_cacheEnabled = value;
			}
		}
		#endregion

		/// <summary>
		/// Metoda nutná k naplnìní kolekce daty z databáze nebo cache.
		/// </summary>
		protected virtual void ReadItems()
		{
			if( DynamicSql.SqlProcedure != null )
			{  
               // This GUID pairs the start log entry with the closing
               // LogFunctionDuration(ItemGUID) call at the end of the database path.
               Guid ItemGUID = Guid.NewGuid();
			   if( _BusinessCore.LogDurationEnabled() )
			   {
			      if( _ParentCollection.ParentObject == null )
			         _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name, ref ItemGUID);
			      else
				     _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref ItemGUID);
               }

               // Short-circuit: with caching off, ReadItemsFromCache is never called; a cache hit
               // has already replaced _ObjectDataList and skips the database.
               if( !CacheEnabled || !ReadItemsFromCache() )
				{
					Guid ItemGUID2 = Guid.NewGuid();
				   if( _BusinessCore.LogDurationEnabled() )
				   {
				      if( _ParentCollection.ParentObject == null )
				         _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString(), ref ItemGUID2);
				      else
				         _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString() + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref ItemGUID2);
               }	
		           
		            BaseModule objAccount = ParentCollection.Get_Module();
		            
		            string UsedQueryPrevious;
		            DateTime DataLoadStart = DateTime.Now;
		            
		            string fKey = "PersonalDataKey";
		            string fCert = "PersonalDataCert";
		            bool isDataEncrypted = false;

		            // The key is opened only when both the core and this procedure use encryption;
		            // the flag makes the finally block close exactly what was opened, even if the
		            // read throws.
		            if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
		            {
		                _BusinessCore.OpenKey(fKey, fCert, _BusinessCore.PersonalDataKeyPassword);
		                isDataEncrypted = true;
		            }	

		            try
		            {
		                RESULT_STATE loadResult = objAccount.ReadCollectionDataRequest(DynamicSql.SqlProcedure, _ObjectDataList, 0, 0, 0, out UsedQueryPrevious);
		                _ObjectDataList.UsedQuery = UsedQueryPrevious;
		                UsedQuery = UsedQueryPrevious;
		                // The flag is set before the result is checked, so after a failed load the
		                // collection still counts as read and is not loaded again until Clear.
		                _IsRead = true;
		
		                if (loadResult != RESULT_STATE.SUCCESS)
		                {
		                    Exception exc = _BusinessCore.GetExceptionByResult(loadResult);
		                    exc.Data.Add("UsedQuery", UsedQuery);
		                    _BusinessCore.SetLastError(exc);
		                    throw exc;
		                }
		            }
		            finally
		            {
		                if (isDataEncrypted)
		                    _BusinessCore.CloseKey(fKey);
		            }
		
		            // The start time, not the end time, is stored as the load timestamp;
		            // ReadItemsFromCache compares it with CacheExpirationTime.
		            _ObjectDataList.DataLoadedFromDBTime = DataLoadStart;
				    _OpeningTime = DateTime.Now - DataLoadStart;
		
		            // Cache priority becomes 4 instead of 3 when this query or the parent's query
		            // has RndIndexs set.
		            int Priority = 3;
		            if (_DynamicSql.RndIndexs != null || (this.ParentCollection != null && this.ParentCollection.DynamicSql.RndIndexs != null))
		                Priority = 4;
		                
		            // Runs before the cache save, so the stored list already carries the
		            // CONSTRAINT_ aliases.
		            FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
		            
		            if (CacheEnabled)
		                SaveCollectionToCache(Priority);
		
		           _BusinessCore.LogFunctionDuration(ItemGUID2);
		           _BusinessCore.LogFunctionDuration(ItemGUID);
				}
				else
				{
					// это для того чтобы в 
					//  FillConstraintToMappedColumns(_ObjectDataList.ColumnMapping[(int)DynamicSql.Ordering[i].Item.ItemValue]
					// было что считывать (сначала доставался дефолтный _ObjectDataList.ColumnMapping, который для ParentValue.Items = NULL был пустым
					
					FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields,_ObjectDataList.ColumnMapping);
					// Re-adding an alias that already exists only overwrites it with the same
					// index, so this is harmless on a cached list.
					_IsRead = true;
				}
			}	
			else
				throw new EProcedureNotSelected(String.Format("Procedure for collection {0} not found for conditions: {1}", ToString(), ToText()));
		}

		/// <summary>
		/// Builds "account;filter;ordering;fields", for example
		/// "12;&lt;filter&gt;;&lt;ordering&gt;;&lt;fields&gt;"; a null ordering or field set leaves
		/// its slot empty, and the separators stay in place.
		/// </summary>
		internal string ToText()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_BusinessCore.UserSession.IDAccount.ToString());
			sb.Append(";");
			sb.Append(DynamicSql.FilterRoot.ToText());
			sb.Append(";");
			if(DynamicSql.Ordering != null)
				sb.Append(DynamicSql.Ordering.ToText());
			sb.Append(";");
			if(DynamicSql.SelectedFields != null)
				sb.Append(DynamicSql.SelectedFields.ToText());

			return sb.ToString();                                           
		}

      private string _UsedQuery;
      public string UsedQuery { get { return _UsedQuery; } set { _UsedQuery = value;} }


		/// <summary>
		/// Najde záznam podle identity.
		/// </summary>
		/// <param name="Identity">Identita.</param>
		/// <returns>Hodnota z datalistu.</returns>
		public object FindValueByID(int Identity)
		{
			if (!_IsRead)
				ReadItems();

			// The identity index is built once, on first lookup, and kept until the collection is
			// cleared. Hashtable.Add throws ArgumentException if two records share an identity
			// value.
			if (_Indexes == null)
			{
				// vytvoření indexù
				MappedColumn inIdentity = ParentCollection.GetSubItemConfig().GetIdentity();
				int inIndex;

				_Indexes = new Hashtable();

				for (int i = 0; i < Count; i++)
				{
					BaseData tmpDat = _ObjectDataList[i];

					// The identity's column index is looked up under its LName, and the value is
					// read from the row's ArrayList.
					inIndex = Convert.ToInt32(((ArrayList)tmpDat.Data)[(int)_ObjectDataList.ColumnMapping[inIdentity.LName]]);

					_Indexes.Add(inIndex, tmpDat);
				}
			}

			// Name is set only by the constructor that takes a constraint; the key exists only
			// after FillConstraintToMappedColumns matched a selected field to it, otherwise
			// EConstraintMissing is thrown.
			if (_ObjectDataList.ColumnMapping.ContainsKey(Name.ToUpper()))
			{
				int ndx = (int)_ObjectDataList.ColumnMapping[Name.ToUpper()];

				// An identity that is not in the index returns null instead of throwing.
				if (_Indexes.ContainsKey(Identity))
					return ((ArrayList)((BaseData)_Indexes[Identity]).Data)[ndx];
				else
					return null;
			}
			else
				throw new EConstraintMissing("CONSTRAINT_" + Name.ToUpper());
		}

		/// <summary>
		/// Najde všechny záznamy splòující podmínku identity, ve
		/// vstupním datalistu.
		/// </summary>
		/// <param name="Identity">Identita.</param>
		/// <param name="inDataList">DataList.</param>
		public virtual void FindValuesByID(int Identity, DataList inDataList)
		{
			// Unlike FindValueByID, this scans every row on each call and adds every match, so
			// rows that share an identity all end up in inDataList.
			if (!_IsRead)
				ReadItems();

			// The target list is given the same mapping object, so column indexes in the added
			// rows resolve exactly as they do here.
			inDataList.ColumnMapping = _ObjectDataList.ColumnMapping;
			inDataList.ReadAll = true;

			int findIndex;
			MappedColumn inIdentity = ParentCollection.GetSubItemConfig().GetIdentity();

			for (int i = 0; i < Count; i++)
			{
				BaseData tmpDat = _ObjectDataList[i];

				// Here the identity column is looked up by its Name in lower case.
				findIndex = Convert.ToInt32(((ArrayList)tmpDat.Data)[(int)_ObjectDataList.ColumnMapping[inIdentity.Name.ToLower()]]);
				if (Identity.CompareTo(findIndex) == 0)
				{
					inDataList.Add(tmpDat);
				}
			}
		}

		/// <summary>
		/// Map from identity to row, built on first use by FindValueByID; Clear sets it back to
		/// null so it is rebuilt from the new data.
		/// </summary>
		private Hashtable _Indexes = null;
		/// <summary>
		/// Doplní sloupce, které byly vybrány ve vazbì v konfiguraci do databázového mapování.
		/// </summary>
		/// <param name="columnMapping">Kolekce konfiguraèních parametrù.</param>
		private void FillConstraintToMappedColumns(Quaretix.InShop.BusinessLayer.DynSql.SelectedFields Fields, Hashtable columnMapping)
		{
			// For each selected field, the first mapping key that equals its SQL field name,
			// ignoring case, gets an alias CONSTRAINT_<upper constraint name> pointing at the same
			// column index. Example: key "PRICE_NET" at index 4 and field "price_net" with
			// constraint Price add CONSTRAINT_PRICE -> 4. The break after the write matters,
			// because the Hashtable is changed while its keys are being enumerated.
			for (int h = 0; h < Fields.Count; h++)
			{

				foreach (object o in columnMapping.Keys)
				{
					// When a field's SQL name is still null, the procedure assigns SQL names to
					// all selected fields.
					if (Fields[h].SqlFieldName == null)
						_DynamicSql.SqlProcedure.AssignSqlDefinitionsToSelectedFields();

					if(
						Fields[h].SqlFieldName.ToLower().CompareTo(o.ToString().ToLower()) == 0)
					{
						string constraintName = "CONSTRAINT_" + Fields[h].ConstraintDef.Name.ToUpper();

						if (!columnMapping.ContainsKey(constraintName))
							columnMapping.Add(constraintName, columnMapping[o]);
						else
							columnMapping[constraintName] = columnMapping[o];

						break;
					}
				}
			}
		}

		/// <summary>
		/// XML feed mode turns caching off; otherwise a missing parent allows caching, or the
		/// parent's own check (called with false) decides.
		/// </summary>
		private bool CanBeCached()
		{
			if (_BusinessCore.XmlFeedMode)
				return false;
			else
			{
				return (this.ParentCollection == null || this.ParentCollection.CanBeCached(false));
			}
		}
		public void SaveCollectionToCache(int Priority)
		{
			// vytvoøení klíèe
			if (DynamicSql.SqlProcedure != null)
			{
				if (CanBeCached())
				{
					// The key combines the type string, the procedure hash, the session account
					// and a language that stays 0 unless the query is language-specific.
					string hash = _DynamicSql.SqlProcedure.ToHash();
					string type = GetCacheObjectType();

					int lang = 0;
					if (DynamicSql.ForCurrentLang)
						lang = _BusinessCore.ActiveLanguage.IDLanguage;

					_BusinessCore.Cache.Add(type, hash,
						_ObjectDataList, _BusinessCore.UserSession.IDAccount, lang, 0, 0, 0, Priority, 24, CacheType.LowMemory);
				}
			}
		}

		protected virtual string GetCacheObjectType()
		{
			// A class whose full name is A.B yields "$$__a.b__", so each subclass gets its own
			// cache slot unless it overrides this method.
			return String.Format("$$__{0}__", GetType().ToString().ToLower());
		}

		protected bool ReadItemsFromCache()
		{
			bool result = false;

			if (!CanBeCached())
			{
				return false;
			}

			if (DynamicSql.SqlProcedure != null)
			{
				// vytvoøení klíèe
				string hash = _DynamicSql.SqlProcedure.ToHash();
				string type = GetCacheObjectType();

				int lang = 0;
				// The language comes from CurrentLangID, while SaveCollectionToCache uses the
				// active language; an entry is found only when both give the same ID.
				if (DynamicSql.ForCurrentLang)
				{
					lang = DynamicSql.CurrentLangID;
				}

				// data
				object data = _BusinessCore.Cache.Get(type, hash,
					_BusinessCore.UserSession.IDAccount, lang, 0, 0, 0,
					typeof(DataList));

				if (data != null && data is DataList)
				{
					_ObjectDataList = (DataList)data;
					result = true;

					if (result)
					{
						// je potøeba udìlat kontrolu, zda není nastavena hodnota max. doby existence
						if (CacheExpirationTime > DateTime.MinValue && CacheExpirationTime > _ObjectDataList.DataLoadedFromDBTime)
						{
							TimeSpan objCacheLifeTime = DateTime.Now - _ObjectDataList.DataLoadedFromDBTime;

							// odmazání pouze v pøípadì, že vypršela doba nezbytná v cache (MinCacheLifeTime)
							if (objCacheLifeTime > MinCacheLifeTime)
							{
								result = false;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Odmaže objekt z naètené kolekce.
		/// </summary>
		/// <param name="index">Index pøíslušného objektu v kolekci.</param>
		public virtual void ClearItemFromMemory(int index)
		{
		}

		#region Constructor
		/// <summary>
		/// The new DynSql shares the parent's filter root and ordering objects and selects only the
		/// given constraint's field; with a null constraint, Name stays null and no field is
		/// selected.
		/// </summary>
		public SubQueryCollection(
			BasicCollection inParentCollection,
			ConstraintDef Constraint)
		{
			_ParentCollection = inParentCollection;
			_BusinessCore = ParentCollection.BusinessCore;

			FilterRoot inFilterRoot = ParentCollection.DynamicSql.FilterRoot;

			SelectedFields inFields = new SelectedFields();
			if (Constraint != null)
			{
				// vytvoøení podmínek - odkaz na poèet disk. pøím. kolekce	
				_Name = "CONSTRAINT_" + Constraint.Name.ToUpper();
				inFields.Add(Constraint);
			}

			OrderingSet inOrdering = ParentCollection.DynamicSql.Ordering;

			// The owner and the level count come from the parent query; the language is 0 when no
			// language is active.
			_DynamicSql = new Quaretix.InShop.BusinessLayer.DynSql.DynSql(
							_BusinessCore.Config,
							ParentCollection.GetConfig().Name,
							_BusinessCore.UserSession.IDAccount,
							ParentCollection.DynamicSql.IDOwner,
							_BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage,
							inFilterRoot, inOrdering, inFields);

			// настройка параметров
			_DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
			_DynamicSql.LevelsCount = ParentCollection.DynamicSql.LevelsCount;

			// je registrován delegát pro odchyt změny podmínek.
			_DynamicSql.OnChangedAttrs += new DynSql.DynSql.ChangeAttrs(ChangedConditions);
		}
		/// <summary>
		/// Leaves _DynamicSql and _Name unset, so a subclass using this constructor must assign
		/// _DynamicSql before any read.
		/// </summary>
		public SubQueryCollection(
			BasicCollection inParentCollection)
		{
			_ParentCollection = inParentCollection;
			_BusinessCore = ParentCollection.BusinessCore;
		}
		#endregion

		// delegát - změna podmínek
		protected void ChangedConditions(EventArgs args)
		{
			Clear();
		}

		private bool _clearingParentCollection = false;
		/// <summary>
		/// Drops the rows, the read flag and the identity index; _clearingParentCollection guards
		/// against reentry and is reset in finally.
		/// </summary>
		public void Clear()
		{
			_IsRead = false;

			_ObjectDataList = new DataList();
			_Indexes = null;

			if (!_clearingParentCollection)
			{
				_clearingParentCollection = true;

				try
				{
				}
				finally
				{
					_clearingParentCollection = false;
				}
			}

		}
	}
}
