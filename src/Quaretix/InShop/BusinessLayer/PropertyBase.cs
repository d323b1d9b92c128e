/*
 * PropertyBase wraps one PropertyBaseAttributes record: a type code plus interval, date and number
 * ranges, defaults and charges. Each getter calls CheckAttributes with its own property name
 * before it reads. Each setter stores what SetAttrribute returns, so the base class records the
 * change. The default text value is loaded lazily by its ID. The owned text-value collection is
 * created on first access and saved after the base attributes.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using System.ComponentModel.Design.Serialization;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyBase : BaseBusinessObject
    {
        /// <summary>
        /// Created eagerly, and this class provides no CreateAttributes override.
        /// </summary>
        private PropertyBaseAttributes _Attributes = new PropertyBaseAttributes();
        /// <summary>
        /// Static, so one value is shared by every PropertyBase instance.
        /// </summary>
        private static string _primaryKeyLabelLower;

        #region Vlastnosti
        public Int32 IDPropertyBase
        {
            // This is the only getter that reads without calling CheckAttributes first.
            get { return _Attributes.IDPropertyBase; }
        }

        public Int16 Type
        {
            get { CheckAttributes("Type"); return _Attributes.Type; }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); }
        }

        public Double IntervalStep
        {
            get { CheckAttributes("IntervalStep"); return _Attributes.IntervalStep; }
            set { _Attributes.IntervalStep = SetAttrribute(ref _Attributes.IntervalStep, value); }
        }


        public Double IntervalStepExtraCharge
        {
            get { CheckAttributes("IntervalStepExtraCharge"); return _Attributes.IntervalStepExtraCharge; }
            set { _Attributes.IntervalStepExtraCharge = SetAttrribute(ref _Attributes.IntervalStepExtraCharge, value); }
        }

        public Double InitialCharge
        {
            get { CheckAttributes("InitialCharge"); return _Attributes.InitialCharge; }
            set { _Attributes.InitialCharge = SetAttrribute(ref _Attributes.InitialCharge, value); }
        }

        public DateTime DateFrom
        {
            get { CheckAttributes("DateFrom"); return _Attributes.DateFrom; }
            set { _Attributes.DateFrom = SetAttrribute(ref _Attributes.DateFrom, value); }
        }

        public DateTime DateTo
        {
            get { CheckAttributes("DateTo"); return _Attributes.DateTo; }
            set { _Attributes.DateTo = SetAttrribute(ref _Attributes.DateTo, value); }
        }

        public Double DateStep
        {
            get { CheckAttributes("DateStep"); return _Attributes.DateStep; }
            set { _Attributes.DateStep = SetAttrribute(ref _Attributes.DateStep, value); }
        }

        public Double NumberFrom
        {
            get { CheckAttributes("NumberFrom"); return _Attributes.NumberFrom; }
            set { _Attributes.NumberFrom = SetAttrribute(ref _Attributes.NumberFrom, value); }
        }

        public Double NumberTo
        {
            get { CheckAttributes("NumberTo"); return _Attributes.NumberTo; }
            set { _Attributes.NumberTo = SetAttrribute(ref _Attributes.NumberTo, value); }
        }

        public Double NumberStep
        {
            get { CheckAttributes("NumberStep"); return _Attributes.NumberStep; }
            set { _Attributes.NumberStep = SetAttrribute(ref _Attributes.NumberStep, value); }
        }

        public DateTime DefaultDate
        {
            get { CheckAttributes("DefaultDate"); return _Attributes.DefaultDate; }
            set { _Attributes.DefaultDate = SetAttrribute(ref _Attributes.DefaultDate, value); }
        }

        public Double DefaultNumber
        {
            get { CheckAttributes("DefaultNumber"); return _Attributes.DefaultNumber; }
            set { _Attributes.DefaultNumber = SetAttrribute(ref _Attributes.DefaultNumber, value); }
        }

        public Boolean DefaultBool
        {
            get { CheckAttributes("DefaultBool"); return _Attributes.DefaultBool; }
            set { _Attributes.DefaultBool = SetAttrribute(ref _Attributes.DefaultBool, value); }
        }

        public Int32 IDDefaultPropertyTextValue
        {
            // Read-only, so the ID can change only when DefaultPropertyTextValue is set.
            get { CheckAttributes("IDDefaultPropertyTextValue"); return _Attributes.IDDefaultPropertyTextValue; }
        }

        private PropertyTextValue _DefaultPropertyTextValue = null;
        public PropertyTextValue DefaultPropertyTextValue
        {
            // Loaded by IDDefaultPropertyTextValue on first access and kept in the field for later
            // reads.
            get { return _DefaultPropertyTextValue = GetPropertyValue("DefaultPropertyTextValue", _DefaultPropertyTextValue, IDDefaultPropertyTextValue); }
            // Assigning null stores Int32.MinValue as the ID; otherwise the value's
            // IDPropertyTextValue is stored by reference into the attributes.
            set { _DefaultPropertyTextValue = SetProperty(_DefaultPropertyTextValue, value, ref _Attributes.IDDefaultPropertyTextValue, value != null ? value.IDPropertyTextValue : Int32.MinValue); }
        }
        #endregion

        #region Kolekce
        private PropertyTextValueCollection _PropertyTextValueCollection = null;
        public PropertyTextValueCollection PropertyTextValueCollection
        {
            get
            {
                // Declared with the base collection type but created as
                // PropertyTextValueForPropertyCollection, with this property as owner.
                if (_PropertyTextValueCollection == null)
                    _PropertyTextValueCollection = new PropertyTextValueForPropertyCollection(_BusinessCore, "PropertyTextValueCollection", this);
                return _PropertyTextValueCollection;
            }
        }
        #endregion
        public PropertyBase(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public PropertyBase(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property) { }
        /// <summary>
        /// Internal, so only code in this assembly can create a PropertyBase that has no primary
        /// key.
        /// </summary>
        internal PropertyBase(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        #region metody
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #region overrides
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.PropertyBase;
        }

        protected override void SaveAttrs(Boolean CheckVersion)
        {
            // Base attributes are saved before the collection; a collection that was never
            // accessed is skipped.
            base.SaveAttrs(CheckVersion);
            if (_PropertyTextValueCollection != null)
                _PropertyTextValueCollection.SaveCollection(CheckVersion);
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // After the first non-empty label is stored, later calls return it without calling the
            // base class.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
        #endregion
        #endregion
    }
}
