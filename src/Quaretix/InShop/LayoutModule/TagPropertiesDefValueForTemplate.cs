/*
 * A TagPropertiesDefValueForTemplate row holds one tag property's default text and its list of
 * possible values for one template set. It is linked to the property through IDTagProperties and
 * to the set through IDTemplateSet. TagProperties.GetDefaultForTemplate picks the first row whose
 * IDTemplateSet matches. GetDefaultValue then returns this row's DefaultValue as it is, and
 * IsInvalidValue checks the current value against this row's strPossibleValues. The possible-value
 * lists here are parsed from this row's text but converted with the linked property's Type.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    public class TagPropertiesDefValueForTemplateAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagPropertiesDefValueForTemplate;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTagPropertiesDefValueForTemplate = Value;
        }

        /// <summary>
        /// The primary key of the record; like the other keys, it is int.MinValue until set.
        /// </summary>
        public int IDTagPropertiesDefValueForTemplate = int.MinValue;
        public int IDTagProperties = int.MinValue;
        /// <summary>
        /// This field is compared with TemplateSet.IDTemplateSet when a template set's row is
        /// looked up.
        /// </summary>
        public int IDTemplateSet = int.MinValue;
        /// <summary>
        /// This is raw text: GetDefaultValue returns it unconverted, unlike
        /// TagProperties.DefaultValue, which converts its own default to the property's type.
        /// </summary>
        public string DefaultValue = string.Empty;
        /// <summary>
        /// An empty list here makes IsInvalidValue return false, so any value counts as valid for
        /// this template set.
        /// </summary>
        public string strPossibleValues = string.Empty;
    }

    [Serializable]
    public class TagPropertiesDefValueForTemplate : BaseBusinessObject
    {
        private TagPropertiesDefValueForTemplateAttributes _Attributes = new TagPropertiesDefValueForTemplateAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertiesDefValueForTemplateAttributes();
        }

        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDTagPropertiesDefValueForTemplate
        {
            get { CheckAttributes("IDTagPropertiesDefValueForTemplate"); return _Attributes.IDTagPropertiesDefValueForTemplate; }
        }
        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
            set { _Attributes.IDTagProperties = SetAttrribute(ref _Attributes.IDTagProperties, value); }
        }
        public int IDTemplateSet
        {
            get { CheckAttributes("IDTemplateSet"); return _Attributes.IDTemplateSet; }
            set { _Attributes.IDTemplateSet = SetAttrribute(ref _Attributes.IDTemplateSet, value); }
        }
        public string DefaultValue
        {
            get { CheckAttributes("DefaultValue"); return _Attributes.DefaultValue; }
            set { _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, value); }
        }
        public string strPossibleValues
        {
            get { CheckAttributes("strPossibleValues"); return _Attributes.strPossibleValues; }
            set { _Attributes.strPossibleValues = SetAttrribute(ref _Attributes.strPossibleValues, value); }
        }

        private TagProperties _TagProperties = null;
        public TagProperties TagProperties
        {
            // There is no setter, so the link to the property comes only from IDTagProperties. The
            // loaded object is cached in the field.
            get { return _TagProperties = GetPropertyValue("TagProperties", _TagProperties, IDTagProperties); }
        }

        /// <summary>
        /// Possible values from strPossibleValues: ';'-separated items "value" or "value=text",
        /// values converted to the property's type.
        /// </summary>
        public List<object> PossibleValues
        {
            get
            {
                List<object> values = new List<object>();
                // Items are split on ';', and empty entries are dropped. Each value is trimmed,
                // and an item with no text or empty text uses its trimmed value as its text. For
                // example, "a; b=Bee" gives {a, a} and {b, Bee}.
                foreach (string[] item in TagProperties.SplitPossibleValues(strPossibleValues))
                    values.Add(StaticFunctions.ConvertToSystemType(item[0], TagProperties.Type));
                return values;
            }
        }

        /// <summary>
        /// Texts of the possible values, in the same order.
        /// </summary>
        public List<string> PossibleTexts
        {
            // This list is built from the same split as PossibleValues, so the index of each text
            // matches the index of its value.
            get
            {
                List<string> texts = new List<string>();
                foreach (string[] item in TagProperties.SplitPossibleValues(strPossibleValues))
                    texts.Add(item[1]);
                return texts;
            }
        }

        /// <summary>
        /// Text of the possible value equal to the value, else the value itself as text.
        /// </summary>
        public string GetValueText(object value)
        {
            // Both lists are rebuilt from strPossibleValues on each call.
            List<object> values = PossibleValues;
            List<string> texts = PossibleTexts;
            // object.Equals compares the converted value with the argument, so the types must
            // agree. With an Int32 list, 2 finds "Two", but the string "2" finds nothing and comes
            // back as "2". A null argument that matches nothing gives an empty string.
            for (int i = 0; i < values.Count; i++)
                if (object.Equals(values[i], value)) return texts[i];
            return Convert.ToString(value);
        }
    }

    public class TagPropertiesDefValueForTemplateCollection : BasicCollection
    {
        public TagPropertiesDefValueForTemplateCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagPropertiesDefValueForTemplateCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagPropertiesDefValueForTemplateCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// The indexer hides the base indexer and casts each item to
        /// TagPropertiesDefValueForTemplate.
        /// </summary>
        public new TagPropertiesDefValueForTemplate this[int index]
        {
            get { return (TagPropertiesDefValueForTemplate)this.GetObject(index); }
        }
    }
}
