/*
 * A TagPropertiesValues row stores one tag property's value as text for one profile. IDProfile is
 * int.MinValue for the common row that applies when no profile has its own row.
 * TagProperties.TagValue picks the active profile's row and otherwise falls back to that common
 * row. GetTagPropertyValue then converts the row's text to the property's type. Writes through
 * Value always store culture-invariant text.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TagPropertiesValuesAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagPropertiesValues;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTagPropertiesValues = Value;
        }

        /// <summary>
        /// The primary key of the record; it stays int.MinValue until set.
        /// </summary>
        public int IDTagPropertiesValues = int.MinValue;
        public int IDTagProperties = int.MinValue;
        /// <summary>
        /// A row with int.MinValue here is the common row. CreateTagPropertiesValue leaves that
        /// value when there is no active Profile.
        /// </summary>
        public int IDProfile = int.MinValue;
        public string strValue = string.Empty;
    }

    [Serializable]
    public class TagPropertiesValues : BaseBusinessObject
    {
        private TagPropertiesValuesAttributes _Attributes = new TagPropertiesValuesAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertiesValuesAttributes();
        }

        public TagPropertiesValues(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagPropertiesValues(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagPropertiesValues(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDTagPropertiesValues
        {
            get { CheckAttributes("IDTagPropertiesValues"); return _Attributes.IDTagPropertiesValues; }
        }
        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
            set { _Attributes.IDTagProperties = SetAttrribute(ref _Attributes.IDTagProperties, value); }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public string strValue
        {
            get { CheckAttributes("strValue"); return _Attributes.strValue; }
            set { _Attributes.strValue = SetAttrribute(ref _Attributes.strValue, value); }
        }

        /// <summary>
        /// The value as stored (text); a value set is stored as invariant text.
        /// </summary>
        public object Value
        {
            // The getter returns the stored string unconverted; converting it to the property's
            // type is left to the caller.
            get { return strValue; }
            // Setting 1.5 stores "1.5" under any culture, and setting null stores an empty string.
            set { strValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
        }
    }

    public class TagPropertiesValuesCollection : BasicCollection
    {
        public TagPropertiesValuesCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagPropertiesValuesCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagPropertiesValuesCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// The indexer hides the base indexer and casts each item to TagPropertiesValues.
        /// </summary>
        public new TagPropertiesValues this[int index]
        {
            get { return (TagPropertiesValues)this.GetObject(index); }
        }
    }
}
