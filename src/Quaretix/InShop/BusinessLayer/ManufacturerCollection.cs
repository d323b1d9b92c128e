/*
 * ManufacturerCollection answers manufacturer lookups by ID, by lowercase name and by a resolved
 * friendly name. It builds a dictionary for each from the current items, and each entry holds an
 * ObjectAttributes snapshot rather than the item itself. The dictionaries are first looked up in
 * BusinessCore.Cache under fixed keys and only built from the items on a miss. When
 * CanUseManufacturerCache is set, the ID and name lookups answer from these dictionaries and
 * return a new Manufacturer built from the snapshot. Otherwise they scan the items and return the
 * item itself. Add also updates any ID or name dictionary already built on this instance.
 */
using System;
using System.ComponentModel.Design.Serialization;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of business object Manufacturer.
    /// </summary>
    public class ManufacturerCollection : BasicCollection
    {
        /// <summary>
        /// Each field stays null until its Ensure method runs; Add only updates the ID and name
        /// dictionaries once they exist.
        /// </summary>
        private System.Collections.Generic.Dictionary<Int32, ObjectAttributes> _idCache;
        private System.Collections.Generic.Dictionary<String, ObjectAttributes> _nameCache;
        private System.Collections.Generic.Dictionary<String, ObjectAttributes> _friendlyCache;


        #region caches
        private void fillNameCache()
        {
            System.Collections.Generic.Dictionary<String, ObjectAttributes> result = new System.Collections.Generic.Dictionary<String, ObjectAttributes>();
            for (Int32 i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;
                // Keys are lowercased and the first item wins, so "ACME" followed by "Acme" stores
                // only the first under "acme".
                if (!result.ContainsKey(man.Name.ToLower()))
                    result.Add(man.Name.ToLower(), new ObjectAttributes(man.GetAttributes()));
            }
            _nameCache = result;
        }

        private void fillIDCache()
        {
            System.Collections.Generic.Dictionary<Int32, ObjectAttributes> result = new System.Collections.Generic.Dictionary<Int32, ObjectAttributes>();
            for (Int32 i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;
                // When two items share an ID, only the first one is kept.
                if (!result.ContainsKey(man.IDManufacturer))
                    result.Add(man.IDManufacturer, new ObjectAttributes(man.GetAttributes()));
            }
            _idCache = result;
        }

        private void EnsureFriendlyCache(EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            if (_friendlyCache == null)
            {
                // A dictionary found in the shared cache is used as it is, so a handler passed on
                // a later call does not change the keys already built.
                _friendlyCache = _BusinessCore.Cache.Get("ManufacturersFriendlyCache", "", 0, 0, 0, 0, 0) as System.Collections.Generic.Dictionary<String, ObjectAttributes>;
                if (_friendlyCache == null)
                {
                    this.fillFriendlyCache(GetFriendlyNameHandler);
                }
            }
        }

        private void EnsureIDCache()
        {
            if (_idCache == null)
            {
                _idCache = _BusinessCore.Cache.Get("ManufacturersByIDCache", "", 0, 0, 0, 0, 0) as System.Collections.Generic.Dictionary<Int32, ObjectAttributes>;
                if (_idCache == null)
                {
                    this.fillIDCache();
                    // Only a freshly built dictionary is put into the cache; one that was loaded
                    // from the cache is not added again.
                    _BusinessCore.Cache.Add("ManufacturersByIDCache", "", _idCache, 0, 0, 0, 0, 0, 1, 12);
                }
            }
        }

        private void EnsureNameCache()
        {
            if (_nameCache == null)
            {
                _nameCache = _BusinessCore.Cache.Get("ManufacturersByNameCache", "", 0, 0, 0, 0, 0) as System.Collections.Generic.Dictionary<String, ObjectAttributes>;
                if (_nameCache == null)
                {
                    this.fillNameCache();
                    _BusinessCore.Cache.Add("ManufacturersByNameCache", "", _nameCache, 0, 0, 0, 0, 0, 0, 12);
                }
            }
        }

        private void fillFriendlyCache(EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            System.Collections.Generic.Dictionary<String, ObjectAttributes> result = new System.Collections.Generic.Dictionary<String, ObjectAttributes>();
            for (Int32 i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;
                String name = man.Name.ToLower();
                // Without a handler, or when the handler leaves Value null, the lowercase name
                // itself becomes the key.
                if (GetFriendlyNameHandler != null)
                {
                    ResolveNameEventArgs ev = new ResolveNameEventArgs(name);
                    GetFriendlyNameHandler(this, ev);
                    if (ev.Value != null)
                        name = ev.Value.ToString();
                }
                if (!result.ContainsKey(name))
                    result.Add(name, new ObjectAttributes(man.GetAttributes()));
            }
            // Unlike the ID and name dictionaries, this one is added to the cache inside the fill
            // method itself.
            _BusinessCore.Cache.Add("ManufacturersFriendlyCache", "", result, 0, 0, 0, 0, 0, 1, 12);
            _friendlyCache = result;
        }
        #endregion

        public ManufacturerCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public ManufacturerCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName) { }

        protected ManufacturerCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // The same ManufacturerName ordering is applied to both the SQL query and the view
            // filter.
            DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("ManufacturerName")));
            ViewFilter.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("ManufacturerName")));
        }

        public Manufacturer FindManufacturerByFriendlyName(String friendlyName, EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            // This path does not check CanUseManufacturerCache, so friendly-name lookup always
            // goes through the dictionary.
            EnsureFriendlyCache(GetFriendlyNameHandler);

            // The query is lowercased before lookup; a null friendlyName throws here.
            String name = friendlyName.ToLower();
            if (_friendlyCache.ContainsKey(name))
                return new Manufacturer(_BusinessCore, _friendlyCache[name]);
            return null;
        }

        /// <summary>
        /// Matching ignores case in both branches, since each side is lowercased before comparison.
        /// </summary>
        public Manufacturer FindManufacturer(String Name)
        {
            if (this.BusinessCore.CanUseManufacturerCache)
            {
                EnsureNameCache();

                // Returns a new object built from the cached snapshot on each call, not an item of
                // this collection.
                if (_nameCache.ContainsKey(Name.ToLower())) 
                    return new Manufacturer(_BusinessCore, _nameCache[Name.ToLower()]);
            }
            else
            {
                for (Int32 i = 0; i < Count; i++)
                {
                    if ((this[i] as Manufacturer).Name.ToLower().CompareTo(Name.ToLower()) == 0)
                    {
                        // Without the cache, the collection's own item is returned, so changes to
                        // it affect this collection.
                        return (this[i] as Manufacturer);
                    }
                }
            }
            return null;
        }

        public override void Add(BaseBusinessObject businessObject)
        {
            // The base collection is updated first; only the dictionaries already built are
            // updated after it, and the friendly-name dictionary is left as it is.
            base.Add(businessObject);
            if (this.BusinessCore.CanUseManufacturerCache)
            {
                Manufacturer man = businessObject as Manufacturer;
                if (man != null)
                {
                    if (_nameCache != null && !_nameCache.ContainsKey(man.Name.ToLower()))
                        _nameCache.Add(man.Name.ToLower(), man.GetObjectAttributes(0));

                    if (_idCache != null && !_idCache.ContainsKey(man.IDManufacturer))
                        _idCache.Add(man.IDManufacturer, man.GetObjectAttributes(0));
                }
            }
        }

        public override BaseBusinessObject FindByPrimaryKey(int PrimaryKey)
        {
            if (this.BusinessCore.CanUseManufacturerCache)
            {
                // When caching is on, a missing ID returns null and the base lookup is not tried.
                EnsureIDCache();
                
                if (_idCache.ContainsKey(PrimaryKey))
                {
                    return new Manufacturer(_BusinessCore, _idCache[PrimaryKey]);
                }

                return null;
            }
            return base.FindByPrimaryKey(PrimaryKey);
        }

        private ProductCountForManufacturerCollection _productCountsCollection;

        public ProductCountForManufacturerCollection ProductCountsCollection
        {
            // A plain field with get and set; nothing in this class fills it.
            get { return _productCountsCollection; }
            set { _productCountsCollection = value; }
        }

        /// <summary>
        /// Vrati strukturu Dictionary, kde klic je ID vyrobce a hodnota odpovida prislusnemu objektu.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<Int32, Manufacturer> GetTableByID()
        {
            System.Collections.Generic.Dictionary<Int32, Manufacturer> result = new System.Collections.Generic.Dictionary<Int32, Manufacturer>();

            if (this.BusinessCore.CanUseManufacturerCache)
            {
                EnsureIDCache();

                foreach (Int32 id in _idCache.Keys)
                {
                    // Each call builds new Manufacturer objects from the cached snapshots.
                    result.Add(id, new Manufacturer(_BusinessCore, _idCache[id]));
                }
            }
            else
            {
                for (Int32 i = 0; i < Count; i++)
                {
                    Manufacturer man = this[i] as Manufacturer;
                    // Dictionary.Add throws ArgumentException if two items share an ID, because
                    // this branch does not check for duplicates.
                    result.Add(man.IDManufacturer, man);
                }
            }
            return result;
        }
    }
}
