/*
 * Represents a property set on one product, with its ordering, flags, charges and parameter
 * values. ProductPropertyRefinementAttributes holds the stored row; ProductPropertyRefinement
 * exposes it through getters that call CheckAttributes and setters that pass the field to
 * SetAttrribute. The chosen text values sit in a lazily built
 * ProductPropertyTextValueRefinementCollection, one of which can be the default, and setting a
 * default text value reuses an existing entry before creating one. On save the row is written
 * before that collection, and any change in the collection marks the object as UPDATED.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Serializable row of the refinement; int.MinValue, null and DATETIME_NULL_VALUE are the
    /// initial values of fields not yet set.
    /// </summary>
    [Serializable]
    public class ProductPropertyRefinementAttributes : BaseAttributes
    {
        public int IDProductPropertyRefinement = int.MinValue;
        public int IDProduct = int.MinValue;
        public int IDProperty = int.MinValue;
        public int Ordering = int.MinValue;
        public bool Selectable = false;
        public bool MustChoose = false;
        /// <summary>
        /// The double fields start at int.MinValue converted to double, that is -2147483648.0, not
        /// at double.MinValue.
        /// </summary>
        public double IntervalStep = int.MinValue;
        public double IntervalStepExtraCharge = int.MinValue;
        public double InitialCharge = int.MinValue;
        public double NumberFrom = int.MinValue;
        public DateTime DateFrom = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// Key of the default text-value refinement; it changes only through the
        /// DefaultProductPropertyTextValueRefinement setter, since the matching property has no
        /// setter.
        /// </summary>
        public int IDDefaultProductPropertyTextValueRefinement = int.MinValue;
        /// <summary>
        /// The four object fields carry values of any type and start as null.
        /// </summary>
        public object DefaultValue = null;
        public object ParamValue = null;
        public object MinParamValue = null;
        public object MaxParamValue = null;

        public override int GetPrimaryKey()
        {
            return IDProductPropertyRefinement;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDProductPropertyRefinement = Value;
        }
    }

    /// <summary>
    /// A property set on a product: a parameter with its value, or a selectable property with
    /// its charges and default.
    /// </summary>
    public class ProductPropertyRefinement : BaseBusinessObject
    {
        /// <summary>
        /// Returns the key field directly, without the CheckAttributes call the other getters make.
        /// </summary>
        public int IDProductPropertyRefinement
        {
            get { return _Attributes.IDProductPropertyRefinement; }
        }

        private ProductPropertyRefinementAttributes _Attributes = new ProductPropertyRefinementAttributes();
        /// <summary>
        /// Set by the creating constructor or filled by the lazy Product and Property getters;
        /// SaveAttrs copies their keys into a new row.
        /// </summary>
        private Product _Product;
        private Property _Property;
        private ProductPropertyTextValueRefinement _DefaultProductPropertyTextValueRefinement;
        /// <summary>
        /// Stays null until ProductPropertyTextValueRefinements is first read; SaveAttrs saves it
        /// only once it has been built.
        /// </summary>
        private ProductPropertyTextValueRefinementCollection _ProductPropertyTextValueRefinements;

        #region Constructors

        public ProductPropertyRefinement(BusinessCore inpBussinessCore, int PrimaryKey)
            : base(inpBussinessCore, PrimaryKey)
        {
        }

        public ProductPropertyRefinement(BusinessCore inpBussinessCore, ObjectData Data, string Property)
            : base(inpBussinessCore, Data, Property)
        {
        }

        public ProductPropertyRefinement(BusinessCore inpBussinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inpBussinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// The refinement of the property on the product: a new one (CreateNew), else the stored
        /// one.
        /// </summary>
        public ProductPropertyRefinement(BusinessCore inpBussinessCore, Product inProduct, Property inProperty, bool inSelectable, bool CreateNew)
            : base(inpBussinessCore)
        {
            // The stored row is loaded only when CreateNew is false and both objects already have
            // keys; otherwise a new object is filled from the arguments, even when CreateNew is
            // false. A null product or property fails with a null reference on this line.
            if (!CreateNew && inProduct.IDProduct != int.MinValue && inProperty.IDProperty != int.MinValue)
            {
                // The return leaves the loaded object without references to the passed Product and
                // Property; the getters fetch them by key later.
                LoadByForeignKeys(new string[] { "intIDProduct", "intIDProperty" }, new object[] { inProduct.IDProduct, inProperty.IDProperty });
                return;
            }
            _Product = inProduct;
            _Property = inProperty;
            // The keys may still be int.MinValue here; SaveAttrs copies them again from the held
            // objects before a row in the INSERTED state is written.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDProperty = inProperty.IDProperty;
            _Attributes.Selectable = inSelectable;
        }

        #endregion

        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }

        public int IDProperty
        {
            get
            {
                CheckAttributes("IDProperty");
                return _Attributes.IDProperty;
            }
        }

        /// <summary>
        /// Each settable attribute passes its field by ref to SetAttrribute and stores the returned
        /// value back into that field; the getter calls CheckAttributes with the property name
        /// first.
        /// </summary>
        [ExchangeAttrs(true)]
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
        }

        [ExchangeAttrs(true)]
        public bool Selectable
        {
            get
            {
                CheckAttributes("Selectable");
                return _Attributes.Selectable;
            }
            set { _Attributes.Selectable = SetAttrribute(ref _Attributes.Selectable, value); }
        }

        [ExchangeAttrs(true)]
        public bool MustChoose
        {
            get
            {
                CheckAttributes("MustChoose");
                return _Attributes.MustChoose;
            }
            set { _Attributes.MustChoose = SetAttrribute(ref _Attributes.MustChoose, value); }
        }

        [ExchangeAttrs(true)]
        public double IntervalStep
        {
            get
            {
                CheckAttributes("IntervalStep");
                return _Attributes.IntervalStep;
            }
            set { _Attributes.IntervalStep = SetAttrribute(ref _Attributes.IntervalStep, value); }
        }

        [ExchangeAttrs(true)]
        public double IntervalStepExtraCharge
        {
            get
            {
                CheckAttributes("IntervalStepExtraCharge");
                return _Attributes.IntervalStepExtraCharge;
            }
            set { _Attributes.IntervalStepExtraCharge = SetAttrribute(ref _Attributes.IntervalStepExtraCharge, value); }
        }

        [ExchangeAttrs(true)]
        public double InitialCharge
        {
            get
            {
                CheckAttributes("InitialCharge");
                return _Attributes.InitialCharge;
            }
            set { _Attributes.InitialCharge = SetAttrribute(ref _Attributes.InitialCharge, value); }
        }

        [ExchangeAttrs(true)]
        public double NumberFrom
        {
            get
            {
                CheckAttributes("NumberFrom");
                return _Attributes.NumberFrom;
            }
            set { _Attributes.NumberFrom = SetAttrribute(ref _Attributes.NumberFrom, value); }
        }

        /// <summary>
        /// An unset date holds DBEngine.DATETIME_NULL_VALUE, the value the attributes start with.
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime DateFrom
        {
            get
            {
                CheckAttributes("DateFrom");
                return _Attributes.DateFrom;
            }
            set { _Attributes.DateFrom = SetAttrribute(ref _Attributes.DateFrom, value); }
        }

        public int IDDefaultProductPropertyTextValueRefinement
        {
            get
            {
                CheckAttributes("IDDefaultProductPropertyTextValueRefinement");
                return _Attributes.IDDefaultProductPropertyTextValueRefinement;
            }
        }

        /// <summary>
        /// Declared as object, so a value of any type passes through this class to the row
        /// unchanged.
        /// </summary>
        [ExchangeAttrs(true)]
        public object DefaultValue
        {
            get
            {
                CheckAttributes("DefaultValue");
                return _Attributes.DefaultValue;
            }
            set { _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, value); }
        }

        [ExchangeAttrs(true)]
        public object ParamValue
        {
            get
            {
                CheckAttributes("ParamValue");
                return _Attributes.ParamValue;
            }
            set { _Attributes.ParamValue = SetAttrribute(ref _Attributes.ParamValue, value); }
        }

        [ExchangeAttrs(true)]
        public object MinParamValue
        {
            get
            {
                CheckAttributes("MinParamValue");
                return _Attributes.MinParamValue;
            }
            set { _Attributes.MinParamValue = SetAttrribute(ref _Attributes.MinParamValue, value); }
        }

        [ExchangeAttrs(true)]
        public object MaxParamValue
        {
            get
            {
                CheckAttributes("MaxParamValue");
                return _Attributes.MaxParamValue;
            }
            set { _Attributes.MaxParamValue = SetAttrribute(ref _Attributes.MaxParamValue, value); }
        }

        public Product Product
        {
            // The fetched product is stored in _Product, so later reads and SaveAttrs use the same
            // object.
            get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
        }

        [ExchangeAttrs(true)]
        public Property Property
        {
            get { return _Property = GetPropertyValue("Property", _Property, IDProperty); }
        }

        /// <summary>
        /// Null when no property is found for IDProperty.
        /// </summary>
        public string PropertyName
        {
            get { return Property != null ? Property.Name : null; }
        }

        /// <summary>
        /// The text value chosen by default, or null.
        /// </summary>
        public ProductPropertyTextValueRefinement DefaultProductPropertyTextValueRefinement
        {
            // Read through GetPropertyValue with the stored key, and kept in the field as Product
            // is.
            get { return _DefaultProductPropertyTextValueRefinement = GetPropertyValue("DefaultProductPropertyTextValueRefinement", _DefaultProductPropertyTextValueRefinement, IDDefaultProductPropertyTextValueRefinement); }
            // A null value stores int.MinValue as the key; otherwise the key is the IDRow of the
            // given refinement.
            set { _DefaultProductPropertyTextValueRefinement = SetProperty(_DefaultProductPropertyTextValueRefinement, value, ref _Attributes.IDDefaultProductPropertyTextValueRefinement, value != null ? value.IDRow : int.MinValue); }
        }

        /// <summary>
        /// The text values chosen for the property on the product.
        /// </summary>
        public ProductPropertyTextValueRefinementCollection ProductPropertyTextValueRefinements
        {
            get
            {
                // Built on first read with this object as owner, so the collection holds the text
                // values of this refinement.
                if (_ProductPropertyTextValueRefinements == null)
                    _ProductPropertyTextValueRefinements = new ProductPropertyTextValueRefinementCollection(_BusinessCore, "ProductPropertyTextValueRefinements", this);
                return _ProductPropertyTextValueRefinements;
            }
        }

        /// <summary>
        /// The text value of the default refinement; setting a value adds its refinement when missing.
        /// </summary>
        public PropertyTextValue DefaultPropertyTextValue
        {
            get { return DefaultProductPropertyTextValueRefinement != null ? DefaultProductPropertyTextValueRefinement.PropertyTextValue : null; }
            // A non-null value goes through AddProductPropertyTextValueRefinement, so the default
            // is always an entry of the collection; null clears the default.
            set { DefaultProductPropertyTextValueRefinement = value != null ? AddProductPropertyTextValueRefinement(value) : null; }
        }

        /// <summary>
        /// The refinement of the text value, added when there is none.
        /// </summary>
        public ProductPropertyTextValueRefinement AddProductPropertyTextValueRefinement(PropertyTextValue value)
        {
            // The lookup comes first, so a text value chosen twice yields the same refinement
            // instead of a second entry.
            ProductPropertyTextValueRefinement refinement = ProductPropertyTextValueRefinements.FindByPropertyTextValue(value);
            if (refinement != null)
                return refinement;
            // The new refinement is linked both ways: it points to this object and sits in its
            // collection, and it is saved with it in SaveAttrs.
            refinement = new ProductPropertyTextValueRefinement(_BusinessCore);
            refinement.ProductPropertyRefinement = this;
            refinement.PropertyTextValue = value;
            ProductPropertyTextValueRefinements.Add(refinement);
            return refinement;
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// A new refinement takes the keys of its product and property, which are saved first.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Only for a row not yet inserted are the keys refreshed from the held objects, which
            // may have got their keys after this object was built.
            if (_SaveState == EnumSaveState.INSERTED)
            {
                if (_Product != null) _Attributes.IDProduct = _Product.IDProduct;
                if (_Property != null) _Attributes.IDProperty = _Property.IDProperty;
            }
            // The row goes first, so that it has its key when the text-value refinements pointing
            // at it are saved.
            base.SaveAttrs(CheckVersion);
            if (_ProductPropertyTextValueRefinements != null) _ProductPropertyTextValueRefinements.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState State = base.GetPropertiesState();
            // Any non-UNCHANGED result for the collection turns the state to UPDATED; for example,
            // an unchanged row with one newly added text value reports UPDATED.
            return WriteCollectionToSaveInfos(_ProductPropertyTextValueRefinements, "ProductPropertyTextValueRefinements") == EnumSaveState.UNCHANGED ?
                State : EnumSaveState.UPDATED;
        }
    }
}
