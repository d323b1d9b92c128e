/*
 * Collection of catalogue Property objects with lookups by kind, name, friendly name and ID. The
 * name and ID lookups each build a per-instance dictionary on first use, under separate locks.
 * Name keys are the active language code, a hyphen and the lowercased name. The friendly-name
 * table holds ObjectAttributes snapshots, not live objects, and is shared through the business
 * core cache per language; it sets FriendlyName on each property only when it is built, not when
 * it is taken from the cache. FindObjectByProperty sends NAME to the name table and everything
 * else to the base.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Collections.Concurrent;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Returns filtered collection of Property objects
    /// </summary>
    public class PropertyCollection : BasicCollection
    {
        #region fields
        /// <summary>
        /// Friendly-name key to attribute snapshots; it may be the instance read from the business
        /// core cache and so shared with any collection that reads the same entry.
        /// </summary>
        private ConcurrentDictionary<string, List<ObjectAttributes>> _friendlyTable;        
        /// <summary>
        /// Language-prefixed lowercased name to every property with that name, built lazily by
        /// fillNameTable.
        /// </summary>
        private Dictionary<string, List<Property>> nameTable;
        private Dictionary<int, Property> idTable;
        private object fcLock = new object();
        private object idTableLock = new object();
        #endregion

        #region constructors
        public PropertyCollection(BusinessCore inpBussinessCore, string Name)
			: base(inpBussinessCore, Name)
		{
		}

		public PropertyCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
			: base(inpBussinessCore, Name, Owner)
		{
		}

		public PropertyCollection(BasicCollection ParentCollection)
			: base(ParentCollection)
		{
		}
        #endregion

        /// <summary>
        /// selects already loaded objects, based on criterion ARRAY
        /// </summary>
        /// <param name="kinds">array of constants</param>
        /// <returns></returns>
        public PropertyCollection SelectByPropertyKinds(short[] kinds)
        {
            // The result is a new collection that keeps this collection's owner when there is one,
            // is flagged ManuallyFilled, and is filled only from items already loaded here.
            PropertyCollection selectedCol = null;
            if (this.ParentObject != null)
                selectedCol = new PropertyCollection(this._BusinessCore, "PropertyCollectionByKinds", this.ParentObject);
            else
                selectedCol = new PropertyCollection(this._BusinessCore, "PropertyCollectionByKinds");
            selectedCol.ManuallyFilled = true;
            for (int i = 0; i < this.Count; i++)
            {
                Property prop = this[i] as Property;
                // A property whose Kind is zero or negative is never selected, even if kinds
                // contains that value. Example: kinds {1, 3} over items of Kind 0, 1, 2 and 3
                // keeps the items of Kind 1 and 3.
                if (prop.Kind > 0)
                {
                    int ind = Array.IndexOf<short>(kinds, prop.Kind);
                    if (ind != -1)
                    {
                        selectedCol.Add(prop);
                    }
                }
            }
            return selectedCol;
        }
        #region virtual methods for name table
        /// <summary>
        /// Builds a fresh dictionary and assigns _friendlyTable only at the end. A repeated key
        /// either gets a numbered variant when createUniqueNames is set or appends the property's
        /// attributes to the existing list.
        /// </summary>
        private void fillFriendlyTable(bool createUniqueNames, EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            ConcurrentDictionary<string, List<ObjectAttributes>> tbl = new System.Collections.Concurrent.ConcurrentDictionary<string, List<ObjectAttributes>>();
            string lang = _BusinessCore.ActiveLanguage.Code + "-";
            lang = lang.ToLower();
            for (int i = 0; i < Count; i++)
            {
                Property p = this[i] as Property;
                string pname = p.Name.ToLower();
                if (GetFriendlyNameHandler != null)
                {
                    ResolveNameEventArgs e = new ResolveNameEventArgs(pname);
                    // The handler receives the lowercased name and may set e.Value; a null Value
                    // keeps the name, otherwise its ToString is lowercased at the next step.
                    GetFriendlyNameHandler(this, e);
                    if (e.Value != null)
                        pname = e.Value.ToString();
                }
                pname = pname.ToLower();
                string key = (lang + pname).ToLower();
                if (!tbl.ContainsKey(key))
                {
                    List<ObjectAttributes> propList = new List<ObjectAttributes>();
                    propList.Add(p.GetObjectAttributes());                    
                    tbl.TryAdd(key, propList);
                }
                else
                {
                    if (createUniqueNames)
                    {
                        // Suffixes start at 2. With language code "en", a second "weight" gets key
                        // "en-weight2" and a third gets "en-weight3"; the loop stops once pos
                        // passes 20.
                        int pos = 2;
                        key = (lang + pname + pos.ToString()).ToLower();
                        while (tbl.ContainsKey(key))
                        {
                            pos++;
                            key = (lang + pname + pos.ToString()).ToLower();
                            if (pos > 20)
                            {
                                
                                break;
                            }
                        }
                        // FriendlyName takes the same numeric suffix as the key, for example
                        // "weight2".
                        pname += pos.ToString();                        
                        List<ObjectAttributes> propList = new List<ObjectAttributes>();
                        propList.Add(p.GetObjectAttributes());                        
                        tbl.TryAdd(key, propList);
                    }
                    else
                    {
                        List<ObjectAttributes> propList = tbl[key];
                        lock (propList)
                        {
                            propList.Add(p.GetObjectAttributes());
                        }
                    }
                }
                // Every property gets FriendlyName set, including any suffix, even when its
                // attributes joined an existing list.
                p.FriendlyName = pname;
            }            
            _friendlyTable = tbl;
        }

        /// <summary>
        /// Builds under fcLock and assigns nameTable only once the dictionary is complete;
        /// properties with the same name share one list.
        /// </summary>
        private void fillNameTable()
        {
            lock (fcLock)
            {                
                Dictionary<string, List<Property>> table = new Dictionary<string, List<Property>>();
                string lang = _BusinessCore.ActiveLanguage.Code + "-";
                lang = lang.ToLower();
                for (int i = 0; i < Count; i++)
                {
                    Property p = this[i] as Property;
                    string pname = p.Name.ToLower();
                    string key = (lang + pname).ToLower();
                    if (!table.ContainsKey(key))
                    {
                        List<Property> propList = new List<Property>();
                        propList.Add(p);
                        table.Add(key, propList);
                    }
                    else
                    {
                        List<Property> propList = table[key];
                        propList.Add(p);
                    }
                }
                nameTable = table;
            }
        }

        /// <summary>
        /// table.Add throws ArgumentException if two items share an IDProperty, which leaves
        /// idTable null.
        /// </summary>
        private void fillIDTable()
        {
            lock (idTableLock)
            {
                Dictionary<int, Property> table = new Dictionary<int, Property>();                
                for (int i = 0; i < Count; i++)
                {
                    Property p = this[i] as Property;
                    table.Add(p.IDProperty, p);
                }
                idTable = table;
            }
        }
        #endregion
        #region friendlyName
        /// <summary>
        /// Returns new Property objects built from the attribute snapshots, not this collection's
        /// items, or null for an unknown name. createUniqueNames and handler take effect only when
        /// the table is built.
        /// </summary>
        public List<Property> FindByFriendlyName(string friendlyName, bool createUniqueNames, EventHandler<ResolveNameEventArgs> handler)
        {
            this.EnsureFriendlyTable(createUniqueNames, handler);
            string lang = _BusinessCore.ActiveLanguage.Code + "-";
            lang = lang.ToLower();
            // friendlyName must not be null; the language prefix matches the table's keys for the
            // current language.
            string name1 = (lang + friendlyName.ToLower());
            if (this._friendlyTable.ContainsKey(name1))
            {
                List<ObjectAttributes> propAttrsList = this._friendlyTable[name1];
                List<Property> propList = new List<Property>();
                
                foreach (ObjectAttributes propAttr in propAttrsList)
                {
                    propList.Add(new Property(_BusinessCore, propAttr));
                }
                return propList;
            }
            else return null;
        }

        private void EnsureFriendlyTable(bool createUniqueNames, EventHandler<ResolveNameEventArgs> handler )
        {
            if (this._friendlyTable == null)
            {
                // The cache entry is keyed by the active language's ID, so a table built with one
                // createUniqueNames and handler choice is reused for every later call in that
                // language.
                this._friendlyTable = _BusinessCore.Cache.Get("PropertiesFriendlyTable", "", 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0) as ConcurrentDictionary<string, List<ObjectAttributes>>;
                if (this._friendlyTable == null)
                {
                    fillFriendlyTable(createUniqueNames, handler);
                    _BusinessCore.Cache.Add("PropertiesFriendlyTable", "", this._friendlyTable, 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0, 0, 12);
                }

            }
        }
        #endregion
        #region name
        public List<Property> FindByName(string name)
        {
            string lang = _BusinessCore.ActiveLanguage.Code + "-";
            lang = lang.ToLower();
            string name1 = (lang + name.ToLower());
            // Built on the first lookup; items added to the collection afterwards are not in the
            // table.
            if (nameTable == null)
                fillNameTable();
            if (nameTable.ContainsKey(name1))
                return nameTable[name1];
            else return null;
        }
        #endregion
        #region overrides
        public override BaseBusinessObject[] FindObjectByProperty(string Property, object Value)
        {
            // Matching on the property name ignores case. Value must not be null for NAME, and a
            // miss returns an empty array rather than null.
            switch (Property.ToUpper())
            {
                case "NAME":
                    List<Property> props = this.FindByName(Value.ToString());
                    if (props == null || props.Count == 0)
                        return new BaseBusinessObject[] { };
                    else
                    {
                        Property[] newArr = new Property[props.Count];
                        // Copies into a Property array, which is returned as BaseBusinessObject[]
                        // through array covariance.
                        props.CopyTo(newArr);
                        return newArr;
                    }
                default:
                    break;
            }
            return base.FindObjectByProperty(Property, Value);
        }
        #endregion
        #region FillFriendlyNames
        public void FillFriendlyNames(bool unique, EventHandler<ResolveNameEventArgs> handler)
        {
            this.EnsureFriendlyTable(true, handler);
        }
        #endregion

        public Property FindByID(int IDProperty)
        {
            // Builds the ID table on the first call; an unknown ID returns null.
            if (idTable == null)
                fillIDTable();
            if (idTable.ContainsKey(IDProperty))
                return idTable[IDProperty];
            else
                return null;
        }
    }

    /// <summary>
    /// PropertyCollection variant whose constructors require either an owner or a parent
    /// collection.
    /// </summary>
    public class GroupVariablePropertyCollection : PropertyCollection
    {
    
        public GroupVariablePropertyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public GroupVariablePropertyCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}
    }

}
