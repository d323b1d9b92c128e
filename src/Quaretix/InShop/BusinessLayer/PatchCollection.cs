using System;
using System.Collections;

using Quaretix.InShop.MicroCore;

using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Loads the records of a parent collection's item type that changed in a time window and, when
    /// ApplyOnLoad is set, merges them into the parent by primary key.
    /// </summary>
    public class PatchCollection : SubQueryPageCollection
    {
        protected Type _collType;
        public enum LoadingModeEnum { ALWAYS, PARENTCACHED, PARENTCACHEEXPIRED, NoFilling = PARENTCACHED }
        protected LoadingModeEnum _loadingMode;
        public LoadingModeEnum LoadingMode { get { return _loadingMode; } }
        


        public PatchCollection(BasicCollection inParentCollection, Type collType, string PropertyName, LoadingModeEnum loadingMode) : base(inParentCollection, collType, PropertyName)
        {
            _loadingMode = loadingMode;
            _collType = collType;
            FirstInvalidationTime = DateTime.MinValue;
        }
        public DateTime FirstInvalidationTime { get; set; }

        public DateTime LastInvalidationTime { get; set; }

        private KeyDataList _keyDataList;
        public KeyDataList DataList
        {
            get
            {
                return getKeyDataList();
            }
        }

        /// <summary>
        /// Built lazily on first access and kept afterwards, so the key column is resolved once
        /// from the data list as it stood at that moment.
        /// </summary>
        private KeyDataList getKeyDataList()
        {
            if(_keyDataList == null) 
                _keyDataList = new KeyDataList(_ObjectDataList, PrimaryKeyName);
            return _keyDataList;
        }

        /// <summary>
        /// Jmeno Sloupce z kolekce updatovaneho objektu, podle nehoz se kopiruje
        /// Pomoci tohoto jmena se namapuje na hodnotu vlastnosti
        /// Zde se pouze zjisti jmeno sloupce
        /// </summary>
        protected string PrimaryKeyName {
            // Resolution order: an explicit SQL column wins, then the column mapped to the
            // property name, otherwise "intIDProduct"; the result is lower-cased in every case.
            get {
                string defaultValue = "intIDProduct";

                if(_SqlColumn != string.Empty)
                {
                    defaultValue = _SqlColumn.ToLower();
                }
                else
                {
                    if(_PropertyName!=string.Empty)
                    {
                        // FindColumn must find the property here; a null result makes the Name
                        // access throw.
                        MappedColumn MappedColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
    
                        defaultValue = MappedColumn.Name.ToLower();
                    }
                }

                return defaultValue;
             
            }
        }

        public bool ApplyOnLoad
        {
            get;
            set;
        }

        /// <summary>
        /// With no invalidation time recorded, no change filter is added and the whole query is
        /// read.
        /// </summary>
        protected override void ReadItems()
        {
            //zde je treba navazat na data v patch kolekci
            if(FirstInvalidationTime>DateTime.MinValue)
            {
                // The lower bound is the later of the first invalidation and the parent's load
                // time, so records already in the parent are not fetched again.
                DateTime crit = FirstInvalidationTime;
                if(ParentCollection.DataLoadedFromDBTime > crit) 
                    crit = ParentCollection.DataLoadedFromDBTime;

                // Two filters on the same constraint give the window (crit, LastInvalidationTime],
                // lower bound exclusive and upper bound inclusive.
                WhereFilterValue whf=DynamicSql.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("ObjectChanged"));
                whf.CompareOperator = EnumCompareOperator.HIGHER;
                whf.Value = crit;

                whf = DynamicSql.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("ObjectChanged"));
                whf.CompareOperator = EnumCompareOperator.LESSEQUAL;
                whf.Value = LastInvalidationTime;

            }


            // Any failure while reading or applying is swallowed, so the parent keeps its current
            // data and the caller gets no signal.
            try
            {
                base.ReadItems();
                if(ApplyOnLoad)
                    ApplyPatchToParentCollection();
            }
            catch (Exception)
            {
            }
        }

        private void ApplyPatchToParentCollection() {
            _ParentCollection.ApplyPatch(this, PrimaryKeyName);    
        }


        /// <summary>
        /// Zde je zaznam ktery se ma pouzit
        /// </summary>
        /// <returns></returns>
        internal BusinessCollectionConfig GetConfig() {
            // Collection configs are keyed by the upper-cased type name.
            string collName = _collType.Name.ToUpper();
            return (BusinessCollectionConfig)_BusinessCore.Config.Collections[collName];
        }

        /// <summary>
        /// Ziskej objekt v kolekci, co najdes v configuraci
        /// </summary>
        /// <returns></returns>
        internal BusinessObjectConfig GetItemObjectConfig() {
            BusinessCollectionConfig cfg = GetConfig();
            // Builds an assembly-qualified name "SubItem,Assembly" for Type.GetType, which returns
            // null if the type cannot be found.
            string objType = cfg.SubItem + "," + cfg.Assembly;
            
            Type t = Type.GetType(objType);
            BusinessObjectConfig objCfg = BaseBusinessObject.GetConfig(t, BusinessCore);

            return objCfg;
        }


        /// <summary>
        /// Jako predchozi, ale nacitam objekt podle jmena a ne podle typu
        /// </summary>
        /// <param name="itemTypeName"></param>
        /// <returns></returns>
        internal BusinessObjectConfig GetItemObjectConfig(string itemTypeName)
        {
            return (BusinessObjectConfig)BusinessCore.Config.BusinessObjects[itemTypeName.ToUpper()];
        }


        /// <summary>
        /// Does nothing once the collection has been read, so later calls with a different page or
        /// apply flag have no effect.
        /// </summary>
        internal void LoadData(bool apply, int PageIndex)
        {
            if (!_IsRead)
            {
                this.PageIndex = PageIndex;
                ApplyOnLoad = apply;
                ReadItems();
            }
        }

        internal Hashtable ColumnMapping
        {
            get {
                return _ObjectDataList.ColumnMapping;
            }
        }

        /// <summary>
        /// Jestli se ma row smazat
        /// </summary>
        public bool RemovingEnabled { get; set; }

        /// <summary>
        /// Tyto dve metody jsou dynamicke, dynamicky by sli do potomku, ale vzhledem k tomu, 
        /// jak je linkuje inShopAppliacion, muselo se to udelat takto.
        /// Potomek volaji bazovou metodu a tu predefinuji v potomkovi
        /// </summary>
        public virtual bool NeedRemoveRow(BaseData patchData) {
            // Base rule keeps every row; subclasses decide which patch rows are removed.
            return false;
        }


        protected object getPatchAttrValue(BaseData patchData, string attrName) {
            BusinessObjectConfig objCfg = GetItemObjectConfig();
            string tableName = string.Empty;
            // The table name is passed empty; a result of -1 means the attribute has no column,
            // and null is returned.
            int i = BaseBusinessObject.GetAttributeColumnIndex(objCfg, patchData.Data, tableName, attrName);
            if(i!=-1)
            {
                return ((ArrayList)patchData.Data)[i];
            }
            return null;
        }
    }


}
