/*
 * Keeps the collection's business objects findable by up to two integer key properties, named in
 * the sub-item config (its foreign-key columns, or else primary-key columns that have an
 * associated table). Lookups scan the items linearly until the collection holds more than
 * COUNT_THRESHOLD items. Past that, fillTables builds two per-key dictionaries and a dictionary
 * keyed by the pair of keys, and Add, Remove and Clear then keep all three in step. Added items
 * are remembered in _addedItems until SaveCollectionItems runs. When sub-items are not updateable,
 * that method saves these items one by one and re-indexes each one around its save.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Abstraktni bazova trida pro kolekce s indexovanym pristupem na zaklade cizich klicu
	/// </summary>
	public abstract class BindCollection:BasicCollection
	{
		/// <summary>
		/// The constructors only forward to BasicCollection, so a new collection starts with no key
		/// indices and no list of added items.
		/// </summary>
		public BindCollection(BusinessCore inpBussinessCore,string Name):base(inpBussinessCore,Name){}
		public BindCollection(BusinessCore inpBussinessCore,string inpName,BaseBusinessObject Owner):base(inpBussinessCore,inpName,Owner){}
		public BindCollection(BasicCollection inParentCollection):base(inParentCollection){}
		public BindCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList):base(inpBussinessCore, objAttrsList){}
		public BindCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner):base(inpBussinessCore, objAttrsList, Owner){}

		/// <summary>
		/// This base implementation returns null for every type.
		/// </summary>
		internal virtual ISObjectBase CreateISObjectBaseObject(Type type){
			return null;
		}

		/// <summary>
		/// A lookup on a collection with more than 200 items and no index builds the indices
		/// instead of scanning. For example, 201 items triggers fillTables, while 200 items are
		/// scanned.
		/// </summary>
		private const int COUNT_THRESHOLD = 200;
		/// <summary>
		/// Maps each positive value of the first key property to the items that carry it. It stays
		/// null until fillTables runs, and while it is null, adds and removes skip it.
		/// </summary>
		private Dictionary<int, List<BaseBusinessObject>> _table1 = null;
		/// <summary>
		/// The same as _table1, but for the second key property (key index 1).
		/// </summary>
		private Dictionary<int, List<BaseBusinessObject>> _table2 = null;
		/// <summary>
		/// Maps a (key1, key2) pair to a single item. When two items share a pair, the one indexed
		/// last replaces the earlier entry.
		/// </summary>
		private Dictionary<KeyValuePair<int, int>, BaseBusinessObject> _pairTable = null;

		/// <summary>
		/// Items waiting for SaveCollectionItems. The list is created on the first Add and emptied
		/// after each save or Clear.
		/// </summary>
		private List<BaseBusinessObject> _addedItems = null;
		/// <summary>
		/// Key property names, read once from the sub-item config. Position 0 and position 1 in
		/// this list are key index 0 and key index 1.
		/// </summary>
		private List<string> _keyProperties = null;
		/// <summary>
		/// Caches the config's IsUpdateable flag, so GetSubItemConfig is consulted at most once for
		/// it.
		/// </summary>
		private bool? _isSubitemUpdateable = null;

		protected bool IsSubitemUpdateable{
			get{
				if(_isSubitemUpdateable.HasValue)return _isSubitemUpdateable.Value;
				Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessObjectConfig config=GetSubItemConfig();
				_isSubitemUpdateable=config.IsUpdateable;
				return _isSubitemUpdateable.Value;
			}
		}
		#region --- Tabulka podle IDItem/IDOwner ---

		/// <summary>
		/// The order of MappedColumns decides which property becomes key 0 and which becomes key 1.
		/// Properties beyond the second are stored in the list but are never used by the tables.
		/// </summary>
		private void getKeyPropertiesNames(){
			Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessObjectConfig config=GetSubItemConfig();
			_keyProperties=new List<string>();
			Quaretix.InShop.BusinessLayer.BusinessConfig.MappedColumn mc;
			if(config.HasForeignKeys) {
				foreach(Quaretix.InShop.BusinessLayer.BusinessConfig.MappedColumn mc1 in config.MappedColumns) {
					mc = mc1;
					if(mc.IsForeignKey) {
						_keyProperties.Add(mc.Property);
					}
				}
			} else {
				foreach(Quaretix.InShop.BusinessLayer.BusinessConfig.MappedColumn mc1 in config.MappedColumns) {
					mc = mc1;
					if(mc.IsPrimaryKey && !string.IsNullOrEmpty(mc.AssociateTable)){
						_keyProperties.Add(mc.Property);
					}
				}
			}
		}

		private void ensureKeyPropertiesNames(){
			if(_keyProperties==null)
				getKeyPropertiesNames();
		}

		/// <summary>
		/// An index with no matching property yields 0. For example, with only one key property,
		/// every item's key2 is 0. The property value is unboxed with a direct cast to int.
		/// </summary>
		private int getForeignKey(BaseBusinessObject obj,int keyIndex){
			ensureKeyPropertiesNames();
			if(keyIndex >=0 && keyIndex < _keyProperties.Count){
				return (int)obj.GetValue(_keyProperties[keyIndex]);
			}
			return 0;
        }
		#endregion
		#region === Vyhledani podle klice :f ===
		/// <summary>
		/// Discards any existing indices and rebuilds all three from the current items, so calling
		/// it twice is harmless.
		/// </summary>
		private void fillTables(){
			_table1=new Dictionary<int, List<BaseBusinessObject>>();
			_table2=new Dictionary<int, List<BaseBusinessObject>>();
			_pairTable = new Dictionary<KeyValuePair<int,int>, BaseBusinessObject>();
			for(int i=0;i<Count;i++){
				BaseBusinessObject item=this[i] as BaseBusinessObject;
				addToTables(item);
			}
		}

		/// <summary>
		/// A key of 0 or less is left out of its per-key table, but the pair entry is still
		/// recorded. For example, an item with key1=5 and no second key is stored under (5,0).
		/// </summary>
		private void addToTables(BaseBusinessObject item) {
			int key1 = 0;
			int key2 = 0;
			if(_table1!=null){
				key1=getForeignKey(item, 0);
				if(key1>0){
                    addToTable(item, key1, _table1);
				}
			}
			if(_table2!=null){
				key2=getForeignKey(item, 1);
				if(key2>0){
                    addToTable(item, key2, _table2);
				}
			}
			if(_pairTable != null) {
				KeyValuePair<int, int> pair = new KeyValuePair<int, int>(key1, key2);
				if(_pairTable.ContainsKey(pair))
					_pairTable[pair] = item;
				else
					_pairTable.Add(pair, item);
			}
		}

		/// <summary>
		/// The key's list is created when the key is first seen. A null table or a null item throws
		/// ArgumentNullException.
		/// </summary>
		private void addToTable(BaseBusinessObject item,int key,
			Dictionary<int, List<BaseBusinessObject>> table){
			if(table==null || item==null)
				throw new ArgumentNullException();
			if(table.ContainsKey(key))
				table[key].Add(item);
			else{
				List<BaseBusinessObject> list=new List<BaseBusinessObject>();
				list.Add(item);
				table.Add(key,list);
			}
		}

		/// <summary>
		/// A pair entry is removed only if it still points at this item, so another item that later
		/// took over the same pair keeps its entry.
		/// </summary>
		private void removeFromTables(BaseBusinessObject item) {
			int key1 = 0;
			int key2 = 0;
			if(_table1!=null){
				key1=getForeignKey(item, 0);
				if(key1>0){
					removeFromTable(item, key1, _table1);
				}
			}
			if(_table2!=null){
				key2=getForeignKey(item, 1);
				if(key2>0){
					removeFromTable(item, key2, _table2);
				}
			}
			if(_pairTable != null) {
				KeyValuePair<int, int> pair = new KeyValuePair<int, int>(key1, key2);
				BaseBusinessObject stored;
				if(_pairTable.TryGetValue(pair, out stored) && stored == item)
					_pairTable.Remove(pair);
			}
		}

		/// <summary>
		/// A key is dropped once its list becomes empty, so indexed lookups return null for it
		/// rather than an empty list.
		/// </summary>
		private void removeFromTable(BaseBusinessObject item,int key,
			Dictionary<int, List<BaseBusinessObject>> table){
			List<BaseBusinessObject> list;
			if(table.TryGetValue(key, out list) && list!=null){
				list.Remove(item);
				if(list.Count==0)
					table.Remove(key);
			}
		}

		/// <summary>
		/// Only 0 and 1 map to a table; any other index gives null.
		/// </summary>
		private Dictionary<int, List<BaseBusinessObject>> getTable(int keyIndex){
			if(keyIndex==0) return _table1;
			if(keyIndex==1) return _table2;
			return null;
		}

		/// <summary>
		/// Prida operaci pridani do kolekce. Nerespektuje transakce
		/// </summary>
		/// <param name="item"></param>
		public override void Add(BaseBusinessObject item)
		{
			// The item goes into the base collection first. Only items whose SaveState is not
			// UNCHANGED are remembered for saving. The indices are updated only if they already
			// exist.
			base.Add(item);
			if(_addedItems == null)
				_addedItems = new List<BaseBusinessObject>();
			if(item.SaveState!=EnumSaveState.UNCHANGED)
				_addedItems.Add(item);
			addToTables(item);
		}

		public override void Add(Quaretix.InShop.Modules.IInShopItem item)
		{
			// Unlike the BaseBusinessObject overload, this one remembers every BaseBusinessObject
			// whatever its SaveState. Items of other types go only to the base collection and are
			// never indexed.
			base.Add (item);
			if(_addedItems == null)
				_addedItems = new List<BaseBusinessObject>();
			if(item is BaseBusinessObject){
				_addedItems.Add(item as BaseBusinessObject);
				addToTables(item as BaseBusinessObject);
			}
		}

		protected override void Clear()
		{
			// The indices are emptied but not set to null, so indexing stays active for items
			// added afterwards.
			base.Clear();
			if(_addedItems != null)
				_addedItems.Clear();
			if(_table1!=null)
				_table1.Clear();
			if(_table2!=null)
				_table2.Clear();
			if(_pairTable!=null)
				_pairTable.Clear();
		}

		public override void Remove(int index)
		{
			BaseBusinessObject item=null;
            // The item must be read before base.Remove, because the index no longer refers to it
            // afterwards. It is read only when there is an index or an added-items list to update.
            if(_table1!=null || _addedItems!=null)
				item=this[index] as BaseBusinessObject;
			base.Remove(index);
			if(_addedItems != null)
				_addedItems.Remove(item);

			int key1 = 0;
			int key2 = 0;
			List<BaseBusinessObject> sublist = null;
			if(_table1!=null){
				key1=getForeignKey(item, 0);
				if(key1>0){
					if(_table1.TryGetValue(key1,out sublist)){
						if(sublist!=null){
							if(sublist.Count>1){
								sublist.Remove(item);
								if(sublist.Count==0)
									_table1.Remove(key1);
							}else
								_table1.Remove(key1);
						}
					}
				}
			}
			if(_table2!=null){
				key2=getForeignKey(item, 1);
				if(key2>0){
					if(_table2.TryGetValue(key2,out sublist)){
						if(sublist!=null){
							if(sublist.Count>1){
								sublist.Remove(item);
								if(sublist.Count==0)
									_table2.Remove(key2);
							}else
								_table2.Remove(key2);
						}
					}
				}
			}
			if(_pairTable != null) {
				KeyValuePair<int, int> ppair = new KeyValuePair<int, int>(key1, key2);
				if(_pairTable.ContainsKey(ppair))
					_pairTable.Remove(ppair);
			}
		}

		protected override void SaveCollectionItems(bool CheckVersion)
		{
			// For updateable sub-items, the base saves the collection and the pending list is
			// simply cleared.
			if(IsSubitemUpdateable){
				base.SaveCollectionItems(CheckVersion);
				if(_addedItems != null)
					_addedItems.Clear();
				return;
			}
			// Otherwise only the remembered added items are saved, newest first. Each one is taken
			// out of the indices before Save and put back afterwards, so the indices hold the key
			// values as they are after saving.
			if(_addedItems != null) {
				for(int i = _addedItems.Count - 1; i >= 0; i--) {
					BaseBusinessObject addItem = _addedItems[i];
					removeFromTables(addItem);
					addItem.Save(CheckVersion);
					addToTables(addItem);
				}
				_addedItems.Clear();
			}
		}

		/// <summary>
		/// A key of 0 or less returns null. An indexed lookup returns the stored list itself and
		/// ignores onlyFirst. A scan returns a new list, which is empty when nothing matches,
		/// whereas the indexed path returns null in that case.
		/// </summary>
		protected List<BaseBusinessObject> findByForeignKey(int key, int keyIndex, bool onlyFirst)
		{
			if(key <= 0)
				return null;
			List<BaseBusinessObject> result=null;
			Dictionary<int, List<BaseBusinessObject>> table=getTable(keyIndex);
			if(table!=null){
				if(table.TryGetValue(key,out result))
					return result;
				return null;
			}else{
				if(Count>COUNT_THRESHOLD){
					fillTables();
					table=getTable(keyIndex);
					if(table.TryGetValue(key,out result))
						return result;
					return null;
				}else{
					result=new List<BaseBusinessObject>();
					for(int i = 0; i < Count; i++){
						BaseBusinessObject obj = this[i] as BaseBusinessObject;
						int ikey=getForeignKey(obj,keyIndex);
						if(ikey==key){
							result.Add(obj);
							if(onlyFirst) {
								break;
							}
						}
					}
					return result;
				}
			}
		}

		/// <summary>
		/// The keys are not checked for being positive here. A scan returns the first match in
		/// collection order, while the pair table returns the item indexed last for that pair.
		/// </summary>
		protected BaseBusinessObject findByForeignKeys(int key1, int key2) {
			BaseBusinessObject result = null;
			Dictionary<KeyValuePair<int,int>,BaseBusinessObject> ptable = _pairTable;
			KeyValuePair<int,int> keys = new KeyValuePair<int, int>(key1, key2);
			if(ptable != null){
				if(ptable.TryGetValue(keys, out result))
					return result;
				return null;
			}else{
				if(Count>COUNT_THRESHOLD){
					fillTables();
					ptable = _pairTable;
					if(ptable.TryGetValue(keys, out result))
						return result;
					return null;
				}else{
					for(int i = 0; i < Count; i++){
						result = this[i] as BaseBusinessObject;
						int ikey1=getForeignKey(result,0);
						int ikey2=getForeignKey(result,1);
						if(ikey1 == key1 && ikey2 == key2)
							return result;
					}
					return null;
				}
			}
		}
		#endregion
	}
}
