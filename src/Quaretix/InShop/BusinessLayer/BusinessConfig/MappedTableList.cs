/*
 * Holds the mapped tables of a query and finds one by its Property name. The lookup is
 * case-insensitive and its hits are remembered in a per-list cache. MappedTable fills itself from
 * XML through LoadFromNode and caches lower-cased forms of its Property and Prefix values.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    public class MappedTableList : List<MappedTable>
    {
        public MappedTable ThisTable;
        public string QueryName;


        /// <summary>
        /// Keys are the exact strings callers passed to get, compared case-sensitively. For
        /// example, "Name" and "name" get separate entries pointing at the same table.
        /// </summary>
        Dictionary<string /*property*/, MappedTable /*mt*/> _cache = new Dictionary<string, MappedTable>();



        /// <summary>
        /// The first entry for a key wins; later calls with the same key are ignored.
        /// </summary>
        public void AddToCache(string lProperty, MappedTable table)
        { 
            lock(_cache)
            {
                if (!_cache.ContainsKey(lProperty))
                   _cache.Add(lProperty,table);
            }
        }

        /// <summary>
        /// Hides List.Clear, so the cache is emptied only when Clear is called through a
        /// MappedTableList reference.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            _cache.Clear();
        }

        /// <summary>
        /// Checks the cache first, then scans the list in order, comparing LProperty
        /// case-insensitively. The first match is cached under the caller's key. Misses are not
        /// cached, so every miss scans the whole list again.
        /// </summary>
        public MappedTable get(string lProperty)
        {
            lock(_cache)
            {
                MappedTable cached;
                if (_cache.TryGetValue(lProperty, out cached))
                    return cached;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (String.Compare(this[i].LProperty, lProperty,true) == 0)
                {
                    MappedTable mt = this[i];
                    AddToCache(lProperty, mt);
                    return mt;
                }

            }
            return null;
        }
    }


    public class MappedTable
    {
        private string _Prefix;
        private string _Property;
        private string _lProperty;
        private string _lPrefix = null;

        public MappedTable()
        {  
        }

        /// <summary>
        /// Property values come from the node's attributes and child elements through LoadFromNode.
        /// </summary>
        public MappedTable(System.Xml.XmlNode Node)
        {
            BusinessLayerConfig.LoadFromNode(this, Node);
        }

        public string Prefix
        {
            get { return _Prefix; }
            // Clearing the cached lower-case copy makes LPrefix recompute it from the new value.
            set { _Prefix = value;
                _lPrefix = null;
            }
        }

        public string Property
        {
            get { return _Property; }
            set { _Property = value; 
                _lProperty = null; 
            }
        }

        /// <summary>
        /// Computed lazily and cached. It stays null while Property is null.
        /// </summary>
        public string LProperty
        {
            get
            {
                if (_lProperty == null)
                    if (Property != null)
                        _lProperty = Property.ToLower();
                return _lProperty;
            }
        }

        public string LPrefix
        {
            get
            {
                if (_lPrefix == null)
                    _lPrefix = _Prefix.ToLower();
                return _lPrefix;
            }
        }



    }
}
