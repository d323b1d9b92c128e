using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// ISObjects exchanged through their bindings: every config item of the exchange config root
    /// that names a BindCollection becomes a collection of each ISObject (ISObject.ToXml and
    /// LoadFromXml work with them).
    /// </summary>
    public class ISObjectCollection : BasicCollection
    {
        private List<ExchConfigItem> _bindItems = null;
        private Dictionary<ExchConfigItem, BindObjects> _bindObjects = new Dictionary<ExchConfigItem, BindObjects>();

        /// <summary>
        /// The objects of one bind collection grouped by the ISObject they belong to.
        /// </summary>
        private class BindObjects
        {
            public Type CollectionType;
            public Dictionary<int, List<BaseBusinessObject>> ByISObject = new Dictionary<int, List<BaseBusinessObject>>();
            public List<ISObject> Owners = new List<ISObject>();
        }

        public ISObjectCollection(BusinessCore inpBussinessCore)
            : base(inpBussinessCore, "") { }

        public ISObjectCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public ISObjectCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public ISObjectCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public ISObject this[int index]
        {
            get { return (ISObject)GetObject(index); }
        }

        /// <summary>
        /// Takes the bind collections of the config. With withLoadedItems the ISObjects are the ones
        /// the collection reads itself and each gets its bound objects when it is read; otherwise the
        /// collection is filled here with the ISObjects that own a bound object.
        /// </summary>
        public void LoadCollection(ExchConfig cfg, bool withLoadedItems)
        {
            _bindItems = new List<ExchConfigItem>();
            foreach (ExchConfigItem subItem in cfg.RootItem.ChildItems)
                if (!string.IsNullOrEmpty(subItem.BindCollection))
                    _bindItems.Add(subItem);

            if (withLoadedItems) return;

            Dictionary<int, ISObject> added = new Dictionary<int, ISObject>();
            foreach (ExchConfigItem subItem in _bindItems)
            {
                BindObjects bind = getBindObjects(subItem);
                if (bind == null) continue;
                foreach (ISObject owner in bind.Owners)
                {
                    if (added.ContainsKey(owner.IDISObject)) continue;
                    added.Add(owner.IDISObject, owner);
                    Add(owner);
                }
            }
            foreach (ISObject owner in added.Values)
                attachBindObjects(owner);
        }

        protected override object GetObject(int index)
        {
            bool created = _bindItems != null && index >= 0 && index < Count && List[index] == null;
            object obj = base.GetObject(index);
            if (created)
                attachBindObjects(obj as ISObject);
            return obj;
        }

        private void attachBindObjects(ISObject isObject)
        {
            if (isObject == null) return;
            foreach (ExchConfigItem subItem in _bindItems)
            {
                BindObjects bind = getBindObjects(subItem);
                if (bind == null) continue;
                isObject.CreateCollectionObject(bind.CollectionType, subItem.Property);
                List<BaseBusinessObject> objects;
                if (bind.ByISObject.TryGetValue(isObject.IDISObject, out objects))
                    foreach (BaseBusinessObject obj in objects)
                        isObject.AddCollectionObject(obj, bind.CollectionType, subItem.Property);
            }
        }

        /// <summary>
        /// Reads the whole bind collection once. The owner of a bound object is its property named
        /// like in BasicCollection.LoadFromXml (ItemOwnerProperty, ObjectAsProperty, Property, or
        /// ISObject with BindISObject), an ISObject or an object with one. Null when the config
        /// holds no such collection.
        /// </summary>
        private BindObjects getBindObjects(ExchConfigItem subItem)
        {
            BindObjects bind;
            if (_bindObjects.TryGetValue(subItem, out bind)) return bind;

            string collName = subItem.BindCollection.ToUpper();
            BusinessCollectionConfig collConfig = _BusinessCore.Config.Collections[collName] as BusinessCollectionConfig;
            if (collConfig != null)
            {
                Type collType = Assembly.Load(collConfig.Assembly).GetType(collConfig.ItemType);
                BasicCollection coll = Activator.CreateInstance(collType, new object[] { _BusinessCore, collName }) as BasicCollection;

                string owner = !string.IsNullOrEmpty(subItem.ItemOwnerProperty) ? subItem.ItemOwnerProperty : subItem.ObjectAsProperty;
                if (string.IsNullOrEmpty(owner)) owner = subItem.OwnerProperty;
                if (string.IsNullOrEmpty(owner) && subItem.BindISObject) owner = "ISObject";

                bind = new BindObjects();
                bind.CollectionType = collType;
                for (int i = 0; i < coll.Count; i++)
                {
                    BaseBusinessObject obj = coll[i] as BaseBusinessObject;
                    PropertyInfo prop = (obj == null || string.IsNullOrEmpty(owner)) ? null :
                        obj.GetType().GetProperty(owner, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                    if (prop == null) continue;
                    object value = prop.GetValue(obj, null);
                    ISObject isObject = value as ISObject;
                    if (isObject == null && value is ISObjectBase)
                        isObject = ((ISObjectBase)value).ISObject;
                    if (isObject == null) continue;

                    List<BaseBusinessObject> objects;
                    if (!bind.ByISObject.TryGetValue(isObject.IDISObject, out objects))
                    {
                        objects = new List<BaseBusinessObject>();
                        bind.ByISObject.Add(isObject.IDISObject, objects);
                        bind.Owners.Add(isObject);
                    }
                    objects.Add(obj);
                }
            }
            _bindObjects.Add(subItem, bind);
            return bind;
        }
    }

    /// <summary>
    /// ISObjects of one ISObjectType.
    /// </summary>
    public class ISObjectCollectionForISObjectType : ISObjectCollection
    {
        public ISObjectCollectionForISObjectType(BusinessCore inpBussinessCore, ISObjectType Type)
            : base(inpBussinessCore, "", Type) { }

        public ISObjectCollectionForISObjectType(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
}
