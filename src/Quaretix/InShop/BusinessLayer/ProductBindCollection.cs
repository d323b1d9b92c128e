using System;
using System.Collections;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
/// <summary>
/// Base for collections bound to one product. When segmentation is usable, rows come from a cached
/// segment covering an IDProduct range, and one product's entries are picked out of it.
/// </summary>
public abstract class ProductBindCollection : BasicCollection
{
	#region Konstruktory
	public ProductBindCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name){

	}

	
	public ProductBindCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): base(inpBussinessCore, inpName, Owner) {

	}
	
	public ProductBindCollection(BasicCollection inParentCollection): base(inParentCollection) {

	}
	
	public ProductBindCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {

	}
		
	public ProductBindCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner) : base(inpBussinessCore, objAttrsList, Owner) {

	}
	#endregion
	
	public bool IsForSegment {
		get {
			return _isForSegment;
		}
	}
	
	/// <summary>
	/// Adds an IDProduct range filter MinID..MaxID, so the query loads the whole segment rather
	/// than one product.
	/// </summary>
	internal void SetIsForSegment(SegmentInfo segment) {
		_isForSegment = true;
		_segment = segment;
		WhereFilterValue curFilter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
		curFilter.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
		curFilter.Value = segment.MinID;
		
		curFilter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
		curFilter.CompareOperator = EnumCompareOperator.LESSEQUAL;
		curFilter.Value = segment.MaxID;
	}
	
	
	protected override void Clear() {
		base.Clear();
		_loaded = false;
		_objectsFilled = false;
	} 
	
	/// <summary>
	/// The hash becomes the cache key, so segment collections must differ by range and
	/// single-product ones by product key, or they would share cache entries.
	/// </summary>
	public override string getHash(bool withRndIndexes, bool withOrdering, int? version) {
		string res = base.getHash(withRndIndexes, withOrdering, version);
		
		if (_isForSegment) {
			if (_segment != null) {
				res = (object)res + ":SEG[" + _segment.MinID + "-" + _segment.MaxID + "]"; //segmentovaná kolekce
			} else
				res += ":SEG"; //segmentovaná kolekce
		} else if (_ParentObject != null && _ParentObject is Product) {
		    res = res + ":P[" + _ParentObject.PrimaryKey.ToString() +"]"; //jednoprodvá nesegmentovaná kolekce a produktem jako parentem
		} else if (parentIsProduct()) {
		    res = res + ":P[" + getProductIDFromParent().ToString() +"]";
        }
		
		return res;
	}
	
	public enum EnumProductBindType
	{
		BandedProduct = 1,
		RecommendedProduct = 3,
		SpecRecommendedProduct = 4,
		AlternativeProduct = 5, //EnumCoupledProductSignificance.Alternative
		GroupedProduct = 6,
		AutoGroupedProduct = 7,
		AllGroupedProduct = 8,
		GroupedWithProduct = 9,
		AutoGroupedWithProduct = 10,
		AllGroupedWithProduct = 11,
		CoupledProduct = 19, //EnumCoupledProductSignificance.Other
		ProductInDiscount = 21,
		ProductPropertyRefinement = 23,
		Parameters = 24,
		SelectableProperties = 25,
		Inlevels = 30,
		UrlReferences = 31
	}
	
	/// <summary>
	/// Segmented collections never read their own page from cache. Their data comes from the
	/// segment collection instead.
	/// </summary>
	protected override bool ReadItemsFromCache(int ItemIndex, int inPageSize) {
		if (CanUseSegmentation())
			return false;
			
		try {
			_loaded = base.ReadItemsFromCache(ItemIndex, inPageSize);
			return _loaded;
		} catch (Exception) {
			throw;
		}
	}
	
	/// <summary>
	/// With segmentation the count is the number of entries found in the segment, so the data is
	/// loaded first.
	/// </summary>
	protected override int ReadCountItems() {
		if (CanUseSegmentation()) {
			ensureDataLoaded(false);
			return List.Count;
		} else {
			return base.ReadCountItems();
		}
	}
	
	/// <summary>
	/// Tries the cache first when allowed. If that does not set _loaded, it falls back to a full
	/// read.
	/// </summary>
	private void ensureDataLoaded(Boolean useCache) {
		if (!_loaded && useCache) {
			ReadItemsFromCache(0, 0);
		}
		
		if (!_loaded) {
			ReadItems(0);
		}
	}
	
	/// <summary>
	/// Falls back to the normal read when segmentation is off or the segment read gives no result.
	/// </summary>
	protected override void ReadItems(int index) {
		try {
            ProductSegmentation SegmentationInfo = null;
            if (CanUseSegmentation(out SegmentationInfo) && SegmentationInfo != null) {
				if (_loaded)
					return;
				
				bool segSuccess = ReadItemsFromSegment(SegmentationInfo);
				if (segSuccess) {
					_loaded = true;
					_objectsFilled = true;
					return;
				}
			}
			
			base.ReadItems(index);
			_loaded = true;
		} catch (Exception) {
			throw;
		}
	}
	
	/// <summary>
	/// Maps the collection type to the bind type used for per-segment item counts. Null means the
	/// count check is skipped.
	/// </summary>
	public virtual EnumProductBindType? getProductBindType() {
		if (this is InlevelsCollection)
			return EnumProductBindType.Inlevels;
		else if (this is ProductPropertyRefinementCollection)
			return EnumProductBindType.ProductPropertyRefinement;
		else if (this is URLReferenceCollection)
			return EnumProductBindType.UrlReferences;
        else if (this is GroupedProductCollection)
            return EnumProductBindType.AllGroupedProduct;
        else if (this is GroupedWithProductCollection)
            return EnumProductBindType.AllGroupedWithProduct;
		else if (this is CoupledProductCollection)
			return EnumProductBindType.CoupledProduct;
		else if (this is ProductInDiscountCollection)
			return EnumProductBindType.ProductInDiscount;
		else
			return null;
	}
	
	/// <summary>
	/// Builds a collection of the same type over the whole segment with the same filters and
	/// ordering, then takes this product's rows from it. Returns false only when no segment covers
	/// the product.
	/// </summary>
	private bool ReadItemsFromSegment(ProductSegmentation segmentationInfo) {
		bool success = false;
		// A parent with no resolvable product ID is an error here, because segmentation is already
		// allowed at this point.
		int ProductID = getProductIDFromParent();
		if (ProductID == -1)
			throw new Exception("Cannot retrieve IDProduct for collection: " + GetType().Name);
		
		SegmentInfo segment = segmentationInfo.GetSegment(ProductID);
		
		if (segment != null) {			
			EnumProductBindType? type = this.getProductBindType();
			int count = 0;
			if (type != null) {
				// A zero count for this bind in the segment means there is nothing to load, so the
				// list is initialised empty without a query.
				count = segment.getItemsCountForBind(type.Value);
				if (count == 0){
					ReDimCollection(0); //init _List
					return true;
				}
			}
			
			if (isCountInCacheZero()) {
				ReDimCollection(0); //init _List
				return true;
			}
			
			// The array holds the (BusinessCore, string) constructor arguments, so every subclass
			// needs that constructor for Activator to work.
			object[] optionalParams = new object[2];
			optionalParams[0] = new object();
			optionalParams[0] = _BusinessCore;
			optionalParams[1] = new object();
			optionalParams[1] = "Segment" + GetType().Name;
			
			//založím novou instanci podbindcollection pro segment
			ProductBindCollection segmentData = Activator.CreateInstance(this.GetType(), optionalParams) as ProductBindCollection;

			WhereFilterValue curFilter = segmentData.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
			curFilter.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
			curFilter.Value = segment.MinID;
			
			curFilter = segmentData.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
			curFilter.CompareOperator = EnumCompareOperator.LESSEQUAL;
			curFilter.Value = segment.MaxID;
			
			DynamicSql.FilterRoot.CopyTo(segmentData.DynamicSql.FilterRoot);
		
			if (DynamicSql.ParamsFilterRoot.ChildItems.Count > 0)
				DynamicSql.ParamsFilterRoot.CopyTo(segmentData.DynamicSql.ParamsFilterRoot);

			// IDProduct ordering goes first, because findByForeignKey's binary search and early
			// exits rely on rows sorted by product ID.
			segmentData.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("IDProduct")));

			for (int i = 0; i < DynamicSql.Ordering.Count; i++)
				segmentData.DynamicSql.Ordering.Add(DynamicSql.Ordering[i]);

			segmentData.CacheExpirationTime = this.CacheExpirationTime;
			segmentData._isForSegment = true;
			segmentData._segment = segment;
			segmentData.DynamicSql.ForCurrentLang = this.DynamicSql.ForCurrentLang;
			
			bool isSorted = true; //melo by, protože je to připřívané v SQL dotazu přes instanci.CoupledProductCollection;
			int idProduct = getProductIDFromParent();
			string columnName = getParentIDFieldName();

			List<BaseBusinessObject> lst = segmentData.findByForeignKey(idProduct, columnName, isSorted);
			
			// Only an empty result is cached as count 0. isCountInCacheZero then skips later
			// segment lookups.
			if (lst.Count == 0)
				SaveCountToCache(lst.Count);
			
			// RndIndexs are 1-based positions into the found list. Positions past its end are
			// dropped. Example: indexes {2,5} on 3 rows give only row 2.
			if (DynamicSql.RndIndexs != null) {
				int len = Math.Min(DynamicSql.RndIndexs.Length, lst.Count);
				var cpcList = new List<BaseBusinessObject>();
				for (int i = 0; i < len; i++) {
					if (DynamicSql.RndIndexs[i]-1 < lst.Count) {
						BaseBusinessObject cpc = lst[DynamicSql.RndIndexs[i]-1];
						cpcList.Add(cpc);
					}
				}
				
				if (cpcList.Count > 0)
					ReDimCollection(cpcList.Count);
				
				for (int i = 0; i < cpcList.Count; i++) {
					BaseBusinessObject bao = cpcList[i];
					bao.ParentCollection = this;
					bao.CollectionIndex = i;
					List[i] = bao;
				}				
			} else {
				if (lst.Count > 0)
					ReDimCollection(lst.Count);
				
				for (int i = 0; i < lst.Count; i++) {
					BaseBusinessObject bao = lst[i];
					bao.ParentCollection = this;
					bao.CollectionIndex = i;
					List[i] = bao;
				}
			}

			UsedQuery = segmentData.UsedQuery;
			success = true;
		}
		return success;
	}
	
	/// <summary>
	/// The key is built the same way as in SaveCountToCache (type suffix, hash, account, language).
	/// Both must stay in step.
	/// </summary>
	private bool isCountInCacheZero() {
		string hash = getHash();
		string suffix = string.Format("$$__{0}__Count", GetType().ToString().ToLower());
		int cacheLang = 0;
		if (DynamicSql.ForCurrentLang) {
			if (_BusinessCore.ActiveLanguage != null)
				cacheLang = _BusinessCore.ActiveLanguage.IDLanguage;			
		}
		
		object obj = _BusinessCore.Cache.Get(suffix, hash, _BusinessCore.UserSession.IDAccount, cacheLang, 0, 0, 0);
		if (obj != null && obj is int) {
			if ((int)obj == 0) {
				return true;
			}
		}
		return false;
	}
	
	private void SaveCountToCache(int count) {
		string hash = getHash();
		string suffix = string.Format("$$__{0}__Count", GetType().ToString().ToLower());
			int cacheLang = 0;
		if (DynamicSql.ForCurrentLang) {
			if (_BusinessCore.ActiveLanguage != null)
				cacheLang = _BusinessCore.ActiveLanguage.IDLanguage;
		}
		_BusinessCore.Cache.Add(suffix, hash, count, _BusinessCore.UserSession.IDAccount, cacheLang, 0, 0, 0, (int)Misc.Cache.CacheEntryPriorityLevel.NORMAL, 24, Misc.Cache.CacheType.Disk);
	}
	
	/// <summary>
	/// zda kolekce pracuje se spravnymi daty
	/// </summary>
	/// <returns></returns>
	protected virtual bool getSegmentationPossible() {
		return false;
	}
	
	/// <summary>
	/// zda je parentem produkt, popř. SelectedProduct
	/// </summary>
	/// <returns></returns>
	private bool parentIsProduct() {
		if (ParentObject == null)
			return false;
		else if (ParentObject is Product)
			return true;
		else if (ParentObject is SelectedProduct)
			return true;
		else if (ParentObject is ISObject) {
			ISObject isobj = ParentObject as ISObject;
			if (isobj.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// id produktu podle rodiče
	/// </summary>
	/// <returns></returns>
	protected virtual int getProductIDFromParent() {
		if (ParentObject == null)
			return -1;
		else if (ParentObject is SelectedProduct)
			return ((SelectedProduct)ParentObject).IDProduct;
		else if (ParentObject is Product)
			return ((Product)ParentObject).IDProduct;
		else if (ParentObject is ISObject) {
			ISObject isobj = ParentObject as ISObject;
			if (isobj.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT) {
				if (isobj.Owner != null && isobj.Owner is Product)
					return isobj.Owner.PrimaryKey;
				else
					return -1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// nazev sloupce pro ziskani cizího klice parent objektu
	/// </summary>
	/// <returns></returns>
	public virtual string getParentIDFieldName() {
		return "intIDProduct";
	}
	
	/// <summary>
	/// zda je povoleno pouzit segmentaci
	/// </summary>
	/// <returns></returns>
	private bool IsSegmentationAllowed() {
		bool allowed = this.CacheEnabled && getSegmentationPossible() && 
						_BusinessCore.Cache.Enabled
						&& ParentObject != null && parentIsProduct() &&
						_BusinessCore.ServerMode && !_BusinessCore.ForExchange && !_BusinessCore.ProductSegmentationDisabled;//pokud je r-mode, nedelame fetch
		if (allowed) {
			allowed = getCfgSegmentationEnabled();			
		}
		return allowed;
	}
	
	/// <summary>
	/// The app setting is read once and stored statically for the whole process. A missing key
	/// means enabled.
	/// </summary>
	private bool getCfgSegmentationEnabled() {
		if (_cfgSegmentationEnabled.HasValue)
			return _cfgSegmentationEnabled.Value;
		
		bool res = true;
		
		if (System.Web.Configuration.WebConfigurationManager.AppSettings != null) {
			object value = System.Web.Configuration.WebConfigurationManager.AppSettings["BindCollection.SegmentationEnabled"];
			if (value != null)
				res = StaticFunctions.ConvertToBool(value, false);
		}
		
		_cfgSegmentationEnabled = res;
		return res;
	}
	
	private bool CanUseSegmentation() {
		ProductSegmentation temp;
		return CanUseSegmentation(out temp);
	}
	
	/// <summary>
	/// zda je nastaveno pouzit segmentaci
	/// </summary>
	/// <returns></returns>
	private bool CanUseSegmentation(out ProductSegmentation segmentationInfo) {
		segmentationInfo = null;
		if (DynamicSql.ParamsFilterRoot.ChildItems.Count > 0)
			return false;
		bool allowed = IsSegmentationAllowed();
		if (allowed) {
			segmentationInfo = this._BusinessCore.ProductSegmentation;
			if (segmentationInfo == null)
				allowed = false;
			else
				allowed = segmentationInfo.IsSegmented;
		}
		return allowed;
	}
	
	/// <summary>
	/// Najde produkty na základě klíče a pro bind se segmentem je k dispozici indikace v parametru isSorted
	/// Nalezne prvni index pomoci binarniho alg, protoze segmendatace data, jsou setridena.
	/// </summary>
	/// <param name="key">klíč</param>
	/// <param name="columnName">sloupec v DataList</param>
	/// <param name="isSorted">indikátor setridění - segmentace</param>
	/// <returns></returns>
	private List<BaseBusinessObject> findByForeignKey(int key, string columnName, bool isSorted) {
		List<BaseBusinessObject> res = new List<BaseBusinessObject>();
		
		//protoze je ObjectDataList null, ale presto je provedena Page.* metoda (napr. GetItem,...)
		// je provedne ensureData... v kolekci zvlast - ereg - url/retrogradableu nefunguje
		ensureDataLoaded(true);

		if (Count == 0)
			return res;
			
		int columnIndex = -1;
		object obj = _ObjectDataList.ColumnMapping[columnName.ToLower()];
		if (obj != null)
			columnIndex = (int)obj;
		
		if (columnIndex == -1) {
			ArgumentException ex = new ArgumentException("Property '" + columnName + "' was not found in ObjectDataList for collection " + GetType().Name);
			ex.Data.Add("SqlQuery", _ObjectDataList.UsedQuery);
			throw ex;
		}
		
		int index = 0;
		bool found = false;
		if (isSorted && Count > 50) {
			index = findFirstKeyIndexBinary(key, columnIndex);
			if (index == -1)
				return res;
			found = true;
		}

		for (int i = index; i < Count; i++) {
			BaseData bd = ((ArrayList)_ObjectDataList)[i] as BaseData;
			
			object objParent = ((ArrayList)bd.Data)[columnIndex];
			// Non-int values, such as a null or a long column, are skipped and never match.
			if (objParent == System.DBNull.Value || objParent == null || (!(objParent is int)))
				continue;

			Int32 cpKey = Convert.ToInt32(objParent);
			if (cpKey == key)
			{
				//zde je potreba nastavit ColumnMapping apod
				//protoze se vytvari nove BaseData (zde bd) pro nova data
				//tyto data pak na zaver jsou pridana do accessArray
				//pokud se pritom nenastavi DataList.ColumnMapping bude vyhazovana vyjimka pri nasledném volání FillProperties
				bd.Data.Tables = _DynamicSql.SqlProcedure.Tables;
				bd.Data.ColumnMapping = this._ObjectDataList.ColumnMapping;
				BaseBusinessObject temp = GetSubObject(bd);
				res.Add(temp);
				found = true;
			} else {
				if (isSorted && found)				
					//Pokud kolekce je již setridena pak pokud byl nalezen prvek a nasledující neodpovida stoji za to hledat dale
					break;

				if (isSorted && cpKey > key)
					//zde pokud sou data setridena, a najde sa idProduct jenz je vetsi, nema smysl hledat dale
					break;
			}
		}
		
		return res;
	}
	
	/// <summary>
	/// Najde produkty na základě klíče a pro bind se segmentem je k dispozici indikace v parametru isSorted
	/// Nalezne prvni index pomoci binarniho alg, protoze segmendatace data, jsou setridena.
	/// </summary>
	/// <param name="key">klíč</param>
	/// <param name="columnName">sloupec v DataList</param>
	/// <param name="isSorted">indikátor setridění - segmentace</param>
	/// <returns></returns>
	internal List<BaseData> findDataByForeignKey(int key, string columnName, bool isSorted) {
		//protoze je ObjectDataList null, ale presto je provedena Page.* metoda (napr. GetItem,...)
		// je provedne ensureData... v kolekci zvlast - ereg - url/retrogradableu nefunguje
		ensureDataLoaded(true);

		List<BaseData> res = new List<BaseData>();
		if (Count == 0)
			return res;
			
		int columnIndex = -1;
		object obj = _ObjectDataList.ColumnMapping[columnName.ToLower()];
		if (obj != null)
			columnIndex = (int)obj;
		
		if (columnIndex == -1) {
			ArgumentException ex = new ArgumentException("Property '" + columnName + "' was not found in ObjectDataList for collection " + GetType().Name);
			ex.Data.Add("SqlQuery", _ObjectDataList.UsedQuery);
			throw ex;
		}
		
		// Same scan as findByForeignKey, but returns the raw rows without creating objects, and
		// has no stop on a larger key.
		int index = 0;
		bool found = false;
		if (isSorted && Count > 50) {
			index = findFirstKeyIndexBinary(key, columnIndex);
			if (index == -1)
				return res;
			found = true;
		}

		for (int i = index; i < Count; i++) {
			BaseData bd = ((ArrayList)_ObjectDataList)[i] as BaseData;
			
			object objParent = ((ArrayList)bd.Data)[columnIndex];
			if (objParent == System.DBNull.Value || objParent == null || (!(objParent is int)))
				continue;

			Int32 cpKey = Convert.ToInt32(objParent);
			if (cpKey == key)
			{
				bd.Data.Tables = _DynamicSql.SqlProcedure.Tables;
				bd.Data.ColumnMapping = this._ObjectDataList.ColumnMapping;
				res.Add(bd);
				found = true;
			} else {
				if (isSorted && found)				
					//Pokud kolekce je již setridena pak pokud byl nalezen prvek a nasledující neodpovida stoji za to hledat dale
					break;
			}
		}
		
		return res;
	}
	
	/// <summary>
	/// Nalezne prvni index, ktery obsahuje danny klic
	/// </summary>
	/// <param name="key">klic</param>
	/// <param name="colIndex">index sloupce - ukalzuje na data, kde je klic</param>
	/// <returns></returns>
	private int findFirstKeyIndexBinary(int key, int colIndex) {
		int cmpValue = getIntValue(0, colIndex);

		if (cmpValue == key)
			return 0; //da sa vratit rovnou prvni

		bool found = false;
		int min = 0;
		int max = Count - 1;
		int maxTotal = max;
		while (!found) {
			ProductSegmentation.MinMax segment = new ProductSegmentation.MinMax(min, max);
			int split = segment.Split();

			int valueFirst = getIntValue(split, colIndex); //hodnota ze sloupce a rozdělovacího bodu
			if (valueFirst == key) {
				//pokud je prvek ==
				//prozkouma okolni prvky, které maji stejnou hodnotu - jsou to zaznamy, co se chteji..			
				found = true;
				int vfIndex = split;
				if (vfIndex == 0)
					return vfIndex; //nema cenu hledat dale
				// Walks backward from the hit, because duplicates may precede it, so the first one
				// is returned.
				for (int i = split-1; i >= 0; i--) {
					int valueFromList = getIntValue(i, colIndex);
					if (valueFromList != key) {
						//narazil na hodnoty, ktere nejsou hledaný klíč - vrátím poslední index, kdy ještě bylo ok
						return vfIndex;						
					}
					vfIndex = i;
				}
			} else {
				if (min == max) {
					//pokud se = index min - max, jde o stejny prvek, ten takze neni - neni co hledat
					return -1;
				}

				// When the split hits a bound the range is narrowed by one, so the loop cannot
				// stall on two adjacent rows.
				if (split == min || split == max) {
					if (split == min) {
						if (min < maxTotal)
							min++;
					} else {
						if (max > 0)
							max--;
					}
				}
				else if (key < valueFirst) {
					max = split ; //pokud je min < pak se hleda mensi nez zkoumany
				} else {
					min = split ; //pokud je max vetsi pak se hleda vetsi nez zkoumany
				}
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Ziska int hodnotu ze zadaneho radku DataObjectRow. colIndex nastavi hodnotu
	/// </summary>
	/// <param name="rowIndex">rodek</param>
	/// <param name="colIndex">sloupec</param>
	/// <returns></returns>
	private int getIntValue(int rowIndex, int colIndex) {
		BaseData bd = ((ArrayList)_ObjectDataList)[rowIndex] as BaseData;
		
		object obj = ((ArrayList)bd.Data)[colIndex];
		if (obj != System.DBNull.Value && obj != null && (obj is int)) {
			int key = Convert.ToInt32(obj);
			return key;
		}
		
		return -1;
	}
	
	#region poli
	/// <summary>
	/// zda jde o segment
	/// </summary>
	private bool _isForSegment = false;

	/// <summary>
	/// segment
	/// </summary>
	private SegmentInfo _segment;

	/// <summary>
	/// indikátor zda se plnila daata
	/// </summary>
	private bool _loaded = false;
	
	/// <summary>
	/// samotna konfigurace
	/// </summary>
	private static bool? _cfgSegmentationEnabled = null;
	#endregion
}
}
