/*
 * Base user control for statistics reports: it resolves a display language, loads the matching XML
 * text table and keeps two name=value tables that round-trip as semicolon-separated strings.
 * Page_Load reads the selected report from the shop page cache, restores this control's state from
 * the posted form, loads texts and then calls assignLangTexts. The language comes from the query
 * string, session, browser header or active shop language, in that order, and also sets the thread
 * culture. Global state is supplied by the host and read through the typed getters.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    internal class BrowserLanguage {

        private string _firstLang;
        private string _secondLang;

        /// <summary>
        /// Takes one segment of an Accept-Language header already split on ';'. If no comma piece
        /// contains '=', the first piece is the first language; otherwise the first piece without
        /// '=' is. Example: "cs-CZ,cs" gives cs-CZ, and "q=0.9,en" skips q=0.9 and gives en.
        /// </summary>
        public BrowserLanguage(string lang)
        {
            string[] langs= lang.Split(',');
            bool equals=false;
            foreach (string langTmp in langs)
            {
                if (langTmp.Contains("=")) equals = true;
            }
            if (!equals)
            {
                _firstLang = langs[0];
                if (langs.Length > 1) _secondLang = langs[1];
            }
            else
            {
                foreach (string langTmp in langs)
                {
                    if (!langTmp.Contains("="))
                    {
                        _firstLang = langTmp;
                        break;
                    }
                }
            }
        }

        public string FirstLang
        {
            get { return _firstLang; }
        }
    }


    /// <summary>
    /// App-relative paths whose leading ~ is replaced by the application path before use, as
    /// getPath does.
    /// </summary>
    public static class Constants
    {

        public static string statsPath = "~/stats/";
        public static string menuPath = "~/stats/";
        public static string textsPath = "~/stats/Texts/";
        public static string imagesPath = "~/images/stats/";
        public static string tmpChartImagesPath = "~/images/stats/tmp/";

    }

    public class StatisticsBasicPage : System.Web.UI.UserControl, INamingContainer
    {

        /// <summary>
        /// Texts keyed by upper-cased text ID, filled by loadLangTextsFromNode and read by
        /// getLangText.
        /// </summary>
        protected System.Collections.Hashtable _langTexts;
        protected string _langCode;
        protected Quaretix.InShop.ShopManager.IInShopBasePage myPage;
        /// <summary>
        /// Assigned by reference in SetGlobalState, so the host and this control share one table,
        /// and fillGlobalState clears that shared table in place.
        /// </summary>
        protected System.Collections.Hashtable _globalState;
        protected System.Collections.Hashtable _myState;
        /// <summary>
        /// Set in Page_Load from the page cache key stats-report, or to a placeholder text when the
        /// cache holds nothing or the page is not a shop page.
        /// </summary>
        protected string report = "";

        public StatisticsBasicPage()
        {
            _myState = new System.Collections.Hashtable();
            _langTexts = new System.Collections.Hashtable();
        }

        protected override void CreateChildControls()
        {

            // The language and state fields below are filled in Page_Load, which also sets myPage
            // itself, since this can run later than Page_Load.
            base.CreateControlCollection();
            myPage = this.Page as Quaretix.InShop.ShopManager.IInShopBasePage;

        }

        public void SetGlobalState(System.Collections.Hashtable state)
        {
            _globalState = state;
        }

        private void fillMyState(string value)
        {
            // Clearing first makes setting myState replace rather than merge, and a null value
            // leaves the table empty. Example: "a=1;b=;c" gives a=1 with b and c empty. Only the
            // text between the first and second '=' is kept, empty names from stray ';' are
            // skipped, and a repeated name makes Hashtable.Add throw ArgumentException.
            _myState.Clear();
            if (value == null) return;
            string[] atrs = value.Split(';');
            string name, val;
            string[] atrAndVal;
            foreach (string atr in atrs)
            {
                atrAndVal = atr.Split('=');
                name = atrAndVal[0];
                if (atrAndVal.Length > 1)
                {
                    val = atrAndVal[1];
                }
                else
                {
                    val = "";
                }
                if (name != "")
                {
                    _myState.Add(name, val);
                }
            }
        }

        private void fillGlobalState(string value)
        {
            // Creates the table on first use, then parses exactly as fillMyState does.
            if (_globalState == null)
                _globalState = new System.Collections.Hashtable();
            _globalState.Clear();
            if (value == null) return;
            string[] atrs = value.Split(';');
            string name, val;
            string[] atrAndVal;
            foreach (string atr in atrs)
            {
                atrAndVal = atr.Split('=');
                name = atrAndVal[0];
                if (atrAndVal.Length > 1)
                {
                    val = atrAndVal[1];
                }
                else
                {
                    val = "";
                }
                if (name != "")
                {
                    _globalState.Add(name, val);
                }
            }
        }

        /// <summary>
        /// Hook called at the end of Page_Load, after texts are loaded, so overrides can use
        /// getLangText.
        /// </summary>
        protected virtual void assignLangTexts()
        {
        }


        protected virtual void Page_Load(object sender, System.EventArgs e)
        {
            Page.EnableViewState = true;
            myPage = this.Page as Quaretix.InShop.ShopManager.IInShopBasePage;

            object reportObj=null;
            if (myPage != null)
                reportObj = myPage.ShopManager.PageCache["stats-report"];
            report = "neni vybrano";
            if (reportObj != null){
                report = reportObj.ToString();
            }
 
            // State is restored before texts load, so assignLangTexts overrides can read both
            // state and texts.
            retrieveMyState();
            loadLangTexts();
            assignLangTexts();
        }

        /// <summary>
        /// Example: with application path "/shop" or "/shop/", "~/stats/" becomes "/shop/stats/";
        /// with "/" it becomes "/stats/", because the trailing slash is trimmed before the replace.
        /// </summary>
        public string getPath(string path)
        {
            return path.Replace("~", this.Page.Request.ApplicationPath.TrimEnd('/'));
        }


        /// <summary>
        /// Folds several spellings into the three codes used in the text file names, ignoring case;
        /// any other code passes through unchanged and loads only if a file with that name exists.
        /// </summary>
        protected string getStandardLangCode(string code)
        {
            switch (code.ToLower())
            {
                case "cs":
                case "cz":
                case "cs-cz":
                case "cz-cs":
                case "ces":
                case "cze":
                case "cze/ces":
                    return "CZE";
                case "slo":
                case "sk":
                case "sk/slo":
                    return "SLO";
                case "en":
                case "eng":
                case "en-us":
                    return "ENG";
                default:
                    return code;
            }
        }


        /// <summary>
        /// Only the first ';' segment is used, because the loop returns on its first pass. Example:
        /// "cs-CZ,cs;q=0.9" yields "cs-CZ", which getStandardLangCode turns into CZE.
        /// </summary>
        protected string getLangByBrowser()
        {
            string langs = Page.Request.Headers["Accept-Language"];
            if (langs == null) return "";
            foreach (string lang in langs.Split(';'))
            {
                BrowserLanguage langPair = new BrowserLanguage(lang);
                return langPair.FirstLang;
            }
            return "";

        }

        /// <summary>
        /// Any code other than the three standard ones gives cs-CZ.
        /// </summary>
        protected string getCultureCodeByLang(string lang)
        {
            switch (lang.ToLower())
            {
                case "cze":
                    return "cs-CZ";
                case "eng":
                    return "en-US";
                case "slo":
                    return "sk-SK";
            }
            return "cs-CZ";
        }


        protected string getCurrentLangCode()
        {
            string langCode = null;
            // A lang query parameter wins and is stored in the session, so later requests without
            // it keep the same language.
            if (Page.Request.QueryString["lang"] != null)
            {
                langCode = Page.Request.QueryString["lang"].ToString();
                Page.Session["stats-lang"] = langCode;
            }
            else
            {
                langCode = Functions.AsString(Page.Session["stats-lang"]);
            }

            if (string.IsNullOrEmpty(langCode))
                langCode = getLangByBrowser();

            // When no other source gives a code, the active shop language's ExternalID is used, or
            // "CZ" when the page is not a shop page; both then go through getStandardLangCode.
            if (langCode == "")
            {
                Language AC = null;
                if (myPage != null)
                {
                    AC = myPage.ShopManager.BusinessCore.ActiveLanguage;
                    langCode = ((ISObjectBase)AC).ISObject.ExternalID;
                }
                else
                {
                    langCode = "CZ";
                }
            }

            langCode = getStandardLangCode(langCode);

            string culture = getCultureCodeByLang(langCode);

            // Changes the culture for the rest of the request thread, which affects number and
            // date formatting of later output.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);

            return langCode;

        }


        public virtual void loadLangTexts()
        {
            string langCode = getCurrentLangCode();

            // If the chosen language has no loadable text file, CZE texts are loaded and _langCode
            // records CZE, not the requested code.
            if (!loadLangTexts(langCode))
            {
                loadLangTexts("CZE");
                _langCode = "CZE";
            }
            else
            {
                _langCode = langCode;
            }
        }

        protected virtual bool loadLangTexts(string langCode)
        {
            System.Xml.XmlDataDocument xpathDoc=  new System.Xml.XmlDataDocument();
            // Codes with characters not allowed in file names, such as path separators, are
            // refused, so the code forms only the file name part of LangTexts-<code>.xml.
            if (langCode == null || langCode.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                return false;
            string filename = this.MapPathSecure(Constants.textsPath.Replace ("~", Page.Request.ApplicationPath) + "LangTexts-" + langCode + ".xml");

            try
            {                
                xpathDoc.Load(filename);
                // Skips one leading node, such as an XML declaration, when it is not the texts
                // element.
                System.Xml.XmlNode node = xpathDoc.FirstChild;

                if (node.Name.ToLower() != "texts")
                {
                    node = node.NextSibling;
                }
                return loadLangTextsFromNode(node);
            }
            catch (System.Exception)
            {
                return false;
            }            
        }

        /// <summary>
        /// Adds each child with an id attribute under its upper-cased ID, overwriting an earlier
        /// entry with the same ID; children without an id are ignored.
        /// </summary>
        protected virtual bool loadLangTextsFromNode(System.Xml.XmlNode rootNode)
        {
            string textID, text;
            foreach (System.Xml.XmlNode node in rootNode.ChildNodes)
            {
                if (node.Attributes["id"] != null)
                { 
                  textID=Func.asString(node.Attributes["id"].Value);
                  text=Func.asString(node.InnerText);
                  _langTexts[textID.ToUpper()]=text;
                }
            }
            return true;
        }

        /// <summary>
        /// Vrátí text ze jazykového modulu s daným identifikátorem. Pokud text neexistuje, vrátí prázdný string.
        /// </summary>
        /// <param name="TextID"></param>
        /// <returns></returns>
        public string getLangText(string TextID)
        {
            // Upper-cases the ID to match the stored keys, so lookups ignore case.
            return Func.asString(_langTexts[TextID.ToUpper()]);
        }


        public string myState
        {
            get { return getMyStateToString(); }
            set {this.fillMyState(value); }
        }

        public string globalState
        {
            get { return getGlobalStateToString(); }
            set { fillGlobalState(value); }
        }


        protected void retrieveMyState()
        {
            bool found = false;
            // First source: the posted value of this control's TextMyState hidden input.
            System.Web.UI.Control state = FindControl("TextMyState");
            if (state != null)
            {
                HtmlInputHidden hidden = (HtmlInputHidden)state;
                if (Request.Form[hidden.Name] != null)
                {
                    string data = Request.Form[hidden.Name];
                    myState = data;
                    found = true;
                }
            }
            // Fallback: any posted field ending in the control ID from its seventh character plus
            // "State". Example: ID "ReportVisits" gives ending "Visits" and matches a field named
            // "x$VisitsState"; when several match, the last one read wins.
            if (!found && ID != null && ID != "")
            {
                string ending = ID.Substring(6);
                foreach (string field in Request.Form)
                {
                    if (field.EndsWith(ending+"State"))
                    {
                        myState = Request.Form[field];
                        found = true;
                    }
                }
            }
            // With nothing posted the state is cleared, so a first request starts empty.
            if (!found)
            {
                myState = "";
            }
        }

        protected void retrieveMyState(string value)
        {
            myState = value;
        }

        /// <summary>
        /// Entries with null values are left out; the order follows Hashtable enumeration, which is
        /// not defined.
        /// </summary>
        private string getMyStateToString()
        {
            string value="";
            if (_myState == null) return "";
            foreach (System.Collections.DictionaryEntry item in _myState)
            {
                if (item.Value != null)
                {
                    if (value != "") value = value + ";";
                    value = value + item.Key.ToString() + "=" + item.Value.ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Unlike getMyStateToString, a null value is written with an empty value, e.g. "key=".
        /// </summary>
        private string getGlobalStateToString()
        {
            string value="";
            if (_globalState == null) return value;
            foreach (System.Collections.DictionaryEntry item in _globalState)
            {
                if (value != "") value = value + ";";
                if (item.Value != null)
                {
                    value = value  + item.Key.ToString() + "=" + item.Value.ToString();
                }
                else
                {
                    value = value + item.Key.ToString() + "=";
                }
            }
            return value;
        }

        protected bool getBoolState(string name)
        {
            return getBoolState(name, false);
        }

        /// <summary>
        /// For strings, Convert.ToBoolean accepts "True" or "False" in any case and throws
        /// FormatException for other text.
        /// </summary>
        protected bool getBoolState(string name, bool defValue)
        {
            object val = _globalState[name];
            if (val != null)
            {
                return Convert.ToBoolean(val);
            }
            else
            {
                return defValue;
            }
        }

        /// <summary>
        /// Returns the default when no global table was set or the name is missing.
        /// </summary>
        public string getStringGlobalState(string name, string defValue)
        {
            if (_globalState == null) return defValue;
            object val = _globalState[name];
            if (val != null)
            {
                return val.ToString();
            }
            else
            {
                return defValue;
            }
        }

        protected string getStringMyState(string name, string defValue)
        {
            object val = _myState[name];
            if (val != null)
            {
                return val.ToString();
            }
            else
            {
                return defValue;
            }
        }

        protected string getStringMyState(string name)
        {
            return getStringMyState(name, "");
        }

        public string getStringGlobalState(string name)
        {
            return getStringGlobalState(name, "");
        }

        /// <summary>
        /// Non-numeric text makes Convert.ToInt32 throw FormatException rather than return the
        /// default.
        /// </summary>
        protected int getIntState(string name, int defValue)
        {
            if (_globalState == null) return defValue;
            object val = _globalState[name];
            if (val != null)
            {
                return Convert.ToInt32(val);
            }
            else
            {
                return defValue;
            }
        }

        protected int getIntState(string name)
        {
            return getIntState(name, 0); 
        }

    }
}
