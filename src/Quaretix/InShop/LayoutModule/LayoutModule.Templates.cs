/*
 * Works out which user-control templates and stylesheets a shop page renders with, turning a skin,
 * its template set and the current action result into a LayoutInfo that maps layout positions to
 * virtual paths. GetTemplates drives the flow. It seeds the shop manager's current template set,
 * sets the schema paths, then fills positions from stored template usages for the page identifier
 * or from the profile's start page. Each template name is resolved by GetTemplatePath, which tries
 * precompiled, user, set-specific and Default locations in a fixed order and keeps the answer in a
 * shared dictionary. File system watchers raise a shared flag that makes the next lookup drop that
 * dictionary.
 */
namespace Quaretix.InShop.LayoutModule
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Linq;
    using System.Collections;
    using System.Collections.Concurrent;

    using Quaretix.InShop.Misc;
    using Quaretix.InShop.Misc.Cache;
    using Quaretix.InShop.Modules;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.BusinessLayer.DynSql;

    public partial class LayoutModule : IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
    {
        /// <summary>
        /// Builds the LayoutInfo for one request and either stores it in the shop manager's data
        /// cache or attaches a brief copy of the action result to it. Errors are not rethrown: they
        /// are enriched with diagnostic data and recorded through SetLastError, and whatever
        /// LayoutInfo was built so far is returned, so callers must cope with partially filled
        /// paths.
        /// </summary>
        public LayoutInfo GetTemplates(Skin skin, InShopModuleActionProcessorResult actionResult)
        {
            LayoutInfo LayInfo = null;

            // The cache key is the hash of the code from getLayoutInfoCode for this action result
            // and skin, so equal codes share one stored LayoutInfo.
            int HashCode = getLayoutInfoCode(actionResult, skin.IDSkin).GetHashCode();

            // The template set directory and variant on the shop manager are only seeded while
            // still empty, so the first skin handled wins. Later calls keep those values even for
            // a different skin. Both are stored as virtual paths under ~/layout/templates.
            if (infrastructure.BaseShopManager.ActualTemplateSetDirectory == String.Empty)
            {
                infrastructure.BaseShopManager.ActualTemplateSetDirectory = "~/layout/templates" + "/" + skin.TemplateSet.Directory;
                infrastructure.BaseShopManager.ActualTemplateSetVariant = "~/layout/templates" + "/" + skin.TemplateSet.SelectedVariant;
            }

            // Int32.MinValue is the "not yet set" marker for the template set ID, so it is filled
            // only once, like the directory above.
            if (infrastructure.BaseShopManager.ActualTemplateSetID == Int32.MinValue)
                infrastructure.BaseShopManager.ActualTemplateSetID = skin.TemplateSet.IDTemplateSet;

            try
            {
                // Created before any other step so the catch block can still report SchemaPath and
                // TemplatesPath of a half-built result.
                LayInfo = new LayoutInfo();

                {
                    if (infrastructure.BaseShopManager.ActualSkinID != skin.IDSkin)
                        infrastructure.BaseShopManager.ActualSkinID = skin.IDSkin;
                    // Schema paths come first. Template resolution below only touches
                    // TemplatesPath, so the two do not depend on each other.
                    SetSchemaPath(skin, LayInfo);

                    TemplateSet skinTS = skin.TemplateSet;
                    Profile skinProfile = (Profile)infrastructure.BusinessCore.ActiveProfile;
                    // The active profile's default page and its window position decide whether the
                    // start page replaces the main bar (see GetLayoutInfoResult).
                    GetLayoutInfoResult(ref LayInfo, skinTS, skinProfile.DefaultPage, skinProfile.DefaultPagePosition, actionResult);
                }
                {
                    // A null action result, or one that allows caching, stores the result keyed by
                    // hash, session and language. Otherwise nothing is cached and the LayoutInfo
                    // carries a BriefActionResult built from the action result instead.
                    if ((actionResult == null) || (actionResult.canCache()))
                    {
                        infrastructure.BaseShopManager.SaveDataToCache(HashCode,
                                                             LayInfo,
                                                             infrastructure.BusinessCore.UserSession.IDSession,
                                                             infrastructure.BusinessCore.ActiveLanguage.IDLanguage);
                    }
                    else
                    {
                        LayInfo.ActionResult = new BriefActionResult(actionResult);
                    }

                    LayInfo.LayoutIncluded = actionResult.LayoutIncluded;
                }

            }
            catch (Exception err)
            {
                // Each piece of context is added under a fixed key, with the text "null" where an
                // object is missing, so the logged error shows which input was absent.
                err.Data.Add("strPageIdent", actionResult != null ? actionResult.PageIdentifier : "null");
                if (skin != null)
                {
                    err.Data.Add("skin.IDSkin", skin.IDSkin);
                    if (skin.TemplateSet != null)
                    {
                        err.Data.Add("skin.TemplateSet.IDTemplateSet", skin.TemplateSet.IDTemplateSet);
                        err.Data.Add("skin.TemplateSet.Directory", skin.TemplateSet.Directory);
                    }
                    else
                        err.Data.Add("skin.TemplateSet", "null");
                }
                else
                    err.Data.Add("skin", "null");

                if (LayInfo != null)
                {
                    if (LayInfo.SchemaPath != null)
                        err.Data.Add("LayoutInfo.SchemaPath", LayInfo.SchemaPath);
                    else
                        err.Data.Add("LayoutInfo.SchemaPath", "null");

                    if (LayInfo.TemplatesPath != null)
                    {
                        err.Data.Add("LayoutInfo.TemplatesPath", "this templates:");
                        // Every template entry is copied into Data under its own position key,
                        // after a marker entry, so the log lists the resolved path for each
                        // position.
                        foreach (System.Collections.DictionaryEntry item in LayInfo.TemplatesPath)
                        {
                            err.Data.Add(item.Key, item.Value);
                        }
                    }
                    else
                        err.Data.Add("LayoutInfo.TemplatesPath", "null");
                }
                else
                    err.Data.Add("LayoutInfo", "null");
                   
                // Recorded rather than thrown, so GetTemplates still returns LayInfo after a
                // failure.
                infrastructure.SetLastError(err);

            }
            return LayInfo;
        }

        /// <summary>
        /// Sets SchemaPath and possibly OriginalSchemaPath under ~/layout/schemata. A FilesPath of
        /// "-" switches to the fixed View/css/styles.css file inside the schema directory. In that
        /// branch paths are only assigned when the mapped file exists, so a missing file leaves the
        /// properties untouched. This branch needs HttpContext.Current to map paths.
        /// </summary>
        public static void SetSchemaPath(Skin skin, LayoutInfo result)
        {
            // With an explicit FilesPath the paths are built without checking the disk.
            // OriginalSchemaPath is filled only while the selected layout's CSS is not inserted.
            if (skin.Schema.FilesPath != "-")
            {
                if (!skin.Schema.IsInsertedLayoutCss(skin.Schema.SelectedLayout))
                    result.OriginalSchemaPath = UrlPath.Combine("~/layout/schemata", skin.Schema.GetOriginalCssFile(skin.Schema.SelectedLayout));
                result.SchemaPath = UrlPath.Combine("~/layout/schemata", skin.Schema.Directory, skin.Schema.FilesPath);
            }
            else
            {
                // Example: schema directory "Blue" gives a path built from ~/layout/schemata,
                // "Blue" and "View/css/styles.css".
                string cssWithoutPath = "View/css/styles.css";
                string newCssFilePath = UrlPath.Combine("~/layout/schemata", skin.Schema.Directory, cssWithoutPath);

                // OriginalSchemaPath needs an original schema and a layout CSS that is not
                // inserted. It is then set only when the mapped newCssFilePath exists on disk.
                if (!skin.Schema.IsInsertedLayoutCss(skin.Schema.SelectedLayout) && skin.Schema.OriginalSchema != null)
                {
                    string originalCssFilePath = UrlPath.Combine("~/layout/schemata", skin.Schema.OriginalSchema.Directory, cssWithoutPath);

                    string LayInfo_OriginalSchemaPath_PhysicalPath = HttpContext.Current.Server.MapPath(newCssFilePath);
                    if (File.Exists(LayInfo_OriginalSchemaPath_PhysicalPath))
                    {
                        result.OriginalSchemaPath = UrlPath.Combine("~/layout/schemata", originalCssFilePath);
                    }
                }
                // SchemaPath is replaced only if the stylesheet exists, otherwise it keeps its
                // earlier value.
                string LayInfo_SchemaPath_PhysicalPath = HttpContext.Current.Server.MapPath(newCssFilePath);
                if (File.Exists(LayInfo_SchemaPath_PhysicalPath))
                    result.SchemaPath = newCssFilePath;
            }
        }

        /// <summary>
        /// Loads a template by its ID. Any failure is recorded through SetLastError and yields null
        /// instead of an exception.
        /// </summary>
        private Template GetTemplate(int TemplateID)
        {
            Template template = null;
            try
            {
                template = new Template(infrastructure.BusinessCore, TemplateID);
            }
            catch (Exception err)
            {
                infrastructure.SetLastError(err);
            }
            return template;
        }
        private Template GetTemplate(string path)
        {
            return GetTemplate(path, true);
        }
        /// <summary>
        /// Builds a Template whose OriginalPath is the trimmed input. A name without a "/" is
        /// resolved through GetTemplatePath at the LAYOUT position using the shop manager's current
        /// set. A name with a "/" is used directly. Errors are recorded and the template, possibly
        /// with no Path, is still returned.
        /// </summary>
        private Template GetTemplate(string path, bool customEnabled)
        {
            Template template = null;
            try
            {
                string temp = path.Trim();
                template = new Template(infrastructure.BusinessCore);
                template.OriginalPath = temp;
                // A missing extension becomes ".ascx". Example: "header" becomes "header.ascx",
                // and "controls/box" becomes "controls/box.ascx", which is then taken as the path
                // without a lookup.
                if (!System.IO.Path.HasExtension(temp))
                    temp += ".ascx";

                // The lookup receives the original untrimmed path, not temp, so the added ".ascx"
                // and the trimming apply only to the slash check and the direct-path case.
                if (temp.IndexOf("/") == -1)
                {
                    bool isDev = infrastructure.BaseShopManager.IsDevelopMode;
                    // The customEnabled argument of the lookup is on unless designer mode is
                    // active. Precompiled lookup is on only outside develop mode, and both depend
                    // on customEnabled.
                    bool customEnabled_and_isDev = customEnabled && !infrastructure.BaseShopManager.IsDesignerMode;
                    template.Path =
                            GetTemplatePath(path,
                                            GlobalConstants.TemplatePosition.LAYOUT,
                                            infrastructure.BaseShopManager.ActualTemplateSetDirectory,
                                            infrastructure.BaseShopManager.ActualTemplateSetVariant,
                                            customEnabled_and_isDev,
                                            customEnabled && !isDev,
                                            isDev);
                }
                else
                    template.Path = temp;
            }
            catch (Exception err)
            {
                infrastructure.SetLastError(err);
            }
            return template;
        }
        /// <summary>
        /// Looks up the template assigned to a page identifier and usage type within a template set
        /// by loading each business object by ID or name. Unlike the other GetTemplate overloads,
        /// failures are written to the core error log at level 3 with the three inputs and then
        /// rethrown.
        /// </summary>
        public Template GetTemplate(int ActualTemplateSetID, string PageIdentifierName, string TemplateUsageTypeName)
        {
            Template template = null;
            try
            {
                TemplateSet templateSet = new TemplateSet(infrastructure.BusinessCore, ActualTemplateSetID);
                PageIdentifier pageIdent = new PageIdentifier(infrastructure.BusinessCore, PageIdentifierName);
                TemplateUsageType templateUsageType = new TemplateUsageType(infrastructure.BusinessCore, TemplateUsageTypeName);
                // The usage is found by set ID, usage type ID and page identifier ID together, and
                // its Template becomes the result.
                TemplateUsage templateUsage = new TemplateUsage(infrastructure.BusinessCore, templateSet.IDTemplateSet, templateUsageType.IDTemplateUsageType, pageIdent.IDPageIdentifier);

                if (templateUsage != null)
                    template = templateUsage.Template;

            }
            catch (Exception err)
            {
                infrastructure.BaseShopManager.BusinessCore.MicroCore.WriteError(err, 3, "Layoutmodule.GetTemplate", String.Format("ActualTemplateSetID:{0};PageIdentifierName :{1};TemplateUsageTypeName:{2}",
                                                                                                                                    ActualTemplateSetID, PageIdentifierName, TemplateUsageTypeName));
                throw;
            }
            return template;
        }

        /// <summary>
        /// Chooses between the page identifier's layout and the profile's start page. The start
        /// page is only used for the "welcome" page when a start page is configured.
        /// </summary>
        private void GetLayoutInfoResult(ref LayoutInfo layInfoResult, TemplateSet tempSet, string startPage, BusinessLayer.URLReference.EnumUrlWindowPosition startPagePosition, InShopModuleActionProcessorResult actionResult)
        {
            // FULLSCREEN keeps the normal welcome layout and then overwrites MAINBAR with the
            // start page. Any other position puts the "LayoutWithoutFrame" template into the
            // LAYOUT entry, then sets MAINBAR.
            if (actionResult.HasPageIdentifier("welcome") && !string.IsNullOrEmpty(startPage))
            {
                if (startPagePosition == BusinessLayer.URLReference.EnumUrlWindowPosition.FULLSCREEN)
                {
                    GetLayoutInfoFromPageIdentifier(ref layInfoResult, tempSet, actionResult);
                    GetLayoutInfoFromStartPageReference(ref layInfoResult, GlobalConstants.TemplatePosition.MAINBAR, startPage);
                }
                else
                {
                    layInfoResult.TemplatesPath.Add("LAYOUT",
                                                    GetTemplatePath("LayoutWithoutFrame", GlobalConstants.TemplatePosition.MAINBAR, tempSet.Directory, tempSet.SelectedVariant));
                    GetLayoutInfoFromStartPageReference(ref layInfoResult, GlobalConstants.TemplatePosition.MAINBAR, startPage);
                }
            }
            else
                GetLayoutInfoFromPageIdentifier(ref layInfoResult, tempSet, actionResult);
        }

        /// <summary>
        /// Fills TemplatesPath from stored template usages in layers, each later layer overwriting
        /// positions set by an earlier one. First come the shared layout usages, if the action
        /// includes the layout. Then come the usages of the action's own page identifier, unless it
        /// names the same identifier. Then a static page's main bar override and a BEFOREMAINBAR
        /// entry from the action result.
        /// </summary>
        private void GetLayoutInfoFromPageIdentifier(ref LayoutInfo layInfoResult, TemplateSet tempSet, InShopModuleActionProcessorResult actionResult)
        {
            PageIdentifier pageIdent = null;

            // The PageIdentifier built with true supplies the layout-wide usages. Its Name is
            // compared below so the same usages are not loaded twice.
            if (actionResult.LayoutIncluded)
            {
                pageIdent = new PageIdentifier(infrastructure.BusinessCore, true);
                GetLayoutInfo(ref layInfoResult, tempSet, pageIdent);
            }

            // The name comparison ignores case, so "Welcome" and "welcome" count as the same
            // identifier and are loaded once.
            if (!string.IsNullOrEmpty(actionResult.PageIdentifier) && ((pageIdent == null) || !pageIdent.Name.Equals(actionResult.PageIdentifier, StringComparison.OrdinalIgnoreCase)))
            {
                pageIdent = new PageIdentifier(infrastructure.BusinessCore, actionResult.PageIdentifier);
                GetLayoutInfo(ref layInfoResult, tempSet, pageIdent);

                // A "staticpage" may carry its own main bar template in the action result, under
                // the string key "mainbar", "MAINBAR" or the enum value itself. These are distinct
                // keys in the dictionary, which is why all three are checked.
                if (actionResult.PageIdentifier == "staticpage" && actionResult.TemplatesPath != null &&
                    (actionResult.TemplatesPath[("mainbar")] != null || actionResult.TemplatesPath[GlobalConstants.TemplatePosition.MAINBAR] != null || actionResult.TemplatesPath["MAINBAR"] != null))
                {
                    string temp = string.Empty;
                    // When several keys are set, "mainbar" wins over "MAINBAR", which wins over
                    // the enum key. This is not the order used in the condition above.
                    if (actionResult.TemplatesPath[("mainbar")] != null)
                        temp = actionResult.TemplatesPath[("mainbar")].ToString();
                    else if (actionResult.TemplatesPath["MAINBAR"] != null)
                        temp = actionResult.TemplatesPath["MAINBAR"].ToString();
                    else if (actionResult.TemplatesPath[GlobalConstants.TemplatePosition.MAINBAR] != null)
                        temp = actionResult.TemplatesPath[GlobalConstants.TemplatePosition.MAINBAR].ToString();

                    if (!string.IsNullOrEmpty(temp))
                    {
                        layInfoResult.UpdateTemplateByUsageType(GlobalConstants.TemplatePosition.MAINBAR, GetTemplatePath(temp, GlobalConstants.TemplatePosition.MAINBAR, tempSet.Directory, tempSet.SelectedVariant));

                        // MAINBAR_ORIG keeps the unresolved name. The action result's own
                        // MAINBAR_ORIG takes precedence over the name just resolved.
                        if (actionResult.TemplatesPath["MAINBAR_ORIG"] != null)
                            temp = actionResult.TemplatesPath["MAINBAR_ORIG"].ToString();

                        layInfoResult.TemplatesPath["MAINBAR_ORIG"] = temp;
                    }
                }
            }

            // A BEFOREMAINBAR template from the action result is used only when no stored usage
            // has already filled that position. It is resolved against the skin's template set
            // like the others.
            if (layInfoResult.TemplatesPath[(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR).ToString()] == null && actionResult.TemplatesPath[(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR).ToString()] != null)
            {
                string clanek = actionResult.TemplatesPath[(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR).ToString()].ToString();
                string path = GetTemplatePath(clanek, Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR, tempSet.Directory, tempSet.SelectedVariant);
                layInfoResult.TemplatesPath[(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR).ToString()] = path;
            }
        }

        /// <summary>
        /// Queries all template usages matching both the template set ID and the page identifier
        /// ID, through two equality filters on configured constraints. Each usage is then passed to
        /// UpdateTemplateByUsageType in collection order, using its usage type name as the
        /// position.
        /// </summary>
        private void GetLayoutInfo(ref LayoutInfo layInfoResult, TemplateSet tempSet, PageIdentifier pageIdent)
        {
            TemplateUsageCollection templateUsageCollection = new TemplateUsageCollection(infrastructure.BusinessCore, "TemplateUsageCollection");

            WhereFilterValue where = templateUsageCollection.ViewFilter.FilterRoot.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint("TemplateSetID"));
            where.CompareOperator = EnumCompareOperator.ISEQUAL;
            where.Value = tempSet.IDTemplateSet;

            where = templateUsageCollection.ViewFilter.FilterRoot.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint("PageIdentID"));
            where.CompareOperator = EnumCompareOperator.ISEQUAL;
            where.Value = pageIdent.IDPageIdentifier;

            TemplateUsage templateUsage = null;

            // GetView runs the filtered query and returns a new collection, so the filter set up
            // above must be complete before this call.
            templateUsageCollection = templateUsageCollection.GetView() as TemplateUsageCollection;

            for (int i = 0; i < templateUsageCollection.Count; i++)
            {
                templateUsage = templateUsageCollection[i];
                string position = templateUsage.TemplateUsageType.Name;
                string temp = GetPath(templateUsage, tempSet);
                string orig_temp = templateUsage.Template.Path;
                layInfoResult.UpdateTemplateByUsageType(position, temp);

                // For the main bar the raw template path is also kept under MAINBAR_ORIG, before
                // any set, variant or precompiled location was applied. The comparison ignores
                // case, and an empty raw path leaves any earlier MAINBAR_ORIG in place.
                if (position.ToUpper() == "MAINBAR" && !String.IsNullOrEmpty(orig_temp))
                    layInfoResult.TemplatesPath["MAINBAR_ORIG"] = orig_temp;
            }
        }

        /// <summary>
        /// Takes the address of a URL reference for a position. A language-independent reference
        /// gives its single URLAddress. Otherwise the first language attribute matching the active
        /// language is used.
        /// </summary>
        private void GetLayoutInfoFromReference(ref LayoutInfo layInfoResult, string position, BusinessLayer.URLReference reference)
        {
            string path = null;
            if (reference.LangInDependent)
                path = reference.URLAddress;
            else
            {
                // If no attribute matches the active language, path stays null and null is passed
                // to UpdateTemplateByUsageType.
                for (int i = 0; i < reference.URLReferenceLangAttrs.Count; i++)
                {
                    if (reference.URLReferenceLangAttrs[i].Language.IDLanguage == infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                    {
                        path = reference.URLReferenceLangAttrs[i].URLAddress;
                        break;
                    }
                }
            }

            layInfoResult.UpdateTemplateByUsageType(position, path);
        }

        /// <summary>
        /// Maps the profile's start page to a main bar path. The comparison ignores case. "WELCOME"
        /// resolves main.ascx and "CATALOGUE" resolves a template through GetTemplatePath. Any
        /// other value is taken as a file name under ~/files without checking that it exists.
        /// </summary>
        private void GetLayoutInfoFromStartPageReference(ref LayoutInfo layInfoResult,
                                                          GlobalConstants.TemplatePosition position,
                                                          string startPage)
        {
            string path;
            if (startPage.Equals("WELCOME", StringComparison.OrdinalIgnoreCase))
            {
                path = GetTemplatePath("main.ascx", position, infrastructure.BaseShopManager.ActualTemplateSetDirectory, infrastructure.BaseShopManager.ActualTemplateSetVariant
                );
            }
            else if (startPage.Equals("CATALOGUE", StringComparison.OrdinalIgnoreCase))
            {
                // Display type "pricelist" (case ignored) picks pricelist.ascx. Every other
                // display type, including an empty one, picks catalogue.ascx.
                path = infrastructure.BaseShopManager.ActualProductListDisplayType.Equals("pricelist", StringComparison.OrdinalIgnoreCase) ? "pricelist.ascx" : "catalogue.ascx";
                path = GetTemplatePath(path, position, infrastructure.BaseShopManager.ActualTemplateSetDirectory, infrastructure.BaseShopManager.ActualTemplateSetVariant
                );
            }
            else
            {
                // Example: start page "promo.html" gives the path combined from "~/", "files" and
                // "promo.html".
                path = UrlPath.Combine("~/", "files", startPage);
            }

            layInfoResult.UpdateTemplateByUsageType(position, path);
        }

        /// <summary>
        /// Resolves a stored usage's template path for the usage's position within the given set
        /// and its selected variant.
        /// </summary>
        private string GetPath(TemplateUsage templateUsage, TemplateSet templateSet)
        {
            string temp = templateUsage.Template.Path;
            // The usage type name is parsed into TemplatePosition ignoring case. A name that is
            // not a member throws ArgumentException, which reaches the catch in GetTemplates.
            GlobalConstants.TemplatePosition position =
                (GlobalConstants.TemplatePosition)Enum.Parse(typeof(GlobalConstants.TemplatePosition), templateUsage.TemplateUsageType.Name, true);
            string templateSetDirectory = templateSet.Directory;

            return GetTemplatePath(temp, position, templateSetDirectory, templateSet.SelectedVariant);
        }

        /// <summary>
        /// Maps a virtual path using the current page's server object, falling back to the shop
        /// manager's server object. It throws ArgumentNullException when neither is available, for
        /// example outside a request.
        /// </summary>
        private string GetMapPathString(string MapPath)
        {
            if (infrastructure.BaseShopManager.Page != null)
                return infrastructure.BaseShopManager.Page.Server.MapPath(MapPath);
            if (infrastructure.BaseShopManager.Server != null)
                return infrastructure.BaseShopManager.Server.MapPath(MapPath);
            throw new ArgumentNullException("Server");
        }

        /// <summary>
        /// Resolves with custom templates enabled. Precompiled locations are tried only when not in
        /// develop mode, and develop mode's _dev overrides only when in it.
        /// </summary>
        public string GetTemplatePath(string TemplatePath, GlobalConstants.TemplatePosition TemplatePosition, string TemplateSetDirectory, string TemplateSetVariant)
        {
            string result = String.Empty;
            
            bool isDevMode = infrastructure.BaseShopManager.IsDevelopMode;

            result = GetTemplatePath(TemplatePath, TemplatePosition, TemplateSetDirectory, TemplateSetVariant, true, !isDevMode, isDevMode);

            return result;
        }

        /// <summary>
        /// Installs at most one watcher per lowercased directory, covering subdirectories, whose
        /// events mark the template path cache for refresh. If the watcher cannot be created, the
        /// refresh flag is raised at once, so the next lookup starts from an empty cache.
        /// </summary>
        static void RegisterPagesDirChanges(string path)
        {
            var path_ = path.ToLower();
            if (!_pathWatchers.ContainsKey(path_))
            {
                try
                {
                    FileSystemWatcher fsw = new System.IO.FileSystemWatcher(path);
                    fsw.IncludeSubdirectories = true;
                    fsw.Created += new FileSystemEventHandler(OnTemplatePathChanged);
                    fsw.Changed += new FileSystemEventHandler(OnTemplatePathChanged);
                    fsw.Deleted += new FileSystemEventHandler(OnTemplatePathChanged);
                    fsw.Renamed += new RenamedEventHandler(OnTemplatePathRenamed);
                    fsw.EnableRaisingEvents = true;
                    _pathWatchers.GetOrAdd(path_, fsw);
                }
                catch
                {
                    setRefreshTemplatePathCacheRequired(true);
                } 
            }
        }

        /// <summary>
        /// Any create, change or delete under a watched directory only raises the flag. The cache
        /// itself is dropped lazily by the next template path lookup.
        /// </summary>
        static private void OnTemplatePathChanged(object sender, FileSystemEventArgs args)
        {
            setRefreshTemplatePathCacheRequired(true);
        }
        static private void OnTemplatePathRenamed(object sender, RenamedEventArgs args)
        {
            setRefreshTemplatePathCacheRequired(true);
        }

        /// <summary>
        /// The flag is shared by all instances because these members are static, and it is read and
        /// reset in the cached GetTemplatePath overload.
        /// </summary>
        static private void setRefreshTemplatePathCacheRequired(bool value)
        {
            _refreshTemplatePathCacheRequired.Bool = value;
        }
        static private bool isRefreshTemplatePathCacheRequired()
        {
            return _refreshTemplatePathCacheRequired.Bool;
        }

        /// <summary>
        /// With a variant, the variant name from addVariantToTemplateFileName is tried first,
        /// without the Default fallback. The plain name is used only when that gives an empty
        /// result. Without a variant, only the plain name is resolved, and there the Default
        /// directory is allowed.
        /// </summary>
        public string GetTemplatePath(string TemplatePath,
                                       GlobalConstants.TemplatePosition TemplatePosition,
                                       string TemplateSetDirectory,
                                       string TemplateSetVariant,
                                       bool customEnabled,
                                       bool precompiledEnabled,
                                       bool isDevelopMode)
        {
            string result = String.Empty;

            if (!string.IsNullOrEmpty(TemplateSetVariant))
            {
                string variantTemplatePath = addVariantToTemplateFileName(TemplatePath, TemplateSetVariant);

                if (customEnabled)
                {
                    string fileName = TemplatePath;
                    if (System.IO.Path.GetExtension(fileName) == String.Empty)
                        fileName += ".ascx";
                    // The restriction check uses the plain name with ".ascx" added if it had no
                    // extension. A restricted template disables custom locations for the variant
                    // attempt. The plain-name attempt below still gets the customEnabled value
                    // this line assigns, and so is disabled too.
                    customEnabled = !isCustomTemplateRestricted(fileName, TemplateSetDirectory);
                }

                result = GetTemplatePath(variantTemplatePath, TemplatePosition, TemplateSetDirectory, customEnabled, precompiledEnabled, isDevelopMode, false);

                if (!String.IsNullOrEmpty(result))
                    return result;
            }
            
            result = GetTemplatePath(TemplatePath, TemplatePosition, TemplateSetDirectory, customEnabled, precompiledEnabled, isDevelopMode, true);
            return result;
        }

        /// <summary>
        /// Core lookup of one template name. It returns the first existing file among the candidate
        /// virtual paths, or an empty string when none exists. Outside develop mode the result,
        /// including an empty one, is stored in the shared cache and reused for the same key.
        /// </summary>
        private string GetTemplatePath(string TemplatePath,
                                       GlobalConstants.TemplatePosition TemplatePosition,
                                       string TemplateSetDirectory,
                                       bool customEnabled,
                                       bool precompiledEnabled,
                                       bool isDevelopMode,
                                       bool defEnabled)
        {
            string result = String.Empty;

            bool IsDevPath = false;

            // The key leaves out variant and the custom/precompiled flags, so one entry is shared
            // by every caller asking for the same name, position, directory, profile and
            // language. The first result stored for that key is what later callers get.
            string cacheKey = TemplatePath + "@" + TemplatePosition.ToString() + "@" + TemplateSetDirectory
                              + "@" + (infrastructure.BusinessCore.ActiveProfile == null ? 0 : ((BaseBusinessObject)infrastructure.BusinessCore.ActiveProfile).PrimaryKey)
                              + "@" + (infrastructure.BusinessCore.ActiveLanguage == null ? 0 : infrastructure.BusinessCore.ActiveLanguage.IDLanguage);
            // The dictionary is taken from the shared core cache when this instance has none yet,
            // so separate instances reuse one map.
            if (_templatePathCache == null)
            {
                _templatePathCache = Core.Cache.Get("TemplatePathCache", String.Empty, 0, infrastructure.BaseShopManager.ActualLanguageID, 0, 0, 0) as ConcurrentDictionary<string, string>;
            }

            // A watcher event or a failed watcher registration forces a fresh map. The flag is
            // reset first, so one change causes one rebuild.
            if (isRefreshTemplatePathCacheRequired())
            {
                setRefreshTemplatePathCacheRequired(false);
                _templatePathCache = null;

                clearTemplatePathCache();
            }


            if (_templatePathCache != null)
            {
                // Develop mode never reads the cache, so every lookup rechecks the disk and _dev
                // overrides show up at once.
                if (!isDevelopMode)
                if (_templatePathCache.TryGetValue(cacheKey, out result))
                {
                    return result;
                }
            }

            result = TemplatePath;
            string extension = System.IO.Path.GetExtension(result);
            string fileNameDirectory = String.Empty;
            if (!String.IsNullOrEmpty(result) && (result.Contains("/") || result.Contains(@"\")))
                fileNameDirectory = System.IO.Path.GetDirectoryName(result);

            // A bare .htm or .html name is served from ~/layout/pages when that file exists. This
            // early return bypasses the cache, so it is checked on every call. The extension
            // comparison is case-sensitive, so ".HTML" does not take this route.
            if ((extension.CompareTo(".htm") == 0 || extension.CompareTo(".html") == 0) && String.IsNullOrEmpty(fileNameDirectory))
            {
                string path = UrlPath.Combine("~/layout/pages", result);
                string pathMap = GetMapPathString(path);
                if (File.Exists(pathMap)) return path;
            }
            // Every other name is forced to .ascx. Example: "news.aspx" becomes "news.ascx" and
            // "basket" becomes "basket.ascx".
            if(System.IO.Path.GetExtension(result).CompareTo(".ascx") != 0)
                result= System.IO.Path.ChangeExtension(result, ".ascx");

            bool customUser = false; // bude pravda pouze pokud si uzivatel nahral danou sablonu
            // A name starting with "~" or "/" is treated as a full virtual path. Only its
            // existence is checked, using the unchanged input without the forced .ascx, and
            // nothing else is tried.
            if (TemplatePath.StartsWith("~") || TemplatePath.StartsWith("/"))
            {
                if (existsTemplateFile(TemplatePath))
                {
                    result = TemplatePath;
                }
                else
                    result = string.Empty;
            }
            else
            {
                if (_templateDirExistsCache == null) _templateDirExistsCache = new ConcurrentDictionary<string, bool>();

                string TemplateFileName = System.IO.Path.GetFileName(result);

                // Restricted standard templates of a non-customizable set turn off the custom and
                // user locations for this lookup.
                if (customEnabled)
                {
                    bool customNOTAllowedOK = isCustomTemplateRestricted(result, TemplateSetDirectory);
                    if (customNOTAllowedOK)
                        customEnabled = false;
                }
                string precompiledUserFile = String.Empty;

                // The precompiled locations all sit under a folder formatted from the active
                // profile's primary key and language ID. Example: profile 5 and language 2 give
                // the prefix "~/precompiled/prof_5_lang_2". These lines use the profile and
                // language without the null checks the cache key has.
                string VDIRprecompiledPath_DEV = UrlPath.Combine(String.Format("~/precompiled/prof_{0}_lang_{1}", ((BaseBusinessObject)infrastructure.BusinessCore.ActiveProfile).PrimaryKey, infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                                                                                  , result);

                string fileNameWODIR = result;
                if (result.Contains("/"))
                    fileNameWODIR = getFlatDirFileName(result);

                // _STARTUP variants are built both with the name as given and with the flattened
                // name from getFlatDirFileName. The flattened one is tried only when the two paths
                // differ.
                string VDIRprecompiledPath_STARTUP = UrlPath.Combine(String.Format("~/precompiled/prof_{0}_lang_{1}", ((BaseBusinessObject)infrastructure.BusinessCore.ActiveProfile).PrimaryKey, infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                                                                                 , "_STARTUP", result);

                string VDIRprecompiledPathWODIR_STARTUP = UrlPath.Combine(String.Format("~/precompiled/prof_{0}_lang_{1}", ((BaseBusinessObject)infrastructure.BusinessCore.ActiveProfile).PrimaryKey, infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                                                                                 , "_STARTUP", fileNameWODIR);

                string VDIRprecompiledPath_UserDEV = UrlPath.Combine("~/layout/pages", result);

                string VDIRprecompiledPath = UrlPath.Combine(String.Format("~/precompiled/prof_{0}_lang_{1}", ((BaseBusinessObject)infrastructure.BusinessCore.ActiveProfile).PrimaryKey, infrastructure.BusinessCore.ActiveLanguage.IDLanguage),
                                                              TemplateSetDirectory);

                string VDIRprecompiledPath_STARTUP2 = UrlPath.Combine(VDIRprecompiledPath, "_STARTUP");

                // BEFOREMAINBAR templates live in an "api" subfolder, which is added unless the
                // name is already directly in it. Example: "news.ascx" becomes the combination of
                // "api" and "news.ascx". The paths built earlier keep the unprefixed name.
                if (TemplatePosition == Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.BEFOREMAINBAR)
                {
                    if (String.IsNullOrEmpty(result) || System.IO.Path.GetDirectoryName(result).ToLower() != "api".ToLower())
                        result = UrlPath.SimpleCombine("api", result);
                }

                string VDIRprecompiledPath_DEV2 = UrlPath.Combine(VDIRprecompiledPath, result);

                string VDIRprecompiledPath_STARTUP3;
                string VDIRprecompiledPath_UserDEV2;
                string VDIRprecompiledPath_UserDEV2_STARTUP2;
                string VDIRprecompiledPath_USER2;
                // For names with a folder, the user and set-level _STARTUP candidates use the
                // flattened name, and a further flattened candidate directly in the set folder is
                // added. For plain names, that extra candidate is empty and skipped.
                if (result.Contains("/"))
                {
                    fileNameWODIR = getFlatDirFileName(result);   
                    VDIRprecompiledPath_STARTUP3 = UrlPath.Combine(VDIRprecompiledPath_STARTUP2, fileNameWODIR);
                    VDIRprecompiledPath_UserDEV2 = UrlPath.Combine(VDIRprecompiledPath, "$$user-" + fileNameWODIR);
                    VDIRprecompiledPath_UserDEV2_STARTUP2 = UrlPath.Combine(VDIRprecompiledPath_STARTUP2, "$$user-" + fileNameWODIR);
                    VDIRprecompiledPath_USER2 = UrlPath.Combine(VDIRprecompiledPath, fileNameWODIR);
                }
                else
                {
                    VDIRprecompiledPath_STARTUP3 = UrlPath.Combine(VDIRprecompiledPath_STARTUP2, result);
                    VDIRprecompiledPath_UserDEV2 = UrlPath.Combine(VDIRprecompiledPath, "$$user-" + result);
                    VDIRprecompiledPath_UserDEV2_STARTUP2 = UrlPath.Combine(VDIRprecompiledPath_STARTUP2, "$$user-" + result);
                    VDIRprecompiledPath_USER2 = string.Empty;
                }

                // Mail templates get an "emails" folder in the same way. Because this happens
                // after the precompiled paths were built, only the set, Default and user layout
                // paths below include it. A path error is tagged with the offending value and
                // rethrown.
                if (TemplatePosition == Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.MAILS)
                {
                    try
                    {
                        if (String.IsNullOrEmpty(result) || System.IO.Path.GetDirectoryName(result).ToLower() != "emails".ToLower())
                            result = UrlPath.SimpleCombine("emails", result);
                    }
                    catch (Exception err)
                    {
                        err.Data.Add("InvalidPath", result);
                        throw;
                    }
                }
                // These three standard locations sit under ~/layout/templates: the set directory,
                // the Default directory and the set's user folder.
                string VDIRwebPath = UrlPath.Combine("~/layout/templates", TemplateSetDirectory, result);
                string VDIRstdPath = UrlPath.Combine("~/layout/templates", "Default", result);
                string VDIRUserLayoutPath = UrlPath.Combine("~/layout/templates", TemplateSetDirectory, "user", result);
                customUser = false;


                // Candidates are tried in a fixed order. Precompiled ones come first; the first
                // five of them also require custom templates, and four of those mark customUser.
                // Next come the plain precompiled set paths, then the user page in ~/layout/pages,
                // then the set's user folder, then the set directory itself. The Default directory
                // is tried last and only when defEnabled is set.
                if (precompiledEnabled && customEnabled != false && existsTemplateFile(VDIRprecompiledPath_UserDEV2_STARTUP2, true))
                {
                    result = VDIRprecompiledPath_UserDEV2_STARTUP2;
                    customUser = true;
                }
                else if (precompiledEnabled && customEnabled != false && existsTemplateFile(VDIRprecompiledPath_STARTUP, true))
                {
                    result = VDIRprecompiledPath_STARTUP;
                    customUser = true;
                }
                else if (precompiledEnabled && customEnabled != false && VDIRprecompiledPath_STARTUP != VDIRprecompiledPathWODIR_STARTUP && existsTemplateFile(VDIRprecompiledPathWODIR_STARTUP, true))
                {
                    result = VDIRprecompiledPathWODIR_STARTUP;
                    customUser = true;
                }
                else if (precompiledEnabled && customEnabled != false && existsTemplateFile(VDIRprecompiledPath_UserDEV2, true))
                {
                    result = VDIRprecompiledPath_UserDEV2;
                    customUser = true;
                }
                else if (precompiledEnabled && customEnabled != false && existsTemplateFile(VDIRprecompiledPath_DEV, true))
                {
                    result = VDIRprecompiledPath_DEV;
                }
                else if (precompiledEnabled && existsTemplateFile(VDIRprecompiledPath_STARTUP3))
                    result = VDIRprecompiledPath_STARTUP3;
                else if (precompiledEnabled && existsTemplateFile(VDIRprecompiledPath_DEV2))
                    result = VDIRprecompiledPath_DEV2;
                else if (precompiledEnabled && !string.IsNullOrEmpty(VDIRprecompiledPath_USER2) && existsTemplateFile(VDIRprecompiledPath_USER2))
                    result = VDIRprecompiledPath_USER2;
                else if (customEnabled && existsTemplateFile(VDIRprecompiledPath_UserDEV, true))
                {
                    result = VDIRprecompiledPath_UserDEV;
                    customUser = true;
                }
                else if (customEnabled && existsTemplateFile(VDIRUserLayoutPath, true))
                    result = VDIRUserLayoutPath;
                else if (existsTemplateFile(VDIRwebPath))
                    result = VDIRwebPath;
                else if (defEnabled && existsTemplateFile(VDIRstdPath))
                {
                    result = VDIRstdPath;
                }
                else
                    result = String.Empty;

                // In develop mode a found file is replaced by a file with the same name in a
                // "_dev" folder beside it, if one exists. Example: a result in the set folder
                // ending "basket.ascx" is replaced by the same folder plus "_dev" plus
                // "basket.ascx". TemplateFileName is taken before any api or emails folder is
                // added.
                if (isDevelopMode && !String.IsNullOrEmpty(result))
                {
                    // v pripade, ze je zvolen pro vyvoj adr. v. <result> je tato prepsana
                    string dirName = UrlPath.Combine(UrlPath.GetParentPath(result), "_dev");
                    string path = UrlPath.Combine(dirName, TemplateFileName);

                    if (existsTemplateFile(path))
                    {
                        result = path;
                        IsDevPath = true;
                    }
                }
            }

            // The first lookup without a map creates one and registers it in the core cache for 15
            // minutes, so it is rebuilt after expiry.
            if (_templatePathCache == null)
            {
                _templatePathCache = new ConcurrentDictionary<string, string>();
                var expirationDate = DateTime.Now.AddMinutes(15);
                Core.Cache.Add("TemplatePathCache", String.Empty, _templatePathCache, 0, infrastructure.BaseShopManager.ActualLanguageID, 0, 0, 0, 9, expirationDate, CacheType.AUTOINCREASE);
            }

            // Develop mode results are never stored. Otherwise AddOrUpdate with updateString
            // handles a key that another thread stored meanwhile.
            if (!isDevelopMode) _templatePathCache.AddOrUpdate(cacheKey, result, updateString);

            return result;
        }

        /// <summary>
        /// Decides whether a template may not be customized in a template set. Customizable sets
        /// and always-customizable templates are never restricted. Otherwise the answer comes from
        /// the standard template list, where a stored true means restricted. Names not in the list,
        /// and any error (logged to the database), count as not restricted.
        /// </summary>
        private bool isCustomTemplateRestricted(string fileName, string TemplateSetDirectory)
        {
            try
            {
                bool isTemplateSetCustom = isTemplateSetCustomizable(TemplateSetDirectory);
                if (isTemplateSetCustom)
                    return false;

                if (isTemplateAlwaysCustomizable(fileName))
                    return false;

                string page = TemplateSetDirectory + "/" + fileName;
                page = page.ToLower();

                if (_standardTemplates == null)
                {
                    _standardTemplates = new ConcurrentDictionary<string, bool>();
                }

                // loadStandardTemplatesList is called whenever the lowercased directory is not
                // itself a key in the dictionary.
                if (!_standardTemplates.ContainsKey(TemplateSetDirectory.ToLower()))
                    loadStandardTemplatesList(TemplateSetDirectory);
                // Entries are looked up as "directory/file" in lower case. Example: set "Shop1"
                // and "Basket.ascx" give the key "shop1/basket.ascx".
                if (_standardTemplates.ContainsKey(page))
                {
                    bool notOK = _standardTemplates[page];
                    return notOK;
                }
            }
            catch (Exception err)
            {
                infrastructure.BaseShopManager.LogToDB(err);
            }
            return false;
        }
    }
}
