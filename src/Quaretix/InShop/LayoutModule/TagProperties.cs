using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    public class TagPropertiesAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagProperties;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTagProperties = Value;
        }

        public int IDTagProperties = int.MinValue;
        public int IDTag = int.MinValue;
        public string Name = string.Empty;
        public string strType = string.Empty;
        public bool LangDependant = false;
        public string DefaultValue = string.Empty;
        public string Description = string.Empty;
        public string TextID = string.Empty;
        public bool IsDefault = false;
        public bool ManagerHidden = false;
        public string strPossibleValues = string.Empty;
    }

    [Serializable]
    public class TagProperties : BaseBusinessObject
    {
        private TagPropertiesAttributes _Attributes = new TagPropertiesAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertiesAttributes();
        }

        public TagProperties(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagProperties(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagProperties(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
        }
        public int IDTag
        {
            get { CheckAttributes("IDTag"); return _Attributes.IDTag; }
            set { _Attributes.IDTag = SetAttrribute(ref _Attributes.IDTag, value); }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public string strType
        {
            get { CheckAttributes("strType"); return _Attributes.strType; }
            set { _Attributes.strType = SetAttrribute(ref _Attributes.strType, value); }
        }
        public bool LangDependant
        {
            get { CheckAttributes("LangDependant"); return _Attributes.LangDependant; }
            set { _Attributes.LangDependant = SetAttrribute(ref _Attributes.LangDependant, value); }
        }
        /// <summary>
        /// Default converted to the property's type (an empty default gives the type's empty value);
        /// stored as invariant text.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                CheckAttributes("DefaultValue");
                Type type = Type;
                if (type == null) return _Attributes.DefaultValue;
                return StaticFunctions.ConvertToSystemType(_Attributes.DefaultValue == string.Empty && type != typeof(string) ? null : _Attributes.DefaultValue, type);
            }
            set { _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)); }
        }
        public string Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }
        public string TextID
        {
            get { CheckAttributes("TextID"); return _Attributes.TextID; }
            set { _Attributes.TextID = SetAttrribute(ref _Attributes.TextID, value); }
        }
        public bool IsDefault
        {
            get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }
        public bool ManagerHidden
        {
            get { CheckAttributes("ManagerHidden"); return _Attributes.ManagerHidden; }
            set { _Attributes.ManagerHidden = SetAttrribute(ref _Attributes.ManagerHidden, value); }
        }
        public string strPossibleValues
        {
            get { CheckAttributes("strPossibleValues"); return _Attributes.strPossibleValues; }
            set { _Attributes.strPossibleValues = SetAttrribute(ref _Attributes.strPossibleValues, value); }
        }

        private TagPropertyLangValueCollection _TagPropertyLangValues;
        public TagPropertyLangValueCollection TagPropertyLangValues
        {
            get
            {
                if (_TagPropertyLangValues == null) _TagPropertyLangValues = new TagPropertyLangValueCollection(_BusinessCore, "TagPropertyLangValueCollection", this);
                return _TagPropertyLangValues;
            }
        }

        private TagPropertiesValuesCollection _TagPropertiesValues;
        public TagPropertiesValuesCollection TagPropertiesValues
        {
            get
            {
                if (_TagPropertiesValues == null) _TagPropertiesValues = new TagPropertiesValuesCollection(_BusinessCore, "TagPropertiesValuesCollection", this);
                return _TagPropertiesValues;
            }
        }

        private TagPropertiesDefValueForTemplateCollection _DefaultValuesForTemplates;
        public TagPropertiesDefValueForTemplateCollection DefaultValuesForTemplates
        {
            get
            {
                if (_DefaultValuesForTemplates == null) _DefaultValuesForTemplates = new TagPropertiesDefValueForTemplateCollection(_BusinessCore, "TagPropertiesDefValueForTemplateCollection", this);
                return _DefaultValuesForTemplates;
            }
        }

        /// <summary>
        /// Name of the property this one depends on, set by the Designer from the tag hints (not
        /// stored).
        /// </summary>
        public string DependsOn { get; set; }

        /// <summary>
        /// Values of the DependsOn property that enable this one (not stored).
        /// </summary>
        public string[] EnabledForValues { get; set; }

        public bool IsRequired { get; set; }

        /// <summary>
        /// Possible values the used templates allow, in the strPossibleValues form; null allows
        /// all (not stored).
        /// </summary>
        public string AllowedValues { get; set; }

        public bool IsAllowedValue(string value)
        {
            if (AllowedValues == null) return true;
            foreach (string[] item in SplitPossibleValues(AllowedValues))
                if (item[0] == value) return true;
            return false;
        }

        /// <summary>
        /// Whether the possible value at the index (position in strPossibleValues) is allowed.
        /// </summary>
        public bool IsAllowedValue(int index)
        {
            return IsAllowedValue(SplitPossibleValues(strPossibleValues)[index][0]);
        }

        private List<TagProperties> _DependentProperties = null;
        /// <summary>
        /// Properties depending on this one; null until one is added.
        /// </summary>
        public List<TagProperties> DependentProperties
        {
            get { return _DependentProperties; }
        }

        public void AddDependent(TagProperties property)
        {
            if (_DependentProperties == null) _DependentProperties = new List<TagProperties>();
            if (!_DependentProperties.Contains(property)) _DependentProperties.Add(property);
        }

        /// <summary>
        /// True when a value is set that the template set's possible values do not allow.
        /// </summary>
        public bool IsInvalidValue(TemplateSet templateSet)
        {
            TagPropertiesValues value = TagValue;
            TagPropertiesDefValueForTemplate forTemplate = GetDefaultForTemplate(templateSet);
            if (value == null || forTemplate == null || string.IsNullOrEmpty(forTemplate.strPossibleValues)) return false;
            return !IsPossibleValue(forTemplate.strPossibleValues, StaticFunctions.ConvertToSystemType(value.Value, Type), Type);
        }

        /// <summary>
        /// Adds a language value of the active profile for the language unless one exists; it
        /// starts with the property's default.
        /// </summary>
        public void EnsureLanguage(Language language)
        {
            int idProfile = _BusinessCore.ActiveProfile == null ? int.MinValue : _BusinessCore.ActiveProfile.PrimaryKey;
            if (TagPropertyLangValues.Find(idProfile, language.IDLanguage) == null)
                TagPropertyLangValues.SetTagPropertyLangValue(IDTagProperties, language.IDLanguage, idProfile, DefaultValue, Type);
        }

        public void EnsureDefaultLanguage()
        {
            EnsureLanguage(_BusinessCore.GetLanguage(_BusinessCore.GetDefaultLanguageID()));
        }

        /// <summary>
        /// Removes the value row stored for the profile.
        /// </summary>
        public void RemoveValueForProfile(int IDProfile)
        {
            for (int i = 0; i < TagPropertiesValues.Count; i++)
            {
                if (TagPropertiesValues[i].IDProfile == IDProfile)
                {
                    TagPropertiesValues.Remove(i);
                    return;
                }
            }
        }

        private Tag _TagItem = null;
        /// <summary>
        /// Tag the property belongs to.
        /// </summary>
        public Tag TagItem
        {
            get { return _TagItem = GetPropertyValue("TagItem", _TagItem, IDTag); }
            set
            {
                _TagItem = value;
                _Attributes.IDTag = SetAttrribute(ref _Attributes.IDTag, value == null ? int.MinValue : value.IDTag);
            }
        }

        /// <summary>
        /// New value row of the property for the active profile, added to TagPropertiesValues.
        /// </summary>
        public TagPropertiesValues CreateTagPropertiesValue()
        {
            TagPropertiesValues value = new TagPropertiesValues(_BusinessCore);
            value.IDTagProperties = IDTagProperties;
            Profile profile = _BusinessCore.ActiveProfile as Profile;
            if (profile != null) value.IDProfile = profile.IDProfile;
            TagPropertiesValues.Add(value);
            return value;
        }

        /// <summary>
        /// System type of the property: strType up to '/', e.g. "System.String/FileName".
        /// </summary>
        public Type Type
        {
            get
            {
                string typeStr = strType;
                int i = typeStr.IndexOf('/');
                if (i >= 0) typeStr = typeStr.Substring(0, i);
                return Type.GetType(typeStr);
            }
        }

        /// <summary>
        /// Value set for the active profile, else the one set for no profile; null when neither.
        /// </summary>
        public TagPropertiesValues TagValue
        {
            get
            {
                Profile profile = _BusinessCore.ActiveProfile as Profile;
                int idProfile = profile == null ? int.MinValue : profile.IDProfile;
                TagPropertiesValues common = null;
                for (int i = 0; i < TagPropertiesValues.Count; i++)
                {
                    TagPropertiesValues value = TagPropertiesValues[i];
                    if (value.IDProfile == idProfile) return value;
                    if (value.IDProfile == int.MinValue) common = value;
                }
                return common;
            }
        }

        /// <summary>
        /// Default of the property for the template set; null when the set has none.
        /// </summary>
        public TagPropertiesDefValueForTemplate GetDefaultForTemplate(TemplateSet templateSet)
        {
            if (templateSet != null)
            {
                for (int i = 0; i < DefaultValuesForTemplates.Count; i++)
                    if (DefaultValuesForTemplates[i].IDTemplateSet == templateSet.IDTemplateSet)
                        return DefaultValuesForTemplates[i];
            }
            return null;
        }

        /// <summary>
        /// Default of the property for the template set, else its own default.
        /// </summary>
        public string GetDefaultValue(TemplateSet templateSet)
        {
            TagPropertiesDefValueForTemplate forTemplate = GetDefaultForTemplate(templateSet);
            CheckAttributes("DefaultValue");
            return forTemplate != null ? forTemplate.DefaultValue : _Attributes.DefaultValue;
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
                foreach (string[] item in TagProperties.SplitPossibleValues(strPossibleValues))
                    values.Add(StaticFunctions.ConvertToSystemType(item[0], Type));
                return values;
            }
        }

        /// <summary>
        /// Texts of the possible values, in the same order.
        /// </summary>
        public List<string> PossibleTexts
        {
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
            List<object> values = PossibleValues;
            List<string> texts = PossibleTexts;
            for (int i = 0; i < values.Count; i++)
                if (object.Equals(values[i], value)) return texts[i];
            return Convert.ToString(value);
        }

        /// <summary>
        /// Items of a possible-values text as { value, text }.
        /// </summary>
        internal static List<string[]> SplitPossibleValues(string possibleValues)
        {
            List<string[]> items = new List<string[]>();
            if (string.IsNullOrEmpty(possibleValues)) return items;
            foreach (string item in possibleValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = StaticFunctions.SplitNameValue(item);
                items.Add(new string[] { pair[0].Trim(), pair.Length < 2 || pair[1].Length == 0 ? pair[0].Trim() : pair[1] });
            }
            return items;
        }

        /// <summary>
        /// Set value (or the default) converted to the property's type.
        /// </summary>
        public object GetTagPropertyValue()
        {
            TagPropertiesValues value = TagValue;
            return StaticFunctions.ConvertToSystemType(value != null ? value.Value : DefaultValue, Type);
        }

        /// <summary>
        /// Whether the value is one of the possible values (see PossibleValues).
        /// </summary>
        public static bool IsPossibleValue(string possibleValues, object value, Type type)
        {
            if (string.IsNullOrEmpty(possibleValues)) return true;
            foreach (string[] possible in SplitPossibleValues(possibleValues))
            {
                object p = StaticFunctions.ConvertToSystemType(possible[0], type);
                if (object.Equals(p, value)) return true;
            }
            return false;
        }
    }
}
