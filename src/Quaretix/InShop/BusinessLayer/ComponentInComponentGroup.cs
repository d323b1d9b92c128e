/*
 * Links one Product to one ComponentGroup and keeps both foreign-key ids in a
 * ComponentInComponentAttributes record, which the base class reaches through the Attributes
 * override. The Product and ComponentGroup properties fetch the referenced object lazily by its
 * id, and when set they write the new object's id back. The internal constructor either loads the
 * existing link for a product and group by foreign keys or builds a new link marked INSERTED. The
 * public constructors pass straight to the base loaders.
 */
using System;
using Quaretix.InShop.MicroCore;

using Quaretix.InShop.Misc.Exceptions;



namespace Quaretix.InShop.BusinessLayer
{
    public class ComponentInComponentGroup : BaseBusinessObject
    {
        //------------------------------
        // ATTRIBUTES
        private ComponentInComponentAttributes _Attributes = new ComponentInComponentAttributes();
        public int IDRow { get { return _Attributes.IDRow; } }

        public int IDComponentGroup
        {
            get { CheckAttributes("IDComponentGroup"); return _Attributes.IDComponentGroup; }
            internal set { _Attributes.IDComponentGroup = SetAttrribute(ref _Attributes.IDComponentGroup, value); }
        }

        public int IDProduct
        {
            get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
            internal set { _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value); }
        }


        //------------------------------
        // PROPERTIES
        private Product _Product;
        public Product Product
        {
            // The result is kept in _Product, so later reads hand GetPropertyValue the cached
            // instance together with the current IDProduct.
            get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
            // Assigning null stores int.MinValue as the id, the same value the internal
            // constructor treats as "object has no id yet".
            set { _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue); }
        }

        private ComponentGroup _ComponentGroup;
        public ComponentGroup ComponentGroup
        {
            get { return _ComponentGroup = GetPropertyValue("ComponentGroup", _ComponentGroup, IDComponentGroup); }
            set { _ComponentGroup = SetProperty(_ComponentGroup, value, ref _Attributes.IDComponentGroup, value != null ? value.IDComponentGroup : int.MinValue); }
        }

        //------------------------------
        // HOOKS
        public ComponentInComponentGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        { }


        public ComponentInComponentGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, Object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        internal ComponentInComponentGroup(BusinessCore inBusinessCore, Product inProduct, ComponentGroup inComponentGroup, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inProduct == null || inComponentGroup == null)
                throw new ENullObject();

            // A stored row can only be searched for when both sides already carry ids; otherwise
            // there is nothing to match.
            if (inProduct.IDProduct != int.MinValue && inComponentGroup.IDComponentGroup != int.MinValue)
            {
                // The names are paired by position with the values below: group first, product
                // second.
                string[] AttrNames = { "intIDComponentGroup", "intIDProduct" };
                Object[] AttrValues = { inComponentGroup.IDComponentGroup, inProduct.IDProduct };

                try
                {
                    LoadByForeignKeys(AttrNames, AttrValues);
                }
                catch (EdbItmNotExists)
                {
                    // When no row matches and creation is not requested, the exception is
                    // swallowed and the object stays unloaded.
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, inComponentGroup);
                }
            }
            else
                if (CreateNewIfNotExists)
                    CreateNew(inProduct, inComponentGroup);
                else
                    throw new EObjectNotInserted();

        }

        /// <summary>
        /// Sets the cached references directly and copies both ids, which may be int.MinValue if
        /// either side is itself new. It then marks the link INSERTED.
        /// </summary>
        private void CreateNew(Product inProduct, ComponentGroup inComponentGroup)
        {
            _ComponentGroup = inComponentGroup;
            _Product = inProduct;

            _Attributes.IDComponentGroup = inComponentGroup.IDComponentGroup;
            _Attributes.IDProduct = _Product.IDProduct;

            this._SaveState = EnumSaveState.INSERTED;
        }

        //------------------------------
        // OVERRIDES
        protected override BaseAttributes Attributes  { get  { return _Attributes; }  }
    }
}
