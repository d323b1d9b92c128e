/*
 * Holds one language version of a property's text value, linked to a PropertyTextValue and a
 * Language by ids kept in a PropertyTextValueLangAttributes record. Constructors can load a row by
 * primary key or by the pair of foreign keys. When the pair is missing and the caller allows it,
 * they can instead create a new unsaved row. Related objects are loaded lazily from the stored ids
 * and cached, and assigning one updates the matching id.
 */
using System;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Jazykova verzia textovej hodnoty vlastnosti
    /// </summary>
    public class PropertyTextValueLangAttrs : BaseBusinessObject
    {
        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, int PrimaryKey) :
            base(inBusinessCore, PrimaryKey)
        {
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) :
            base(inBusinessCore, Data, Property)
        {
        }

        internal PropertyTextValueLangAttrs(BusinessCore inBusinessCore) :
            base(inBusinessCore)
        {
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }


        /// <summary>
        /// Loads strictly by the pair of foreign keys; if no row matches, the base lookup's
        /// exception reaches the caller. Passing null for either argument fails when its PrimaryKey
        /// is read.
        /// </summary>
        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyTextValue inPropertyTextValue, Language inLanguage) :
            base(inBusinessCore)
        {
            object[] _Values = { inPropertyTextValue.PrimaryKey, inLanguage.PrimaryKey };
            string[] _FieldNames = { "intIDPropertyTextValue", "intIDLanguage" };
            LoadByForeignKeys(_FieldNames, _Values);
        }

        /// <summary>
        /// Nacita jazykovu verziu textovej hodnoty vlastnosti, ktora k nej patri. Pokial neexistuje a je zadane true tak vytvori novu, inak hodi vynimku
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inPropertyTextValue"></param>
        /// <param name="inLanguage"></param>
        /// <param name="CreateNewIfNotExists">pokial neexistuje zaznam a je true tak sa vytvori novy</param>
        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyTextValue inPropertyTextValue, Language inLanguage, bool CreateNewIfNotExists) :
            base(inBusinessCore)
        {
            // Values and field names match by position: the text value key goes with
            // intIDPropertyTextValue, and the language key goes with intIDLanguage.
            object[] _Values = { inPropertyTextValue.PrimaryKey, inLanguage.PrimaryKey };
            string[] _FieldNames = { "intIDPropertyTextValue", "intIDLanguage" };

            try
            {
                LoadByForeignKeys(_FieldNames, _Values);
            }
            catch (EdbItmNotExists e)
            {
                // Without permission to create, the not-found exception is passed back to the
                // caller.
                if (CreateNewIfNotExists)
                {
                    // The properties cache both objects and set their ids. The ids are then
                    // written directly from the arguments, and INSERTED makes the next save add a
                    // new row.
                    PropertyTextValue = inPropertyTextValue;
                    Language = inLanguage;
                    _Attributes.IDLanguage = inLanguage.IDLanguage;
                    _Attributes.IDPropertyTextValue = inPropertyTextValue.PrimaryKey;
                    _SaveState = EnumSaveState.INSERTED;
                }
                else
                    throw e;
            }
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.PropertyTextValue;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Created by a field initializer, so it exists before any constructor body above uses it.
        /// </summary>
        private PropertyTextValueLangAttributes _Attributes = new PropertyTextValueLangAttributes();
        [ExchangeAttrs(true)]
        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set
            {
                _Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
            }
        }

        public int IDLanguage { get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; } }
        public int IDPropertyTextValue { get { CheckAttributes("IDPropertyTextValue"); return _Attributes.IDPropertyTextValue; } }
        /// <summary>
        /// IDRow is read without CheckAttributes, unlike the other ids.
        /// </summary>
        public int IDRow { get { return _Attributes.IDRow; } }

        private PropertyTextValue _PropertyTextValue;
        /// <summary>
        /// Loaded lazily from IDPropertyTextValue through the base helper and cached; assigning
        /// null stores Int32.MinValue as the id.
        /// </summary>
        public PropertyTextValue PropertyTextValue
        {
            get { return _PropertyTextValue = GetPropertyValue("PropertyTextValue", _PropertyTextValue, IDPropertyTextValue); }
            set
            {
                _PropertyTextValue = SetProperty(_PropertyTextValue, value, ref _Attributes.IDPropertyTextValue, value != null ? value.IDPropertyTextValue : Int32.MinValue);
            }
        }
        private Language _Language;
        [ExchangeAttrs(true)]
        public Language Language
        {
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
            set
            {
                _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : Int32.MinValue);
            }
        }
    }
}
