/*
 * Represents one property value chosen for a selected product part and turns it into a surcharge
 * price. SelectedPropertyValue is built from three inputs: a product property refinement, an
 * optional text-value refinement and the raw chosen value. Price picks the surcharge by the
 * property's type code and wraps it in a CalcPrice, using the owning product's default currency
 * and active VAT rate. Interval surcharges start from a charge and add a per-step charge counted
 * over the value's distance from a lower bound. SelectedPropertyValueCollection holds these values
 * for an owner and finds them by refinement ID.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class SelectedPropertyValueAttributes : BaseAttributes
    {
        /// <summary>
        /// int.MinValue marks an ID as not set, so IDProductPropertyTextValue keeps that value when
        /// the constructor gets no text value.
        /// </summary>
        public int IDProductPropertyRefinement = int.MinValue;
        public object SelectedValue = null;
        public int IDProductPropertyTextValue = int.MinValue;

        /// <summary>
        /// The refinement ID doubles as the primary key, so getting or setting the key reads or
        /// writes IDProductPropertyRefinement.
        /// </summary>
        public override int GetPrimaryKey() { return IDProductPropertyRefinement; }
        public override void SetPrimaryKey(int Value) { IDProductPropertyRefinement = Value; }
    }

    public class SelectedPropertyValue : BaseBusinessObject
    {
        private SelectedPropertyValueAttributes _Attributes = new SelectedPropertyValueAttributes();

        private ProductPropertyRefinement _ProductPropertyRefinement = null;
        private ProductPropertyTextValueRefinement _ProductPropertyTextValue;
        SelectedProductPart _SelectedProduct = null;

        public int IDProductPropertyRefinement
        {
            get
            {
                return _Attributes.IDProductPropertyRefinement;
            }
        }

        public object SelectedValue
        {
            get
            {
                return _Attributes.SelectedValue;
            }
        }

        public int IDProductPropertyTextValue
        {
            get
            {
                return _Attributes.IDProductPropertyTextValue;
            }
        }

        public SelectedProductPart SelectedProduct
        {
            get
            {
                return _SelectedProduct;
            }
        }

        public ProductPropertyRefinement ProductPropertyRefinement
        {
            get
            {
                // Returns the cached refinement or lets GetPropertyValue resolve it from
                // IDProductPropertyRefinement, storing the result back in the field for later
                // reads.
                return this._ProductPropertyRefinement = this.GetPropertyValue("ProductPropertyRefinement", this._ProductPropertyRefinement, this.IDProductPropertyRefinement);
            }
        }

        /// <summary>
        /// Pokud je globalni know, pak je to null
        /// </summary>
        public ProductPropertyTextValueRefinement ProductPropertyTextValue
        {
            get
            {
                // Resolves lazily in the same way as ProductPropertyRefinement; with no text value
                // the ID it passes is int.MinValue.
                return _ProductPropertyTextValue = GetPropertyValue("ProductPropertyTextValue", _ProductPropertyTextValue, IDProductPropertyTextValue);
            }
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// inProductPropertyRefinement must not be null, since its ID is read at once. The text
        /// value is optional and its IDRow is recorded only when one is given.
        /// </summary>
        public SelectedPropertyValue(BusinessCore inBusinessCore, SelectedProductPart inSelProduct, ProductPropertyRefinement inProductPropertyRefinement, ProductPropertyTextValueRefinement inProductTextValue, object inSelectedValue)
            : base(inBusinessCore)
        {
            this._ProductPropertyRefinement = inProductPropertyRefinement;
            this._Attributes.IDProductPropertyRefinement = this._ProductPropertyRefinement.IDProductPropertyRefinement;

            if (inProductTextValue != null)
            {
                _ProductPropertyTextValue = inProductTextValue;
                this._Attributes.IDProductPropertyTextValue = this._ProductPropertyTextValue.IDRow;
            }

            _Attributes.SelectedValue = inSelectedValue;
            this._SelectedProduct = inSelProduct;
        }

        public CalcPrice Price
        {
            get
            {
                double _ExtraCharge;
                // The surcharge depends on the property's type code. List (6) and every code not
                // listed use the refinement's InitialCharge, numeric interval (5) is computed from
                // the selected number, and text interval (7) takes ExtraCharge from the text value
                // passed to the constructor.
                switch (_ProductPropertyRefinement.Property.Type)
                {
                    case 6: // List
                        _ExtraCharge = _ProductPropertyRefinement.InitialCharge;
                        break;
                    case 5: // Numeric interval
                        _ExtraCharge = GetExtraPayForNumericInterval();
                        break;
                    case 7: // Text intterval
                        _ExtraCharge = _ProductPropertyTextValue.ExtraCharge;
                        break;
                    default: // Global know
                        _ExtraCharge = _ProductPropertyRefinement.InitialCharge;
                        break;
                }

                // Currency and VAT rate come from the owning product, so SelectedProduct and its
                // Product must be set; the surcharge is assigned as Value before
                // CalculatePricesForVat runs with the same VAT rate.
                var _Price = new CalcPrice(_BusinessCore, SelectedProduct.Product.GetDefaultCurrency(), SelectedProduct.Product.GetActiveVatRateForProduct());
                _Price.Value = _ExtraCharge;
                _Price.CalculatePricesForVat(SelectedProduct.Product.GetActiveVatRateForProduct());

                return _Price;
            }
        }

        /// <summary>
        /// A negative InitialCharge turns on the lower-bounded mode: the result starts from that
        /// charge and adds one step charge per started step above NumberFrom. With InitialCharge
        /// -10, NumberFrom 5, IntervalStep 2, step charge 3 and value 10, the offset is 5 and
        /// Math.Ceiling(2.5) gives 3 steps, so the result is -10 + 9 = -1.
        /// </summary>
        private double GetExtraPayForNumericInterval()
        {
            double rVal = 0;
            int _IntervalStepCounter = 0;
            double selectedValue = Convert.ToDouble(_Attributes.SelectedValue);

            if (this._ProductPropertyRefinement.InitialCharge < 0)
            {
                rVal = this._ProductPropertyRefinement.InitialCharge;
                // An unset NumberFrom leaves the result at InitialCharge alone, with no step
                // charges.
                if (this._ProductPropertyRefinement.NumberFrom != int.MinValue)
                {
                    if (selectedValue < this._ProductPropertyRefinement.NumberFrom)
                    {
                        // Values below the lower bound are rejected with an exception rather than
                        // priced.
                        throw new EPropertyValueOverRange("FromNumber");
                    }
                    else
                    {
                        selectedValue = selectedValue - this._ProductPropertyRefinement.NumberFrom;
                        // Steps are charged only when the step is positive and a step charge is
                        // set, which also keeps the division away from zero.
                        if (_ProductPropertyRefinement.IntervalStep > 0 && _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue)
                        {
                            _IntervalStepCounter = (int)Math.Ceiling(selectedValue / _ProductPropertyRefinement.IntervalStep);
                            rVal = rVal + (_IntervalStepCounter * _ProductPropertyRefinement.IntervalStepExtraCharge);
                        }
                    }
                }
            }
            else
            {
                // With a non-negative InitialCharge the charge itself is not added and steps count
                // from zero. Value 7, step 2 and step charge 3 give Math.Ceiling(3.5) = 4 steps
                // and a result of 12; without a positive step or a set step charge the result is
                // 0.
                if (_ProductPropertyRefinement.IntervalStep > 0 && _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue)
                {
                    _IntervalStepCounter = (int)Math.Ceiling(selectedValue / _ProductPropertyRefinement.IntervalStep);
                    rVal = _IntervalStepCounter * _ProductPropertyRefinement.IntervalStepExtraCharge;
                }
            }
            return rVal;
        }

        /// <summary>
        /// Applies the numeric scheme to a DateTime value. A negative InitialCharge starts the
        /// result, and DateFrom is the lower bound unless it equals DBEngine.DATETIME_NULL_VALUE.
        /// Steps are counted over the offset expressed in ticks.
        /// </summary>
        private double GetExtraPayForDateTimeInterval()
        {
            var rVal = 0.0;
            var _IntervalStepCounter = 0;

            var selectedValue = Convert.ToDateTime(_Attributes.SelectedValue);

            if (this._ProductPropertyRefinement.InitialCharge < 0)
            {
                rVal = this._ProductPropertyRefinement.InitialCharge;
                if (this._ProductPropertyRefinement.DateFrom != DBEngine.DATETIME_NULL_VALUE)
                {
                    if (selectedValue < this._ProductPropertyRefinement.DateFrom)
                        throw new EPropertyValueOverRange("DateFrom");
                    else
                    {
                        // Subtracting DateFrom's ticks leaves the span elapsed since DateFrom as a
                        // DateTime, whose Ticks are then divided by the step.
                        selectedValue = selectedValue.AddTicks(-this._ProductPropertyRefinement.DateFrom.Ticks);
                        if (_ProductPropertyRefinement.IntervalStep > 0 && _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue)
                        {
                            _IntervalStepCounter = (int)Math.Ceiling(selectedValue.Ticks / _ProductPropertyRefinement.IntervalStep);
                            rVal = rVal + (_IntervalStepCounter * _ProductPropertyRefinement.IntervalStepExtraCharge);
                        }
                    }
                }
            }
            else
            {
                if (_ProductPropertyRefinement.IntervalStep > 0 && _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue)
                {
                    _IntervalStepCounter = (int)Math.Ceiling(selectedValue.Ticks / _ProductPropertyRefinement.IntervalStep);
                    rVal = _IntervalStepCounter * _ProductPropertyRefinement.IntervalStepExtraCharge;
                }
            }
            return rVal;
        }
    }

    public class SelectedPropertyValueCollection : BasicCollection
    {
        public SelectedPropertyValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        { }

        /// <summary>
        /// A linear scan that returns the first value whose refinement ID matches, or null when
        /// none does.
        /// </summary>
        public SelectedPropertyValue FindSelectedValue(int IDpropertyRef)
        {
            for (int _Counter = 0; _Counter < this.Count; _Counter++)
            {
                if (this[_Counter].IDProductPropertyRefinement == IDpropertyRef) return this[_Counter];
            }
            return null;
        }

        /// <summary>
        /// Reports the catalogue's price Currency module as the module this collection belongs to.
        /// </summary>
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        /// <summary>
        /// Pritup k jednotlivym itemum
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new SelectedPropertyValue this[int index]
        {
            // Hides the base indexer to return typed items; the cast throws if the stored object
            // is not a SelectedPropertyValue.
            get
            {
                return (SelectedPropertyValue)this.GetObject(index);
            }
        }
    }
}
