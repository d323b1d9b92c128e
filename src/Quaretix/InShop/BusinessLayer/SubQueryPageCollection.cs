/*
 * Loads the child rows for all parent items on one page of a parent collection in a single query,
 * then hands them out per parent. Each lookup sets PageIndex from the parent index. That clears
 * the read flag and puts the page's parent keys into the dynamic SQL IN arguments, or none when a
 * small full collection may be used. ReadItems then reads either per product segment or through
 * the base class. FindValuesByID groups the read rows by their link column into manually filled
 * child collections, which are cached in _CollectionTable until the next read; the two-level
 * subclass takes its keys from a named sub-collection of each parent instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using System.Web;
using System.Web.Configuration;

namespace Quaretix.InShop.BusinessLayer
{
	public class SubQueryPageCollection:SubQueryCollection
	{
		/// <summary>
		/// The test is strictly below this: a total of 49 drops the IN restriction, while 50 keeps
		/// it.
		/// </summary>
		const int MAXTOTALCOUNT = 50;	// pokud je v nadrazene collection celkem tolik prvku, netridime pomoci IN()

		/// <summary>
		/// Starts at -1, so the first assignment of any real page index counts as a change and sets
		/// up the keys.
		/// </summary>
		protected int _PageIndex=-1;
		protected string _InPropertyIndex=string.Empty;
		protected string _SqlColumn=string.Empty;
		protected string _PropertyName;
		
		public virtual int PageIndex
		{
			get {return _PageIndex;}
			// Acts only when the page changes. It resets _IsRead so the next lookup reads again.
			// _PageIndex is stored before the key lookups below because they pass it to the parent
			// collection.
			protected set {
				if(_PageIndex!=value){
					_IsRead=false;
					_PageIndex=value;

					bool useFullCollection = _FullCollectionUsageEnabled;
					if (useFullCollection)
					{
						// Only counted when full usage is enabled, because counting builds and
						// reads a whole separate collection.
						int totalCount = getTotalCount();
						useFullCollection = totalCount<MAXTOTALCOUNT;
					}

					if (useFullCollection)
					{
						// v dynsql budeme chvili odkazovat na originalni collection
						_DynamicSql.InArgs=null;
					}
					else
					{
						// nazev parentconstraint vetsinou ma (ikdyz nemusi, pokud mame klic podle nejakeho jineho sloupce)
						if (!string.IsNullOrEmpty(this.ParentKeyInConstraint))
						{
							// Constraint values can come back as any object type, so getIntArray
							// turns them into the int[] that getProductSegments later expects.
							object[] keys = ParentCollection.GetConstraintValues(_PageIndex, ParentKeyInConstraint);
							int[] values = getIntArray(keys);

							_DynamicSql.InArgs = values;
						}
						else
						{
							// Without a constraint name the keys are the parent primary keys, or
							// the values of the InPropertyIndex property when one is set.
							if(_InPropertyIndex==string.Empty)
								_DynamicSql.InArgs=ParentCollection.GetPrimaryKeys(_PageIndex);
							else
								_DynamicSql.InArgs=ParentCollection.GetKeys(_PageIndex,_InPropertyIndex);
						}
					}
					_PageIndex=value;
				}
			}
		}
		/// <summary>
		/// When set, this takes precedence over both InPropertyIndex and the primary key, here and
		/// in getParentIdentityByIndex.
		/// </summary>
		public string ParentKeyInConstraint { get; set; }

		/// <summary>
		/// Builds a new collection of type _CollectionType in the active and default language and returns its
		/// row count. With no active language the language ID is 0.
		/// </summary>
		private int getTotalCount()
		{
			int langID = (_BusinessCore.ActiveLanguage == null) ? 0 : _BusinessCore.ActiveLanguage.IDLanguage;
			List<object> parameters = new List<object>();
			parameters.Add(_BusinessCore);
			parameters.Add(_CollectionType.Name);
			// Creates a separate instance with only the core and the type name. None of this
			// collection's InArgs or filters are copied to it; only the two language IDs are set
			// below.
			BasicCollection parentCollection = (BasicCollection)Activator.CreateInstance(_CollectionType, parameters.ToArray());
			parentCollection.DynamicSql.CurrentLangID = langID;
			parentCollection.DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
			return parentCollection.Count;
		}
		/// <summary>
		/// Null input gives null. Null items, negative converted values and values that fail
		/// conversion become 0, while boxed ints are kept as they are. Example: {5, "7", null, "x",
		/// -3L} gives {5, 7, 0, 0, 0}, but a boxed int -3 stays -3.
		/// </summary>
		private int[] getIntArray(object[] source)
		{
			if (source == null)
				return null;

			int[] res = new int[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				if(source[i]!=null)
				{
					if (source[i] is int) res[i] = (int)source[i];
					else
					{
						try
						{
							res[i] = Convert.ToInt32(source[i]);
							if (res[i] < 0)
								res[i] = 0;
						}
						catch
						{
							res[i] = 0;
						}
					}
				}
				else res[i] = 0;
			}
			return res;
		}



		public string InPropertyIndex
		{
			get {return _InPropertyIndex;}
			set {
				_InPropertyIndex=value;
			}
		}

        
		public string SqlColumn
		{
			get {return _SqlColumn;}
			set {
				_SqlColumn=value;
			}
		}

		/// <summary>
		/// Read only inside the PageIndex setter, so changing it affects the next page change and
		/// not the page already loaded.
		/// </summary>
		private bool _FullCollectionUsageEnabled=false; 
		public bool FullCollectionUsageEnabled
		{
			get {return _FullCollectionUsageEnabled;}
			set {_FullCollectionUsageEnabled=value;}
		}

		
		/// <summary>
		/// Type of the child collection. It is used for the total count, the cache key, the
		/// segmentation check and the per-segment collections.
		/// </summary>
		protected Type _CollectionType;
		/// <summary>
		/// Builds this collection's own DynSql for the child type, using the session account and
		/// the active language (0 when there is none). It also subscribes to condition changes, so
		/// edits to the filter reach ChangedConditions.
		/// </summary>
		public SubQueryPageCollection(BasicCollection inParentCollection,Type collType,string PropertyName)
			:base(inParentCollection)
		{
			_CollectionType=collType;

			this._DynamicSql=new DynSql.DynSql(_BusinessCore.Config,collType.Name,_BusinessCore.UserSession.IDAccount,int.MinValue,_BusinessCore.ActiveLanguage==null?0:_BusinessCore.ActiveLanguage.IDLanguage);
			_DynamicSql.DefaultLangID=_BusinessCore.GetDefaultLanguageID();
			_DynamicSql.OnChangedAttrs+=new DynSql.DynSql.ChangeAttrs(this.ChangedConditions);
			
			_PropertyName=PropertyName;

			this.CacheEnabled=true;
		}
		/// <summary>
		/// Sub query whose items are joined by InPropertyIndex (set by the caller).
		/// </summary>
		public SubQueryPageCollection(BasicCollection inParentCollection, Type collType)
			: this(inParentCollection, collType, string.Empty)
		{
		}

		/// <summary>
		/// Creates no DynSql here and leaves _PropertyName null.
		/// </summary>
		public SubQueryPageCollection(BasicCollection inParentCollection,Type collType,ConstraintDef constraint):base(inParentCollection,constraint)
		{
			_CollectionType=collType;
			this.CacheEnabled=true;
		}

		/// <summary>
		/// Static, so the app setting is read once and then shared by every instance for the life
		/// of the process.
		/// </summary>
		private static bool? _cfgSegmentationEnabled = null;

		/// <summary>
		/// Segmented reading is tried only for product-bind child types on a segmented core. A null
		/// segment list falls back to the base read.
		/// </summary>
		protected override void ReadItems()
		{
			bool readDone = false;
			if (canUseSegmentation() && _BusinessCore.ProductSegmentation.IsSegmented)
			{
				List<SegmentInfoWithKeys> segmentsWithKeys = getProductSegments();
				if (segmentsWithKeys != null)
				{
					readDone = ReadItemsFromSegments(segmentsWithKeys);
				}
			}

			if(!readDone)
				base.ReadItems();

			// Cleared after each read so the grouped collections are rebuilt from the new rows.
			_CollectionTable = null;
		}

		#region cache

		/// <summary>
		/// Appends the lowercased child type name, for example ".foo" for a type named Foo.
		/// Sub-queries of different child types on the same parent then get distinct cache keys.
		/// </summary>
		protected override string GetCacheObjectType()
		{
			string type = base.GetCacheObjectType();
			type += "." + _CollectionType.Name.ToLower();
			return type;
		}

		#endregion

		/// <summary>
		/// Nacte pomoci fyzikalniho indexu
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public BasicCollection FindValuesByID(int Index)
		{
			return FindValuesByID(Index,string.Empty);
		}

		public BasicCollection FindValuesByID(int Identity,Int32 Index)
		{
			// Uses an empty column name and useProduct false, so the column comes from _SqlColumn
			// or _PropertyName.
			return FindValuesByID(Identity, Index, string.Empty, false);
		}

		/// <summary>
		/// Returns the first child of the group, or null when the group is missing or empty.
		/// </summary>
		public object FindObjectByID(int Identity, int ObjectIndex)
		{
			BasicCollection coll = FindValuesByID(Identity, ObjectIndex);
			if (coll != null && coll.Count > 0)
			{
				return coll[0];
			}
			else
				return null;
		}

		// metoda pro pouziti ve vypocitanych sloupcich
		public object FindValueByID(int Identity, Int32 ObjectIndex)
		{
			// Switching to the page of ObjectIndex first makes the following lookup see rows
			// loaded for that parent.
			PageIndex=ParentCollection.GetPageIndex(ObjectIndex);
			return FindValueByID(Identity);
		}

		/// <summary>
		/// Scans every read row and copies into inDataList the rows whose link column equals
		/// Identity. The link column is _SqlColumn, or the parent sub-item column mapped from
		/// _PropertyName.
		/// </summary>
		public void FindValuesByID(Int32 Identity,Quaretix.InShop.MicroCore.DataList inDataList,Int32 ObjectIndex)
		{
			string sortField=string.Empty;
			PageIndex=ParentCollection.GetPageIndex(ObjectIndex);

			if (!_IsRead)
				this.ReadItems();

			inDataList.Clear();
			inDataList.ColumnMapping=_ObjectDataList.ColumnMapping;
			inDataList.ReadAll=true;

			if(_SqlColumn==string.Empty)
			{
				//configurace parenta
                MappedColumn c=ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
				sortField=c.Name.ToLower();
			}
			else
				sortField=_SqlColumn.ToLower();

			BaseData bdata;
			int ident;

			for(int i=0;i<Count;i++)
			{
				bdata=(BaseData)((System.Collections.ArrayList)_ObjectDataList)[i];
				// The row value is found through ColumnMapping by the lowercased column name and
				// converted with Convert.ToInt32 before comparing.
				ident=Convert.ToInt32(((System.Collections.ArrayList)bdata.Data)[(Int32)_ObjectDataList.ColumnMapping[sortField]]);

				if(Identity.CompareTo(ident)==0)
				{
					inDataList.Add(bdata);
				}
			}
		}

		/// <summary>
		/// Takes the link value from the parent primary key or InPropertyIndex, ignoring
		/// ParentKeyInConstraint. It returns only the first matching row, wrapped as a sub-item
		/// object, or null. The column is chosen in this order: _SqlColumn, then the column mapped
		/// from _PropertyName, then SqlIndexColumn.
		/// </summary>
		public BaseBusinessObject FindValueByID(Int32 Index,string SqlIndexColumn)
		{
			Int32 oid;
			if (_InPropertyIndex==string.Empty)
				oid = ((BaseBusinessObject)ParentCollection[Index]).PrimaryKey;
			else
				oid =(Int32)((BaseBusinessObject)ParentCollection[Index]).GetValue(_InPropertyIndex);

			PageIndex=ParentCollection.GetPageIndex(Index);

			if(!_IsRead)
				this.ReadItems();

			Assembly assembly = Assembly.Load(this.DynamicSql.CollConfig.Assembly);
			Type subitem = assembly.GetType(this.DynamicSql.CollConfig.SubItem);

			BaseBusinessObject returnValue;
			string sort;
			if(_SqlColumn!=string.Empty)
			{
				sort=_SqlColumn.ToLower();
			}
			else
			{
				if(_PropertyName!=string.Empty)
				{
                    MappedColumn c=ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					sort=c.Name.ToLower();
				}
				else
					sort=SqlIndexColumn.ToLower();//zmenime na male pismena
			}

			BaseData def;
			Int32 id;

			Int32 columnMapperIndex = -1;
			if (_ObjectDataList.ColumnMapping.Count > 0)
				columnMapperIndex = (Int32)_ObjectDataList.ColumnMapping[sort];

			for(int i=0;i<Count;i++)
			{
				def=(BaseData)((System.Collections.ArrayList)this._ObjectDataList)[i];
				id=Convert.ToInt32(((System.Collections.ArrayList)def.Data)[(Int32)_ObjectDataList.ColumnMapping[sort]]);

				if(id==oid)
				{
					// Tables and column mapping are attached to the row data before the sub-item
					// constructor receives it along with the core and "this".
					def.Data.Tables=_DynamicSql.SqlProcedure.Tables;
					def.Data.ColumnMapping=_ObjectDataList.ColumnMapping;
					returnValue=(BaseBusinessObject)Activator.CreateInstance(subitem, new object[] { this._BusinessCore, def.Data, "this" });
					return returnValue;
				}
			}
			return null;

		}

		public BasicCollection FindValuesByID(Int32 Index,string SqlIndexColumn)
		{
			return FindValuesByID(Index,SqlIndexColumn,false);
		}		

		public BasicCollection FindValuesByID(Int32 Index,string SqlIndexColumn,bool useProduct)
		{
			Int32 pid = getParentIdentityByIndex(Index);
			return FindValuesByID(pid, Index, SqlIndexColumn, useProduct);
		}

		/// <summary>
		/// Identity order: the constraint value, else the primary key, else the InPropertyIndex
		/// value. The casts unbox, so those values must be boxed Int32.
		/// </summary>
		private int getParentIdentityByIndex(int Index)
		{
			Int32 pid;
			if (!string.IsNullOrEmpty(ParentKeyInConstraint))
			{
				pid = (Int32)((BaseBusinessObject)ParentCollection[Index]).GetConstraintValue(ParentKeyInConstraint);
			}
			else
			{
				if (_InPropertyIndex == string.Empty)
					pid = ((BaseBusinessObject)ParentCollection[Index]).PrimaryKey;
				else
					pid = (Int32)((BaseBusinessObject)ParentCollection[Index]).GetValue(_InPropertyIndex);
			}
			return pid;
		}

		/// <summary>
		/// The group table is built once per read, so the SqlIndexColumn and useProduct of the
		/// first call after a read shape every group until the next read. A parent with no rows
		/// gets a fresh empty collection, which is not stored.
		/// </summary>
		public BasicCollection FindValuesByID(Int32 Identity, Int32 Index,string SqlIndexColumn, bool useProduct)
		{
			PageIndex=ParentCollection.GetPageIndex(Index);

			if(!_IsRead)
				this.ReadItems();

			BasicCollection bc=null;

			if (_CollectionTable == null)
			{
				fillCollectionTable(Index, SqlIndexColumn, useProduct);
			}

			if (_CollectionTable.ContainsKey(Identity))
				bc = _CollectionTable[Identity];
			else
			{
				bc = createEmptyCollection(Index,useProduct);
			}
			return bc;
		}

		/// <summary>
		/// Maps a parent identity to its child collection. Null means it is not built yet;
		/// ReadItems resets it and ClearItemFromMemory removes entries.
		/// </summary>
		private Dictionary<int, BasicCollection> _CollectionTable;

		/// <summary>
		/// Walks every read row, wraps it as a sub-item, and adds it to the collection for its link
		/// value, creating that collection on first sight.
		/// </summary>
		private void fillCollectionTable(int Index, string SqlIndexColumn, bool useProduct)
		{
			_CollectionTable = new Dictionary<int, BasicCollection>();
			Dictionary<int, int> parentIndexes = getParentIndexesOnPage();

			Type subitem = getSubitemType();

			BaseBusinessObject returnValue;
			string sort;
			if (_SqlColumn != string.Empty)
			{
				sort = _SqlColumn.ToLower();
			}
			else
			{
				if (_PropertyName != string.Empty)
				{
                    MappedColumn c = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					sort = c.Name.ToLower();
				}
				else
					sort = SqlIndexColumn.ToLower();//zmenime na male pismena
			}

			BaseData def;
			Int32 id;

			// Stays -1 when the mapping is empty or does not contain the column.
			Int32 columnMapperIndex = -1;
			if (_ObjectDataList.ColumnMapping.Count > 0 && _ObjectDataList.ColumnMapping[sort]!=null)
				columnMapperIndex = (Int32)_ObjectDataList.ColumnMapping[sort];

			for (int i = 0; i < Count; i++)
			{
				def = (BaseData)((System.Collections.ArrayList)this._ObjectDataList)[i];
				id = Convert.ToInt32(((System.Collections.ArrayList)def.Data)[columnMapperIndex]);

				BasicCollection bc;
				if (!_CollectionTable.ContainsKey(id))
				{
					int parentIndex;
					// Rows whose link value is not among this page's parents get the parent at
					// Index as owner. Example: the page maps 10 to 20 and 11 to 21, so a row with
					// 99 (possible when the full collection is read) is owned by Index.
					if (!parentIndexes.TryGetValue(id, out parentIndex))
						parentIndex = Index;
					bc = createEmptyCollection(parentIndex, useProduct);
					_CollectionTable.Add(id, bc);
				}
				else
					bc = _CollectionTable[id];

				def.Data.Tables = _DynamicSql.SqlProcedure.Tables;
				def.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
				returnValue = (BaseBusinessObject)Activator.CreateInstance(subitem, new object[] { this._BusinessCore, def.Data, "this" });

				bc.Add(returnValue);
			}
			
		}

		/// <summary>
		/// Covers the current page, or the whole parent collection when PageSize is 0 or less. For
		/// duplicate identities the lowest index wins, because later ones are skipped.
		/// </summary>
		private Dictionary<int, int> getParentIndexesOnPage()
		{
			Dictionary<int, int> res = new Dictionary<int, int>();
			int first = 0, last = ParentCollection.Count - 1;
			if (ParentCollection.PageSize > 0)
			{
				first = ParentCollection.GetFirstIndexOnPage(_PageIndex);
				last = ParentCollection.GetLastIndexOnPage(_PageIndex);
			}
			for (int j = first; j <= last; j++)
			{
				int pid = getParentIdentityByIndex(j);
				if (!res.ContainsKey(pid))
					res.Add(pid, j);
			}
			return res;
		}

		private Type getSubitemType()
		{
			Assembly assembly = Assembly.Load(this.DynamicSql.CollConfig.Assembly);
			Type subitem = assembly.GetType(this.DynamicSql.CollConfig.SubItem);
			return subitem;
		}

		/// <summary>
		/// Only nested collections, NO PRODUCTBIND!!
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="useProduct"></param>
		/// <returns></returns>
		private BasicCollection createEmptyCollection(Int32 Index,bool useProduct)
		{
			BasicCollection returnValue;
			object[] param;
			Assembly assembly = Assembly.Load(this.DynamicSql.CollConfig.Assembly);
			Type item = assembly.GetType(this.DynamicSql.CollConfig.ItemType);

			object parentItem = ParentCollection[Index];
			if (parentItem is SelectedProduct && useProduct)
			{
				parentItem = (parentItem as SelectedProduct).Product;
			}
			param=new object[] { this._BusinessCore, item.Name, parentItem };

			// v dalsi metode si poresime BindCollection, voilame novou instanci
			returnValue=(BasicCollection)Activator.CreateInstance(item, param);

			returnValue.ManuallyFilled=true;
			returnValue.UsedQuery=this.UsedQuery;

			return returnValue;
		}

		public override void ClearItemFromMemory(int index)
		{
			// The identity is taken before the base call and is used afterwards to drop that
			// parent's cached group. Later lookups for it return a new empty collection until the
			// next read.
			int parentid = getParentIdentityByIndex(index);
			base.ClearItemFromMemory(index);

			if (_CollectionTable!=null && _CollectionTable.ContainsKey(parentid))
				_CollectionTable.Remove(parentid);
		}

		#region read products by segments

		private bool canUseSegmentation()
		{
			// Exchange, XML feed or non-server mode, or a disabled segmentation, always means a
			// normal read.
			if (_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode || !_BusinessCore.ServerMode || _BusinessCore.ProductSegmentationDisabled)
				return false;

			bool cfg = false;
			// IsSubclassOf is strict, so ProductBindCollection itself does not qualify, only types
			// derived from it.
			bool isProductBind = _CollectionType.IsSubclassOf(typeof(ProductBindCollection));
			if (isProductBind)
			{
				cfg = getCfgSegmentationEnabled();
			}

			return cfg;
		}
		private bool getCfgSegmentationEnabled()
		{
			if (_cfgSegmentationEnabled.HasValue)
				return _cfgSegmentationEnabled.Value;

			// A missing setting means enabled. A present value goes through ConvertToBool with
			// false as its fallback.
			bool value = true;
			if (WebConfigurationManager.AppSettings != null)
			{
				object objValue = WebConfigurationManager.AppSettings["BindCollection.SegmentationEnabled"];
				if (objValue != null)
					value = StaticFunctions.ConvertToBool(objValue, false);
			}
			_cfgSegmentationEnabled = value;

			return value;
		}

		/// <summary>
		/// Pairs a segment with the keys to read from it. AddKey appends only while Keys is still
		/// the default List; keys passed in as an array are left unchanged.
		/// </summary>
		private class SegmentInfoWithKeys
		{
			public SegmentInfo Segment;
			private SegmentInfo firstSegment;
			public IEnumerable<int> Keys = new List<int>();

			public SegmentInfoWithKeys(SegmentInfo segment)
			{
				Segment = segment;
			}

			public SegmentInfoWithKeys(SegmentInfo segment, int[] keys)
			{
				Segment = segment;
				Keys = keys;
			}

			public void AddKey(int key)
			{
				if (Keys is List<int>)
				{
					List<int> list = Keys as List<int>;
					list.Add(key);
				}
			}
		}

		/// <summary>
		/// Works only when InArgs is an int[]; otherwise it returns null and the base read runs. An
		/// empty array gives an empty list, so nothing is read at all.
		/// </summary>
		private List<SegmentInfoWithKeys> getProductSegments()
		{
			List<SegmentInfoWithKeys> res = null;

			// omezeni na 500 klicu
			if (_DynamicSql.InArgs != null && _DynamicSql.InArgs is int[])
			{
				int[] keys = _DynamicSql.InArgs as int[];
				if (keys.Length < 500) // zadne nebo maly pocet klicu
				{
					// Sorting a copy keeps the InArgs array untouched while grouping neighbouring
					// keys by segment.
					int[] keysClone = new int[keys.Length];
					keys.CopyTo(keysClone, 0);
					Array.Sort(keysClone);

					SegmentInfoWithKeys lastAddedSegment = null;
					res = new List<SegmentInfoWithKeys>();
					for (int i = 0; i < keysClone.Length; i++)
					{
						// z posledniho segmentu nemusime hledat, 99% se ruzne id pojedou postupne nebo s velikou mezerou
						if (lastAddedSegment != null)
						{
							// Sorted keys usually fall in the last segment found. Example: if
							// GetSegment puts 5 and 7 in one segment and 120 in another, the keys
							// {120, 5, 7} give the groups {5, 7} and {120}.
							if (lastAddedSegment.Segment.Contains(keysClone[i]))
							{
								lastAddedSegment.AddKey(keysClone[i]);
								continue;
							}
						}
					
						SegmentInfo newSegment = _BusinessCore.ProductSegmentation.GetSegment(keysClone[i]);
						// A key for which GetSegment returns null is dropped from the segmented
						// read.
						if (newSegment != null)
						{
							SegmentInfoWithKeys segmentWithKeys = new SegmentInfoWithKeys(newSegment);
							segmentWithKeys.AddKey(keysClone[i]);
							res.Add(segmentWithKeys);
							lastAddedSegment = segmentWithKeys;
						}

						// nacitame vice segmentu nez je v nastaveni, pustime to klasicky
						if (res.Count > 3)
						{
							// A fourth segment abandons segmentation, so at most three segments
							// are read this way.
							res = null;
							return res;

						}
					}
					return res;
				}
				else
				{
					// limitovani
					Tuple<int,int> limits = getMinMax(keys);
					// With 500 or more keys, segmentation is used only if the segment of the
					// smallest key reaches the largest key; all keys then go into that single
					// segment.
					int min = limits.Item1;
					int max = limits.Item2;

					SegmentInfo segment = _BusinessCore.ProductSegmentation.GetSegment(min);

					// lexikalne se h,i pljou pres segmenty, neresime problem
					if (segment != null && segment.MaxID >= max)
					{
						res = new List<SegmentInfoWithKeys>();
						res.Add(new SegmentInfoWithKeys(segment, keys));
						return res;						
					}
				}
			}

			// niks, klasika
			return null;
		}

		/// <summary>
		/// Single pass over the keys. An empty array would give (int.MaxValue, int.MinValue), but
		/// it is reached only with at least 500 keys.
		/// </summary>
		private Tuple<int,int> getMinMax(int[] keys)
		{
			int minId = int.MaxValue;
			int maxId = int.MinValue;

			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] < minId) minId = keys[i];
				if (keys[i] > maxId) maxId = keys[i];
			}

			return new Tuple<int, int>(minId, maxId);
		}

		/// <summary>
		/// Replaces the data list and reads, per segment, the rows for each key through
		/// findDataByForeignKey on a fresh collection of the child type. It always returns true and
		/// marks the collection read.
		/// </summary>
		private bool ReadItemsFromSegments(List<SegmentInfoWithKeys> segments)
		{
			_ObjectDataList = new DataList();

			object[] prms = new object[] { _BusinessCore, "Segment" + _CollectionType.Name };

			foreach (var item in segments)
			{
				ProductBindCollection coll = Activator.CreateInstance(_CollectionType, prms) as ProductBindCollection;

				ProductBindCollection.EnumProductBindType? type = coll.getProductBindType();
				if (type.HasValue)
				{
					// Segments reporting no items for this bind type are skipped without any
					// query.
					int bindItemsCount = item.Segment.getItemsCountForBind(type.Value);
					if (bindItemsCount == 0)
						continue;
				}
				

				coll.SetIsForSegment(item.Segment);
				// nastavi pravidla a razeni collectionu na stejne jako na originalni
				DynamicSql.FilterRoot.CopyTo(coll.DynamicSql.FilterRoot);
				// Orders by IDProduct first, then by this collection's own orderings in their
				// order.
				coll.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("IDProduct")));
				for (int i = 0; i < DynamicSql.Ordering.Count; i++)
					coll.DynamicSql.Ordering.Add(DynamicSql.Ordering[i]);

				// precte data, nevola ReadItems, protoze se StackOverflow

				bool readProducts=true;
				string pIdField=coll.getParentIDFieldName();

				foreach (var key in item.Keys)
				{
					int parentID=key;

					List<BaseData> tempArr=coll.findDataByForeignKey(parentID,pIdField,readProducts);
					_ObjectDataList.AddRange(tempArr);
				}
			}

			// Column mapping is taken from the first row. With no rows, the new list keeps its
			// default mapping.
			if (_ObjectDataList.Count > 0)
				_ObjectDataList.ColumnMapping = _ObjectDataList[0].Data.ColumnMapping;

			_IsRead = true;

			return true;
		}
		#endregion

	}

	/// <summary>
	/// Odvozena trida od stranky, ale pracuje s 2 dvouurovnove uspsane collections. Napr.
	/// Kategorie->(Skupina Atributu)->(Atribut)
	/// Kategorie->sortimenty
	/// </summary>
	public class SubQueryPageCollection2Ord:SubQueryPageCollection
	{
		#region Properties
			private string _SubCollectionName;

			/// <summary>
			/// Unlike the base setter, it always sets IN keys from the sub-collections and has no
			/// full-collection or constraint option.
			/// </summary>
			public override int PageIndex
			{
				get
				{
					return _PageIndex;
				}
				protected set
				{
					if(_PageIndex!=value)
					{
						_IsRead=false;
						_PageIndex=value;
						_DynamicSql.InArgs=GetIndexes();
					}
				}
			}

			public string SubCollectionName
			{
				get {return _SubCollectionName;}
				set {_SubCollectionName=value;}
			}

			

		#endregion Properties

		#region Constructors
			
		public SubQueryPageCollection2Ord(BasicCollection inParentCollection,Type collType,string PropertyName,string inSubCollectionName)
			:base(inParentCollection,collType,PropertyName)
		{
			_SubCollectionName=inSubCollectionName;
		}


		/// <summary>
		/// Collects keys from the named sub-collection of every parent item on the page, or of all
		/// items when PageSize is 0 or less. The property is resolved case-insensitively on the
		/// first item and then reused, so every parent item must share that property.
		/// </summary>
		private int[] GetIndexes()
		{
			System.Collections.ArrayList indexes=new System.Collections.ArrayList();

			int i=0,last;
			if(ParentCollection.PageSize>0)
			{
				i = ParentCollection.GetFirstIndexOnPage(PageIndex);
				last = ParentCollection.GetLastIndexOnPage(PageIndex);
			}
			else
			{
				i = 0;
				last = ParentCollection.Count-1;
			}

			PropertyInfo pi = null;

			for(int j = i;j<last+1;j++)
			{
				object item=ParentCollection[j];

				BasicCollection subcoll=null;

				if(pi==null)
				{
					pi=item.GetType().GetProperty(_SubCollectionName, BindingFlags.IgnoreCase|BindingFlags.Instance|BindingFlags.Public);//metoda vrati property dle nazvu v polozce
					// Throws EInvalidPropertyName when the property is missing or does not hold a
					// BasicCollection.
					if(pi==null) throw new EInvalidPropertyName("Property "+_SubCollectionName+" not exists in object"+item.GetType().ToString());

					object val = pi.GetValue(item,null);//nactu tuto property
					if(!(val is BasicCollection))
						throw new EInvalidPropertyName("Property "+_SubCollectionName+" is not collection at"+item.GetType().ToString());

					subcoll=(BasicCollection)pi.GetValue(item,null);
				}
				else
				{
					subcoll=(BasicCollection)pi.GetValue(item,null);//nactu tuto property
				}

				if(_InPropertyIndex==string.Empty)
					indexes.AddRange(subcoll.GetPrimaryKeys(1));
				else
					indexes.AddRange(subcoll.GetKeys(1,_InPropertyIndex));
			}
			
			// ArrayList.ToArray(typeof(int)) throws InvalidCastException if any collected key is
			// not an int. An empty page gives an empty array.
			return (int[])indexes.ToArray(typeof(int));
		}
		#endregion Constructors
		#region Methods
			

		/// <summary>
		/// Pokud vstup byl na dalsi urovni, vysledek je cela urovnove smicha data
		/// </summary>
		/// <param name="Index">Fyzikalni index v nadrizene Collection.</param>
		/// <param name="SubIndex">Fyzikalni index v subCollection.</param>
		/// <param name="SqlIndexColumn">Tridici SQL sloupec.</param>
		/// <returns></returns>
		public BasicCollection FindValuesByID(Int32 Index,Int32 SubIndex, string SqlIndexColumn)
		{
			return this.FindValuesByID(Index,SubIndex,SqlIndexColumn,null);
		}
		
		/// <summary>
		/// When SubItem is passed, the sub-collection lookup is skipped. The rows matching the
		/// sub-item's key are wrapped into a new manually filled collection owned by SubItem. This
		/// collection is built on every call and not cached.
		/// </summary>
		public BasicCollection FindValuesByID(Int32 Index,Int32 SubIndex,string SqlIndexColumn,BaseBusinessObject SubItem)
		{
			Int32 oid;
			BaseBusinessObject item=(BaseBusinessObject)ParentCollection[Index];
			PropertyInfo pi= item.GetType().GetProperty(_SubCollectionName, BindingFlags.IgnoreCase|BindingFlags.Instance|BindingFlags.Public);//metoda vrati property dle nazvu v polozce
			BasicCollection subcoll=null;

			if(SubItem==null)
			{
				if(pi==null) throw new EInvalidPropertyName("Property "+_SubCollectionName+" not exists in object"+item.GetType().ToString());

				object val = pi.GetValue(item,null);//nactu tuto property
				if(!(val is BasicCollection))
					throw new EInvalidPropertyName("Property "+_SubCollectionName+" is not collection at"+item.GetType().ToString());

				subcoll=(BasicCollection)val;
				SubItem=(BaseBusinessObject)subcoll[SubIndex];

			}
			if(_InPropertyIndex==string.Empty)
				oid = SubItem.PrimaryKey;
			else
				oid=(Int32)SubItem.GetValue(_InPropertyIndex);

			PageIndex=ParentCollection.GetPageIndex(Index);

			if(!_IsRead)
				this.ReadItems();

			Assembly assembly = Assembly.Load(this.DynamicSql.CollConfig.Assembly);
			Type subcollclass = assembly.GetType(this.DynamicSql.CollConfig.ItemType);
			BasicCollection returnValue=(BasicCollection)Activator.CreateInstance(subcollclass, new object[] { _BusinessCore, subcollclass.Name, SubItem });
			returnValue.ManuallyFilled=true;


			Type subitemclass = assembly.GetType(this.DynamicSql.CollConfig.SubItem);


			BaseBusinessObject itemvalue;
			string sort;
			if(_SqlColumn!=string.Empty)
				sort = _SqlColumn.ToLower();
			else
			{
				if(_PropertyName!=string.Empty)
				{
					// When SubItem was supplied, subcoll is still null, so the property is read
					// again. The column's LName is used directly here rather than a lowercased
					// Name.
					MappedColumn c=(subcoll ?? (BasicCollection)pi.GetValue(item,null)).GetSubItemConfig().FindColumn(_PropertyName);
					sort = c.LName;
				}
				else
					sort = SqlIndexColumn.ToLower();//zmenime na male pismena
			}

			BaseData def;
			Int32 id;

			Int32 columnMapperIndex = -1;
			if (_ObjectDataList.ColumnMapping.Count > 0)
				columnMapperIndex = (Int32)_ObjectDataList.ColumnMapping[sort];

			for(int i=0;i<this.Count;i++)
			{
				def=(BaseData)((System.Collections.ArrayList)this._ObjectDataList)[i];
				id=Convert.ToInt32(((System.Collections.ArrayList)def.Data)[(Int32)_ObjectDataList.ColumnMapping[sort]]);

				// Every matching row is added, not only the first, so a sub-item can own several
				// rows.
				if(id==oid)
				{
					def.Data.Tables=_DynamicSql.SqlProcedure.Tables;
					def.Data.ColumnMapping=_ObjectDataList.ColumnMapping;
					itemvalue=(BaseBusinessObject)Activator.CreateInstance(subitemclass, new object[] { this._BusinessCore, def.Data, "this" });
					returnValue.Add(itemvalue);
				}
			}
			return returnValue;

		}

		#endregion Methods
	}
}
