/*
 * Builds the layout module's helper values: localized image info, language and currency selectors
 * rendered as HTML, and paging facts about the current collection taken from BaseShopManager. It
 * also reads tag configuration and user texts. Configuration rows come from stored procedures into
 * Hashtables keyed by lowercased tag name plus property name. Those tables are kept both in the
 * instance fields _cfgTable and _cfgLangTable and in the shop cache, with a 24-hour TimeSpan.
 * GetConfigValue looks a value up in a fixed order: the server-mode "srv_" variant, then the
 * per-language table, then the template-set table, then the tag's own property. The
 * _configValuesLoadFailed flag is set by the loaders and checked right after them, so a table that
 * failed to load is not cached. Texts are resolved from the memory cache, then the page cache, and
 * only then from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.General;
using System.Web;
using System.Data.SqlClient;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Main Class of Module.
    /// </summary>
    public partial class LayoutModule : IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
    {
        #region FuncsAndSubs
        /// <summary>
        /// Resolves an image identifier against the cached image tables, one table per
        /// schema-and-language key. The active schema with the active language is tried first. If
        /// the result IsEmpty, the inheritance mode chooses the fallbacks. LANGUAGE tries the
        /// active schema with the default language. SCHEMA tries the profile's default skin schema
        /// with the active language. LANGUAGESCHEMA tries both of those and then the default skin
        /// schema with the default language. Any other mode gets no fallback.
        /// </summary>
        private ImageInfo GetImageInfoEx(string strImageIdent, EnumImageInheritance inheritance)
        {
            ImageInfo img;
            try
            {
                // Key format example: schema 3 and language 2 give "SchemaID_3_&_LanguageID_2".
                // The same format is built in ensureImagesTableInCache, so both places address the
                // same table.
                string key = string.Format("SchemaID_{0}_&_LanguageID_{1}", (infrastructure.BusinessCore.ActiveSkin as Skin).Schema.IDSchema.ToString(), infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());                

                // заполняем таблицу в кеше если нужно
                ensureImagesTableInCache();

                img = LoadImageInfoFromCache(key, strImageIdent);

                if (img.IsEmpty)
                {
                    switch (inheritance)
                    {
                        case EnumImageInheritance.LANGUAGE:
                            key = string.Format("SchemaID_{0}_&_LanguageID_{1}", (infrastructure.BusinessCore.ActiveSkin as Skin).Schema.IDSchema.ToString(), infrastructure.BusinessCore.GetDefaultLanguage().IDLanguage.ToString());
                            img = LoadImageInfoFromCache(key, strImageIdent);

                            break;
                        case EnumImageInheritance.SCHEMA:
                            // The default skin is looked up through the active profile, and its
                            // IDSchema replaces the active schema in the key.
                            Skin skin = GetDefaultSkin(infrastructure.BusinessCore.ActiveProfile as Profile);
                            key = string.Format("SchemaID_{0}_&_LanguageID_{1}", skin.IDSchema, infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());
                            img = LoadImageInfoFromCache(key, strImageIdent);

                            break;
                        case EnumImageInheritance.LANGUAGESCHEMA:
                            key = string.Format("SchemaID_{0}_&_LanguageID_{1}", (infrastructure.BusinessCore.ActiveSkin as Skin).Schema.IDSchema.ToString(), infrastructure.BusinessCore.GetDefaultLanguage().IDLanguage.ToString());
                            img = LoadImageInfoFromCache(key, strImageIdent);

                            // LANGUAGESCHEMA stops at the first fallback that yields a non-empty
                            // image, so the default-skin-and-default-language pair is tried last.
                            if (img.IsEmpty)
                            {
                                skin = GetDefaultSkin(infrastructure.BusinessCore.ActiveProfile as Profile);
                                key = string.Format("SchemaID_{0}_&_LanguageID_{1}", skin.IDSchema, infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());
                                img = LoadImageInfoFromCache(key, strImageIdent);

                                if (img.IsEmpty)
                                {
                                    key = string.Format("SchemaID_{0}_&_LanguageID_{1}", skin.IDSchema, infrastructure.BusinessCore.GetDefaultLanguage().IDLanguage.ToString());
                                    img = LoadImageInfoFromCache(key, strImageIdent);
                                }

                            }
                            break;
                    }
                }

            }
            catch (Exception)
            {

                // Any failure, including a missing active skin or language, returns an ImageInfo
                // built from string.Empty and two int.MinValue values instead of throwing.
                return new ImageInfo(string.Empty, int.MinValue, int.MinValue);
            }
            return img;
        }

        /// <summary>
        /// Loads the image table for the active schema and language into the shop cache when it is
        /// not there yet. The cache entry is addressed by the key string's hash code under the
        /// InShopImagesTable type.
        /// </summary>
        private void ensureImagesTableInCache()
        {
            string key = string.Format("SchemaID_{0}_&_LanguageID_{1}", (infrastructure.BusinessCore.ActiveSkin as Skin).Schema.IDSchema.ToString(), infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());
            InShopImagesTable table;
            table = (InShopImagesTable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(InShopImagesTable), key.GetHashCode());
            // SaveImagesToCache is responsible for filling the entry that LoadDataFromCache found
            // missing.
            if (table == null)
                SaveImagesToCache((infrastructure.BusinessCore.ActiveSkin as Skin).Schema, infrastructure.BusinessCore.ActiveLanguage);
        }

        /// <summary>
        /// Builds a language switcher in two steps. ItemMode picks how each language is shown: as a
        /// name, a flag image, a flag with code, a flag with name, or otherwise a code. ShowMode
        /// then picks the markup: radio buttons, a select box, or otherwise links. Both values are
        /// matched case-insensitively.
        /// </summary>
        private object GetLanguageSelect(InShopModuleParametersTable parameters)
        {
            string retValue = string.Empty;
            string mode = (string)parameters["ShowMode"];
            string itemMode = (string)parameters["ItemMode"];

            Profile profile = (Profile)infrastructure.BusinessCore.ActiveProfile;
            ProfileLanguageCollection profileLanguages = profile.ProfileLanguages;

            IEnumerable items = null;
            switch (itemMode.ToLower())
            {
                case "name":
                    items = GetLanguageNameItems(profileLanguages);
                    break;
                case "image":
                    items = GetLanguageFlagsItems(profileLanguages);
                    break;
                case "imagewithcode":
                    items = GetLanguageFlagsWithCodeItems(profileLanguages);
                    break;
                case "imagewithname":
                    items = GetLanguageFlagsWithNameItems(profileLanguages);
                    break;
                case "code":
                default:
                    items = GetLanguageCodeItems(profileLanguages);
                    break;
            }

            // Every renderer receives the items cast to ListItemCollection, so each item builder
            // above must return that type or the cast throws.
            switch (mode.ToLower())
            {
                case "radiobuttonhorizontal":
                case "radiobuttonvertical":
                    retValue = GetRadioButtonLanguageSelect((ListItemCollection)items, parameters);
                    break;
                case "select":
                    retValue = GetComboLanguageSelect((ListItemCollection)items, parameters);
                    break;
                case "linkhorizontal":
                case "linkvertical":
                default:
                    retValue = GetLanguageLinks((ListItemCollection)items, parameters);
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Renders a small POST form targeting scripts/shop.aspx. It holds a drop-down of the
        /// currencies offered for the actual language, with the currency code as text and the
        /// currency ID as value, and a hidden field. The drop-down submits the form on change.
        /// </summary>
        private object GetCurrencySelect()
        {
            System.IO.StringWriter strWriter = new System.IO.StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(strWriter as TextWriter);

            writer.Write("<form id=\"changecurrform\" action=\"scripts/shop.aspx\" method=\"post\"><div>");
            System.Web.UI.WebControls.DropDownList list = new DropDownList();
            Quaretix.InShop.BusinessLayer.Language lang = infrastructure.BusinessCore.GetLanguage(infrastructure.BaseShopManager.ActualLanguageID);
            // The currencies come from the actual language resolved through
            // BaseShopManager.ActualLanguageID, not from the business core's active language.
            CurrenciesForLanguageCollection things = new CurrenciesForLanguageCollection(infrastructure.BusinessCore, "CurrenciesForLanguagesCollection", lang);
            CurrenciesForLanguage cl = null;
            for (int i = 0; i < things.Count; i++)
            {
                cl = things[i];
                ListItem item = new ListItem(cl.Currency.Code, cl.Currency.IDCurrency.ToString());
                list.Items.Add(item);
                // When ActualCurrencyID holds int.MinValue, the loop selects nothing and the
                // fallback below decides.
                if (infrastructure.BaseShopManager.ActualCurrencyID != int.MinValue)
                    if (cl.Currency.IDCurrency == infrastructure.BaseShopManager.ActualCurrencyID)
                    {
                        list.SelectedIndex = list.Items.IndexOf(item);
                    }
            }

            // When SelectedItem is null, the item whose value is the language's IDCurrency is
            // selected instead.
            if (list.SelectedItem == null)
                list.SelectedIndex = list.Items.IndexOf(list.Items.FindByValue(lang.IDCurrency.ToString()));

            // HtmlTextWriter.AddAttribute queues attributes for the next tag the writer opens.
            // Adding them just before RenderControl therefore places the name CurrID and the
            // onchange handler on the rendered select.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, "CurrID");
            writer.AddAttribute(HtmlTextWriterAttribute.Onchange, "form.submit()");
            list.RenderControl(writer);

            HiddenField hidden = new HiddenField();
            // The name "action" and the value "DoChangeCurrency" are queued right before the
            // hidden field renders, so the form posts that action together with CurrID.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, "action");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, "DoChangeCurrency");

            hidden.RenderControl(writer);
            writer.Write("</div></form>");
            // InnerWriter is the StringWriter created at the top, so this returns all the markup
            // written so far as one string.
            return writer.InnerWriter.ToString();
        }

        private object GetItemsCount()
        {
            return infrastructure.BaseShopManager.ActualCollectionItemsCount.ToString();
        }

        private object GetUsedQuery()
        {
            return infrastructure.BaseShopManager.ActualCollectionUsedQuery;
        }

        private object GetCollectionTime()
        {
            return infrastructure.BaseShopManager.ActualCollectionTime;
        }

        private object GetItemIndex()
        {
            return infrastructure.BaseShopManager.ActualCollectionItemIndex;
        }

        /// <summary>
        /// ActualCollectionItemIndex is 1-based, so the first item has index 1.
        /// </summary>
        private bool GetIsFirstItemIndex()
        {
            return infrastructure.BaseShopManager.ActualCollectionItemIndex == 1;
        }

        private bool GetIsLastItemIndex()
        {
            // Uses >=, so an index past the item count also counts as the last item.
            return infrastructure.BaseShopManager.ActualCollectionItemIndex >= infrastructure.BaseShopManager.ActualCollectionItemsCount;
        }

        private object GetItemIndexOnPage()
        {
            return infrastructure.BaseShopManager.ActualCollectionItemIndexOnPage.ToString();
        }

        /// <summary>
        /// Converts the 1-based index to a zero-based one and reports a page start when it is a
        /// multiple of the page size. With page size 10, indexes 1, 11 and 21 (inx 0, 10, 20) are
        /// true. A page size of zero makes the modulo throw DivideByZeroException.
        /// </summary>
        private bool GetIsFirstItemIndexOnPage()
        {
            int inx = (infrastructure.BaseShopManager.ActualCollectionItemIndex - 1);
            int pageSize = infrastructure.BaseShopManager.ActualCollectionPageSize;

            if (inx % pageSize == 0)
                return true;
            else return false;
        }

        /// <summary>
        /// True when the 1-based ActualCollectionItemIndex closes a page or is the last item
        /// overall. The very first item counts as last when it is the only item or the page size
        /// is one. Example with page size 10 and 25 items: index 10 (inx
        /// 9) and index 20 close pages, and index 25 (inx 24) closes the collection.
        /// </summary>
        private bool GetIsLastItemIndexOnPage()
        {
            int inx = (infrastructure.BaseShopManager.ActualCollectionItemIndex - 1);

            int pageSize = infrastructure.BaseShopManager.ActualCollectionPageSize;
            // Either condition suffices, so a short final page still reports its last item.
            if (inx == infrastructure.BaseShopManager.ActualCollectionItemsCount - 1 ||
                (inx + 1) % pageSize == 0)
                return true;
            return false;
        }

        private object GetPageIndex()
        {
            return infrastructure.BaseShopManager.ActualCollectionPageIndex.ToString();
        }

        private object GetPageCount()
        {
            return infrastructure.BaseShopManager.ActualCollectionPageCount.ToString();
        }

        private object GetPageSize()
        {
            return infrastructure.BaseShopManager.ActualCollectionPageSize.ToString();
        }

        private PageIdentifier GetPageIdentifier(string name)
        {
            return new PageIdentifier(infrastructure.BusinessCore, name);
        }

        #region  get Default Language and Currency ID
        /// <summary>
        /// Walks the profile's languages and stops at the first one flagged IsDefault. If none is
        /// flagged, the last language visited is returned; for example [A, B, C] with no default
        /// gives C. An empty collection leaves profileLanguage null, so reading IDLanguage throws
        /// NullReferenceException.
        /// </summary>
        public int GetDefaultLanguageID(int profileID)
        {
            Profile profile = GetProfile(profileID);
            ProfileLanguageCollection profileLanguages = new ProfileLanguageCollection(infrastructure.BusinessCore, "ProfileLanguageCollection", profile);
            ProfileLanguage profileLanguage = null;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                profileLanguage = profileLanguages[i];
                if (profileLanguage.IsDefault)
                {
                    break;
                }
            }
            return profileLanguage.IDLanguage;
        }

        /// <summary>
        /// Same search as the profile-ID overload, with the same results when no language or no
        /// default exists, but starting from an already loaded Profile.
        /// </summary>
        public int GetDefaultLanguageID(Profile profile)
        {
            ProfileLanguageCollection profileLanguages = new ProfileLanguageCollection(infrastructure.BusinessCore, "ProfileLanguageCollection", profile);
            ProfileLanguage profileLanguage = null;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                profileLanguage = profileLanguages[i];
                if (profileLanguage.IsDefault)
                {
                    break;
                }
            }
            return profileLanguage.IDLanguage;
        }

        /// <summary>
        /// Reads the currency ID from the Language built for BaseShopManager.ActualLanguageID.
        /// </summary>
        public int GetDefaultCurrencyID(int languageID)
        {
            Quaretix.InShop.BusinessLayer.Language language = new Quaretix.InShop.BusinessLayer.Language(infrastructure.BusinessCore, infrastructure.BaseShopManager.ActualLanguageID);
            return language.IDCurrency;
        }
        #endregion

        /// <summary>
        /// Prefers the active skin's TemplateSet, then its DefaultTemplateSet. It falls back to 0
        /// when neither exists or no skin is active, so the cache key then ends in "=0".
        /// </summary>
        private int getActiveTemplateSetID()
        {
            Skin skin = (Skin)Core.ActiveSkin;
            int templateSetID = 0;
            if (skin != null)
            {
                if (skin.TemplateSet != null)
                    templateSetID = skin.TemplateSet.IDTemplateSet;
                else if (skin.DefaultTemplateSet != null)
                    templateSetID = skin.DefaultTemplateSet.IDTemplateSet;
            }
            return templateSetID;
        }

        public Hashtable GetConfigValues(Profile profile)
        {
            int templateSetID = getActiveTemplateSetID();
            return GetConfigValues(profile.IDProfile, templateSetID);
        }

        /// <summary>
        /// Reads per-language configuration rows from sp_read_ConfigLangValues. Each row becomes
        /// one Hashtable entry keyed by the lowercased tag name followed directly by the property
        /// name, for example "Header" and "Title" give "headertitle". A failing row is logged and
        /// skipped. A failure of the whole query sets _configValuesLoadFailed and returns whatever
        /// was read so far.
        /// </summary>
        public Hashtable GetConfigLangValues(int IDProfile, int IDLanguage)
        {
            Hashtable configHashTable = new Hashtable();
            System.Data.SqlClient.SqlDataReader reader = null;
            try
            {
                object key;
                object val;
                Type typ;
                try
                {
                    key = null;
                    val = null;
                    typ = null;

                    SqlParameter[] parameters = new SqlParameter[2];
                    parameters[0] = new SqlParameter("@intIDProfile", DbType.Int32);
                    parameters[0].Value = IDProfile;
                    parameters[1] = new SqlParameter("@intIDLanguage", DbType.Int32);
                    parameters[1].Value = IDLanguage;
                    // The reader is stored in both the using variable and the outer local. The
                    // using block disposes it, and the finally block can still close it if the
                    // failure happens after ExecuteReader returned.
                    using (SqlDataReader rdr = reader = infrastructure.DBEngine.ExecuteReader(CommandType.StoredProcedure, "sp_read_ConfigLangValues", parameters))
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                key = (Convert.ToString(reader["Tag_Name"]) + Convert.ToString(reader["TagProperty_Name"])).ToLower();
                                string typeStr = Convert.ToString(reader["TagProperty_Type"]);
                                // Only the text before the first '/' of the stored type is used as
                                // the type name.
                                if (typeStr.Contains("/"))
                                {
                                    int i = typeStr.IndexOf('/');
                                    typeStr = typeStr.Substring(0, i);
                                }
                                // Type.GetType with a name that is not assembly-qualified resolves
                                // only types from the calling assembly or the core library, and
                                // returns null when nothing matches.
                                typ = Type.GetType(typeStr);
                                val = infrastructure.BaseShopManager.ConvertToSystemType(reader["TagProperty_Value"], typ);
                                // The indexer overwrites, so for a repeated key the last row read
                                // wins.
                                configHashTable[key] = val;
                            }
                            catch (Exception e)
                            {
                                infrastructure.SetLastError(e, string.Format("Read Config Param {0}", key));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    infrastructure.SetLastError(e);
                    _configValuesLoadFailed = true;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return configHashTable;
        }

        /// <summary>
        /// Load values of Configs from database
        /// Snaha o zrychleni nacteni konfigurace (udaju tagopvat z tabulek *_CFG)
        /// </summary>
        public Hashtable GetConfigValues(int IDProfile, int IDTemplateSet)
        {
            // Returns a new Hashtable on every call, even after a failure, so callers rely on
            // _configValuesLoadFailed rather than on null to detect a bad load.
            Hashtable configHashTable = new Hashtable();
            SqlDataReader reader = null;
            try
            {
                object key;
                object val;
                Type typ;
                try
                {
                    key = null;
                    val = null;
                    typ = null;

                    SqlParameter[] parameters = new SqlParameter[2];
                    parameters[0] = new SqlParameter("@intIDProfile", DbType.Int32);
                    parameters[0].Value = IDProfile;
                    parameters[1] = new SqlParameter("@intIDTemplateSet", DbType.Int32);
                    parameters[1].Value = IDTemplateSet;
                    using (SqlDataReader rdr = reader = infrastructure.DBEngine.ExecuteReader(CommandType.StoredProcedure, "sp_read_ConfigValues", parameters))
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                key = (Convert.ToString(reader["Tag_Name"]) + Convert.ToString(reader["TagProperty_Name"])).ToLower();
                                string typeStr = Convert.ToString(reader["TagProperty_Type"]);
                                if (typeStr.Contains("/"))
                                {
                                    int i = typeStr.IndexOf('/');
                                    typeStr = typeStr.Substring(0, i);
                                }
                                typ = Type.GetType(typeStr);
                                
                                object defVal = null;
                                bool isSupported = true;

                                // ke konfiguraci se muze pristupovat i s 3 sloupci, takze tyto se nesmi pouzivat:
                                if (reader.FieldCount > 6 && !reader.IsDBNull(6))
                                {
                                    defVal = infrastructure.BaseShopManager.ConvertToSystemType(reader["DefValueForTemplate_strDefaultValue"], typ);
                                    if (defVal != null) val = defVal;
                                }
                                // Column 7 holds the template's supported flag; when absent or
                                // null, the property counts as supported.
                                if (reader.FieldCount > 7 && !reader.IsDBNull(7))
                                {
                                    isSupported = (bool)infrastructure.BaseShopManager.ConvertToSystemType(reader["DefValueForTemplate_bitIsSupported"], typeof(bool));
                                }

                                bool valFound = false;

                                // The user value column is at position 5 in results with six or
                                // more columns and at position 2 in narrower ones. It is used only
                                // when the property is supported and that column is not null.
                                if (isSupported && 
                                    (
                                        (reader.FieldCount >= 6 && !reader.IsDBNull(5)) ||
                                        (reader.FieldCount < 6 && !reader.IsDBNull(2))
                                    )
                                   )
                                {
                                    // pokud je uzivatelska hodnota validni (nezacara, (neodstraneny) tag to nevlastni)
                                    val = infrastructure.BaseShopManager.ConvertToSystemType(reader["TagProperty_Value"], typ);
                                    
                                    valFound = true;
                                }
                                else
                                {
                                    // pokud neni, pouzije se z TagProperty
                                    val = infrastructure.BaseShopManager.ConvertToSystemType(reader["TagProperty_DefaultValue"], typ);
                                    if (defVal != null)
                                    {
                                        // pokud je zadana override-ovana default value pro sablonu vzhledu, hodnotu to ovlivnuje:
                                        val = defVal;                                        
                                    }
                                }

                                // For a user value found in a wide result, a non-empty list of
                                // possible values restricts it. A value that
                                // TagProperties.IsPossibleValue rejects is replaced by the
                                // template default, which may be null.
                                if (valFound && reader.FieldCount > 6)
                                {
                                    // pokud je nastaveni poet moznosti, zjistim, jestli vyplnena hodnota je z rozcestniku, jinak pouziji default:
                                    string pValues = infrastructure.BaseShopManager.ConvertToSystemType(reader["DefValueForTemplate_strPossibleValues"],typeof(string)) as string;

                                    if (!string.IsNullOrEmpty(pValues))
                                    {
                                        bool isOk = TagProperties.IsPossibleValue(pValues, val, typ);
                                        if (!isOk) val = defVal;
                                    }
                                }
                                
                                // pokud hodnota uz existuje, odstranim z datasetu
                                if (configHashTable.Contains(key))
                                    configHashTable.Remove(key);
                                configHashTable.Add(key, val);
                            }
                            catch (Exception e)
                            {
                                // Errors are logged only when infrastructure is set, but a failing
                                // row is skipped either way.
                                if (infrastructure != null) 
                                    infrastructure.SetLastError(e, string.Format("Read Config Param {0}", key));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    if (infrastructure != null) 
                        infrastructure.SetLastError(e);
                    _configValuesLoadFailed = true;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return configHashTable;
        }

        /// <summary>
        /// Runs the same procedure as GetConfigValues but only collects names. Each name is the
        /// lowercased tag and property joined by a dot, such as "header.title", unlike the undotted
        /// Hashtable keys. Duplicates are kept, and a failure does not touch
        /// _configValuesLoadFailed.
        /// </summary>
        public List<string> GetConfigNames(int IDProfile, int IDTemplateSet)
        {
            List<string> retVal = new List<string>();
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@intIDProfile", DbType.Int32);
                parameters[0].Value = IDProfile;
                parameters[1] = new SqlParameter("@intIDTemplateSet", DbType.Int32);
                parameters[1].Value = IDTemplateSet;
                using (SqlDataReader rdr = reader = infrastructure.DBEngine.ExecuteReader(CommandType.StoredProcedure, "sp_read_ConfigValues", parameters))
                {
                    while (reader.Read())
                    {
                        string key = string.Empty;
                        try
                        {
                            key = (Convert.ToString(reader["Tag_Name"]) + "." + Convert.ToString(reader["TagProperty_Name"])).ToLower();
                            retVal.Add(key);                            
                        }
                        catch (Exception e)
                        {
                            if (infrastructure != null)
                                infrastructure.SetLastError(e, string.Format("Read Config Param {0}", key));
                        }
                    }
                }                
            }
            catch (Exception e)
            {
                if (infrastructure != null)
                    infrastructure.SetLastError(e);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return retVal;
        }        

        /// <summary>
        /// Requires both Config and Property attributes and returns null otherwise. A string array
        /// result is joined with ";", so {"a", "b"} becomes "a;b".
        /// </summary>
        private object GetConfigValue(InShopModuleParametersTable parameters)
        {
            object retVal = null;
            if (parameters.IsDefined("Config", string.Empty) && parameters.IsDefined("Property", string.Empty))
            {
                retVal = GetConfigValue(parameters["Config"].ToString(), parameters["Property"].ToString()); 
                if (retVal != null && retVal is string[])
                {
                    retVal = string.Join(";", (string[])retVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Behaves like GetConfigValue for Config and Property. Without them it accepts a single
        /// "parameter" value in dotted config.property form. An empty parameter returns null.
        /// </summary>
        private object GetConfigValue2(InShopModuleParametersTable parameters)
        {
            object retVal = null;
            // OSetreni pro stranky (nepodporuji custom tagy), ktere dosud pouzivaly shop:config parameter=...
            if (parameters.IsDefined("Config", string.Empty) && parameters.IsDefined("Property", string.Empty))
            {
                retVal = GetConfigValue(parameters["Config"].ToString(), parameters["Property"].ToString());
                if (retVal != null && retVal is string[])
                {
                    retVal = string.Join(";", (string[])retVal);
                }
                return retVal;
            }
            else
            {
                string param = (string)parameters.GetValue("config", "parameter", typeof(string), string.Empty);
                if (!string.IsNullOrEmpty(param))
                {
                    retVal = GetConfigValue(param);
                    if (retVal != null && retVal is string[])
                    {
                        retVal = string.Join(";", (string[])retVal);
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// pristup k konfiguracnim parametrum webconfigu ve formatu
        /// shop:get type="webconfig" config="..." property="..." 
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private object GetWebConfig(InShopModuleParametersTable parameters)
        {
            object retVal = null;
            // OSetreni pro stranky (nepodporuji custom tagy), ktere dosud pouzivaly shop:config parameter=...
            if (parameters.IsDefined("Config", string.Empty) && parameters.IsDefined("Property", string.Empty))
            {
                string config = parameters["Config"].ToString();
                string prop = parameters["Property"].ToString();

                retVal = GetConfigValue("WebConfig." + config, prop);
                if (retVal != null && retVal is string[])
                {
                    retVal = string.Join(";", (string[])retVal);
                }
            }            
            return retVal;
        }

        /// <summary>
        /// Splits a dotted name with StaticFunctions.SplitNameValue: the first part is the config
        /// and the second part, when present, is the property. A name without a property throws
        /// EAttributesMissing instead of returning a default.
        /// </summary>
        public object GetConfigValue(string configProperty)
        {
            string config;
            string property = null;
            string[] nv= StaticFunctions.SplitNameValue(configProperty, '.');
            config = nv[0];
            if(nv.Length>1)
                property = nv[1];

            if (string.IsNullOrEmpty(property))
                throw new EAttributesMissing("Attribute Config must contain property");

            return GetConfigValue(config, property);            
        }


        public object GetConfigValue(string config, string property)
        {
            return GetConfigValue(config, property, string.Empty);
        }

        public object GetConfigValue(string config, string property, object defValue)
        {
            return GetConfigValue(config, property, defValue, true);
        }

        /// <summary>
        /// Resolution order. In server mode, a property without the "srv_" prefix is first tried as
        /// "srv_" plus the property with defaults disabled, and any non-null result wins; for
        /// example "Header"/"Title" first looks up "headersrv_title". Next comes the language
        /// table, then the template-set table. Once the template-set table exists, its answer is
        /// final: the stored value, or defValue when useDefValue is set, otherwise null. The tag
        /// itself is consulted only when getCfgTable returns null.
        /// </summary>
        private object GetConfigValue(string config, string property, object defValue, bool useDefValue)
        {
            Tag tag = null;

            // serverova hodnota konfigurace ma prednost
            if (Core.ServerMode && !property.ToLower().StartsWith("srv_"))
            {
                object val = GetConfigValue(config, "srv_" + property, defValue, false);
                if (val != null)
                    return val;
            }

            if (this.Core.ActiveLanguage != null)
            {
                // This lookup is skipped without an active language, and a key found here
                // overrides the template-set table.
                Hashtable cfgLangTable = getCfgLangTable();
                if (cfgLangTable != null)
                {
                    string key = (config + property).ToLower();
                    if (cfgLangTable.Contains(key))
                        return cfgLangTable[key];
                }
            }

            Hashtable cfgTable = getCfgTable();
            if (cfgTable != null)
            {
                string key = (config + property).ToLower();
                if (cfgTable.Contains(key))
                {   // pokud hodnota je konfigurovatelna a je vyplnena, vezmu z hashe
                    return cfgTable[key];
                }
                else if (useDefValue)
                    return defValue;
                else return null;
            }

            // A failing GetTag is swallowed, so an unknown config name ends in defValue.
            try { tag = GetTag(config); }
            catch { }

            if (tag != null)
            {
                return GetConfigValue(tag, property, useDefValue);
            }

            return defValue;
        }       
        
        public void ReloadConfigTables()
        {
            ReloadConfigTables(infrastructure.BaseShopManager);
        }

        /// <summary>
        /// Clears both instance tables and removes the shared cache entries for the active template
        /// set and the active language only. Entries cached for other languages or template sets
        /// stay in the cache.
        /// </summary>
        public void ReloadConfigTables(IBaseShopManager baseShopManager)
        {
            _cfgTable = null;
            _cfgLangTable = null;

            string key = getConfigTableCacheKey();
            int hashRow = key.GetHashCode();
            baseShopManager.RemoveFromCache(typeof(Hashtable), hashRow);
            
            // This must build exactly the same string as getCfgLangTable, including the space
            // before LANG, for example "ConfigValues2 LANG", or the removal misses the entry.
            key = "ConfigValues" + Core.ActiveLanguage.IDLanguage + " LANG";
            int hashRowLang = key.GetHashCode();
            baseShopManager.RemoveFromCache(typeof(Hashtable), hashRowLang);
        }


        /// <summary>
        /// Returns the instance copy first. Otherwise it reads the shared cache and, on a miss,
        /// loads rows for the active profile (1 when none is active) and the active template set.
        /// The instance copy is not tied to a template set, so it is kept until ReloadConfigTables
        /// clears it.
        /// </summary>
        private Hashtable getCfgTable()
        {
            if (_cfgTable != null)
                return _cfgTable;

            string key = getConfigTableCacheKey();
            Hashtable cfgTable = (Hashtable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(Hashtable), key.GetHashCode());
            if (cfgTable == null)
            {
                int iProfile = infrastructure.BusinessCore.ActiveProfile == null ? 1: infrastructure.BusinessCore.ActiveProfile.PrimaryKey;
                int iTemplateSet = getActiveTemplateSetID();
                // The flag is reset before loading so that it reflects only this load.
                _configValuesLoadFailed = false;
                cfgTable = GetConfigValues(iProfile, iTemplateSet);
                // A failed load is returned without caching and without setting _cfgTable, so the
                // next call tries the database again.
                if (_configValuesLoadFailed)
                    return cfgTable;
                infrastructure.BaseShopManager.SaveDataToCache(key.GetHashCode(), cfgTable, 0, 0, new TimeSpan(24, 0, 0));
            }
            _cfgTable = cfgTable;
            return cfgTable;
        }

        /// <summary>
        /// Returns the instance copy only while it was built for the current language. A language
        /// switch falls through to the cache entry keyed by the new language ID. As in getCfgTable,
        /// a failed load is neither cached nor kept.
        /// </summary>
        private Hashtable getCfgLangTable()
        {
            if (_cfgLangTable != null && _IDLangForCfgLangTable == Core.ActiveLanguage.IDLanguage)
                return _cfgLangTable;

            string key = "ConfigValues" + Core.ActiveLanguage.IDLanguage + " LANG";
            Hashtable cfgLangTable = (Hashtable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(Hashtable), key.GetHashCode());
            if (cfgLangTable == null)
            {
                int iProfile = infrastructure.BusinessCore.ActiveProfile == null ? 1: infrastructure.BusinessCore.ActiveProfile.PrimaryKey;
                _configValuesLoadFailed = false;
                cfgLangTable = GetConfigLangValues(iProfile, Core.ActiveLanguage.IDLanguage);
                if (_configValuesLoadFailed)
                    return cfgLangTable;
                infrastructure.BaseShopManager.SaveDataToCache(key.GetHashCode(),cfgLangTable, 0, Core.ActiveLanguage.IDLanguage, new TimeSpan(24, 0, 0));
            }
            _cfgLangTable = cfgLangTable;
            _IDLangForCfgLangTable = Core.ActiveLanguage.IDLanguage;
            return cfgLangTable;
        }

        /// <summary>
        /// Set to false before each load and to true by the outer catch in GetConfigValues or
        /// GetConfigLangValues; read immediately after the load returns.
        /// </summary>
        private bool _configValuesLoadFailed;

        private string getConfigTableCacheKey()
        {
            // Template set 5 gives "ConfigValues_TemplateSet=5"; its hash code is the cache
            // address.
            string key = "ConfigValues_TemplateSet=" + getActiveTemplateSetID().ToString();
            return key;
        }


        public object GetConfigValue(Tag tag, string property)
        {
            return GetConfigValue(tag, property, true);
        }


        /// <summary>
        /// Reads the template-set table straight from the shared cache, without the instance copy
        /// and without loading on a miss. When the key is absent or maps to null, it falls back to
        /// the tag property's stored value. If there is no stored value, it uses the property's
        /// default for the skin's template set, or the default template set, and only when
        /// defValueEnabled. Exceptions are logged and give null or whatever was resolved.
        /// </summary>
        public object GetConfigValue(Tag tag, string property, bool defValueEnabled )
        {
            object retValue = null;
            try
            {
                string key = getConfigTableCacheKey();
                Hashtable cfgTable = (Hashtable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(Hashtable), key.GetHashCode());
                
                if (cfgTable != null)
                {
                    key = (tag.Name + property).ToLower();
                    if (cfgTable.Contains(key))
                        retValue = cfgTable[key];
                }

                if (retValue == null)
                {
                    TagProperties theProperty = tag.GetTagProperty(property);
                    if (theProperty != null)
                    {
                        TagPropertiesValues tpv = theProperty.TagValue;
                        if (tpv != null)
                            retValue = infrastructure.BaseShopManager.ConvertToSystemType(tpv.Value, theProperty.Type);
                        else
                        {
                            Skin skin = (Skin)infrastructure.BusinessCore.ActiveSkin;
                            TemplateSet targetTemplSet = skin.TemplateSet;
                            if (targetTemplSet == null)
                                targetTemplSet = skin.DefaultTemplateSet;

                            if (defValueEnabled)
                                retValue = infrastructure.BaseShopManager.ConvertToSystemType(theProperty.GetDefaultValue(targetTemplSet), theProperty.Type);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                infrastructure.BaseShopManager.SetLastError(ex);
            }
            return retValue;
        }

        /// <summary>
        /// vrati pri prvni nalezene nenulove hodnote (byla rozsifena o moznost vratit i prazdny string a nulu)
        /// </summary>
        /// <param name="configs"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public object GetConfigValue(List<object> configs, string property)
        {
            object retValue = null;
            try
            {
                foreach (object config in configs)
                {
                    retValue = GetConfigValue((Tag)config, property);
                    if (retValue != null && retValue.ToString().Trim() != string.Empty)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                infrastructure.BaseShopManager.SetLastError(ex);
            }
            return retValue;
        }

        /// <summary>
        /// vrati pri prvni nalezene nenulove hodnote jejiz hodnota je ruzna od neke konstanty
        /// </summary>
        /// <param name="configs"></param>
        /// <param name="property"></param>
        /// <param name="ignoreValue"></param>
        /// <returns></returns>
        public object GetConfigValue(List<object> configs, string property, string ignoreValue)
        {
            object retValue = null;
            try
            {
                foreach (object config in configs)
                {
                    retValue = GetConfigValue((Tag)config, property);
                    if (retValue != null)
                        if (retValue.ToString().Trim() != string.Empty && retValue.ToString().ToLower() != ignoreValue.ToLower())
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                infrastructure.BaseShopManager.SetLastError(ex);
            }
            return retValue;
        }

        /// <summary>
        /// Vraci text s daneho identifikatoru. Pripadne pro nej urcite i jazykove modifikace.
        /// </summary>
        /// <param name="txtIdentifier">Identifikator textu.</param>
        /// <returns>Hodnota textu?</returns>
        public string GetTextValue(string txtIdentifier)
        {
            string result = null;
            try
            {
                if (txtIdentifier != string.Empty)
                {
                    // zda hledat preklad v serverovemprofilu (na B2B)
                    bool serverTranslate=Core.ServerMode;
                    // The server translation is dropped unless the active skin's schema, or the
                    // schema it was derived from, carries the UniqueID this code checks.
                    if (serverTranslate && !txtIdentifier.ToLower().StartsWith("srv_")) 
                    {
                        Schema rootSchema = ((Skin)infrastructure.BusinessCore.ActiveSkin).Schema;
                        if (rootSchema.UniqueID != "INSHOP5BASIC" && (rootSchema.OriginalSchema==null || rootSchema.OriginalSchema.UniqueID != "INSHOP5BASIC"))
                            serverTranslate = false;
                    }
                    if (serverTranslate && !txtIdentifier.ToLower().StartsWith("srv_"))
                    {
                            // The recursive call carries the "srv_" prefix, so it skips this
                            // branch and cannot recurse further.
                            result = GetTextValue("srv_" + txtIdentifier);
                            if (!string.IsNullOrEmpty(result))
                                return result;                            
                    }
                    {
                        // 1. zkus najit text v chache ramove
                        string key = string.Format("ProfileID_{0}_&_LanguageID_{1}", infrastructure.BusinessCore.ActiveProfile.PrimaryKey.ToString(), infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString());

                        result = LoadTextFromMemoryCache(key, txtIdentifier);

                        if (result == null)
                        {
                            //2. zkus jej najit v cache stranky
                            result = LoadTextFromPageCache(key, txtIdentifier);

                            if (result == null)
                            {
                                //3   pokud ano, nelezi, pak zjisti, jestli tabulka existuje v cachi

                                bool isTableLoadedInCache = IsTextTableLoaded(key);

                                // Only when the table for this key is not loaded yet does the code
                                // fill it and then read this one text directly as a UserText. When
                                // the table is loaded and still lacks the identifier, the result
                                // stays null.
                                if (!isTableLoadedInCache)
                                {
                                    //4 pokud tabulka neexistuje v cachi, pak nacti obsah textu z databaze, uloz jej do cache a najdi v ni text                                
                                    SaveTextsToCache(infrastructure.BusinessCore.ActiveProfile as Profile, infrastructure.BusinessCore.ActiveLanguage, 0);
                                    //5 obsah je urcite v cachi, pokud nenalezlo podle indentifikatru, pak nebyl v DB pouzity vubec neexistuje
                                    try
                                    {
                                        UserText txtObj = new UserText(infrastructure.BusinessCore, txtIdentifier);
                                        result = txtObj.GetTextValue();

                                        // When the text belongs to text groups, the group's
                                        // selected texts are stored in the page cache, so sibling
                                        // texts are found there on later calls.
                                        if (txtObj.UserTextInTextGroups.Count > 0)
                                            SaveTextsTableToPageCache(key, txtObj.TextGroup.SelectedUserTexts);
                                    }
                                    catch (EdbItmNotExists)
                                    {
                                        // A text missing from the database gives null rather than
                                        // an error.
                                        result = null;
                                    }
                                }
                            }
                        }
                        // An empty result for this one identifier, compared without case, is
                        // retried under an alternative identifier.
                        if (string.IsNullOrEmpty(result) && txtIdentifier.ToUpper() == "SMSSENDCHANGESTATE_EXECUTING")
                        {
                            result = GetTextValue("SMSChangeState_Executing");
                        }
                    }
                }                    
            }
            catch (Exception e)
            {
                result = string.Empty;

                bool writeToLogFile = false;
                if (infrastructure != null && infrastructure.BaseShopManager != null)
                {
                    // The page-cache parameter EmailGenerating decides the logging path. Under
                    // asBool, a missing or unreadable value counts as false.
                    writeToLogFile = asBool(infrastructure.BaseShopManager.LoadParamFromPageCache("EmailGenerating"), false);
                    if (writeToLogFile)
                    {
                        infrastructure.BaseShopManager.LogToFile("Error reading tag shop:GetText(" + txtIdentifier + "), IDProfile=" + infrastructure.BusinessCore.ActiveProfile.PrimaryKey.ToString() + ", IDLanguage=" + infrastructure.BusinessCore.ActiveLanguage.IDLanguage.ToString() + ": " + e.Message);
                        infrastructure.BaseShopManager.LogToFile(e);
                    }
                   else
                       infrastructure.BaseShopManager.SetLastTagError(e);
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts a bool directly. Strings "true" or "1" give true, and "false" or "0" give false,
        /// with the words compared without case. Null or anything else, such as "yes", returns
        /// defValue.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null)
                return defValue;
            else if (value is bool)
                return (bool)value;
            else
            {
                string s = value.ToString();
                if (s.ToLower() == "true" || s == "1")
                    return true;
                else if (s.ToLower() == "false" || s == "0")
                    return false;
                else
                    return defValue;
            }
        }

        /// <summary>
        /// Delegates to the overload with the infrastructure's BaseShopManager.
        /// </summary>
        public void ClearTextCache()
        {
            ClearTextCache(infrastructure.BaseShopManager);
        }

        #endregion FuncsAndSubs
    }
}
