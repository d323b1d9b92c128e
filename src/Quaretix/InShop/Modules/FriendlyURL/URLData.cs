using System;
using System.Collections.Generic;

using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule;

using BL = Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Result of translating friendly URL to Native URL
    /// </summary>
    public class URLData
    {
        /// <summary>
        /// Level, Product, Macrofotka, Unknown 
        /// </summary>
        public ReferenceType? RefersTo = null;

        /// <summary>
        /// _ID protoze jinak je budem muset casove strasne narocne prepocitavat
        /// </summary>
        public int? ID = null;
        /// <summary>
        /// Nullable so that "not determined" can be told apart from every real language ID.
        /// </summary>
        public int? LanguageID = null;

        /// <summary>
        /// HTTP
        /// </summary>
        public String Protocol = null;

        /// <summary>
        /// Host name
        /// </summary>
        public String Host = null;

        /// <summary>
        /// 80
        /// </summary>
        public int? Port = null;
        
        /// <summary>
        /// True if just absolute part of URL
        /// </summary>
        public bool? RelativeAddress = null;

        /// <summary>
        /// Department identification if available
        /// </summary>
        public int? DepartmentID = null;

        /// <summary>
        /// Subdivision identification if available
        /// </summary>
        public int? SubdivisionID = null;

        /// <summary>
        /// Query string
        /// </summary>
        public QueryStringHashtable QueryStringParams
        {
            get
            {
                // Created on first read, so the getter never returns null. Setting null only
                // postpones creation until the next read.
                if (_QueryStringParams == null) _QueryStringParams = new QueryStringHashtable(string.Empty);
                return this._QueryStringParams;
            }
            set { _QueryStringParams = value; }
        }
        
        /// <summary>
        /// Herper propert which transform QueryStringHashtable to the Dictionary
        /// </summary>
        public Dictionary<string, string> QueryStringParamsAsDictionary
        {
            get { //ak existuje query string hashtable, prevedie ho na dictionary a vrati ho
                // Keys compare case-insensitively here. If the source holds two keys differing
                // only in case, Add throws ArgumentException.
                Dictionary<string, string> positiveDictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // Always true, since the getter above creates the table on demand.
                if (QueryStringParams != null) {
                    // Values that are not strings become null in the dictionary rather than
                    // failing.
                    foreach (string key in QueryStringParams.Keys) positiveDictionary.Add(key, QueryStringParams[key] as string);
                }
                return positiveDictionary;
            }
                  
        }
        
        /// <summary>
        /// Subclasses can read this field directly and see null, which the property never returns.
        /// </summary>
        protected QueryStringHashtable _QueryStringParams = null;

    }

    /// <summary>
    /// Extension of the URLData class 
    /// </summary>
    public class URLData_Ex : URLData
    {
        /// <summary>
        /// Two-char abbreviation of the current language.
        /// </summary>
        public string LanguageAbbrev = null;
        
        /// <summary>
        /// Friendly path displayed in one row delimit by slashes
        /// </summary>
        public string LevelFriendlyPath = null;

        /// <summary>
        /// Friendly name of the product (BezpecnostniProgram)
        /// </summary>
        public string ProductFriendlyName = null;

        /// <summary>
        /// Override text of the product (FriendlyText)
        /// </summary>
        public string ProductFriendlyText = null;   // Frienly text of the product

        /// <summary>
        /// Identification of the Level where the Product ProductFriendlyName is a child.
        /// </summary>
        public int ProductParentLevelID = 0;

        /// <summary>
        /// Business object of the Level where the product belong to.
        /// </summary>
        public BL.Level ProductParentLevel = null;
        
        /// <summary>
        /// Catalogue number if available
        /// </summary>
        public string ProductCatalogueNumber = null;

        /// <summary>
        /// Product by catalogue numeber, if available
        /// </summary>
        public int? ProductIdByCatNumber = null;

        /// <summary>
        /// Inshop business object where URL points.
        /// </summary>
        public Quaretix.InShop.BusinessLayer.ISObjectBase Object
        {
            get { return _Object; }
            set { 
                // Setting the object also overwrites ID with the product or level ID. Any other
                // object type, or null, leaves ID unchanged.
                _Object = value;
                if (_Object is BL.Product) ID = ((BL.Product)_Object).IDProduct; 
                if (_Object is BL.Level) ID = ((BL.Level)_Object).IDLevel; 
            }
        }

        /// <summary>
        /// Container of the parse errors.
        /// </summary>
        public readonly UrlErrors UrlErrors = new UrlErrors();

        private BL.ISObjectBase _Object = null;

        /// <summary>
        /// Canonical rel attribute
        /// </summary>
        public Boolean? IsCanonical = null;

        /// <summary>
        /// Rule from the Rule collection.
        /// </summary>
        public URLData_ActionOrScriptRule UrlRule = null;
    }

    /// <summary>
    /// Flags set while parsing a URL. Each bool starts false, and RemainingPath starts null.
    /// </summary>
    public class UrlErrors
    {
        /// <summary>
        /// Not All Url characters are translated.
        /// </summary>
        public bool MalformedUrl;

        /// <summary>
        /// This path can be only translated to the Text without a department or with wrong route subdivision.
        /// </summary>
        public bool UnpreferredName;

        /// <summary>
        /// Used only for friendly Products. Some URL level text is a unpreferred for Product.
        /// </summary>
        public bool UnpreferredInLevel;

        /// <summary>
        /// Just a partial path to a Level or a Product was found. URL parse stopped in level
        /// </summary>
        public bool OnlyPartialPathFound;

        /// <summary>
        /// Just a partial path to a Product was found. URL parse started in shop level but finished in other level.
        /// </summary>
        public bool OnlyPartialPathProductFound;

        /// <summary>
        /// String is translated but cases are wrong.
        /// </summary>
        public bool BadLetterCase;

        /// <summary>
        /// Link is a part of another link, which is correct.
        /// </summary>
        public bool IsContinuityURL;

        /// <summary>
        /// Path found but not translated to the end.
        /// </summary>
        public string RemainingPath;
    }
}
