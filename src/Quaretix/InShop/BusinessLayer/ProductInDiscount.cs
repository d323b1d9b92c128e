/*
 * Models one link between a product and a discount as a row with its own IDRow key. The
 * constructor that takes both objects loads the existing row by the discount and product foreign
 * keys, or prepares a new insert when requested. On save, an unsaved or changed discount is saved
 * first and its key copied into the link. On delete, certain relational discount types are deleted
 * together with the link.
 */
using System;
using System.Web;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;



namespace Quaretix.InShop.BusinessLayer
{
    [Serializable()]
    public class ProductInDiscountAttributes : BaseAttributes 
    {
        /// <summary>
        /// int.MinValue marks an ID that has not been assigned.
        /// </summary>
        public int IDRow = int.MinValue;
        public int IDDiscount = int.MinValue;
        public int IDProduct = int.MinValue;
        
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

    }
    

    public class ProductInDiscount : BaseBusinessObject
    {
        private ProductInDiscountAttributes _Attributes = new ProductInDiscountAttributes();
        private Product _Product = null;
        private Discount _Discount = null;

        public int IDDiscount { get { CheckAttributes("IDDiscount"); return _Attributes.IDDiscount; } }
        public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }

        public Product Product
        {
            // The value GetPropertyValue returns, looked up through IDProduct, is stored back into
            // _Product.
            get { return _Product = GetPropertyValue("Product", _Product, IDProduct);}
            internal set { _Product = SetProperty(
                _Product,
                value,
                ref _Attributes.IDProduct,
                value != null ? value.IDProduct : int.MinValue); }
                
        }

        public Discount Discount
        {
            get { return _Discount = GetPropertyValue("Discount", _Discount, IDDiscount); }
            internal set
            { _Discount  = SetProperty(
                _Discount,
                value,
                ref _Attributes.IDDiscount,
                value!=null ? value.IDDiscount : int.MinValue); }
            
        }
        
        public ProductInDiscount(BusinessCore inBusinessCore, int PrimaryKey): base(inBusinessCore, PrimaryKey) {}
        
        public ProductInDiscount(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) 
            : base(inBusinessCore, Data, Property) {}
        
        public ProductInDiscount(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

        public ProductInDiscount(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos,
                                 BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ProductInDiscount(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos,
                                 object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ProductInDiscount(BusinessCore inBusinessCore, Product inProduct, Discount inDiscount, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both objects are required; a null either way throws ENullObject.
            if (inProduct == null || inDiscount == null) 
                throw new Misc.Exceptions.ENullObject();
            // int.MinValue means that object has no database key yet, so a lookup by foreign keys
            // is possible only when both are saved.
            if (inProduct.PrimaryKey != int.MinValue && inDiscount.PrimaryKey != int.MinValue)
            {
                string[] keys= { "intIDDiscount", "intIDProduct" };
                // Values are in the same order as the keys: discount first, then product.
                object[] values = { inDiscount.PrimaryKey, inProduct.PrimaryKey };
                try
                {
                    LoadByForeignKeys(keys, values);
                }
                catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                {
                    // With CreateNewIfNotExists false, a missing row is not an error here and the
                    // object stays unloaded.
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, inDiscount);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, inDiscount);
            else
                throw new Misc.Exceptions.EObjectNotInserted();
         }
        
        private void CreateNew(Product inProduct, Discount inDiscount)
        {
            _Discount = inDiscount;
            _Product = inProduct;
            _Attributes.IDDiscount = inDiscount.PrimaryKey;
            _Attributes.IDProduct = inProduct.PrimaryKey;
            // Marking the state INSERTED makes the next save insert this link row.
            _SaveState = EnumSaveState.INSERTED;
        }
        
        protected override MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The discount is saved first, so a newly inserted discount has a key before the link
            // row stores IDDiscount.
            if (_Discount != null && (
                _Discount.SaveState == EnumSaveState.INSERTED ||
                _Discount.SaveState == EnumSaveState.UPDATED ))
            {
                _Discount.Save();
                _Attributes.IDDiscount = _Discount.PrimaryKey;
            }
            base.SaveAttrs(CheckVersion);
        }
        
        /// <summary>
        /// Smaze objekt, pokud je povoleno esej automaticky smaze i slevu, ke ktere je asociovan
        /// </summary>
        protected override void Delete(bool ForceDelete)
        {
            // Applies only to the SetRel, DiscRel and PostfreeRel discount types, and only when
            // this link is already marked as deleted or force-deleted.
            if (this.Discount != null &&
                (this.Discount.DiscountType == (int)EnumDiscountType.SetRel ||
                this.Discount.DiscountType == (int)EnumDiscountType.DiscRel ||
                this.Discount.DiscountType == (int)EnumDiscountType.PostfreeRel) &&
                (SaveState == EnumSaveState.DELETED || 
                SaveState == EnumSaveState.FORCEDELETED) 
                )
            {
                // Uses the same ForceDelete flag as the link, then saves the discount before the
                // link itself is deleted.
                this.Discount.SignedAsDeleted(ForceDelete);
                this.Discount.Save();
            }
            base.Delete(ForceDelete);
        }

    }

}
