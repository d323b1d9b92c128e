/*
 * Defines a price band for order gifts. OrderGiftRangeAttributes holds the stored fields, and
 * OrderGiftRange exposes them through properties that call CheckAttributes before reading and
 * store what SetAttrribute returns. Level is cached and found from IDLevel, and the selection type
 * is kept as a short and cast to EnumOrderGiftSelection. Gift products sit in a collection created
 * on first access with the band as owner: AddGiftProduct adds to it without duplicates, and
 * SaveAttrs saves the band before that collection. Two typed collections list the bands and their
 * gift products.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
    /// <summary>
    /// MinOrderPriceWithVat starts at 0, while MaxCount, IDLevel and the product price bounds start
    /// at int.MinValue.
    /// </summary>
    [Serializable]
    public class OrderGiftRangeAttributes : BaseAttributes
    {
        public int IDOrderGiftRange = int.MinValue;
        public bool Enabled = false;
        public double MinOrderPriceWithVat = 0;
        /// <summary>
        /// 0 is EnumOrderGiftSelection.Manual, so a new band selects its gifts by hand.
        /// </summary>
        public short SelectionType = 0;
        public int IDLevel = int.MinValue;
        public int MaxCount = int.MinValue;
        public string Ordering = string.Empty;
        public bool IsDesc = false;
        public bool Random = false;
        public bool IncludeHidden = false;
        public bool IncludeForbidden = false;
        public double MinProductPriceWithVat = int.MinValue;
        public double MaxProductPriceWithVat = int.MinValue;

        /// <summary>
        /// IDOrderGiftRange is the primary key; SetPrimaryKey writes the same field.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDOrderGiftRange;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDOrderGiftRange = Value;
        }
    }

    /// <summary>
    /// Price band of an order giving gifts: from its minimal order price the customer chooses
    /// from the gift products, picked by hand or taken from a level by the rules of the band.
    /// </summary>
    public class OrderGiftRange : BaseBusinessObject
    {
        /// <summary>
        /// The numbers are what SelectionType stores, so renumbering them changes the meaning of
        /// saved bands.
        /// </summary>
        public enum EnumOrderGiftSelection
        {
            Manual = 0,
            Auto = 1
        }

        /// <summary>
        /// Created here and returned by the Attributes override.
        /// </summary>
        private OrderGiftRangeAttributes _Attributes = new OrderGiftRangeAttributes();
        /// <summary>
        /// Cached level, found from IDLevel when first read.
        /// </summary>
        private Level _Level = null;
        /// <summary>
        /// Stays null until GiftProducts is first read.
        /// </summary>
        private OrderGiftProductCollection _GiftProducts = null;

        /// <summary>
        /// Returned without CheckAttributes, unlike the other getters.
        /// </summary>
        public int IDOrderGiftRange
        {
            get { return _Attributes.IDOrderGiftRange; }
        }

        public bool Enabled
        {
            get { CheckAttributes("Enabled"); return _Attributes.Enabled; }
            set { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
        }

        public double MinOrderPriceWithVat
        {
            get { CheckAttributes("MinOrderPriceWithVat"); return _Attributes.MinOrderPriceWithVat; }
            set { _Attributes.MinOrderPriceWithVat = SetAttrribute(ref _Attributes.MinOrderPriceWithVat, value); }
        }

        public EnumOrderGiftSelection SelectionType
        {
            // The short is cast without a check, so a stored value other than 0 or 1 comes back as
            // an unnamed enum value.
            get { CheckAttributes("SelectionType"); return (EnumOrderGiftSelection)_Attributes.SelectionType; }
            set { _Attributes.SelectionType = SetAttrribute(ref _Attributes.SelectionType, (short)value); }
        }

        public int IDLevel
        {
            // Read-only; the key changes only by assigning Level.
            get { CheckAttributes("IDLevel"); return _Attributes.IDLevel; }
        }

        /// <summary>
        /// Level the gifts are taken from when they are selected automatically.
        /// </summary>
        public Level Level
        {
            get { return _Level = GetPropertyValue("Level", _Level, IDLevel); }
            // Assigning null passes int.MinValue as the new key.
            set { _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue); }
        }

        public int MaxCount
        {
            get { CheckAttributes("MaxCount"); return _Attributes.MaxCount; }
            set { _Attributes.MaxCount = SetAttrribute(ref _Attributes.MaxCount, value); }
        }

        /// <summary>
        /// Name of the ordering of automatically selected gifts.
        /// </summary>
        public string Ordering
        {
            get { CheckAttributes("Ordering"); return _Attributes.Ordering; }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
        }

        public bool IsDesc
        {
            get { CheckAttributes("IsDesc"); return _Attributes.IsDesc; }
            set { _Attributes.IsDesc = SetAttrribute(ref _Attributes.IsDesc, value); }
        }

        public bool Random
        {
            get { CheckAttributes("Random"); return _Attributes.Random; }
            set { _Attributes.Random = SetAttrribute(ref _Attributes.Random, value); }
        }

        public bool IncludeHidden
        {
            get { CheckAttributes("IncludeHidden"); return _Attributes.IncludeHidden; }
            set { _Attributes.IncludeHidden = SetAttrribute(ref _Attributes.IncludeHidden, value); }
        }

        public bool IncludeForbidden
        {
            get { CheckAttributes("IncludeForbidden"); return _Attributes.IncludeForbidden; }
            set { _Attributes.IncludeForbidden = SetAttrribute(ref _Attributes.IncludeForbidden, value); }
        }

        public double MinProductPriceWithVat
        {
            get { CheckAttributes("MinProductPriceWithVat"); return _Attributes.MinProductPriceWithVat; }
            set { _Attributes.MinProductPriceWithVat = SetAttrribute(ref _Attributes.MinProductPriceWithVat, value); }
        }

        public double MaxProductPriceWithVat
        {
            get { CheckAttributes("MaxProductPriceWithVat"); return _Attributes.MaxProductPriceWithVat; }
            set { _Attributes.MaxProductPriceWithVat = SetAttrribute(ref _Attributes.MaxProductPriceWithVat, value); }
        }

        /// <summary>
        /// Gift products picked by hand.
        /// </summary>
        public OrderGiftProductCollection GiftProducts
        {
            get
            {
                // Created on first read with this band as owner; until then SaveAttrs skips it.
                if (_GiftProducts == null)
                    _GiftProducts = new OrderGiftProductCollection(_BusinessCore, "GiftProducts", this);
                return _GiftProducts;
            }
        }

        /// <summary>
        /// Adds the product to the gifts of the band; a product already there is returned.
        /// </summary>
        public OrderGiftProduct AddGiftProduct(Product product)
        {
            // Linear search by IDProduct, so product must not be null. For example, when products
            // 5 and 9 are already gifts, adding product 9 returns the existing gift and adds
            // nothing.
            for (int i = 0; i < GiftProducts.Count; i++)
                if (GiftProducts[i].IDProduct == product.IDProduct) return GiftProducts[i];
            // A new gift is linked to this band and the product, then appended to the collection.
            OrderGiftProduct gift = new OrderGiftProduct(_BusinessCore, this, product, true);
            GiftProducts.Add(gift);
            return gift;
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The band is saved first, then its gift products, but only if the collection was ever
            // read.
            base.SaveAttrs(CheckVersion);
            if (_GiftProducts != null) _GiftProducts.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Creates a new, unsaved band.
        /// </summary>
        public OrderGiftRange(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        /// <summary>
        /// Loads the existing band with this key.
        /// </summary>
        public OrderGiftRange(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Builds the band from ObjectData for the named property.
        /// </summary>
        public OrderGiftRange(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    }

    /// <summary>
    /// Price bands of the order gifts.
    /// </summary>
    public class OrderGiftRangeCollection : BasicCollection
    {
        /// <summary>
        /// A typed view: the indexer casts each stored object to OrderGiftRange.
        /// </summary>
        public OrderGiftRangeCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public OrderGiftRangeCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public OrderGiftRange this[int index]
        {
            get { return (OrderGiftRange)GetObject(index); }
        }
    }

    /// <summary>
    /// Gift products of a price band.
    /// </summary>
    public class OrderGiftProductCollection : BasicCollection
    {
        /// <summary>
        /// Takes an owner object, as GiftProducts does with its band.
        /// </summary>
        public OrderGiftProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public OrderGiftProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public OrderGiftProduct this[int index]
        {
            // Each stored object is cast to OrderGiftProduct.
            get { return (OrderGiftProduct)GetObject(index); }
        }
    }
}
