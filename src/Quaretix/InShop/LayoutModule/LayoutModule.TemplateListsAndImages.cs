/*
 * Tracks which templates of a template set have copies in the user override folders, resolves
 * template paths with cached directory checks, and wraps business-layer objects for profiles,
 * skins, texts, tags, schemata and images. loadStandardTemplatesList fills the shared
 * _standardTemplates dictionary with one key for the set itself and one key per file under the
 * set's folder. GetModifiedTemplatesList then walks ~/layout/pages and the set's _USER folder and
 * reports the files whose keys are found there. Texts and images are gathered into
 * InShopTextsTable and InShopImagesTable objects and stored in the shop manager cache under the
 * hash code of a key string built from the profile or schema id and the language id. The Load*
 * readers look entries up with that same string and a lowercased identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data.SqlClient;
using System.Data;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using System.Collections.Concurrent;
using System.IO;

namespace Quaretix.InShop.LayoutModule
{
    public partial class LayoutModule: IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
    {
        /// <summary>
        /// The set's own entry is stored before the files are walked, so its presence in
        /// _standardTemplates marks the set as scanned. The emails subfolder is left out. For set
        /// "Basic", the keys are "basic" plus one lowercased set-relative path per file, in the
        /// form appendFilesInDir builds them.
        /// </summary>
        private void loadStandardTemplatesList(string TemplateSetDirectory)
        {
            // The stored flag is the negation of isTemplateSetCustomizable, so it is true when the
            // set is not customizable. GetOrAdd keeps a value that is already present, but the
            // argument is still evaluated first. At this point the set key is absent, so the
            // restriction list is consulted.
            _standardTemplates.GetOrAdd(TemplateSetDirectory.ToLower(), !isTemplateSetCustomizable(TemplateSetDirectory));

            string rootDir = UrlPath.Combine("~/layout/templates", TemplateSetDirectory);
            string fullDir = GetMapPathString(rootDir);
            // Each ignored name is prefixed with the lowercased set name, giving "basic/emails"
            // for set "Basic", because appendFilesInDir compares against set-relative paths. More
            // folders could be listed with ';' separators.
            string[] ignoredDirs = "emails".Split(';');
            for (int i = 0; i < ignoredDirs.Length; i++)
            {
                ignoredDirs[i] = TemplateSetDirectory.ToLower() + "/" + ignoredDirs[i];
            }
            // This call throws when the set folder does not exist, because Directory.GetFiles
            // needs an existing directory.
            appendFilesInDir(_standardTemplates, fullDir, TemplateSetDirectory.ToLower(), ignoredDirs);
        }

        /// <summary>
        /// Recursive scan in which parentPath carries the set-relative prefix down the tree. Every
        /// file becomes a lowercased key with the value true. A subfolder whose relative path
        /// matches an ignoredDirs entry is skipped together with its whole subtree.
        /// </summary>
        private static void appendFilesInDir(ConcurrentDictionary<string, bool> table, string rootDir, string parentPath, string[] ignoredDirs)
        {
            string[] files = Directory.GetFiles(rootDir);
            foreach (string file in files)
            {
                string filename = Path.GetFileName(file);
                string result;
                if (!string.IsNullOrEmpty(parentPath))
                {
                    result = UrlPath.Combine(parentPath, filename).ToLower();
                    // A leading slash is stripped so the keys match the "set/relative" strings
                    // that addModifiedTemplatesToList builds for its lookups.
                    if (result.Length > 0 && result[0] == '/')
                        result = result.Substring(1);
                }
                else
                    result = filename.ToLower();

                // GetOrAdd leaves a duplicate key unchanged, so rescanning never alters existing
                // entries.
                table.GetOrAdd(result, true);
            }

            string[] subdirs = Directory.GetDirectories(rootDir);
            foreach (string subdir in subdirs)
            {
                string fullSubdir = subdir;
                string subdirname = Path.GetFileName(subdir);
                string combined = UrlPath.Combine(parentPath, subdirname);
                if (combined.Length > 0 && combined[0] == '/')
                    combined = combined.Substring(1);
                bool isIgnored = false;

                if(ignoredDirs != null)
                {
                    // Array.IndexOf compares strings exactly, so the combined path is lowercased
                    // to match the lowercase ignore entries. The unlowered combined path is still
                    // what gets passed down, and file keys are lowercased separately.
                    int ignoredIndex = Array.IndexOf<string>(ignoredDirs, combined.ToLower());
                    isIgnored = ignoredIndex != -1;
                }

                if(!isIgnored)
                    appendFilesInDir(table, fullSubdir, combined, ignoredDirs);
            }
        }

        /// <summary>
        /// Scans the set on first use and then collects virtual paths, first from ~/layout/pages
        /// and then from ~/layout/templates/&lt;set&gt;/_USER. A file is listed only if a file with
        /// the same relative path exists in the standard set. For example, _USER/header.ascx is
        /// listed when the key "basic/header.ascx" was found during the scan. Override folders that
        /// are missing add nothing.
        /// </summary>
        public System.Collections.Generic.List<string> GetModifiedTemplatesList(string TemplateSetDirectory)
        {
            if (_standardTemplates == null)
                _standardTemplates = new ConcurrentDictionary<string, bool>();

            // Only the presence of the set key is tested, not its value, so an uncustomizable set
            // is still scanned just once.
            if (!_standardTemplates.ContainsKey(TemplateSetDirectory.ToLower()))
                this.loadStandardTemplatesList(TemplateSetDirectory);

                System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();

            string virtPath = "~/layout/pages";
            this.addModifiedTemplatesToList(result, virtPath, TemplateSetDirectory);

            virtPath = UrlPath.Combine("~/layout/templates", TemplateSetDirectory, "_USER");
            this.addModifiedTemplatesToList(result, virtPath, TemplateSetDirectory);

            return result;
        }

        /// <summary>
        /// The recursive walk starts only when the mapped folder exists, with an empty parentPath,
        /// so the top-level files are looked up as "set/filename".
        /// </summary>
        private void addModifiedTemplatesToList(System.Collections.Generic.List<string> list, string virtPath, string templateSetDirectory)
        {
            string rootDir = this.GetMapPathString(virtPath);
            if (Directory.Exists(rootDir))
                addModifiedTemplatesToList(list, virtPath, templateSetDirectory, string.Empty, rootDir);
        }

        /// <summary>
        /// parentPath grows by one subfolder name per level and is given a trailing slash before
        /// use. Reported entries are virtPath plus the file's relative path in its on-disk casing.
        /// Only the lookup key is lowercased.
        /// </summary>
        private static void addModifiedTemplatesToList(System.Collections.Generic.List<string> list, string virtPath, string templateSetDirectory, string parentPath, string rootDir)
        {
            string[] files = Directory.GetFiles(rootDir);

            if (!virtPath.EndsWith("/"))
                virtPath += "/";

            if (!string.IsNullOrEmpty(parentPath) && !parentPath.EndsWith("/"))
                parentPath += "/";


            foreach (string file in files)
            {
                string filename = Path.GetFileName(file);
                // 404.ascx is never reported, at any depth.
                if (isTemplateAlwaysCustomizable(filename))
                    continue;
                string rootRelative = filename;
                if (!string.IsNullOrEmpty(parentPath))
                    rootRelative = parentPath + filename;
                bool isModified = false;
                // Example: set "Basic" and parentPath "sub/" give the key "basic/sub/page.ascx"
                // after lowercasing. This matches the keys stored by appendFilesInDir for the file
                // sub/page.ascx.
                string standardKey = templateSetDirectory + "/" + rootRelative;
                standardKey = standardKey.ToLower();
                // File keys are always stored with the value true, so isModified is true exactly
                // when the standard set contains this relative path. Files that exist only in the
                // override folder are not reported.
                if (_standardTemplates.ContainsKey(standardKey))
                    isModified = _standardTemplates[standardKey];

                if (isModified)
                {
                    string result = virtPath + rootRelative;
                    list.Add(result);
                }
            }

            string[] subdirs = Directory.GetDirectories(rootDir);
            foreach (string subdir in subdirs)
            {
                string fullSubdir = subdir;
                string subdirname = Path.GetFileName(subdir);
                addModifiedTemplatesToList(list, virtPath, templateSetDirectory, parentPath + subdirname, fullSubdir);
            }
        }

        /// <summary>
        /// Compares the bare file name without regard to case, so "404.ASCX" also matches.
        /// </summary>
        private static bool isTemplateAlwaysCustomizable(string fileName)
        {
            return "404.ascx".Equals(fileName.ToLower());
        }

        /// <summary>
        /// Once the set has been scanned, the answer comes only from the stored flag, which holds
        /// the restriction list result taken when the set was scanned.
        /// </summary>
        private bool isTemplateSetCustomizable(string TemplateSetDirectory)
        {
            string templSetName = TemplateSetDirectory.ToLower();
            if(_standardTemplates != null && _standardTemplates.ContainsKey(templSetName))
                return !_standardTemplates[templSetName];

            // When the set has not been scanned yet, the restriction value is turned into a
            // string, uppercased and split on commas, semicolons and spaces. For the value "basic;
            // shop" and the set "Shop", the entries are BASIC and SHOP, the set matches, and false
            // is returned.
            object array = infrastructure.BaseShopManager.GetRestriction("uncustomizabletemplateset_select");
            if (array != null)
            {
                string list = array.ToString().ToUpper();
                string[] splitted = list.Split(new char[] { ',' , ';' , ' '}, StringSplitOptions.RemoveEmptyEntries);
                int index = System.Array.IndexOf<string>(splitted, TemplateSetDirectory.ToUpper());
                bool Contained = (index != -1);

                if (Contained)
                {
                    return false;
                }
            }

            // A missing restriction, or a set name that is not listed, means the set is
            // customizable.
            return true;
        }

        /// <summary>
        /// Clears the directory-existence cache, so existsTemplateFile checks the disk again. It
        /// also removes the TemplatePathCache entry for the active language and then the entry for
        /// each other language.
        /// </summary>
        private void clearTemplatePathCache()
        {
            _templateDirExistsCache = null;

            LanguageCollection langs = this.Core.GetLanguages();
            Core.Cache.Remove("TemplatePathCache", string.Empty, 0, infrastructure.BaseShopManager.ActualLanguageID, 0, 0, 0);
            for (int i = 0; i < langs.Count; i++)
            {
                Quaretix.InShop.BusinessLayer.Language lang = langs[i];

                // The active language is skipped because its entry was already removed before the
                // loop.
                if(infrastructure.BaseShopManager.ActualLanguageID != lang.IDLanguage)
                    Core.Cache.Remove("TemplatePathCache", string.Empty, 0, lang.IDLanguage, 0, 0, 0);
            }
        }

        /// <summary>
        /// Inserts "_" plus the variant before the extension and keeps the folder part. For
        /// "sub/page.ascx" with variant "b", path becomes "sub" and the file part becomes
        /// "page_b.ascx", and the two are joined after AppendSlashToPathIfNeeded. "page.ascx" alone
        /// gives "page_b.ascx". A null or empty variant returns the input unchanged.
        /// </summary>
        private string addVariantToTemplateFileName(string templatePath, string variant)
        {
            if (!string.IsNullOrEmpty(variant))
            {
                string filenameAndExt = Quaretix.InShop.UrlPath.GetFileName(templatePath);
                string filename = Quaretix.InShop.UrlPath.GetFileNameWithoutExtension(templatePath);
                string path = string.Empty;
                // The path part is cut only when something precedes the file name. The extra -1
                // also drops the separator before the name.
                if(!string.IsNullOrEmpty(filenameAndExt) && templatePath.Length > filenameAndExt.Length)
                    path = templatePath.Substring(0, templatePath.Length - filenameAndExt.Length - 1);

                string extension = System.IO.Path.GetExtension(filenameAndExt);
                string variantTmplPath = filename + "_" + variant + extension;
                string result;

                if (!string.IsNullOrEmpty(path))
                {
                    path = UrlPath.AppendSlashToPathIfNeeded(path);
                    result = path + variantTmplPath;
                }
                else
                    result = variantTmplPath;

                return result;
            }
            else
                return templatePath;
        }

        /// <summary>
        /// Overload for ordinary template paths, which does not register a watch on the directory.
        /// </summary>
        private bool existsTemplateFile(string templateFilePath)
        {
            return existsTemplateFile(templateFilePath, false);
        }

        /// <summary>
        /// Maps the virtual path and checks whether its directory exists, caching the answer under
        /// the lowercased directory path until clearTemplatePathCache runs. A cached false returns
        /// false without touching the disk, even if the directory has been created since.
        /// </summary>
        private bool existsTemplateFile(string templateFilePath, bool isUserPath)
        {
            string fullPath = GetMapPathString(templateFilePath);
            string dirPath = Path.GetDirectoryName(fullPath);
            //if dir does not exist, file does not exist; Directory.Exists is slow, so its results are cached
            if(_templateDirExistsCache == null)
            {
                _templateDirExistsCache = new ConcurrentDictionary<string, bool>();
            }

            bool dirExists = false;
            if (!_templateDirExistsCache.TryGetValue(dirPath.ToLower(), out dirExists))
            {
                dirExists = Directory.Exists(dirPath);
                // updateBool keeps whatever value is already stored, so if another thread cached
                // the directory first, its answer stays.
                _templateDirExistsCache.AddOrUpdate(dirPath.ToLower(), dirExists, updateBool);
            }
            
            if (dirExists)
            {
                if (isUserPath) //need to setup watchDir to catch new pages for new combinations of properties
                    RegisterPagesDirChanges(dirPath);

                bool exists = File.Exists(fullPath);
                return exists;
            }
            else
                return false;
        }

        /// <summary>
        /// AddOrUpdate update callback that returns the stored value, which makes the first cached
        /// answer final. updateString does the same for string values.
        /// </summary>
        private bool updateBool(string key, bool oldValue)
        {
            return oldValue;
        }
        private string updateString(string key, string oldValue)
        {
            return oldValue;
        }

        /// <summary>
        /// Flattens a relative path into one file name. "a/b/c.ascx" splits into a, b and c.ascx,
        /// pathPart becomes "$$a-$$b", and the result is "$$a-$$b-c.ascx". A name with no '/' or
        /// '\' is returned unchanged. A leading slash produces an empty first segment, so "/x.ascx"
        /// gives "$$-x.ascx".
        /// </summary>
        private string getFlatDirFileName(string filePath)
        {
            if (filePath.Contains("/") || filePath.Contains("\\"))
            {
                string[] splitted = filePath.Split(new char[] { '/', '\\' });
                string fileName = splitted[splitted.Length - 1];
                string pathPart = "$$";
                for (int i = 0; i < splitted.Length - 1; i++)
                {
                    if (i > 0)
                        pathPart += "-$$";

                    pathPart += splitted[i];
                }

                return pathPart + "-" + fileName;
            }
            else
                return filePath;
        }

        /// <summary>
        /// Returns null for every action result.
        /// </summary>
        public LayoutInfo GetDefaultLayoutInfo(InShopModuleActionProcessorResult actionResult)
        {
            return null;
        }

        /// <summary>
        /// Returns true when both values are null, or when both are non-null and equal after
        /// unboxing to int. It returns false when only one is null. A non-null value that is not a
        /// boxed int makes the cast throw InvalidCastException.
        /// </summary>
        private bool EqualValues(object Val1, object Val2)
        {
            if ((Val1 == null && Val2 == null) || ((Val1 != null && Val2 != null) && (int)Val1 == (int)Val2) )
                return true;
            else
                return false;
        }

        /// <summary>
        /// The code comes only from the active skin's schema layout. Any layout value not listed in
        /// the switch yields an empty string.
        /// </summary>
        private string GetPageLayout(InShopModuleParametersTable parameters)
        {
            string templateLayout = string.Empty;
            
            switch ((infrastructure.BusinessCore.ActiveSkin as Skin).Schema.SelectedLayout)
            {
                case Layout.H_3COL_F:
                    templateLayout = "hlmrf";
                    break;

                case Layout.H_3COL:
                    templateLayout = "hlmr";
                    break;

                case Layout.H_HLAVNI_PRAVY:
                    templateLayout = "hmr";
                    break;

                case Layout.H_HLAVNI_PRAVY_F:
                    templateLayout = "hmrf";
                    break;

                case Layout.H_LEVY_HLAVNI:
                    templateLayout = "hlm";
                    break;

                case Layout.H_LEVY_HLAVNI_F:
                    templateLayout = "hlmf";
                    break;
            }
            return templateLayout;
        }
        #region Profiles

        /// <summary>
        /// A positive id loads that profile directly. Zero or a negative id falls back to resolving
        /// the profile from the current HTTP request, which needs a live HttpContext.
        /// </summary>
        public Profile GetProfile(int IDProfile)
        {
            return IDProfile>0?new Profile(this.infrastructure.BusinessCore,IDProfile):this.GetProfile(System.Web.HttpContext.Current.Request);
        }

        /// <summary>
        /// BusinessCore from inShop Module - for direct use of business layer in ASCX controls.
        /// </summary>
        public BusinessCore Core
        {
            get
            {
                return this.infrastructure.BusinessCore;
            }
        }
        public ProfileCollection GetProfiles()
        {
            return new ProfileCollection(this.infrastructure.BusinessCore, "ProfileCollection");
        }

        /// <summary>
        /// Returns the first profile flagged IsDefault, in collection order. If no profile has the
        /// flag, it returns the first profile in the collection.
        /// </summary>
        public Profile GetDefaultProfile()
        {
            ProfileCollection Profiles = this.GetProfiles();

            for (int i = 0; i < Profiles.Count; i++)
            {
                if( ((Profile)Profiles[i]).IsDefault)
                    return ((Profile)Profiles[i]);
            }

            return (Profile)Profiles[0];
        }

        #endregion

        #region Skins

        public SkinUsageConditionCollection GetSkins(Profile profile)
        {
            return new SkinUsageConditionCollection(this.infrastructure.BusinessCore, "SkinUsageConditions", profile);
        }
        /// <summary>
        /// Each new condition gets a fresh GUID string. Nothing is saved here.
        /// </summary>
        public SkinUsageCondition CreateSkinUsageCondition()
        {
            SkinUsageCondition Instance = new SkinUsageCondition(infrastructure.BusinessCore);
            Instance.Guid = Guid.NewGuid().ToString();
            return Instance;
        }
        public SkinCollection GetAllSkins()
        {
            return new SkinCollection(this.infrastructure.BusinessCore, "SkinCollection");
        }

        #endregion

        #region Text

        public TextGroupCollection GetTextGroups()
        {
            return new TextGroupCollection(this.infrastructure.BusinessCore, "TextGroupCollection");
        }

        public TextGroupCollection GetTopLevelTextGroups()
        {
            return new UngroupedTextGroupCollection(this.infrastructure.BusinessCore, "UngroupedTextGroupCollection");
        }

        /// <summary>
        /// Any exception while loading the group, including a missing ExternalID, turns into a null
        /// result.
        /// </summary>
        public TextGroup GetTextGroup(string ExternalID)
        {
            try
            {
                return new TextGroup(this.infrastructure.BusinessCore, ExternalID, 2, true);
            }
            catch (System.Exception)
            {
                return null;   
            }
        }

        public UserText CreateUserText()
        {
            return new UserText(this.infrastructure.BusinessCore);
        }

        #endregion

        #region Tags

        public TagGroups CreateTagGroup()
        {
            return new TagGroups(this.infrastructure.BusinessCore);
        }

        public Image CreateImage()
        {
            return new Image(this.infrastructure.BusinessCore);
        }

        public TagGroupsCollection GetTagGroups()
        {
            return new TagGroupsCollection(this.infrastructure.BusinessCore, "TagGroupsCollection");
        }

        /// <summary>
        /// Every exception is swallowed, so a missing or failing group returns null.
        /// </summary>
        public TagGroups GetTagGroups(string ExternalID)
        {
            try
            {
                return new TagGroups(this.infrastructure.BusinessCore, ExternalID, 1, true);
            }
            catch
            {}
            return null;
        }

        /// <summary>
        /// Returns null when constructing the Tag throws for any reason.
        /// </summary>
        public Tag GetTag(string TagName)
        {
            Tag t = null;
            try
            {
                t = new Tag(infrastructure.BusinessCore, TagName);
            }
            catch { }

            return t;
        }

        #endregion

        #region Schemata

        public SchemaCollection GetSchemata()
        {
            return new SchemaCollection(this.infrastructure.BusinessCore, "SchemaCollection");
        }

        public TemplateSetCollection GetTemplateSets()
        {
            return new TemplateSetCollection(this.infrastructure.BusinessCore, "TemplateSetCollection");
        }

        /// <summary>
        /// The whole collection is loaded on each call and searched linearly, comparing names
        /// without regard to case. It returns the first match, or null when nothing matches.
        /// </summary>
        public TemplateSet GetTemplateSet(string Name)
        {
            TemplateSetCollection collection = this.GetTemplateSets();
            foreach (TemplateSet item in collection)
            {
                if (item.Name.ToLower() == Name.ToLower())
                {
                    return item;
                }
            }
            return null;
        }

        public ImageCollection GetAllImages()
        {
            return new ImageCollection(this.infrastructure.BusinessCore, "ImageCollection");
        }

        public ImageIdentifierCollection GetAllImageIdentifiers()
        {
            return new ImageIdentifierCollection(this.infrastructure.BusinessCore, "ImageIdentifierCollection");
        }
        /// <summary>
        /// Check if Image is used by other ImageIdentifier.
        /// </summary>
        /// <param name="Image">Image reference.</param>
        /// <param name="ImageIdentifier">ImageIdentifier reference.</param>
        /// <returns>value "TRUE" if Image is used by another ImageIdentifier, otherwise value is "FALSE".</returns>
        public bool IsImageUsedByOtherIdentifier(Image Image, ImageIdentifier ImageIdentifier, Schema schema, Quaretix.InShop.BusinessLayer.Language language)
        {
            bool result = false;

            try
            {   SqlParameter[] parameters = new SqlParameter[4];
                parameters[0] = new SqlParameter("@intIDImageIdentifier", DbType.Int32);
                parameters[0].Value = ImageIdentifier.IDImageIdentifier;
                parameters[1] = new SqlParameter("@intIDImage", DbType.Int32);
                parameters[1].Value = Image.IDImage;
                parameters[2] = new SqlParameter("@intIDSchema", DbType.Int32);
                parameters[2].Value = schema.IDSchema;
                parameters[3] = new SqlParameter("@intIDLanguage", DbType.Int32);
                parameters[3].Value = language.IDLanguage;

                // The stored procedure returns a count. Any value above zero means another
                // identifier uses this image.
                object checkRes = this.infrastructure.DBEngine.ExecuteScalar(CommandType.StoredProcedure, "sp_read_IsImageUsedByOtherIdentifier", parameters);

                if (checkRes != null )
                {
                    int resultsCnt = Convert.ToInt32(checkRes);
                    if (resultsCnt > 0) 
                        result = true;
                }
            }
            catch (Exception ex)
            {                
                // On any failure the error is recorded and false is returned.
                // RemoveImageFromSchema treats false as permission to mark the image deleted.
                this.infrastructure.SetLastError(ex);
            }              

            return result;
        }

        /// <summary>
        /// Set Image to BusinessCore.ActiveLanguage for Image ident and Schema.
        /// </summary>
        /// <param name="fileName">Image file name.</param>
        /// <param name="imageIdent">Image Ident</param>
        /// <param name="schema">Schema.</param>
        public void AssignImageFileToSchema(string fileName, string imageIdent, Schema schema)
        {
            // Same as the four-argument overload, with the image not marked as a server object.
            AssignImageFileToSchema(fileName, imageIdent, schema, false);
        }

        /// <summary>
        /// The existing usage of this identifier in the active language is removed first, and only
        /// then is a new image created for the schema and saved with the file path.
        /// EDeleteBuiltInObject from the removal is ignored. Other exceptions propagate before
        /// anything is created.
        /// </summary>
        public void AssignImageFileToSchema(string fileName, string imageIdent, Schema schema, bool asServerObject)
        {
            try
            {
                RemoveImageFromSchema(schema, imageIdent);
            }
            catch (EDeleteBuiltInObject)
            {
            }

            ImageIdentifier ident = new ImageIdentifier(this.Core, imageIdent);
            ident.CreateImage(schema);
            ident.SelectedImage.Path = fileName;

            //marked image as server normaly object
            if(asServerObject)
                ident.SelectedImage.ISObject.ExchangeDisabled = true;

            ident.SelectedImage.Save();
        }

        /// <summary>
        /// Associate Image file(path) with Schema.
        /// </summary>
        /// <param name="fileName">Image file name.</param>
        /// <param name="imageIdent">Image Ident</param>
        /// <param name="schema">Schema.</param>
        public void AssociateImageFileWithSchema(string fileName, string imageIdent, Schema schema, bool asServerObject)
        {
            // Reuses an unassigned image with the same file name if FindUnassignedImage finds one.
            // Otherwise it creates a new image under the identifier.
            ImageIdentifier ident = new ImageIdentifier(this.Core, imageIdent);
            Image existingImg = ident.FindUnassignedImage(fileName);
            //pokud neexistuje img, vytvori se a prida na danou image identifikaci
            if (existingImg == null)
            {
                ident.CreateImage(schema);
                ident.SelectedImage.Path = fileName;
                //new images are not typed as schema specific
                ident.SelectedImage.Schema = null;
            }
            else
            {
                //pokud existuje img, musi se nastavit dane vazbe v ImageUsageCondition pristupna zavisla na jazyku a schema
                //pokud vazba neexistuje, vytvori se, jinak se nic nedela.
                ImageUsageCondition imgCondition = existingImg.FindImageUsage(ident, schema, infrastructure.BusinessCore.ActiveLanguage);
                // The usage link for this identifier, schema and active language is added and
                // saved only when it is missing, so repeated calls add no duplicates.
                if (imgCondition == null)
                {
                    imgCondition = new ImageUsageCondition(infrastructure.BusinessCore);
                    imgCondition.ImageIdentifier = ident;
                    imgCondition.Schema = schema;
                    imgCondition.Image = existingImg;
                    imgCondition.Language = infrastructure.BusinessCore.ActiveLanguage;
                    existingImg.PrepareForUpdate();
                    existingImg.ImageUsages.Add(imgCondition);
                    existingImg.Save();
                }
            }

            // The identifier is saved before the exchange flag is set on SelectedImage, and
            // SelectedImage is then saved again on its own.
            ident.Save();

            //marked image as server normaly object
            if (asServerObject)
                ident.SelectedImage.ISObject.ExchangeDisabled = true;

            ident.SelectedImage.Save();

        }

        /// <summary>
        /// Remove ImageUsage(link between Image and Schema).
        /// </summary>
        /// <param name="schema">Schema.</param>
        /// <param name="imageIdent">Image Ident</param>
        public void RemoveImageFromSchema(Schema schema, string imageIdent)
        {
            // Only the first usage whose identifier name matches exactly (case-sensitive) and
            // whose language is the active language is handled; break stops the search. The schema
            // is saved even when no usage matched.
            schema.PrepareForUpdate();
            for (int i = 0; i < schema.ImageUsages.Count; i++)
            {
                ImageUsageCondition imageUsage = schema.ImageUsages[i];
                if (imageUsage.ImageIdentifier.Name == imageIdent && imageUsage.IDLanguage == this.Core.ActiveLanguage.IDLanguage)
                {
                    //vyhledani image
                    Image img = imageUsage.ImageIdentifier.SelectedImage;
                    if (img != null)
                    {
                        //kontrola, zda se image nepouziva na jinem ident
                        if (!this.IsImageUsedByOtherIdentifier(img, imageUsage.ImageIdentifier, schema, this.Core.ActiveLanguage))
                        {
                            //pokud se nepouziva na jinem ident, tak odstrani Image
                            img.PrepareForUpdate();
                            img.SignedAsDeleted(false);
                            img.Save();
                        }
                    }

                    schema.ImageUsages.Remove(imageUsage);                    
                    break;
                }
            }
            schema.Save();
        }
       
        public Image GetImage(int ImageID)
        {                        
            return new Image(this.infrastructure.BusinessCore,ImageID);
        }

        /// <summary>
        /// Only EdbItmNotExists becomes null. Any other exception from loading reaches the caller.
        /// </summary>
        public Image GetImage(string ExternalID)
        {
            try
            {
                return new Image(this.infrastructure.BusinessCore, ExternalID, 1, true);
            }
            catch (EdbItmNotExists)
            {
                return null;                
            }
        }
        /// <summary>
        /// Links the image to the identifier for the active skin's schema, or the default skin's
        /// schema when no active skin is set, in the active language. The link is added only if no
        /// matching usage exists. The image is not saved here, so the caller must save it for the
        /// link to persist.
        /// </summary>
        public void AddActiveUsageCondition(Image img, string strImgIdent)
        {
            ImageUsageCondition item = null;
            ImageIdentifier imgIdent = new ImageIdentifier(this.Core, strImgIdent);

            Skin skin = this.Core.ActiveSkin as Skin;
            Skin skinDefault = this.GetDefaultSkin(infrastructure.BusinessCore.ActiveProfile as Profile);
            skin = skin == null ? skinDefault : skin;
            if (skin != null)
            {
                item = img.ImageUsages.GetUsageBySchemaAndLangAndImgIdent(skin.IDSchema, this.Core.ActiveLanguage.IDLanguage, imgIdent.IDImageIdentifier);
                if (item == null)
                {
                    item = new ImageUsageCondition(this.Core);
                    item.Schema = skin.Schema;
                    item.Image = img;
                    item.ImageIdentifier = imgIdent;
                    item.Language = this.Core.ActiveLanguage;
                    img.ImageUsages.Add(item);
                }
            }
        }

        /// <summary>
        /// Get image for ImageIdentifier. Image is choiced by active schema and active language. If image is
        /// not founded, than default schema and default language are used.
        /// </summary>
        /// <param name="ImageIdentifier">ImageIdentifier.</param>
        /// <param name="Schema">Schema.</param>
        public Image GetImage(string ImageIdentifier, Schema Schema)
        {
            Image image = null;

            // The lookup tries this schema in the active language, then this schema in the default
            // language. When neither usage exists, the default skin's schema is tried in the active
            // language, then in the default language.
            ImageUsageCondition imgUsage = this.GetImageUsageCondition(ImageIdentifier, Schema, this.infrastructure.BusinessCore.ActiveLanguage);
            if (imgUsage == null)
            {
                imgUsage = this.GetImageUsageCondition(ImageIdentifier, Schema, this.infrastructure.BusinessCore.GetDefaultLanguage());
                if (imgUsage == null)
                {
                    Skin skin = this.GetDefaultSkin(infrastructure.BusinessCore.ActiveProfile as Profile);
                    if (skin != null)
                    {
                        imgUsage = this.GetImageUsageCondition(ImageIdentifier, skin.Schema, this.infrastructure.BusinessCore.ActiveLanguage);
                        if (imgUsage == null)
                            imgUsage = this.GetImageUsageCondition(ImageIdentifier, skin.Schema, this.infrastructure.BusinessCore.GetDefaultLanguage());
                    }
                }
            }

            // When all four lookups miss, or there is no default skin, the result is null.
            if (imgUsage != null)
                image = imgUsage.Image;

            return image;
        }

        #endregion
        #region Texts

        /// <summary>
        /// Returns true exactly when constructing the UserText succeeds. Every exception, including
        /// EdbItmNotExists, gives false.
        /// </summary>
        public bool IsUserTextInDB(string UserTextIdent)
        {
            //init
            bool result = false;
            UserText ut = null;

            //find UserText with specified id
            try
            {
                ut = new UserText(this.infrastructure.BusinessCore, UserTextIdent);

                if (ut != null)
                    result = true;                
            }
            catch (EdbItmNotExists)
            {
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the identifier belongs to a different text than IDUserText. If
        /// the identifier is held by that same text, or is unknown, the result is false.
        /// </summary>
        public bool IsUserTextInDB(string UserTextIdent, int IDUserText)
        {
            //init
            bool result = false;
            UserText ut = null;

            //find UserText with specified id
            try
            {
                ut = new UserText(this.infrastructure.BusinessCore, UserTextIdent);

                if (ut != null && ut.IDUserText != IDUserText)
                    result = true;
            }
            catch (EdbItmNotExists)
            {
            }
            catch (Exception)
            {
            }

            return result;
        }

        #region texts loading from DB

        /// <summary>
        /// The cache slot is the hash code of a key string. For profile 3 and language 2, the
        /// string is "ProfileID_3_&amp;_LanguageID_2". A table that is already cached is left as it
        /// is. Otherwise the stored procedure is tried first, and the collection is used as a
        /// fallback only when that returns null. Errors are recorded rather than thrown.
        /// </summary>
        public void SaveTextsToCache(Profile profile, Quaretix.InShop.BusinessLayer.Language language, int priority)
        {
            try
            {
                string cacheKey = String.Format("ProfileID_{0}_&_LanguageID_{1}", new object[] { profile.IDProfile.ToString(), language.IDLanguage.ToString() });
                InShopTextsTable textsTable = null;

                textsTable = (InShopTextsTable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(InShopTextsTable), cacheKey.GetHashCode());
                if (textsTable == null)
                {
                    textsTable = LoadTextsFromDB(profile, language, priority);

                    if (textsTable == null)
                    {
                        // When GetSelectedLanguageTexts returns null, the Count access throws, the
                        // outer catch records the error, and nothing is cached.
                        UserTextCollectionForProfile collection = GetSelectedLanguageTexts(profile, priority);
                       
                        textsTable = new InShopTextsTable();

                        for (int i = 0; i < collection.Count; i++)
                        {
                            UserText txt = collection[i];
                            string key = txt.UserTextIdentifier.ToLower();
                            string value = txt.GetTextValue();

                            // The first value found for each lowercased identifier is kept. Later
                            // duplicates are ignored.
                            if (!textsTable.Contains(key))
                                textsTable.Add(key, value);
                        }
                    }
                    infrastructure.BaseShopManager.SaveDataToCache(cacheKey.GetHashCode(), textsTable);
                }
            }
            catch (Exception ex)
            {
                this.infrastructure.SetLastError(ex);
            }
        }

        /// <summary>
        /// Calls spLoadTexts with the profile, the language, the default language id and the
        /// priority. Column 0 is the identifier, lowercased. Column 1 is the text, or an empty
        /// string when it is DB null. Indexer assignment lets a later row with the same identifier
        /// overwrite an earlier one. Any failure while reading gives null, which makes
        /// SaveTextsToCache fall back to the collection.
        /// </summary>
        public InShopTextsTable LoadTextsFromDB(Profile profile, Quaretix.InShop.BusinessLayer.Language language, int priority)
        {
            //get user texts
            InShopTextsTable textsTable = null;
            SqlParameter[] parameters = new SqlParameter[4];
            parameters[0] = new SqlParameter("@intIDProfile", profile.PrimaryKey);
            parameters[1] = new SqlParameter("@intIDLanguage", language.PrimaryKey);
            parameters[2] = new SqlParameter("@intIDDefLanguage", infrastructure.BusinessCore.GetDefaultLanguageID());
            parameters[3] = new SqlParameter("@intPriority", priority);

            try
            {
                using (SqlDataReader dataReader = infrastructure.DBEngine.ExecuteReader(CommandType.StoredProcedure, "spLoadTexts", parameters))
                {
                    textsTable = new InShopTextsTable();
                    while (dataReader.Read())
                    {
                        if (dataReader.IsDBNull(1))
                            textsTable[dataReader.GetString(0).ToLower()] = string.Empty;
                        else
                            textsTable[dataReader.GetString(0).ToLower()] = dataReader.GetString(1);
                    }
                }
            }
            catch(Exception)
            {
                textsTable = null;
            }

            return textsTable;
        }

        /// <summary>
        /// Configures a collection for the profile, limited to the current language and to text
        /// groups whose priority equals the argument. If setup fails, the error is recorded and the
        /// returned collection may be null.
        /// </summary>
        private UserTextCollectionForProfile GetSelectedLanguageTexts(Profile profile, int priority)
        {
            //init
            UserTextCollectionForProfile collection = null;

            try
            {
                collection = new UserTextCollectionForProfile(this.infrastructure.BusinessCore, "UserLanguageTextByPriorityCollection", profile);

                collection.DynamicSql.ForCurrentLang = true;
                WhereFilterValue fvPriority = collection.DynamicSql.FilterRoot.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint("TextGroupPriority"));
                fvPriority.Value = priority;
                fvPriority.CompareOperator = EnumCompareOperator.ISEQUAL;
            }
            catch (Exception ex)
            {
                infrastructure.SetLastError(ex);
            }

            return collection;
        }

        /// <summary>
        /// textsKey must be the same string used when saving, because the table is found by its
        /// hash code. A null or empty identifier is looked up as "". The result is null when there
        /// is no shop manager, no table, or no entry.
        /// </summary>
        private string LoadTextFromMemoryCache(string textsKey, string txtIdentifier)
        {
            string result = null;
            if (infrastructure.BaseShopManager != null)
            {
                string key = txtIdentifier != null && txtIdentifier != string.Empty ? txtIdentifier.ToLower() : string.Empty;
                InShopTextsTable textsTable = (InShopTextsTable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(InShopTextsTable), textsKey.GetHashCode());
                if (textsTable != null && textsTable.Contains(key))
                {
                    result = Convert.ToString(textsTable[key]);
                }
            }
            else
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// The page cache is checked first, by the lowercased key, and then the shared cache, by
        /// the key's hash code. A table that exists but is empty counts as not loaded.
        /// </summary>
        private bool IsTextTableLoaded(string textsKey)
        {
            if (infrastructure.BaseShopManager != null)
            {
                //kontrola page cache
                InShopTextsTable textsTable = (InShopTextsTable)infrastructure.BaseShopManager.LoadDataFromPageCache(textsKey.ToLower());
                if (textsTable == null)
                    textsTable = (InShopTextsTable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(InShopTextsTable), textsKey.GetHashCode());

                return textsTable != null && textsTable.Count > 0;
            }
            else
                return false;
        }

        /// <summary>
        /// Same lookup as LoadTextFromMemoryCache, but against the page cache keyed by the
        /// lowercased textsKey.
        /// </summary>
        private string LoadTextFromPageCache(string textsKey, string txtIdentifier)
        {
            string result = null;
            if (infrastructure.BaseShopManager != null)
            {
                string key = txtIdentifier != null && txtIdentifier != string.Empty ? txtIdentifier.ToLower() : string.Empty;

                InShopTextsTable textsTable = (InShopTextsTable)infrastructure.BaseShopManager.LoadDataFromPageCache(textsKey.ToLower());
                if (textsTable != null && textsTable.Contains(key))
                {
                    result = Convert.ToString(textsTable[key]);
                }
            }
            else
            {
                return null;
            }

            return result;
        }
        #endregion
        #endregion

        /// <summary>
        /// Identifiers for the schema, limited to the current language. If setup fails, the error
        /// is recorded and the result is null.
        /// </summary>
        private ImageIdentifierForSchemaCollection GetSelectedImageIdentifiers(Schema schema)
        {
            //init
            ImageIdentifierForSchemaCollection collection = null;

            try
            {
                collection = new ImageIdentifierForSchemaCollection(this.infrastructure.BusinessCore, "ImageIdentifierForSchemaCollection", schema);

                collection.DynamicSql.ForCurrentLang = true;
            }
            catch (Exception ex)
            {
                this.infrastructure.SetLastError(ex);
            }

            return collection;
        } 

        #region images loading from DB
        public void SaveImagesToCache(Schema schema, Quaretix.InShop.BusinessLayer.Language language)
        {
            // Uses the infrastructure's shop manager and keeps any table that is already cached.
            SaveImagesToCache(schema, language, infrastructure.BaseShopManager, false);
        }

        /// <summary>
        /// Key example: schema 5 and language 1 give "SchemaID_5_&amp;_LanguageID_1", stored under
        /// its hash code. The language argument only shapes this key, while the identifiers are
        /// read with ForCurrentLang. With reload set, the table is rebuilt even when cached, and
        /// caching is switched off on the identifier collection and on each identifier's usages so
        /// fresh data is read.
        /// </summary>
        public void SaveImagesToCache(Schema schema, Quaretix.InShop.BusinessLayer.Language language, IBaseShopManager shopManager, bool reload)
        {
            try
            {
                string cacheKey = String.Format("SchemaID_{0}_&_LanguageID_{1}", new object[] { schema.IDSchema.ToString(), language.IDLanguage.ToString() });
                InShopImagesTable imagesTable = null;

                imagesTable = (InShopImagesTable)shopManager.LoadDataFromCache(typeof(InShopImagesTable), cacheKey.GetHashCode());
                if (imagesTable == null || reload)
                {
                    imagesTable = new InShopImagesTable();
                    ImageIdentifierForSchemaCollection imgIdents = GetSelectedImageIdentifiers(schema);
                    if (reload)
                        imgIdents.CacheEnabled = false;

                    if(reload)
                        imgIdents.Refresh();
                    
                    for (int i = 0; i < imgIdents.Count; i++)
                    {
                        ImageIdentifier imgIdent = imgIdents[i];
                        if(reload)
                            imgIdent.ImageUsages.CacheEnabled = false;

                        string key = imgIdent.Name.ToLower();
                        // The selected image is preferred and the default image is the fallback.
                        // Identifiers with neither are left out of the table, and for repeated
                        // lowercased names the first one wins.
                        Image img = imgIdent.SelectedImage ?? imgIdent.DefaultImage;
                        if (img != null)
                        {
                            ImageInfo imgInfo = new ImageInfo(GetImagePath(img), img.Height, img.Width);
                            if (!imagesTable.Contains(key))
                                imagesTable.Add(key, imgInfo);
                        }
                    }
                    shopManager.SaveDataToCache(cacheKey.GetHashCode(), imagesTable);
                }
            }
            catch (Exception ex)
            {
                // Errors go to the infrastructure when it is set, and otherwise to the shop
                // manager that was passed in.
                if(infrastructure != null)
                    this.infrastructure.SetLastError(ex);
                else
                    shopManager.SetLastError(ex);
            }
        }

        /// <summary>
        /// Reads one ImageInfo by lowercased identifier from the table cached under the hash of
        /// imagesKey. A missing table, a missing entry or any exception gives default(ImageInfo).
        /// </summary>
        private ImageInfo LoadImageInfoFromCache(string imagesKey, string imageIdentifier)
        {
            //init
            ImageInfo imageInfo;

            try
            {
                string key = imageIdentifier != null && imageIdentifier != string.Empty ? imageIdentifier.ToLower() : string.Empty;                

                InShopImagesTable imagesTable = (InShopImagesTable)infrastructure.BaseShopManager.LoadDataFromCache(typeof(InShopImagesTable), imagesKey.GetHashCode());
                if (imagesTable != null && imagesTable.Contains(key))
                {
                    imageInfo = (ImageInfo)imagesTable[key];
                }
                else
                {
                    imageInfo = default(ImageInfo);
                }
            }
            catch (Exception)
            {
                imageInfo = default(ImageInfo);
            }

            return imageInfo;
        }
        #endregion
    }
}
