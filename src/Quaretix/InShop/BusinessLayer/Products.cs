/*
 * Holds one product base's attributes for one language: names, friendly and old URL paths, page
 * title, description, keywords, ten free text fields and a disabled flag. Each getter calls
 * CheckAttributes with its property name before it reads _Attributes, and each setter passes its
 * value through SetAttrribute. The internal constructor finds the row by its language and product
 * base keys, or builds an unsaved row linked to both. On save, a changed row first gets its auto
 * friendly names from the business core's friendly URL manager. Two exceptions for amount prices
 * are also declared here.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Catalogue;


namespace Quaretix.InShop.BusinessLayer
{
    public class ProductBaseLangAttrs : BaseBusinessObject
    {
        ProductBase _ProductBase;
        Language _Language;

        /// <summary>
        /// Holds the FriendlyName value from before this instance first changed it, and
        /// FriendlyNameChanged compares against it. It is captured only while it is null or empty,
        /// so a later set does not replace an earlier non-empty capture.
        /// </summary>
        string _prevFriendlyName;

        private ProductBaseLangAttrsAttributes _Attributes = new ProductBaseLangAttrsAttributes();

        /// <summary>
        /// Static, so every instance shares this one cached primary key label.
        /// </summary>
        static string _primaryKeyLabelLower;


        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        
        public String Name
        {
            get { CheckAttributes("Name");  return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public String EnhancedName
        {
            get { CheckAttributes("EnhancedName"); return _Attributes.EnhancedName; }
            set { _Attributes.EnhancedName = SetAttrribute(ref _Attributes.EnhancedName, value); }
        }

        public String FriendlyName
        {
            get { CheckAttributes("FriendlyName"); return _Attributes.FriendlyName; }
            // CheckAttributes runs before the capture so that the loaded value is what gets saved
            // as the previous name. For example, if the loaded value is "shoe" and the name is set
            // to "boot", the previous name becomes "shoe"; setting "sneaker" next leaves it at
            // "shoe".
            set { CheckAttributes("FriendlyName");  if (string.IsNullOrEmpty(_prevFriendlyName))
                _prevFriendlyName = _Attributes.FriendlyName;
                
                _Attributes.FriendlyName = SetAttrribute(ref _Attributes.FriendlyName, value); }
        }


        /// <summary>
        /// A plain flag for callers; the code here only stores and returns it.
        /// </summary>
        bool fc;
        public bool AutoFriendlyNameChanged
        {
            get { return fc; }
            set { fc = value; }
        }

        public bool FriendlyNameChanged
        {
            get { return FriendlyName != _prevFriendlyName; }
        }


        public String AutoFriendlyName
        {
            get { CheckAttributes("AutoFriendlyName"); return _Attributes.AutoFriendlyName; }
            set { _Attributes.AutoFriendlyName = SetAttrribute(ref _Attributes.AutoFriendlyName, value); }
        }


        public String OldUrl
        {
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
            set
            {
                // Only a path, and a query if present, is stored, never a full absolute URL.
                string s = getUrlPath(value);
                _Attributes.OldUrl = SetAttrribute(ref _Attributes.OldUrl, s);
            }
        }


        private string getUrlPath(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            else if (!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
                return ensureFirstSlash(url);
            else
            {
                var _u = new Uri(url, UriKind.RelativeOrAbsolute);
                if (!_u.IsAbsoluteUri)
                {
                    return ensureFirstSlash(url);
                }
                else {
                    var result = _u.PathAndQuery;
                    if (result == "/")
                        return string.Empty;
                   
                    result = ensureFirstSlash(result);
                    return result;
                }
            }
        }

        /// <summary>
        /// A lone "/" becomes empty, so a bare root path is never stored; null and empty strings
        /// pass through unchanged.
        /// </summary>
        private static string ensureFirstSlash(string url)
        {
            string result = url;
            if (result == "/")
                return string.Empty;

            if (!string.IsNullOrEmpty(result) && !result.StartsWith("/"))
                result = "/" + result;
            return result;
        }


        public String Title
        {
            get { CheckAttributes("Title"); return _Attributes.Title; }
            set { _Attributes.Title = SetAttrribute(ref _Attributes.Title, value); }
        }


        public String PageDescription
        {
            get { CheckAttributes("PageDescription"); return _Attributes.PageDescription; }
            set { _Attributes.PageDescription = SetAttrribute(ref _Attributes.PageDescription, value); }
        }


        public String Keywords
        {
            get { CheckAttributes("Keywords"); return _Attributes.Keywords; }
            set
            {
                string s = value;
                if (!string.IsNullOrEmpty(value))
                {
                    var ss = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var cache in ss)
                        string.Concat(s, ",", cache.Trim());
                }                

                _Attributes.Keywords = SetAttrribute(ref _Attributes.Keywords, s);
            }
        }


        public String Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }


        public String EnhancedDescription
        {
            get { CheckAttributes("EnhancedDescription"); return _Attributes.EnhancedDescription; }
            set { _Attributes.EnhancedDescription = SetAttrribute(ref _Attributes.EnhancedDescription, value); }
        }


        [ExchangeAttrs(true)]
        public Boolean Disabled
        {
            get { CheckAttributes("Disabled"); return _Attributes.Disabled; }
            set { _Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value); }
        }


        /// <summary>
        /// There is no setter; the key is assigned only through CreateNew or the Language setter.
        /// </summary>
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
        }


        /// <summary>
        /// Like IDLanguage, this key has no setter and is assigned through CreateNew or the
        /// ProductBase setter.
        /// </summary>
        public int IDProductBase
        {
            get { CheckAttributes("IDProductBase"); return _Attributes.IDProductBase; }
        }


        public String Text1
        {
            get { CheckAttributes("Text1"); return _Attributes.Text1; }
            set { _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value); }
        }

        public String Text6
        {
            get { CheckAttributes("Text6"); return _Attributes.Text6; }
            set { _Attributes.Text6 = SetAttrribute(ref _Attributes.Text6, value); }
        }

        public String Text7
        {
            get { CheckAttributes("Text7"); return _Attributes.Text7; }
            set { _Attributes.Text7 = SetAttrribute(ref _Attributes.Text7, value); }
        }

        public String Text8
        {
            get { CheckAttributes("Text8"); return _Attributes.Text8; }
            set { _Attributes.Text8 = SetAttrribute(ref _Attributes.Text8, value); }
        }

        public String Text9
        {
            get { CheckAttributes("Text9"); return _Attributes.Text9; }
            set { _Attributes.Text9 = SetAttrribute(ref _Attributes.Text9, value); }
        }

        public String Text10
        {
            get { CheckAttributes("Text10"); return _Attributes.Text10; }
            set { _Attributes.Text10 =
                SetAttrribute(ref _Attributes.Text10, value); }
        }

        public String Text2
        {
            get { CheckAttributes("Text2"); return _Attributes.Text2; }
            set { _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value); }
        }


        public String Text3
        {
            get { CheckAttributes("Text3"); return _Attributes.Text3; }
            set { _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value); }
        }


        public String Text4
        {
            get { CheckAttributes("Text4"); return _Attributes.Text4; }
            set { _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value); }
        }


        public String Text5
        {
            get { CheckAttributes("Text5"); return _Attributes.Text5; }
            set { _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value); }
        }


        public ProductBase ProductBase
        {
            // The object is resolved through GetPropertyValue from IDProductBase, and the result
            // is cached back into _ProductBase.
            get { return _ProductBase=GetPropertyValue("ProductBase", _ProductBase, IDProductBase); }
            // The assignment takes effect only while the key is still Int32.MinValue, which means
            // unassigned, so a row already bound to a product base cannot be rebound. A null value
            // keeps the key at Int32.MinValue.
            set { if (_Attributes.IDProductBase == Int32.MinValue) _ProductBase = SetProperty(_ProductBase, value, ref _Attributes.IDProductBase, value != null ? value.IDProductBase : Int32.MinValue); }
        }
        
        
        public Language Language
        {
            get { return _Language=GetPropertyValue("Language", _Language, IDLanguage); }
            // As with ProductBase, the language can be set only while IDLanguage is still
            // Int32.MinValue; once bound, the row's language is fixed.
            set { if (_Attributes.IDLanguage == Int32.MinValue) _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : Int32.MinValue); }
        }
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProductBaseLangAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { ; }
        public ProductBaseLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { ; }
        public ProductBaseLangAttrs(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { ; }
        public ProductBaseLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ProductBaseLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Passing null for either parent throws ENullObject. If both parents carry real IDs, the
        /// row is loaded by that key pair; if no row is found, a new one is built when
        /// CreateNewIfNotExists is true and the error is thrown again otherwise. If either parent
        /// has no ID yet, no lookup is possible, so a new row is built or EObjectNotInserted is
        /// thrown.
        /// </summary>
        internal ProductBaseLangAttrs(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, bool CreateNewIfNotExists) : base(inBusinessCore)
        {
            if (inProductBase == null || inLanguage == null) throw new ENullObject();

            if (inProductBase.IDProductBase != Int32.MinValue && inLanguage.IDLanguage != Int32.MinValue)
            {
                // Column names and values are matched by position, so K and D must keep the same
                // order: language first, then product base.
                string[] K = new string[] { "intIDLanguage", "intIDProductBase" };
                object[] D = new object[] { inLanguage.IDLanguage, inProductBase.IDProductBase };
                try
                {
                    LoadByForeignKeys(K, D);
                }
                catch(EdbItmNotExists e)
                {
                    if (CreateNewIfNotExists) CreateNew(inProductBase, inLanguage);
                    else throw e;
                }

            }
            else
            {
                if (CreateNewIfNotExists) CreateNew(inProductBase, inLanguage);
                else throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Creates new unsaved instance - properties / objects are set to proper values
        /// </summary>
        private void CreateNew(ProductBase inProductBase, Language inLanguage)
        {
            _Language = inLanguage;
            _ProductBase = inProductBase;
            // The IDs are copied from the parents and are Int32.MinValue for a parent that has no
            // ID yet; the bound Language and ProductBase setters then refuse to replace them only
            // when they are real IDs.
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDProductBase = _ProductBase.IDProductBase;
            // With this state set, the next save inserts the row instead of updating it.
            _SaveState = EnumSaveState.INSERTED;
        }

        override protected void SaveAttrs(bool CheckVersion)
        {
            // Auto friendly names are generated before base.SaveAttrs so that the generated values
            // are part of what gets written. This step is skipped when nothing changed, when the
            // business core has no friendly URL manager, or when auto names are disabled there.
            if (SaveState != EnumSaveState.UNCHANGED)
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
            base.SaveAttrs(CheckVersion);
        }


        /// <summary>
        /// This hides the base member rather than overriding it, so it runs only when the caller
        /// holds this type. CheckAttributes is called first so that the test reads the loaded
        /// attributes.
        /// </summary>
        public new bool GetIsEmpty()
        {
            CheckAttributes();
            return _Attributes.IsEmpty();
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// The label is computed by the base class on the first call and kept in the static field.
        /// A null or empty result is not cached, so the base is asked again on the next call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }
    }

    /// <summary>
    /// Carries only a message, with no extra data about the price.
    /// </summary>
    public class EAmountPriceMissing : Exception
    {
        public EAmountPriceMissing(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Like EAmountPriceMissing, this exception carries only its message.
    /// </summary>
    public class EAmountPriceInvalid : Exception
    {
        public EAmountPriceInvalid(string message)
            : base(message)
        {
        }
    }
}
