/*
 * Defines the record for a row that links a property to a property group, and the business object
 * that wraps it. The object is loaded through the base class, either by its own key or by the pair
 * of foreign keys. The attribute record holds the row key and both foreign keys. The Property and
 * PropertyGroup references are cached in fields and looked up from those keys when read. A link
 * that is not yet stored is prepared by CreateNew, which fills the keys and the cached references.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The attribute record for one link row; IDRow serves as its primary key through GetPrimaryKey
    /// and SetPrimaryKey.
    /// </summary>
    [Serializable]
    public class PropertyInPropertyGroupAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        /// <summary>
        /// Int32.MinValue means the value is not set.
        /// </summary>
        public int IDRow = System.Int32.MinValue;
        /// <summary>
        /// Both foreign keys also start at Int32.MinValue, so a fresh record has no group and no
        /// property.
        /// </summary>
        public int IDPropertyGroup = System.Int32.MinValue;
        public int IDProperty = System.Int32.MinValue;
    }

    public class PropertyInPropertyGroup : BaseBusinessObject
    {
        #region variables

        /// <summary>
        /// Created with the object, so a new link starts with every key unset.
        /// </summary>
        private PropertyInPropertyGroupAttributes _Attributes = new PropertyInPropertyGroupAttributes();
        /// <summary>
        /// Cached related objects; they stay null until they are read through the properties or
        /// assigned.
        /// </summary>
        private Property _Property = null;
        private PropertyGroup _PropertyGroup = null;

        #endregion

        #region constructors

        public PropertyInPropertyGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        /// <summary>
        /// The IDProduct argument is used as the group key of the link to load.
        /// </summary>
        public PropertyInPropertyGroup(BusinessCore inBusinessCore, int IDProduct, int IDProperty) : base(inBusinessCore)
        {
            // Names and values are matched by position: the property column takes IDProperty and
            // the group column takes IDProduct.
            string[] keyName = { "intIDProperty", "intIDPropertyGroup" };
            object[] keyValue = { IDProperty, IDProduct };
            this.LoadByForeignKeys(keyName, keyValue);
        }

        public PropertyInPropertyGroup(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public PropertyInPropertyGroup(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) :
            base(inBusinessCore, Data, Property)
        {
        }

        internal PropertyInPropertyGroup(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        /// <summary>
        /// Loads the link between the given property and group. If either has not been saved yet,
        /// or no link exists, it prepares a new unsaved link when CreateNewIfNotExists is true and
        /// throws otherwise.
        /// </summary>
        internal PropertyInPropertyGroup(BusinessCore inBusinessCore, Property inProperty, PropertyGroup inPropertyGroup, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both the property and the group are required. ENullObject is thrown if either is
            // null.
            if (inProperty == null || inPropertyGroup == null) throw new ENullObject();

            // A primary key of int.MinValue marks an object that has not been saved, so the lookup
            // runs only when both sides have real keys.
            if (inProperty.PrimaryKey != int.MinValue && inPropertyGroup.PrimaryKey != int.MinValue)
            {
                string[] keyName = { "intIDProperty", "intIDPropertyGroup" };
                object[] keyValue = { inProperty.PrimaryKey, inPropertyGroup.PrimaryKey };
                try
                {
                    this.LoadByForeignKeys(keyName, keyValue);
                }
                catch (EdbItmNotExists e)
                {
                    // Only EdbItmNotExists is handled here; any other exception from loading
                    // passes to the caller.
                    if (CreateNewIfNotExists)
                        CreateNew(inProperty, inPropertyGroup);
                    else
                        throw e;
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inProperty, inPropertyGroup);
                else
                    throw new EObjectNotInserted();
            }
        }

        public PropertyInPropertyGroup(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// The keys copied from the two objects are int.MinValue when either object has not been
        /// saved yet.
        /// </summary>
        private void CreateNew(Property inProperty, PropertyGroup inPropertyGroup)
        {
            _PropertyGroup = inPropertyGroup;
            _Property = inProperty;
            _Attributes.IDPropertyGroup = inPropertyGroup.PrimaryKey;
            _Attributes.IDProperty = inProperty.PrimaryKey;
            // Marks the object as inserted, so the link is created when it is saved.
            _SaveState = EnumSaveState.INSERTED;
        }

        #endregion

        #region properties

        /// <summary>
        /// Unlike the two foreign-key getters, this one returns the row key without calling
        /// CheckAttributes.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }
        public int IDPropertyGroup
        {
            get { CheckAttributes("IDPropertyGroup"); return _Attributes.IDPropertyGroup; }
            // The field is passed by reference to SetAttrribute, and the returned value is also
            // written back into it.
            internal set { _Attributes.IDPropertyGroup = SetAttrribute(ref _Attributes.IDPropertyGroup, value); }
        }
        public int IDProperty
        {
            get { CheckAttributes("IDProperty"); return _Attributes.IDProperty; }
            internal set { _Attributes.IDProperty = SetAttrribute(ref _Attributes.IDProperty, value); }
        }


        [ExchangeAttrs(true)]
        public Property Property
        {
            // The value returned by GetPropertyValue is stored in _Property, so the cache is
            // refreshed on each read.
            get { return _Property = GetPropertyValue("Property", _Property, IDProperty); }
            set
            {
                // The key copied into _Attributes comes from the assigned object. Assigning null
                // sets the key to int.MinValue.
                _Property = SetProperty(_Property, value, ref _Attributes.IDProperty, value != null ? value.IDProperty : int.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public PropertyGroup PropertyGroup
        {
            get { return _PropertyGroup = GetPropertyValue("PropertyGroup", _PropertyGroup, IDPropertyGroup); }
            set
            {
                // As with Property, the group key comes from the assigned object, and null stores
                // int.MinValue.
                _PropertyGroup = SetProperty(_PropertyGroup, value, ref _Attributes.IDPropertyGroup, value != null ? value.IDPropertyGroup : int.MinValue);
            }
        }
        #endregion

        #region Protected/internal methods

        /// <summary>
        /// Gives the base class the attribute record that holds this link's keys.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        #endregion
    }
}
