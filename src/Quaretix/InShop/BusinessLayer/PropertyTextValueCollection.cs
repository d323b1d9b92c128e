/*
 * Holds a property's text values and looks them up by text or by unique ID. When the core runs for
 * exchange with object caching on, FindByTextValue and Add share a lazily built dictionary from
 * text to list position, so lookups skip the linear scan. Otherwise, or when no property ID can be
 * found, lookups compare each item case-insensitively. Add keeps the dictionary in step with the
 * list by recording the new item's index after the base Add.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
 

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyTextValueCollection: BasicCollection
    {
        protected PropertyTextValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }
        public PropertyTextValueCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }
        internal PropertyTextValueCollection(BasicCollection ParentCollection) : base(ParentCollection)
        { }

        new public PropertyTextValue this[int index]
        {
            get
            {
                return (PropertyTextValue)GetObject(index);
            }
        }

        /// <summary>
        /// Stays null until first needed. It also stays null, and is rebuilt on each attempt, while
        /// getTableByValue finds no property ID.
        /// </summary>
        private Dictionary<string, int> _tableByValue;

        public PropertyTextValue FindByTextValue(string Value)
        {
            if (_BusinessCore.ForExchange && _BusinessCore.ISObjectCachingEnabled)
            {
               if (_tableByValue == null)
                  _tableByValue = getTableByValue();
               
               if (_tableByValue!=null)
               {
                   // Null is looked up as empty text, matching how the loader stores items whose
                   // Value is null.
                   if (Value == null)
                       Value = string.Empty;
                   if (_tableByValue.ContainsKey(Value))
                       return this[_tableByValue[Value]];
                   return null;
               }
               
             
            }
            // Reached when caching is off or no table could be built.
            for (int i = 0; i < Count; i++)
            {
                if (String.Compare(Value, this[i].Value, true) == 0) 
                    return this[i];
            }
            return null;
        }

        public override void Add(BaseBusinessObject item)
        {
            // The item is added first, so Count - 1 below is its index. If the table is built
            // lazily just after this, it already contains the item, and the ContainsKey check
            // keeps it from being added twice.
            base.Add(item);

            if (_BusinessCore.ForExchange && _BusinessCore.ISObjectCachingEnabled)
            {
               if (_tableByValue == null)
                  _tableByValue = getTableByValue();
               
               if (_tableByValue!=null)
               {
                   PropertyTextValue ptv = (PropertyTextValue)item;
                   if (ptv.Value != null)
                   {
                      if (!_tableByValue.ContainsKey(ptv.Value) )
                        {
                            // For example, adding to a list of 4 items stores index 4. An existing
                            // key keeps its earlier index, so the first item with a given text
                            // wins; items with a null Value are not recorded here.
                            _tableByValue.Add(ptv.Value, (Count - 1));
                        } 
                   }
               }
            }
        }

        private Dictionary<string, int> getTableByValue()
        {
            // The property ID only decides whether a table is built; the table itself is filled
            // from the items already in the list.
            int idProperty= getIDProperty();

            if (idProperty > 0)
            {
                Dictionary<string, int> table = loadPropertyTextTableByValue();
                return table;
            }
            else
                return null;
        }

        private int getIDProperty()
        {
            // Prefers the owning Property's key, then the first item's IDProperty. It gives 0 for
            // an empty collection without a Property owner, which turns caching off for that
            // lookup.
            if (ParentObject != null && ParentObject is Property)
                return ParentObject.PrimaryKey;
            else if (Count>0)
                return this[0].IDProperty;
            
            return 0;
        }

        /// <summary>
        /// Table caching
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, int> loadPropertyTextTableByValue()
        {
            // Keys compare case-insensitively under the current culture, like the linear fallback,
            // and only the first index for each text is kept.
            Dictionary<string, int> table = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            
            for (int i = 0; i < Count; i++)
            {
                PropertyTextValue item = this[i];
  
                string val = "";
                if (item.Value!=null)
                    val = item.Value;

                if (!table.ContainsKey(val))
                    table.Add(val, i);
            }

           return table;
        }

        /// <summary>
        /// Always a linear, case-insensitive scan; this lookup does not use the table.
        /// </summary>
        public PropertyTextValue FindByUniqueID(string UniqueID)
        {
            for (int i = 0; i < Count; i++)
            {
                if (String.Compare(UniqueID, this[i].UniqueID, true) == 0)
                    return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// skupina hodnot vlastnosti která je spárovaná s vlastností
    /// </summary>
    public class PropertyTextValueForPropertyCollection : PropertyTextValueCollection
    {
        public PropertyTextValueForPropertyCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public PropertyTextValueForPropertyCollection(BasicCollection ParentCollection) : base(ParentCollection)
        { }
    }
}
