/*
 * Resolves layout tags and runs a few actions for the layout module. It supplies user texts, taken
 * from stored texts or from per-language defaults in the tag parameters, and formats messages from
 * the shop manager's error list. It also collects HTML head data and named content blocks, and
 * reads properties of the active or iterated language and currency. Tag handlers share state
 * through infrastructure.BaseShopManager's page cache under string keys such as "htmlhead",
 * "BLOCK$$" plus a block name, and "PageBlocks", so tags later on a page see what earlier tags
 * stored. ProcessAction sends three action names to handlers that change language or currency and
 * name the page to show next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.HtmlParser;
using Quaretix.InShop.Modules.HtmlParser.Parser;
using Quaretix.InShop.Modules.HtmlParser.HtmlDoc;

namespace Quaretix.InShop.LayoutModule
{
    public partial class LayoutModule : IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
    {
        /// <summary>
        /// The key joins the active profile's primary key and the active language ID, so only the
        /// text table for the current profile and language is dropped. The entry is addressed by
        /// the string's GetHashCode; for example, profile 3 and language 1 remove the entry stored
        /// under the hash of "ProfileID_3_&amp;_LanguageID_1". A null manager makes the call do
        /// nothing.
        /// </summary>
        public void ClearTextCache(IBaseShopManager baseShopManager)
        {
            string textsKey = string.Format("ProfileID_{0}_&_LanguageID_{1}", infrastructure.BusinessCore.ActiveProfile.PrimaryKey.ToString(), infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());
            if (baseShopManager != null) baseShopManager.RemoveFromCache(typeof(InShopTextsTable), textsKey.GetHashCode());
        }

        /// <summary>
        /// Returns null when the UserText constructor throws EdbItmNotExists for an unknown
        /// identifier. Any other exception from the constructor still reaches the caller.
        /// </summary>
        public UserText GetUserText(string txtIdentifier)
        {
            try
            {
                return new UserText(infrastructure.BusinessCore, txtIdentifier);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// The texts argument is cast to UserTextForGroupCollection, so it must be one. If the key
        /// has no page cache entry, a new InShopTextsTable is filled and stored under the
        /// lowercased key. Otherwise the items are added to the table already cached under that
        /// lowercased key. Every exception is swallowed, so a failure leaves whatever was already
        /// stored.
        /// </summary>
        private void SaveTextsTableToPageCache(string textsKey, object texts)
        {
            try
            {
                if (infrastructure.BaseShopManager != null)
                {
                    if (infrastructure.BaseShopManager.IsDataInPageCache(textsKey) == false)
                    {
                        InShopTextsTable textsTable = new InShopTextsTable();
                        // Each item has its own try, so a text whose value cannot be read or added
                        // is skipped and the rest are still stored.
                        for (int i = 0; i < ((UserTextForGroupCollection)texts).Count; i++)
                        {
                            try
                            {
                                UserText userText = ((UserTextForGroupCollection)texts)[i];
                                string userTextValue = userText.GetTextValue();
                                textsTable.Add(userText.UserTextIdentifier, userTextValue);
                            }
                            catch
                            {
                            }
                        }

                        // The lowercased key is what the else branch reads back, so both branches
                        // use the same cache slot.
                        infrastructure.BaseShopManager.SaveDataToPageCache(textsKey.ToLower(), textsTable);
                    }
                    else
                    {
                        // This loop has no per-item catch: the first failing item ends it, the
                        // outer catch discards the exception, and entries added before it remain.
                        for (int i = 0; i < ((UserTextForGroupCollection)texts).Count; i++)
                        {
                            UserText userText = ((UserTextForGroupCollection)texts)[i];
                            string userTextValue = userText.GetTextValue();
                            ((InShopTextsTable)(infrastructure.BaseShopManager.PageCache[textsKey.ToLower()])).Add(userText.UserTextIdentifier, userTextValue);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only a defined TextID produces text. The stored text comes from GetTextValue, and when
        /// that returns null the fallback is the "text" parameter, overridden by a Default
        /// parameter for the active language. The result is then filtered as plain text or, when
        /// absolute URLs are required, has relative image sources rewritten. Without a TextID the
        /// result is an empty string.
        /// </summary>
        private string GetText(InShopModuleParametersTable parameters)
        {
            // When HtmlDisabled is true, the text is returned as resolved, with neither
            // SimpleFilter nor image URL rewriting applied.
            bool htmlDisabled = (bool) parameters.GetValue("HtmlDisabled", typeof(bool), false);

            string userText = string.Empty;
            string userTextIdentifier = string.Empty;

            if (parameters.IsDefined("TextID", string.Empty))
            {
                userTextIdentifier = parameters["TextID"].ToString();
                userText = GetTextValue(userTextIdentifier);
                
                if (userText == null)
                {
                    string text = (string)parameters.GetValue("text", typeof(string), string.Empty);
                    // The language code is uppercased and both CS and CZ read DefaultCS. For
                    // example, code "cz" with text "Hi" and DefaultCS "Ahoj" gives "Ahoj", while
                    // code "FR" keeps "Hi". A missing Default parameter keeps the "text" value.
                    switch(infrastructure.BusinessCore.ActiveLanguage.Code.ToUpper())
                    {
                        case "CS":
                        case "CZ":
                            text = (string)parameters.GetValue("DefaultCS", typeof(string), text);
                            break;
                        case "EN":
                            text = (string)parameters.GetValue("DefaultEN", typeof(string), text);
                            break;
                        case "SK":
                            text = (string)parameters.GetValue("DefaultSK", typeof(string), text);
                            break;
                        case "DE":
                            text = (string)parameters.GetValue("DefaultDE", typeof(string), text);
                            break;
                    }
                    userText = text;
                }

                // Text that SafeHtml does not detect as HTML passes through SimpleFilter. Detected
                // HTML is not filtered here and is only touched by the image rewriting below.
                if (!SafeHtml.IsHtml(userText))
                {
                    if (!htmlDisabled)
                        userText = SafeHtml.SimpleFilter(userText);
                }
                else
                {
                    if (!htmlDisabled)
                    {
                        if (infrastructure.BaseShopManager.AbsoluteUrlsRequired)
                        {
                            // The parser is run only when the text contains "<img", so most HTML
                            // texts skip the parse and reserialize cost.
                            if (userText != null && userText.Contains("<img"))
                            {
                                HtmlParser parser = new HtmlParser();
                                HtmlDocument doc = parser.parse(userText);
                                HtmlNodeList imgs = doc.SelectTags("img");
                                Boolean isModified = false;
                                foreach (HtmlNode item in imgs)
                                {
                                    HtmlTag tag = (HtmlTag)item;
                                    string src = tag.getAttribute("src");
                                    // A relative src such as "images/a.png" is resolved as
                                    // "~/images/a.png". The attribute is replaced only when the
                                    // resolved value differs.
                                    if (UrlPath.IsRelativeUrl(src))
                                    {
                                        string newSrc = UrlPath.ResolveAbsoluteUrl("~/" + src);
                                        if (newSrc != src)
                                        {
                                            tag.setAttribute("src", newSrc);
                                            isModified = true;
                                        }
                                    }
                                }

                                // The document is reserialized only after a change, so unmodified
                                // HTML keeps its exact original markup. This return skips the
                                // designer-mode step below.
                                if (isModified)
                                {
                                    userText = doc.getSource(true);
                                    return userText;
                                }
                            }
                        }
                    }
                }
            }

            // In designer mode the current control, if it is an IUserTextContainer, is told which
            // text ID it displays. This happens only when a TextID was given.
            if (infrastructure.BaseShopManager.IsDesignerMode && userTextIdentifier != "")
            {
                if (infrastructure.BaseShopManager.CurrentControl is IUserTextContainer)
                {
                    IUserTextContainer container = infrastructure.BaseShopManager.CurrentControl as IUserTextContainer;
                    container.UserTextID = userTextIdentifier;
                }
            }
            
            return userText;
        }

        /// <summary>
        /// Property is lowercased and selects what to report. With no errors, the result is "false"
        /// for "test" and empty for everything else. Some cases set err, and the Message parameter
        /// then appends the user message, array or table entry of that error. The "allerrors" and
        /// "test" cases, and "usererror" on localhost, leave err null, so Message is ignored for
        /// them.
        /// </summary>
        private string GetErrorMessage(InShopModuleParametersTable parameters)
        {
            string value = string.Empty;
            string property = string.Empty;
            if (parameters.IsDefined("Property", string.Empty))
            {
                property = parameters["Property"].ToString().ToLower();
                if (property == "test") value = "false";
            }
            if (infrastructure.BaseShopManager.ErrorList != null && infrastructure.BaseShopManager.ErrorList.Count > 0)
            {
                Error err = null;
                switch (property)
                {
                    case "usererror":
                        // On localhost every error is shown formatted. Elsewhere the first error's
                        // exception type name is looked up as a user text identifier.
                        if (infrastructure.BaseShopManager.IsLocalHost)
                            value = infrastructure.BaseShopManager.ErrorList.GetAllErrorsFormated();
                        else
                        {
                            err = infrastructure.BaseShopManager.ErrorList.GetFirstError();
                            value = GetTextValue(err.LastException.GetType().Name);
                            // Only the exact System.Exception type, not a subclass, lets a
                            // non-empty UserMessage replace the looked-up text.
                            if (err.LastException.GetType() == typeof(Exception) && !String.IsNullOrEmpty(err.UserMessage))
                                value = err.UserMessage;
                            // When the resolved text equals "EOrderMethodsNotSupported", ignoring
                            // case, the exception's own message is shown instead.
                            if (value != null && value.Equals("EOrderMethodsNotSupported", StringComparison.OrdinalIgnoreCase))
                            {
                                value = err.LastException.Message;
                            }
                            // When no text was found, the exception type name itself is returned.
                            if(String.IsNullOrEmpty(value))
                                value = err.LastException.GetType().Name;
                        }
                        break;
                    case "firsterror":
                        err = infrastructure.BaseShopManager.ErrorList.GetFirstError();
                        value = err.LastException.GetType().Name;
                        break;
                    // Both spellings select the last error's formatted output.
                    case "lastterror":
                    case "lasterror":
                        err = infrastructure.BaseShopManager.ErrorList.GetLastError();
                        value = err.Formated();
                        break;
                    case "allerrors":
                        value = infrastructure.BaseShopManager.ErrorList.GetAllErrorsFormated();
                        break;
                    // Any non-empty error list gives "true". With an Exception parameter, the
                    // result depends on a case-insensitive match against the first error's
                    // exception type name; for example, "edbitmnotexists" matches EdbItmNotExists.
                    case "test":
                        value = "true";
                        if (parameters.IsDefined("Exception", string.Empty))
                        {
                            if (parameters["Exception"].ToString().ToLower() == infrastructure.BaseShopManager.ErrorList.GetFirstError().LastException.GetType().Name.ToLower())
                            {
                                value = "true";
                            }
                            else
                            {
                                value = "false";
                            }
                        }
                        break;
                    // An unknown or absent property leaves the value empty but selects the first
                    // error, so a Message parameter can still supply the text.
                    default:
                        err = infrastructure.BaseShopManager.ErrorList.GetFirstError();
                        break;
                }
                if (err != null && parameters.IsDefined("Message", string.Empty))
                {
                    switch (parameters["Message"].ToString().ToLower())
                    {
                        case "message":
                            if (err.UserMessage != null && err.UserMessage != string.Empty)
                                value = value == string.Empty ? err.UserMessage : value + "\r\n" + err.UserMessage;
                            break;
                        // Array entries are joined with commas. When the array is empty, a
                        // non-empty value gets "\r\n" appended; for example, "X" becomes "X\r\n".
                        case "array":
                            if (err.UserArray != null && err.UserArray.Count > 0)
                                value = value == string.Empty ? StaticFunctions.ArrayToString(err.UserArray, ",") : value + "\r\n" + StaticFunctions.ArrayToString(err.UserArray, ",");
                            else value = value == string.Empty ? "" : value + "\r\n" + "";
                            break;
                        // The table case replaces the value entirely with the entry for Row. A
                        // missing Row parameter or an unknown row key leaves the value as it was.
                        case "table":
                            if (err.UserTable != null && err.UserTable.Count > 0)
                            {
                                if (parameters.IsDefined("Row", string.Empty))
                                {
                                    string rowKey = parameters["Row"].ToString();
                                    if (err.UserTable.Contains(rowKey))
                                        value = err.UserTable[rowKey].ToString();
                                }
                            }
                            break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Text is parsed as an XML config into a Hashtable, and head data is accumulated in the
        /// page cache under "htmlhead" instead of being rendered. The method therefore returns an
        /// empty string. The atstart flag is saved on every call, so the last head tag on the page
        /// decides it.
        /// </summary>
        private string GetHtmlHead(InShopModuleParametersTable parameters)
        {
            IInshopParser parser;
            Hashtable doc = null;

            if(parameters.IsDefined("Text", string.Empty))
            {
                parser = infrastructure.BaseShopManager.GetParser(infrastructure);
                doc = (Hashtable)parser.Parse(parameters["Text"], ParseType.XMLConfig);
                if(doc != null && doc.Count > 0)
                {
                    bool atStart = (bool) parameters.GetValue("atstart", typeof(System.Boolean), false);
                    infrastructure.BaseShopManager.SaveDataToPageCache("htmlhead-atstart", atStart);

                    if (infrastructure.BaseShopManager.PageCache["htmlhead"] == null)
                    {
                        // The first head tag on the page seeds the cached table, storing the
                        // result of StaticFunctions.CloneTable. Later head tags merge into it in
                        // the else branch.
                        infrastructure.BaseShopManager.PageCache.Add("htmlhead", StaticFunctions.CloneTable(doc));
                    }
                    else
                    {
                        Hashtable htmlHead = (Hashtable) infrastructure.BaseShopManager.PageCache["htmlhead"];
                        
                        //merging
                        foreach(DictionaryEntry item in doc)
                        {
                            // Incoming keys are lowercased before the lookup and insert, so the
                            // merge rules below match regardless of case.
                            string key = item.Key.ToString().ToLower();
                            switch(key)
                            {
                                // A title from a later tag replaces an earlier one, so the last
                                // title wins.
                                case "title":
                                    //if already exists it is replaced
                                    if (htmlHead.ContainsKey(key))
                                        htmlHead.Remove(key);
                                    htmlHead.Add(key, item.Value);
                                    break;
                                case "metas":
                                    if (htmlHead.ContainsKey(key))
                                    {
                                        // Before merging, cached metas without a name are removed
                                        // and the list is sorted with MetaNameComparer. The
                                        // incoming metas are sorted the same way.
                                        List<HtmlMeta> currentList = (List<HtmlMeta>) htmlHead[key];

                                        //removing all elements without name.

                                        currentList.RemoveAll(IsNullOrEmpty);

                                        //sorting existing list using comparer
                                        currentList.Sort(new MetaNameComparer());

                                        //inserting new elements
                                        List<HtmlMeta> newInput = (List<HtmlMeta>) item.Value;
                                        newInput.Sort(new MetaNameComparer());

                                        foreach (HtmlMeta meta1 in newInput)
                                        {
                                            int at = -1;

                                            // HTML in a meta's content is reduced to plain text.
                                            if (SafeHtml.IsHtml(meta1.Content)) meta1.Content = SafeHtml.HTMLToPlainText(meta1.Content);

                                            //empty check
                                            if (meta1.Name.Equals("keywords", StringComparison.OrdinalIgnoreCase))
                                                at = currentList.FindIndex(IsKeywords);
                                            else if (meta1.Name.Equals("description", StringComparison.OrdinalIgnoreCase))
                                                at = currentList.FindIndex(IsDescription);

                                            // If a keywords or description meta already exists, a
                                            // new one of the same name is added only when its
                                            // content is non-empty. Every other meta is always
                                            // appended. For example, an existing description plus
                                            // a new description "X" leaves both in the list.
                                            if (at >= 0)
                                            {
                                                if (!String.IsNullOrEmpty(meta1.Content))
                                                    currentList.Add(meta1);
                                            }
                                            else
                                                currentList.Add(meta1);
                                        }
                                    }
                                    else
                                        htmlHead.Add(key, item.Value);

                                    break;
                                case "links":
                                    // Links from later tags are appended after the cached ones, in
                                    // their parsed order.
                                    if (htmlHead.ContainsKey(key))
                                    {
                                        List<HtmlLink> currentList = (List<HtmlLink>) htmlHead[key];

                                        foreach (HtmlLink link in (List<HtmlLink>)item.Value)
                                        {
                                            currentList.Add(link);
                                        }
                                    }
                                    else htmlHead.Add(key, item.Value);
                                    break;
                                // For any other key, the first value seen is kept and later ones
                                // are ignored.
                                default:
                                    //if already exists do nothing
                                    if (htmlHead.ContainsKey(key))
                                    { }
                                    else htmlHead.Add(key, item.Value);
                                    break;
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Both BlockName and a Block template are required. The template is instantiated into a
        /// Container and rendered to HTML, which is stored under "BLOCK$$" plus the name, replacing
        /// any earlier content for that name. Any exception is swallowed and nothing is stored.
        /// </summary>
        private string DefineBlock(InShopModuleParametersTable parameters)
        {
            try
            {
                if (parameters.IsDefined("BlockName", string.Empty) && parameters.IsDefined("Block", null))
                {
                    string blockName = (string) parameters.GetValue("BlockName", typeof (string), string.Empty);

                    StringBuilder sb = new StringBuilder();
                    StringWriter sw = new StringWriter(sb);
                    HtmlTextWriter writer = new HtmlTextWriter(sw);
                    Container templateOwner = new Container();
                    ITemplate tmpl = (ITemplate)parameters["Block"];
                    tmpl.InstantiateIn(templateOwner);
                    templateOwner.RenderControl(writer);

                    string blockKey = "BLOCK$$" + blockName;
                    infrastructure.BaseShopManager.SaveDataToPageCache(blockKey, sb.ToString());
                }

            }
            catch (System.Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Renders the Block template the same way as DefineBlock but joins it with the existing
        /// content of the named block. A missing block counts as empty. Exceptions are swallowed,
        /// leaving the cache as it was.
        /// </summary>
        private string IncludeInBlock(InShopModuleParametersTable parameters)
        {
            try
            {
                if (parameters.IsDefined("BlockName", string.Empty) && parameters.IsDefined("Block", null))
                {
                    bool js = (bool)parameters.GetValue("atstart", typeof(bool), false);
                    string blockName = (string)parameters.GetValue("BlockName", typeof(string), string.Empty);

                    StringBuilder sb = new StringBuilder();
                    StringWriter sw = new StringWriter(sb);
                    HtmlTextWriter writer = new HtmlTextWriter(sw);
                    Container templateOwner = new Container();
                    ITemplate tmpl = (ITemplate)parameters["Block"];
                    tmpl.InstantiateIn(templateOwner);
                    templateOwner.RenderControl(writer);

                    string blockKey = "BLOCK$$" + blockName;
                    String js0 = infrastructure.BaseShopManager.LoadDataFromPageCache(blockKey) as String;
                    if (js0 == null) js0 = String.Empty;
                    String js1 = sb.ToString();

                    // With atstart true the new markup goes before the existing content, otherwise
                    // after it. For example, existing "A" and new "B" give "BA" or "AB".
                    if (js)
                        js1 += js0;
                    else js1 = js0 + js1;
                    
                    infrastructure.BaseShopManager.SaveDataToPageCache(blockKey, js1);
                }

            }
            catch (System.Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Records the current control as the place for a named block in the "PageBlocks"
        /// dictionary in the page cache. The dictionary is created with a case-insensitive
        /// comparer, so "Footer" and "footer" are the same block. The first control registered for
        /// a name is kept. The method returns null and swallows any exception.
        /// </summary>
        private string InsertBlock(InShopModuleParametersTable parameters)
        {
            string value = null;
            try
            {
                if (parameters.IsDefined("BlockName", string.Empty))
                {
                    string blockName = parameters["BlockName"].ToString();
                    string pbKey = "PageBlocks";
                    Dictionary<string, Control> pageBlocks = infrastructure.BaseShopManager.LoadDataFromPageCache(pbKey) as Dictionary<string, Control>;
                    if (pageBlocks == null) pageBlocks = new Dictionary<string, Control>(StringComparer.CurrentCultureIgnoreCase);
                    if (!pageBlocks.ContainsKey(blockName)) pageBlocks.Add(blockName, infrastructure.BaseShopManager.CurrentControl);
                    infrastructure.BaseShopManager.SaveDataToPageCache(pbKey, pageBlocks);
                }

            }
            catch (System.Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// With no parent identity the active language is used. Otherwise the current item of the
        /// ProfileLanguageCollection registered under that identity is used. The property name is
        /// passed to Language.GetValue unchanged. The result is an empty string when no language is
        /// found.
        /// </summary>
        private object GetLanguage(string parentIdentity, InShopModuleParametersTable parameters)
        {
            object value = string.Empty;
            string property = (string)parameters.GetValue("property", typeof(string), string.Empty);

            Language language = null;
            if (string.IsNullOrEmpty(parentIdentity))
            {
                language = infrastructure.BusinessCore.ActiveLanguage;
            }
            else
            {
                ProfileLanguageCollection profLangs = infrastructure.BaseShopManager.GetCollectionByKey(parentIdentity) as ProfileLanguageCollection;
                language = (profLangs.CurrentItem() as ProfileLanguage).Language;
            }
            if(language != null)
            {
                value = language.GetValue(property);
            }
            return value;
        }

        /// <summary>
        /// The currency comes from the PriceModule when no parent identity is given, else from the
        /// current item of the CurrenciesForLanguageCollection under that identity.
        /// "isdualcurrency" is matched case-sensitively and yields a bool; for example,
        /// IDDualCurrency 0 gives false. Every other property is read through Currency.GetValue.
        /// </summary>
        private object GetCurrency(string parentIdentity, InShopModuleParametersTable parameters)
        {
            object value = string.Empty;
            string property = (string)parameters.GetValue("property", typeof(string), string.Empty);

            Currency cur = null;
            if (string.IsNullOrEmpty(parentIdentity))
            {
                cur = infrastructure.BusinessCore.PriceModule.ActiveCurrency;
            }
            else
            {
                CurrenciesForLanguageCollection profCurrs = infrastructure.BaseShopManager.GetCollectionByKey(parentIdentity) as CurrenciesForLanguageCollection;
                cur = (profCurrs.CurrentItem() as CurrenciesForLanguage).Currency;
            }
            if (cur != null)
            {
                if (property == "isdualcurrency")
                    value = cur.IDDualCurrency > 0;
                else
                {
                    value = cur.GetValue(property);
                }
            }
            return value;
        }

        /// <summary>
        /// Used with RemoveAll to drop metas that are null or have no name before sorting.
        /// </summary>
        private static bool IsNullOrEmpty(HtmlMeta meta)
        {
            return meta == null || string.IsNullOrEmpty(meta.Name);
        }

        /// <summary>
        /// Used with FindIndex to find an existing keywords meta, ignoring case and skipping null
        /// or nameless entries.
        /// </summary>
        private static bool IsKeywords(HtmlMeta meta)
        {
            if (meta == null || string.IsNullOrEmpty(meta.Name)) return false;

            return meta.Name.Equals("keywords", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Used with FindIndex to find an existing description meta, ignoring case and skipping
        /// null or nameless entries.
        /// </summary>
        private static bool IsDescription(HtmlMeta meta)
        {
            if (meta == null || string.IsNullOrEmpty(meta.Name)) return false;

            return meta.Name.Equals("description", StringComparison.OrdinalIgnoreCase);
        }

        public bool RegisterActionProcessor()
        {
            return true;
        }

        /// <summary>
        /// The action name is matched case-insensitively against three names. Any other name throws
        /// EInShopModuleActionIsNotExists.
        /// </summary>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters)
        {
            switch(actionName.ToLower())
            {
                case "dochangelanguage":
                    return DoChangeLanguage(parameters);
                case "dochangecurrency":
                    return DoChangeCurrency(parameters);
                case "viewtemplate":
                    return ViewTemplate(parameters);
            }

            throw new EInShopModuleActionIsNotExists(actionName);
        }

        /// <summary>
        /// LangID and CurrID are declared with a default of "0" and a true flag. ViewTemplate's
        /// TemplateID, Path and Position are declared with empty defaults and a false flag.
        /// </summary>
        public List<InShopModuleActionInfo> GetSupportedActions()
        {
            List<InShopModuleActionInfo> infoList = new List<InShopModuleActionInfo>();

            InShopModuleActionInfo actionInfo = new InShopModuleActionInfo("DoChangeLanguage", "Zmeni jazyk");
            actionInfo.ActionParameters.Add(new InShopModuleActionInfoParam("LangID", "Identifikator jazyka", "0", true));
            infoList.Add(actionInfo);

            actionInfo = new InShopModuleActionInfo("DoChangeCurrency", "Zmeni menu");
            actionInfo.ActionParameters.Add(new InShopModuleActionInfoParam("CurrID", "Identifikator meny", "0", true));
            infoList.Add(actionInfo);

            actionInfo = new InShopModuleActionInfo("ViewTemplate", "Zobrazi pozadovanou sablonu na pozadovanem miste");
            actionInfo.ActionParameters.Add(new InShopModuleActionInfoParam("TemplateID", "Identifikator sablony", "", false));
            actionInfo.ActionParameters.Add(new InShopModuleActionInfoParam("Path", "Cesta k sablone", "", false));
            actionInfo.ActionParameters.Add(new InShopModuleActionInfoParam("Position", "Umisteni sablony podle TemplateUsageType", "", false));
            infoList.Add(actionInfo);
            
            return infoList;
        }

        /// <summary>
        /// Declares the single page identifier "staticpage".
        /// </summary>
        public List<InshopModulePageIdentifierInfo> GetSupportedPageIdentifiers()
        {
            List<InshopModulePageIdentifierInfo> infoList = new List<InshopModulePageIdentifierInfo>();
            InshopModulePageIdentifierInfo info = new InshopModulePageIdentifierInfo("staticpage", "Zobrazeni šablony nebo souboru.", false, "basic");
            infoList.Add(info);

            return infoList;
        }

        /// <summary>
        /// A LangID of zero or less throws EIncorrectInputFormat, which is caught and recorded, so
        /// the result stays null. Any other exception is recorded and gives a failed result
        /// pointing at "error". On success the result keeps the current page identifier, or uses
        /// "welcome" for a new session.
        /// </summary>
        private InShopModuleActionProcessorResult DoChangeLanguage(InShopModuleParametersTable parameters)
        {
            InShopModuleActionProcessorResult result = null;
            try
            {
                int langId = (int)parameters.GetValue("LangID", typeof(int), 0);
                if (langId > 0)
                {
                    infrastructure.BaseShopManager.SetActiveLanguageToBusinessCore(langId);

                    result = new InShopModuleActionProcessorResult(true, infrastructure.BaseShopManager.ActualPageIdentifier);

                    if (infrastructure.BaseShopManager.Page.Session.IsNewSession)
                        result.PageIdentifier = "welcome";
                    else
                    {
                        IFriendlyURLManager furlManager;
                        string redirectTo;
                        bool redirected;

                        //specialni pripady

                        //pokud se nachazim v detailu produktu
                        if (result.HasPageIdentifier("productdetailsimple") || result.HasPageIdentifier("productdetailpageable"))
                        {
                            //vytahnout aktivni produkt a z nej vytahnout furlIdentifier a vyrobit novy friendly url
                            furlManager = FriendlyURLManagerAccessor.Current;
                            if (furlManager != null && infrastructure.BaseShopManager.ActualDetailedProduct != null)
                            {
                                redirected = furlManager.CreateFriendlyURLForObject(infrastructure.BaseShopManager.ActualDetailedProduct.Product, true,
                                    null, langId, infrastructure, false, true, out redirectTo);
                                if (redirected) { result.Redirected = true; result.RedirectUrl = redirectTo; }
                            }

                        }
                        else if (result.HasPageIdentifier("productlist_pricelist") || result.HasPageIdentifier("productlist_catalogue"))
                        {
                            furlManager = FriendlyURLManagerAccessor.Current;
                            if(furlManager != null && infrastructure.BaseShopManager.ActualLevelID > 0)
                            {
                                redirected = furlManager.CreateFriendlyURLForObject(infrastructure.BusinessCore.GetLevel(infrastructure.BaseShopManager.ActualLevelID, false), true,
                                    null, langId, infrastructure, false, true, out redirectTo);
                                if (redirected) { result.Redirected = true; result.RedirectUrl = redirectTo; }
                            }
                        }

                    }
                }
                else throw new EIncorrectInputFormat();
            }
            catch (EIncorrectInputFormat e)
            {
                infrastructure.SetLastError(e);
            }
            catch (Exception e)
            {
                infrastructure.SetLastError(e);
                result = new InShopModuleActionProcessorResult(false, "error");
            }

            return result;
        }

        

        /// <summary>
        /// When CurrID is absent, the result is null and no error is recorded. A non-integer CurrID
        /// is recorded as EIncorrectInputFormat and also leaves the result null. Other exceptions
        /// give a failed result pointing at "error".
        /// </summary>
        private InShopModuleActionProcessorResult DoChangeCurrency(InShopModuleParametersTable parameters)
        {
            InShopModuleActionProcessorResult result = null;
            try
            {
                if (parameters.Contains("CurrID"))
                {
                    int currId;
                    if (!int.TryParse(parameters["CurrID"].ToString(), out currId)) throw new EIncorrectInputFormat();
                    // The ID is stored on the shop manager first, and the new active Currency is
                    // then built from that stored value. If the Currency constructor throws,
                    // ActualCurrencyID has already been changed.
                    infrastructure.BaseShopManager.ActualCurrencyID = currId;
                    infrastructure.BusinessCore.PriceModule.ActiveCurrency = new Currency(infrastructure.BusinessCore, infrastructure.BaseShopManager.ActualCurrencyID);
                    
                    result = new InShopModuleActionProcessorResult(true, infrastructure.BaseShopManager.ActualPageIdentifier);
                }
            }
            catch (EIncorrectInputFormat e)
            {
                infrastructure.SetLastError(e);
            }
            catch (Exception e)
            {
                infrastructure.SetLastError(e);
                result = new InShopModuleActionProcessorResult(false, "error");
            }

            return result;
        }
    }
}
