/*
 * Maps a link row between an order gift range and a gift product, holding both foreign keys and an
 * Ordering value. Several constructors load a row by key, by key objects or from preloaded data.
 * One constructor takes the range and product objects: it loads their link by the two foreign
 * keys, and otherwise creates one through CreateNew when asked. The OrderGiftRange and Product
 * properties resolve the linked objects from the foreign keys, and their setters keep those keys
 * in step with the assigned objects.
 */
using System;
using System.Reflection;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
    /// <summary>
    /// Links one gift product to one order value range; the row key is IDRow.
    /// </summary>
    public class OrderGiftProduct : BaseBusinessObject
    {
        /// <summary>
        /// These attributes are created once by CreateAttributes and hold the row key and the
        /// foreign keys.
        /// </summary>
        private OrderGiftAttributes _Attributes;
        /// <summary>
        /// These are the cached linked objects that CreateNew and the navigation setters fill in.
        /// </summary>
        private OrderGiftRange _OrderGiftRange;
        private Product _Product;


        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        protected override void CreateAttributes()
        {
            // The null check keeps existing attributes if CreateAttributes runs more than once.
            if (_Attributes == null)
                _Attributes = new OrderGiftAttributes();
        }

        public OrderGiftProduct(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public OrderGiftProduct(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public OrderGiftProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        public OrderGiftProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public OrderGiftProduct(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Throws ENullObject when either argument is null. When both have keys, it loads the
        /// existing link by the two foreign keys. When either is unsaved (MinValue), it can only
        /// create a new link, otherwise it throws EObjectNotInserted.
        /// </summary>
        public OrderGiftProduct(BusinessCore inBusinessCore, OrderGiftRange inOrderGiftRange, Product inProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inOrderGiftRange == null || inProduct == null)
            {
                throw new ENullObject();
            }
            // Lookup needs real keys on both sides; MinValue means that object has not been saved.
            if (inOrderGiftRange.IDOrderGiftRange != Int32.MinValue && inProduct.IDProduct != Int32.MinValue)
            {
                // The names are paired with keyValues by position, so both arrays must keep the
                // same order.
                String[] propertyNames = new String[2] { "intIDOrderGiftRange","intIDProduct" };
                Object[] keyValues = new Object[2] { inOrderGiftRange.IDOrderGiftRange, inProduct.IDProduct };
                try
                {
                    LoadByForeignKeys(propertyNames, keyValues);
                }
                catch (EdbItmNotExists)
                {
                    // When no link exists and CreateNewIfNotExists is false, the object is left
                    // empty without throwing.
                    if (CreateNewIfNotExists)
                        CreateNew(inOrderGiftRange, inProduct);
                }
            }
            else
                if (CreateNewIfNotExists)
                    CreateNew(inOrderGiftRange,inProduct);
                else
                    throw new EObjectNotInserted();
        }

        /// <summary>
        /// Keeps references to the passed objects and copies their current keys; if either is
        /// unsaved, its key stays MinValue here.
        /// </summary>
        private void CreateNew(OrderGiftRange inOrderGiftRange, Product inProduct)
        {
            // The objects are held in the same fields that the OrderGiftRange and Product getters
            // pass to GetPropertyValue.
            _Product = inProduct;
            _OrderGiftRange = inOrderGiftRange;

            _Attributes.IDOrderGiftRange = inOrderGiftRange.IDOrderGiftRange;
            _Attributes.IDProduct = inProduct.IDProduct;

            // This marks the object as new, the same INSERTED state that other classes test for
            // unsaved objects.
            _SaveState = EnumSaveState.INSERTED;

            return;
        }

        /// <summary>
        /// This reads the row key without CheckAttributes; it stays MinValue until SetPrimaryKey
        /// assigns one.
        /// </summary>
        public Int32 IDRow
        {
            get { return _Attributes.IDRow; }
        }
        
        public Int32 IDOrderGiftRange
        {
            get
            {
              CheckAttributes("IDOrderGiftRange");
              return (_Attributes.IDOrderGiftRange);
            }
            set { _Attributes.IDOrderGiftRange = SetAttrribute<Int32>(ref _Attributes.IDOrderGiftRange,value); }
        }

        public Int32 IDProduct
        {
            get
            {
              CheckAttributes("IDProduct");
              return (_Attributes.IDProduct);
            }
            set { _Attributes.IDProduct = SetAttrribute<Int32>(ref _Attributes.IDProduct,value); }
        }

        /// <summary>
        /// Ordering stays MinValue until it is set.
        /// </summary>
        public Int32 Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return (_Attributes.Ordering);
            }
            set { _Attributes.Ordering = SetAttrribute<Int32>(ref _Attributes.Ordering, value); }
        }

        public OrderGiftRange OrderGiftRange
        {
            // This passes the cached object and the foreign key to GetPropertyValue.
            get { return GetPropertyValue("OrderGiftRange", _OrderGiftRange, IDOrderGiftRange); }
            // Assigning null stores MinValue as the foreign key.
            set { _OrderGiftRange = SetProperty(_OrderGiftRange, value, ref _Attributes.IDOrderGiftRange, value != null ? value.IDOrderGiftRange : Int32.MinValue); }
        }
        public Product Product
        {
            get { return GetPropertyValue("Product", _Product, IDProduct); }
            // As with OrderGiftRange, assigning an object also writes its IDProduct, or MinValue
            // for null, into the foreign key.
            set { _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : Int32.MinValue); }
        }

        /// <summary>
        /// The primary key is IDRow, not either of the foreign keys.
        /// </summary>
        private class OrderGiftAttributes : BaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return (IDRow);
            }
            public override void SetPrimaryKey(Int32 Value)
            {
                IDRow = Value;
            }

            /// <summary>
            /// Every field starts at MinValue, the value the constructor's key check treats as
            /// unsaved.
            /// </summary>
            public Int32 IDRow = System.Int32.MinValue;
            public Int32 IDOrderGiftRange = System.Int32.MinValue;
            public Int32 IDProduct = System.Int32.MinValue;
            public Int32 Ordering = System.Int32.MinValue;
        }


    }
}
