/*
 * Finds images for the active skin and language, with optional fallback to a default skin or
 * language, and builds image URLs from schema directories. It also renders the language selector
 * as a radio list, a drop-down or plain links. It decides which layout columns a page shows. Image
 * lookups go through ImageIdentifier and its ImageUsages or ImageUsageCondition. The selectors
 * take a ListItemCollection from one of the Get...Items builders, whose values are language IDs,
 * and each renderer marks the shop manager's ActualLanguageID and sends the DoChangeLanguage
 * action. Left and right column checks first match the active skin's selected Layout and then
 * narrow the result with the CustomizeLayout setting for the current page type.
 */
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Generic;

using System;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.LayoutModule
{
    public partial class LayoutModule : Quaretix.InShop.Modules.IInShopModule,
        Quaretix.InShop.Modules.IInShopModuleTagProcessor, Quaretix.InShop.Modules.IInShopModuleActionProcessor
    {
        #region Functions

        /// <summary>
        /// Z databáze ImageUsage načte záznamy vztahující se k zadanému schématu a jazyku.
        /// </summary>
        /// <param name="strImageIdent"></param>
        /// <returns></returns>
        private ImageUsageCondition GetImageUsageCondition(string strImageIdent, Schema schema, Language language)
        {
            // Stays null when either lookup throws; the exception goes to the shop manager's
            // SetLastError when one exists and is not rethrown, so callers must check for null.
            ImageUsageCondition result = null;
            try
            {
                // The usage condition is keyed by the numeric IDImageIdentifier together with the
                // schema and language IDs, so the string identifier is resolved to an
                // ImageIdentifier first.
                ImageIdentifier imageIdentifier = new ImageIdentifier(infrastructure.BusinessCore, strImageIdent);
                result = new ImageUsageCondition(infrastructure.BusinessCore, schema.IDSchema, language.IDLanguage, imageIdentifier.IDImageIdentifier);
            }
            catch (Exception ex)
            {
                if (infrastructure.BaseShopManager != null)
                    infrastructure.BaseShopManager.SetLastError(ex);
            }
            return result;
        }

        /// <summary>
        /// Funkce vraci image entitu pro jazyk a préselo schéma.
        /// Inheritance specifikuje zda a jalk chceme hledat image entitu i pokud není pro dané schéma a dany jazyk nastavena
        /// - funkce projde data u jazyka který jsme specifikovali i oposlední možné schéma = tedy 4 mozne kombinace
        /// </summary>
        /// <param name="strImageIdentifier"></param>
        /// <param name="inheritance"></param>
        /// <returns></returns>
        public Image GetImageFromDB(string strImageIdentifier, EnumImageInheritance inheritance)
        {
            Image result = null;
            // IDs start at 0; with skinID or languageID still 0 the exact lookup is skipped, while
            // a 0 default ID is still passed to the fallback lookups.
            int skinID = 0;
            int defaultSkinID = 0;
            int languageID = 0;
            int defaultLanguageID = 0;

            // The as-cast leaves skinID at 0 when there is no active skin or it is not a Skin.
            Skin skin = Core.ActiveSkin as Skin;
            if (skin != null)
                skinID = skin.IDSchema;

            // The default skin comes from the active profile; without one, defaultSkinID stays 0.
            Skin defaultSkin = this.GetDefaultSkin(Core.ActiveProfile as Profile);
            if (defaultSkin != null)
                defaultSkinID = defaultSkin.IDSchema;

            languageID = Core.ActiveLanguage.IDLanguage;
            defaultLanguageID = Core.GetDefaultLanguageID();

            ImageIdentifier imageIdentifier = new ImageIdentifier(infrastructure.BusinessCore, strImageIdentifier);

            // The exact pairing of active skin and active language is tried first, and only when
            // both IDs are positive.
            if (languageID > 0 && skinID > 0)
            {
                result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(skinID, languageID);
            }

            // Fallback order by inheritance: LANGUAGE tries skin with default language; SCHEMA
            // tries default skin with language; LANGUAGESCHEMA tries those two and then default
            // skin with default language, stopping at the first hit. NONE adds nothing, so a miss
            // returns null. E.g. with skin 3, language 2, default skin 1 and default language 5,
            // LANGUAGESCHEMA checks 3:2, 3:5, 1:2 and then 1:5.
            if (result == null)
            {
                switch (inheritance)
                {
                    case EnumImageInheritance.LANGUAGE:
                        result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(skinID, defaultLanguageID);
                        break;
                    case EnumImageInheritance.SCHEMA:
                        result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(defaultSkinID, languageID);
                        break;
                    case EnumImageInheritance.LANGUAGESCHEMA:
                        result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(skinID, defaultLanguageID); // change S:L --> S:deflang
                        if (result == null)
                            result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(defaultSkinID, languageID); // change defS:L --> defS:defLang
                        if (result == null)
                            result = imageIdentifier.ImageUsages.GetImageBySchemaAndLang(defaultSkinID, defaultLanguageID);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Z databáze načte záznam Image pro skin a pro aktuální jazyk.
        /// </summary>
        /// <param name="strImageIdentifier"></param>
        /// <returns></returns>
        public Image GetImageForSchema(string strImageIdentifier, Schema schema)
        {
            // Uses the business core's active language; the result is null when the identifier or
            // usage lookup fails.
            return this.GetImageForSchema(strImageIdentifier, schema, this.infrastructure.BusinessCore.ActiveLanguage);
        }

        /// <summary>
        /// Z databáze načte záznam Image pro skin a jazyk.
        /// </summary>
        /// <param name="strImageIdentifier"></param>
        /// <param name="schema"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public Image GetImageForSchema(string strImageIdentifier, Schema schema, Language language)
        {
            Image result = null;
            // Unlike GetImageFromDB, this does no fallback to a default skin or language: only the
            // exact schema and language pairing is read.
            ImageUsageCondition imageUsageCondition = this.GetImageUsageCondition(strImageIdentifier, schema, language);
            if (imageUsageCondition != null)
            {
                result = imageUsageCondition.Image;
            }
            return result;
        }


        /// <summary>
        /// Funkce vrací celou cestu k obrázku - do obrázku je nutné zahrnout i schéma, protože ImageIdentifier potom funguje jak pro předně schéma tak i pro TitlePage
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public string GetImagePath(Image image)
        {
            string result;
            if (!image.Path.Trim().StartsWith("http://") && !image.Path.Trim().StartsWith("https://"))
            {
                string schemaDirPath;
                // Images tied to a schema resolve under that schema's directory, and the others
                // under the shared images folder. E.g. a relative 'logo.png' on a schema whose
                // Directory is 'blue' is combined from '~/layout/schemata', 'blue', 'images' and
                // 'logo.png'.
                if (image.Schema != null)
                    schemaDirPath = UrlPath.Combine("~/layout/schemata", image.Schema.Directory, "images");
                else
                    schemaDirPath = UrlPath.Combine("~/layout/schemata", "images");

                // A path that UrlPath.IsRelativeUrl does not treat as relative is returned
                // unchanged, without the schema prefix.
                if (UrlPath.IsRelativeUrl(image.Path))
                    result = UrlPath.Combine(schemaDirPath, image.Path);
                else
                    result = image.Path;
            }
            else
            {
                result = image.Path;
            }

            return result;
        }

        #endregion

        #region Tags

        /// <summary>
        /// Chooses which fallback lookups GetImageFromDB runs after the exact skin and language
        /// match misses; NONE runs none.
        /// </summary>
        public enum EnumImageInheritance
        {
            NONE,
            LANGUAGE,
            SCHEMA,
            LANGUAGESCHEMA
        }

        #endregion

        #region Action

        /// <summary>
        /// Vytvoří seznam položek - jazyků a jejich jmen
        /// </summary>
        /// <param name="profileLanguages"></param>
        /// <returns></returns>
        private System.Collections.IEnumerable GetLanguageNameItems(ProfileLanguageCollection profileLanguages)
        {
            ListItemCollection languageItems = new ListItemCollection();
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                // Text is the language name and value is the language ID as a string. The
                // renderers compare the value with ActualLanguageID, and GetLanguageLinks parses
                // it back with Convert.ToInt32.
                languageItems.Add(new ListItem(profileLanguages[i].Language.Name, profileLanguages[i].Language.IDLanguage.ToString()));
            }
            return languageItems;
        }

        /// <summary>
        /// Vytvoří seznam položek - jazyků a jejich vlajek
        /// </summary>
        /// <param name="profileLanguages"></param>
        /// <returns></returns>
        private System.Collections.IEnumerable GetLanguageFlagsItems(ProfileLanguageCollection profileLanguages)
        {
            ListItemCollection languageItems = new ListItemCollection();
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                // The item text is rendered img markup; the radio and link renderers write item
                // text into the page as HTML.
                languageItems.Add(new ListItem(GetLanguageImageLink(profileLanguages[i]), profileLanguages[i].Language.IDLanguage.ToString()));
            }
            return languageItems;
        }

        /// <summary>
        /// Vytvoří seznam položek - jazyků a vlajek a jejich kódů
        /// </summary>
        /// <param name="profileLanguages"></param>
        /// <returns></returns>
        private System.Collections.IEnumerable GetLanguageFlagsWithCodeItems(ProfileLanguageCollection profileLanguages)
        {
            ListItemCollection languageItems = new ListItemCollection();
            string text = string.Empty;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                // Joins the flag markup and the language code with &nbsp; so the two do not wrap
                // apart.
                text = String.Format("{0}&nbsp;{1}", GetLanguageImageLink(profileLanguages[i]), GetLanguageCode(profileLanguages[i]));
                languageItems.Add(new ListItem(text, profileLanguages[i].Language.IDLanguage.ToString()));
            }
            return languageItems;
        }

        /// <summary>
        /// Vytvoří seznam položek - jazyků a vlajek a jejich jmen
        /// </summary>
        /// <param name="profileLanguages"></param>
        /// <returns></returns>
        private System.Collections.IEnumerable GetLanguageFlagsWithNameItems(ProfileLanguageCollection profileLanguages)
        {
            ListItemCollection languageItems = new ListItemCollection();
            string text = string.Empty;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                // Same form as the code variant, with the language name in place of the code.
                text = String.Format("{0}&nbsp;{1}", GetLanguageImageLink(profileLanguages[i]), profileLanguages[i].Language.Name);
                languageItems.Add(new ListItem(text, profileLanguages[i].Language.IDLanguage.ToString()));
            }
            return languageItems;
        }


        private System.Collections.IEnumerable GetLanguageCodeItems(ProfileLanguageCollection profileLanguages)
        {
            ListItemCollection languageItems = new ListItemCollection();
            string text = string.Empty;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                // Items show only the language code from GetLanguageCode.
                languageItems.Add(new ListItem(GetLanguageCode(profileLanguages[i]), profileLanguages[i].Language.IDLanguage.ToString()));
            }
            return languageItems;
        }

        private string GetLanguageCode(ProfileLanguage profileLanguage)
        {
            // The code shown for a language is the ExternalID of its ISObject; it also serves as
            // the flag's alt text.
            return profileLanguage.Language.ISObject.ExternalID;
        }

        private string GetLanguageImageLink(ProfileLanguage profileLanguage)
        {
            string result = string.Empty;
            HtmlImage image;
            // A profile-specific flag file under ~/layout/img/flags takes precedence; without one,
            // the flag is the language's UniqueID plus '.png' under ~/images/flags.
            if (!string.IsNullOrEmpty(profileLanguage.FlagImage))
            {
                image = new HtmlImage();
                image.Src = UrlPath.Combine("~/layout/img/flags", profileLanguage.FlagImage);
                image.Alt = GetLanguageCode(profileLanguage);
                image.Border = 0;
                // Returns the img element rendered to an HTML string, so it can be embedded in
                // list item text.
                result = StaticFunctions.RenderControl(image);
            }
            else
            {
                image = new HtmlImage();
                image.Src = UrlPath.Combine("~/images/flags", profileLanguage.Language.UniqueID + ".png");
                image.Alt = GetLanguageCode(profileLanguage);
                image.Border = 0;
                result = StaticFunctions.RenderControl(image);
            }
            return result;
        }

        /// <summary>
        /// Vrátí renderovaný prvek RadioButtonList
        /// </summary>
        /// <param name="items"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private string GetRadioButtonLanguageSelect(ListItemCollection items, InShopModuleParametersTable parameters)
        {
            // The nested list class replaces the markup of each item and writes a hidden action
            // field before the items.
            MyRadioButtonList rad = new MyRadioButtonList();

            rad.ID = "LangID";
            // ShowMode must be present in parameters. A value ending in 'horizontal', ignoring
            // case, lays the items out horizontally, and any other value lays them out vertically.
            rad.RepeatDirection = ((string)parameters["ShowMode"]).EndsWith("horizontal", StringComparison.OrdinalIgnoreCase) ? RepeatDirection.Horizontal : RepeatDirection.Vertical;

            rad.DataSource = items;
            rad.DataTextField = "text";
            rad.DataValueField = "value";
            rad.DataBind();

            // When the current language is not among the items, FindByValue returns null, IndexOf
            // gives -1 and no item is selected.
            rad.SelectedIndex = rad.Items.IndexOf(rad.Items.FindByValue((infrastructure.BaseShopManager.ActualLanguageID.ToString())));

            string action = @"Action=DoChangeLanguage";
            for (int i = 0; i < rad.Items.Count; i++)
            {
                // Each item gets an onchange postback call that carries Action=DoChangeLanguage,
                // with the list as the event target.
                rad.Items[i].Attributes.Add("onchange", this.infrastructure.BaseShopManager.Page.ClientScript.GetPostBackEventReference(rad, action));
            }
            return StaticFunctions.RenderControl(rad);
        }


        /// <summary>
        /// Vrátí renderovaný prvek dropdownlist pro jazykové menu
        /// </summary>
        /// <param name="items"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private string GetComboLanguageSelect(ListItemCollection items, InShopModuleParametersTable parameters)
        {
            DropDownList dl = new DropDownList();

            dl.ID = "LangID";

            dl.DataSource = items;
            dl.DataTextField = "text";
            dl.DataValueField = "value";
            dl.DataBind();

            // Preselects the shop manager's current language; if it is not listed, SelectedIndex
            // becomes -1.
            dl.SelectedIndex = dl.Items.IndexOf(dl.Items.FindByValue((infrastructure.BaseShopManager.ActualLanguageID.ToString())));

            string action = @"Action=DoChangeLanguage";
            // The postback is attached to the select element itself, so choosing another entry
            // posts back with Action=DoChangeLanguage as the event argument.
            dl.Attributes.Add("onchange", this.infrastructure.BaseShopManager.Page.ClientScript.GetPostBackEventReference(dl, action));

            return StaticFunctions.RenderControl(dl);
        }

        /// <summary>
        /// Vrátí renderovaný odkazy pro jazykové menu
        /// </summary>
        /// <param name="items"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private string GetLanguageLinks(ListItemCollection items, InShopModuleParametersTable parameters)
        {
            // Horizontal mode puts a span inside each link and separates the links with &nbsp;,
            // with none before the first. Otherwise each link is wrapped in its own div.
            StringBuilder sb = new StringBuilder();

            // SelectedLangClass and ShowMode are cast to string; ShowMode must be present because
            // EndsWith is called on it.
            string selectedCls = (string)parameters["SelectedLangClass"];
            bool isInline = ((string)parameters["ShowMode"]).EndsWith("horizontal", StringComparison.OrdinalIgnoreCase);
            string htmltag = isInline ? "span" : "div";

            HtmlGenericControl link = null;
            HtmlGenericControl span = null;
            foreach (ListItem li in items)
            {
                link = new HtmlGenericControl("a");
                // Each link goes straight to shop.aspx with the DoChangeLanguage action and the
                // item value as LangID, so no postback is involved.
                link.Attributes.Add("href", String.Format("scripts/shop.aspx?action=DoChangeLanguage&LangID={0}", li.Value));

                span = new HtmlGenericControl(htmltag);
                // Only the current language's wrapper gets the SelectedLangClass class; the value
                // is parsed as an int, so items must carry numeric language IDs.
                if (Convert.ToInt32(li.Value) == infrastructure.BaseShopManager.ActualLanguageID)
                    span.Attributes.Add("class", selectedCls);
                
                if (isInline)
                {
                    if (sb.Length > 0) sb.Append("&nbsp;");
                    span.InnerHtml = li.Text;
                    link.Controls.Add(span);
                    sb.Append(StaticFunctions.RenderControl(link));
                }
                else
                {
                    link.InnerHtml = li.Text;
                    span.Controls.Add(link);
                    span.AppRelativeTemplateSourceDirectory = "~";
                    sb.Append(StaticFunctions.RenderControl(span));
                }
            }
            return sb.ToString();
        }

        #endregion

        #region TemplateEnabledMethods

        private bool FooterColumnEnabled(InShopModuleParametersTable parameters)
        {
            bool result = false;
            // The active skin must be a Skin here because its Schema is read without a null check.
            // The footer depends only on the layout, with no page-type override.
            switch ((this.infrastructure.BusinessCore.ActiveSkin as Skin).Schema.SelectedLayout)
            {
                case Layout.H_3COL_F:
                case Layout.H_LEVY_HLAVNI_F:
                case Layout.H_HLAVNI_PRAVY_F:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Určuje, zda v liatu je aktivní levý panel
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private bool LeftColumnEnabled(InShopModuleParametersTable parameters)
        {
            bool result = false;
            // Only these layouts have a left column; any other layout returns false before the
            // configuration is read.
            switch ((this.infrastructure.BusinessCore.ActiveSkin as Skin).Schema.SelectedLayout)
            {
                case Layout.H_3COL:
                case Layout.H_3COL_F:
                case Layout.H_LEVY_HLAVNI:
                case Layout.H_LEVY_HLAVNI_F:
                    result = true;
                    break;
            }
            
            // ShowColumnEnabled is consulted only when the layout already allows the column, so
            // configuration can hide it but never add one the layout lacks.
            if (result)
            {
                string config = GetPageTypeConfig();
                result = ShowColumnEnabled(config, "left", result);
            }

            return result;
        }

        /// <summary>
        /// Určuje, zda v liatu je aktivní pravý panel
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private bool RightColumnEnabled(InShopModuleParametersTable parameters)
        {
            bool result = false;
            // Mirror of LeftColumnEnabled for the right side, using the right-column layouts and
            // passing 'right' to ShowColumnEnabled.
            switch ((this.infrastructure.BusinessCore.ActiveSkin as Skin).Schema.SelectedLayout)
            {
                case Layout.H_3COL:
                case Layout.H_3COL_F:
                case Layout.H_HLAVNI_PRAVY:
                case Layout.H_HLAVNI_PRAVY_F:
                    result = true;
                    break;
            }

            if (result)
            {
                string config = GetPageTypeConfig();
                result = ShowColumnEnabled(config, "right", result);
            }

            return result;
        }

        /// <summary>
        /// Určuje, zda v liatu je aktivní i jaký panel
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private object ColumnEnabled(InShopModuleParametersTable parameters)
        {
            // The property parameter picks the check, ignoring case. A missing property reads as
            // empty and, like any unknown value, yields true. The return is a bool for left, right
            // and footer but an int for vcount, hence object.
            string property = (string)parameters.GetValue("property", typeof(string), string.Empty);
            switch (property.ToLower())
            {
                case "left":
                    return LeftColumnEnabled(parameters);
                case "right":
                    return RightColumnEnabled(parameters);
                case "footer":
                    return FooterColumnEnabled(parameters);
                case "vcount":
                    // Counts the main column plus each enabled side column: both sides give 3, one
                    // side gives 2, neither gives 1.
                    int count = 1;
                    if (RightColumnEnabled(parameters)) count++;
                    if (LeftColumnEnabled(parameters)) count++;
                    return count;
            }
            return true;
        }

        private bool ShowColumnEnabled(string configValue, string column, bool defaultValue)
        {
            bool result = defaultValue;
            // 'onlyleft' and 'onlyright' keep only the named column, 'none' hides both,
            // 'twocolumns' keeps both, and any other value keeps defaultValue. E.g. config
            // 'OnlyLeft' with column 'right' gives false.
            switch (configValue.ToLower())
            {
                case "onlyleft":
                    result = column.ToLower() == "left";
                    break;
                case "onlyright":
                    result = column.ToLower() == "right";
                    break;
                case "none":
                    result = false;
                    break;
                case "twocolumns":
                    result = true;
                    break;
            }
            return result;
        }

        private enum EnumPageType
        {
            TITLE, CATALOGUE, DETAIL, OTHER
        }

        private string GetPageTypeConfig()
        {
            string result = string.Empty;
            // The page type is decided in order: the 'welcome' identifier, then catalogueIdents,
            // then productsDetailIdents, then everything else. These read TitlePageLayout,
            // CatalogueLayout, ProductDetailLayout or OtherPagesLayout under CustomizeLayout, each
            // with an empty default.
            if (infrastructure.BaseShopManager.ActualPageIdentifier == "welcome")
                result = (string)infrastructure.BaseShopManager.GetConfigValue("CustomizeLayout", "TitlePageLayout", typeof(string), string.Empty);            
            else
            {
                if(Array.IndexOf(catalogueIdents, infrastructure.BaseShopManager.ActualPageIdentifier) > -1)
                    result = (string)infrastructure.BaseShopManager.GetConfigValue("CustomizeLayout", "CatalogueLayout", typeof(string), string.Empty);
                else
                    if (Array.IndexOf(productsDetailIdents, infrastructure.BaseShopManager.ActualPageIdentifier) > -1)
                        result = (string)infrastructure.BaseShopManager.GetConfigValue("CustomizeLayout", "ProductDetailLayout", typeof(string), string.Empty);
                    else
                        result = (string)infrastructure.BaseShopManager.GetConfigValue("CustomizeLayout", "OtherPagesLayout", typeof(string), string.Empty);
            }

            return result;
        }

        private bool ColumnEnabledByConfiguration(string layout)
        {
            bool result = true;
            // 'ignoretitlepage' gives false on the welcome page, 'onlycatalogue' gives true only
            // on catalogue pages, and 'onlycatalogueandtitle' also accepts the welcome page. Any
            // other value returns true.
            switch (layout.ToLower())
            {
                case "ignoretitlepage":
                    result = infrastructure.BaseShopManager.ActualPageIdentifier != "welcome";
                    break;
                case "onlycatalogue":
                    result = Array.IndexOf(catalogueIdents, infrastructure.BaseShopManager.ActualPageIdentifier) > -1;
                    break;
                case "onlycatalogueandtitle":
                    result = Array.IndexOf(catalogueIdents, infrastructure.BaseShopManager.ActualPageIdentifier) > -1;
                    if (!result)
                        result = infrastructure.BaseShopManager.ActualPageIdentifier == "welcome";
                    break;
                default:
                    break;
            }
            return result;
        }

        #endregion

        #region Render RadioButtonControl

        private class MyRadioButtonList : RadioButtonList
        {
            protected override void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
            {
                // {3} of the line is 'checked' for the selected item; {0} is the item index used
                // in the input id, {1} the value and {2} the item text, written as raw HTML.
                string selected = this.Items[repeatIndex].Selected ? "checked" : string.Empty;
                // Inline script that submits the enclosing form when an input changes or is
                // clicked.
                string clientScript = @"onchange=""form.submit()"" onclick=""form.submit()""";

                string line = @"<input id=""LangID_{0}"" name=""LangID"" value=""{1}"" {3} type=""radio"" {4}><label for=""LangID_{0}""/>{2}";
                line = String.Format(line, repeatIndex, this.Items[repeatIndex].Value, this.Items[repeatIndex].Text, selected, clientScript);
                writer.Write(line);
            }

            protected override void CreateChildControls()
            {
                base.CreateChildControls();
            }

            protected override void Render(HtmlTextWriter writer)
            {
                // The hidden field is written before the items, so the plain form submit triggered
                // by the inputs sends action=DoChangeLanguage along with the LangID value.
                writer.Write(@"<input type=""hidden"" name=""action"" value=""DoChangeLanguage""/>");
                base.Render(writer);
            }
        }

        #endregion

        #region Helpers

        public int DefaultTemplateSetID
        {
            get
            {
                // Zero marks the cache as unloaded, so the template set for the fixed identifier
                // and the current user's nest is loaded on first read. If the loaded set's own ID
                // is 0, the load repeats on the next read.
                if (_DefaultTemplateSetID == 0)
                {
                    TemplateSet set = new TemplateSet(this.Core, "UJN9ADF9-8BA1-39B9-8182-74152B92HJ85", Core.UserSession.UserNest.IDNest, false);
                    if (set != null) _DefaultTemplateSetID = set.IDTemplateSet;
                    else
                        _DefaultTemplateSetID = -1;
                }
                return _DefaultTemplateSetID;
            }
        }

        public TagGroups GetTagGroupsByName(string groupName)
        {
            // Null, empty and '.' names return null without building the collection.
            if (string.IsNullOrEmpty(groupName) || groupName == ".")
                return null;
            // A new collection is built on every call and scanned in order; the first group whose
            // Name matches ignoring case is returned, and null when none matches.
            TagGroupsCollection col = new TagGroupsCollection(this.infrastructure.BusinessCore, "TagGroupsCollection");
            for (int i = 0; i < col.Count; i++)
            {
                TagGroups gr = col[i];
                if (gr.Name.ToLower() == groupName.ToLower())
                    return gr;
            }
            return null;
        }

        public bool DebugLayoutByDomain
        {
            get
            {
                // The app setting is read once and cached in the nullable field for later reads on
                // this instance.
                if (!_DebugLayoutByDomain.HasValue)
                {
                    _DebugLayoutByDomain = getWebConfigValue("LayoutByDomain.Debug", false);
                }
                return _DebugLayoutByDomain.Value;
            }
        }


        private bool getWebConfigValue(string name, bool defValue)
        {
            object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (val != null)
            {
                // '1' or 'true' gives true and '0' or 'false' gives false, ignoring case; a
                // missing key or other text such as 'yes' falls back to defValue.
                if (val.ToString() == "1" || val.ToString().ToLower() == "true")
                    return true;
                if (val.ToString() == "0" || val.ToString().ToLower() == "false")
                    return false;
            }
            return defValue;
        }

        private string getWebConfigValue(string name, string defValue)
        {
            // Unlike the bool overload, this returns any present value as is, including an empty
            // one; defValue is used only when the key is missing.
            object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (val != null)
            {
                return val.ToString();
            }
            return defValue;
        }

        #endregion
    }
}
