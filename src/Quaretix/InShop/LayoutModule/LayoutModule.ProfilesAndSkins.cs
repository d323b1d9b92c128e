/*
 * Decides what a request renders: which profile an input condition assigns by host and query
 * string, which default level and language apply, which skin the usage conditions pick, and which
 * template paths go into which page positions. ViewTemplate turns action parameters into a
 * position-to-path table returned as a "staticpage" result, and getLayoutInfoCode builds a cache
 * key from such a result. Skin selection builds a pattern table from the profile's usage
 * conditions, stores it on BaseShopManager.SkinsTable and matches it against a key made from the
 * current profile, level, product, language and manufacturer. GetSkinID reads
 * BaseShopManager.SelectedLevel, so a level must already be selected when it runs. Several methods
 * record failures through SetLastError and return a fallback instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.LayoutModule
{
    public partial class LayoutModule : IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
    {  
        /// <summary>
        /// Get output template posititons and template info by parameters
        /// </summary>
        private InShopModuleActionProcessorResult ViewTemplate(InShopModuleParametersTable parameters)
        {            
            // A positive langid switches the business core's language before any template is
            // looked up, so the paths and texts below resolve in that language; 0 or a missing
            // value leaves the language unchanged.
            int langid = (int)parameters.GetValue("langid", typeof(int), 0);
            if (langid > 0)
                this.infrastructure.BaseShopManager.SetActiveLanguageToBusinessCore(langid);

            InShopModuleActionProcessorResult result = null;
            List<Template> templates = null;
            List<string> posit = new List<string>();
            string posterr = string.Empty;
            Hashtable localTable = null;
            // UserTemplateEnabled defaults to true and is passed only to the path-based template
            // lookup.
            bool usergroup_enabled = (bool)parameters.GetValue("UserTemplateEnabled", typeof(bool), true);

            try
            {
                #region StaticPage
                // A PageIdentifier parameter takes precedence: this branch returns directly, and
                // TemplateID, Path, Position and msg are never read.
                if (parameters.IsDefined("PageIdentifier", string.Empty))
                {
                    if (localTable == null)
                        localTable = new Hashtable();
                    LayoutInfo layoutInfoTmp = new LayoutInfo();
                    PageIdentifier pageIdentifier = null;
                    TemplateSet templateSet = (this.infrastructure.BusinessCore.ActiveSkin as Skin).TemplateSet;
                    char[] splitSeparators = { ';' };
                    // Several identifiers may be given separated by ';', for example "a; b"; each
                    // piece is trimmed before lookup.
                    string[] pageIdentifierLIst = ((Hashtable)parameters)["PageIdentifier"].ToString().Split(splitSeparators);

                    string templatePath = (string)parameters.GetValue("templatepath", typeof(string), string.Empty);

                    foreach (string pageIdent in pageIdentifierLIst)
                    {
                        pageIdentifier = GetPageIdentifier(pageIdent.Trim());
                        // layoutInfoTmp is reused for every identifier and its TemplatesPath
                        // entries are copied into localTable by key, so when two identifiers
                        // define the same key the later one wins.
                        GetLayoutInfo(ref layoutInfoTmp, templateSet, pageIdentifier);
                        if (layoutInfoTmp.TemplatesPath != null)
                        {
                            string pathTmp;
                            foreach (DictionaryEntry elem in layoutInfoTmp.TemplatesPath)
                            {
                                pathTmp = elem.Value.ToString();
                                // Only the "email" entry, in any case, is adjusted: an explicit
                                // templatepath replaces its path, and the mail format may switch
                                // it to the text variant.
                                if (elem.Key.ToString().ToLower() == "email")
                                {
                                    if (!string.IsNullOrEmpty(templatePath))
                                        pathTmp = templatePath;

                                    List<object> search_objects = new System.Collections.Generic.List<object>();
                                    // The tag is looked up with the whole PageIdentifier value,
                                    // not the trimmed piece being processed, and is searched
                                    // together with the MailBasic tag for the MailFormat setting.
                                    Tag tag = this.GetTag(((Hashtable)parameters)["PageIdentifier"].ToString());
                                    if (tag != null)
                                        search_objects.Add(tag);

                                    Tag tag2 = this.GetTag("MailBasic");
                                    if (tag2 != null)
                                        search_objects.Add(tag2);

                                    string MailFormat = (string)this.infrastructure.BaseShopManager.GetConfigValue(search_objects, "MailFormat");
                                    // When MailFormat is "text" and the path lacks "_text.", each
                                    // dot gets "_text" put before it: "order.htm" becomes
                                    // "order_text.htm", and a path with two dots gets the suffix
                                    // twice. A null MailFormat throws here and ends in the error
                                    // result.
                                    if (MailFormat.ToLower().CompareTo("text") == 0 && pathTmp.IndexOf("_text.") < 0)
                                        pathTmp = pathTmp.Replace(".", "_text.");
                                }

                                localTable[elem.Key] = pathTmp;
                            }
                        }
                    }
                    
                    // result without message
                    result = new InShopModuleActionProcessorResult(true, "staticpage", localTable);
                    // end of result without message 
                    return result;
                }
                #endregion

                #region TemplateID
                // TemplateID and Path are alternatives, and TemplateID is used when both are
                // present. IDs are separated by ';', and pieces that do not parse as an int are
                // skipped.
                if (parameters.IsDefined("TemplateID", string.Empty))
                {
                    templates = new List<Template>();
                    char[] splitSeparators = { ';' };
                    string[] templateIDList = ((Hashtable)parameters)["TemplateID"].ToString().Split(splitSeparators);
                    int templateID;
                    foreach (string templateID_orig in templateIDList)
                    {
                        if (Int32.TryParse(templateID_orig, out templateID))
                            templates.Add(GetTemplate(templateID));
                    }
                }
                else if (parameters.IsDefined("Path", string.Empty))
                {
                    templates = new List<Template>();
                    char[] splitSeparators = { ';' };
                    string[] pathList = ((Hashtable)parameters)["Path"].ToString().Split(splitSeparators);
                    foreach (string path in pathList)
                    {
                        // Each ';'-separated path is passed as it stands, without trimming,
                        // together with the user-group flag.
                        templates.Add(GetTemplate(path, usergroup_enabled));
                    }
                }
                #endregion
                
                #region Position
                // Positions are lowercased, so keys in localTable are always lowercase; with no
                // Position parameter every template goes to "mainbar".
                if (parameters.IsDefined("Position", string.Empty))
                {
                    char[] splitSeparators = { ';' };
                    string[] positionList = ((Hashtable)parameters)["Position"].ToString().Split(splitSeparators);
                    foreach (string pos in positionList)
                    {
                        posit.Add(pos.ToLower());
                    }
                }
                else posit.Add("mainbar");
                #endregion

                if (templates != null)
                {
                    if (localTable == null)
                        localTable = new Hashtable();
                    int posidx;
                    for (int templidx = 0; templidx < templates.Count; templidx++)
                    {
                        // Template n goes to position n, and every template past the last position
                        // goes to the last one, overwriting it. Example: three templates with
                        // positions "left;mainbar" give left = template 0 and mainbar = template
                        // 2.
                        posidx = templidx < posit.Count - 1 ? templidx : posit.Count - 1;
                        localTable[posit[posidx]] = templates[templidx].Path;
                        // For the mainbar position the template's OriginalPath is also kept, under
                        // "MAINBAR_ORIG".
                        if (posit[posidx].ToUpper() == "MAINBAR")
                            localTable["MAINBAR_ORIG"] = templates[templidx].OriginalPath;
                    }

                    // result without message
                    result = new InShopModuleActionProcessorResult(true, "staticpage", localTable);
                    // LayoutIncluded is cleared only when the parameter is present and true.
                    if (parameters.IsDefined("LayoutNotIncluded", string.Empty) &&
                        (bool)parameters.GetValue("LayoutNotIncluded", typeof(bool), true))
                        result.LayoutIncluded = false;
                    // end of result without message 

                }
                else result = new InShopModuleActionProcessorResult(true, this.infrastructure.BaseShopManager.ActualPageIdentifier);

                // SystemMessage receives the key, not the text, and only when a text exists for
                // that key; this applies to both result kinds built above.
                string msg_key = (string)parameters.GetValue("msg", typeof(string), string.Empty);
                string msg_text = this.infrastructure.BaseShopManager.GetTextValue(msg_key);

                if (!string.IsNullOrEmpty(msg_text))
                    result.SystemMessage = msg_key;
            }
            catch (Exception e)
            {
                // Any failure here is recorded on the infrastructure and turned into an
                // unsuccessful "error" result instead of propagating, including a failure in the
                // static-page branch.
                this.infrastructure.SetLastError(e);
                result = new InShopModuleActionProcessorResult(false, "error");
            }
            return result;
        }

        /// <summary>
        /// default layout Informations...
        /// </summary>
        /// <returns>LayoutInfo</returns>
        public LayoutInfo GetLayoutInfoWithoutTemplates()
        {
            // Only the schema path from the active skin is filled; no template paths are resolved.
            LayoutInfo result = new LayoutInfo();
            SetSchemaPath((Skin)this.infrastructure.BusinessCore.ActiveSkin, result);
            return result;
        }

        /// <summary>
        /// Gets layout informations for given action result from active skin
        /// </summary>
        /// <param name="actionResult">result of processed action</param>
        /// <param name="request">HttpRequest</param>
        /// <returns>LayoutInfo with initialized informations about selected layout</returns>
        public LayoutInfo GetLayoutInfo(InShopModuleActionProcessorResult actionResult, HttpRequest request)
        {
            // Template selection uses the business core's active skin together with the action
            // result.
            return this.GetTemplates((Skin)this.infrastructure.BusinessCore.ActiveSkin, actionResult);
        }

        /// <summary>
        /// Parses query string into parameters table
        /// </summary>
        /// <param name="querystring">query string with pairs separated by '&amp;'</param>
        /// <returns>InShopModuleParametersTable</returns>
        public InShopModuleParametersTable GetParametersFromQueryString(string querystring)
        {
            InShopModuleParametersTable parameters = new InShopModuleParametersTable();
            // Empty segments, as produced by "&&" or a trailing '&', are dropped.
            string[] parameterList = querystring.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            string[] pair;
            foreach (string param in parameterList)
            {
                // Because empty pieces are removed, "flag", "flag=" and "=flag" all yield key
                // "flag" with value "1", and "a=b=c" keeps only "b" as the value.
                pair = param.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (pair.Length == 1)
                    parameters.Add(pair[0].Trim(), "1");
                else if (pair.Length > 1)
                    parameters.Add(pair[0].Trim(), pair[1].Trim());
            }
            return parameters;
        }

        /// <summary>
        /// Gets Profile of input condition selected depending on request's URL,
        /// or default Profile
        /// </summary>
        /// <param name="request">HttpRequest, for examining URL</param>
        /// <returns>Profile</returns>
        public Profile GetProfile(HttpRequest request)
        {
            this.infrastructure.BaseShopManager.TimeLogStart("LayoutModule.GetProfile");
            Profile profile = null;
            try
            {
                int requestKey = 0;
                if (request != null)
                    requestKey = request.GetHashCode();

                object requestProfileKey = null;
                int requestProfile_IDProfile = (requestProfileKey != null && requestProfileKey is int) ? (int)requestProfileKey : 0;
                if (requestProfile_IDProfile > 0)
                {
                    // try to get Profile
                    try
                    {
                        profile = this.GetProfile(requestProfile_IDProfile);
                    }
                    catch
                    {
                        // silent fall... try other attempts
                    }
                }
                
                // The domain-based selection below runs whenever no profile has been found yet.
                if (profile == null)
                {
					// profile for current request was not found, so:
					// we will try to selet input condition and initiate its profile
					InputCondition inputCondition = (request != null)? this.SelectInputConditionByDomain(request) : null;
					
                    // When a condition is selected, its stored start and filter condition strings
                    // are parsed as query strings and written to the page cache under
                    // "startconditions" and "filterconditions" for later use in the request.
                    if (inputCondition != null)
                    {
                        // #### if some Input Condition wa selected: ####
						// set active Profile to the one from selected Input Condition
                        profile = inputCondition.Profile;						
						// startconditions
                        InShopModuleParametersTable parameters1 = this.GetParametersFromQueryString(inputCondition.StartConditions);
                        this.infrastructure.BaseShopManager.UpdatePageCache("startconditions", parameters1);
						// filterconditions
                        InShopModuleParametersTable parameters2 = this.GetParametersFromQueryString(inputCondition.FilterConditions);
                        this.infrastructure.BaseShopManager.UpdatePageCache("filterconditions", parameters2);
                    }
                    else
                    {
                        // #### if no Input Conditions was selected by domain, return default: ####
                        // set Profile
                        profile = new Profile(this.infrastructure.BusinessCore, true);
						
						// With no matching condition a default profile is built, and when
						// DebugLayoutByDomain is on the current host is written to the DB log.
						if (this.infrastructure != null
							&& this.infrastructure.BaseShopManager != null
							&& this.infrastructure.BaseShopManager.DebugLayoutByDomain) 
						{
                            string currDomain = this.getCurrentDomain();
							this.infrastructure.BaseShopManager.LogToDB("GetProfile: No input condition selected for domain: " + currDomain);
						}
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are recorded and not rethrown, so callers may receive null, or the
                // profile assigned before the failure.
                this.infrastructure.SetLastError(e);
            }
            return profile;
        }
		
		private string getCurrentDomain() {
            try {
                // Returns the host of the current HTTP request, or null outside a request context.
                if (HttpContext.Current != null
                    && HttpContext.Current.Request != null) {

                    string domain = HttpContext.Current.Request.Url.Host;
                    return domain;
                }
                return null;
            }
            finally {
            }
        }

        /// <summary>
        /// Select input condition depending on current HttpContext request URL
        /// </summary>
        /// <param name="request">HttpRequest for query INputConditionCollection</param>
        /// <returns>selected InputCondition</returns>
        private InputCondition SelectInputConditionByDomain(HttpRequest request)
        {
            // Conditions are loaded again on each call and scanned in collection order.
            InputConditionCollection inputConditionCollection = new InputConditionCollection(this.infrastructure.BusinessCore, "InputConditionCollection");
            InputCondition reqInputCondition = null;
            InputCondition inputCondition = null;
            string url = null;
			string urlAtrTmp = null, requestAtrTmp = null;

            if (inputConditionCollection.Count > 0)
            {
                for (int idxIC = 0; idxIC < inputConditionCollection.Count; idxIC++)
                {
                    inputCondition = inputConditionCollection[idxIC];
                    bool isEqual = false;

                    // Only conditions whose URL equals the request host, ignoring case, are
                    // considered; port and path play no part.
                    if (inputCondition.URL.ToLower().CompareTo(request.Url.Host.ToLower()) == 0) // Url
					{
                        // URLAtributes holds ';'-separated name=value pairs. Empty entries are
                        // removed, so a condition without attributes yields an empty array and
                        // reaches the final else branch below.
                        string[] urlAttributes = inputCondition.URLAtributes.Split(
                            new char[] { ';' }, 
                            StringSplitOptions.RemoveEmptyEntries
                        );

                        NameValueCollection requestAttributes = request.QueryString;
                        if (urlAttributes.Length == 1 && urlAttributes[0].Length == 0 && requestAttributes.Count == 0)
						{
                            // if current IC has no URL attributes and current
                            // request has no URL attributes, then use it
                            isEqual = true;
                        } else if (urlAttributes.Length >= 1 && requestAttributes.Count != 0) 
						{
                            // A condition matches when any one of its pairs equals a query-string
                            // pair, compared case-sensitively on name and value. Example:
                            // attributes "ref=abc;lang=en" match the query "?lang=en". Entries
                            // without '=' are ignored.
                            for (int idxPar = 0; idxPar < urlAttributes.Length; idxPar++)
							{
								int equalSignPos = urlAttributes[idxPar].IndexOf('=');
                                if (equalSignPos > -1)
								{
									urlAtrTmp = urlAttributes[idxPar].Substring(0, equalSignPos).Trim();
                                    // The value is everything after the first '=', trimmed, so
                                    // "a=b=c" gives name "a" and value "b=c".
                                    url = urlAttributes[idxPar].Substring(equalSignPos+1, urlAttributes[idxPar].Length-equalSignPos-1).Trim();
                                    for (int idxRQ = 0; idxRQ < requestAttributes.Count; idxRQ++)
                                    {
										requestAtrTmp = requestAttributes.GetKey(idxRQ);
                                        if (urlAtrTmp.CompareTo(requestAtrTmp) == 0)
                                            if (url.CompareTo(requestAttributes[idxRQ]) == 0)
                                                isEqual = true;
                                    }
                                }
							}
                        }
						else if (urlAttributes.Length >= 1 && requestAttributes.Count == 0)
						{
							// there were some attributes to be match, but no request attributes were given, so skip this one
							isEqual = false;
						}
						else {
							// record has no url attributes, so choose this one as default, 
							// if no other match will be found (with request containing some atributes)
							reqInputCondition = inputCondition;
							isEqual = false;
						}

                        // A match stops the scan, so the first attribute match in collection order
                        // wins over any fallback. Without a match, the last attribute-less
                        // condition for this host is returned, or null if there is none.
                        if (isEqual)
						{
							reqInputCondition = inputCondition;
                            break;
						}
                    }
                }
            }
            return reqInputCondition;
        }

		/// <summary>
		/// Returns default language for profile
		/// </summary>
		public Language GetDefaultLanguageForProfile(Profile profile)
		{
			// Returns the language of the first entry flagged IsDefault, in collection order, or
			// null when none is flagged.
			ProfileLanguageCollection languages = new ProfileLanguageCollection(this.infrastructure.BusinessCore, "ProfileLanguageCollection", profile);
			ProfileLanguage profileLanguage;
			for (int idx = 0; idx < languages.Count; idx++)
			{
				profileLanguage = languages[idx];
				if (profileLanguage.IsDefault)
					return profileLanguage.Language;
			}
			return null;
		}

		/// <summary>
		/// In the first instance, default level is selected by DefaultLevelID from Profile.
		/// If no level is selected, first visible level with level.Type == (short)EnumLevelType.DEPARTMENT under Root is selected.
		/// If there is no such level, Root level is selected.
		/// Selected level is returned.
		/// </summary>
		/// <param name="profile">Profile whose DefaultLevelID is used for default level selection</param>
		/// <returns>select default level</returns> 
		public Level GetDefaultLevel(Profile profile)
		{
			this.infrastructure.BaseShopManager.TimeLogStart("LayoutModule.GetDefaultLevel");
			try
			{
				Level selectedLevel = null;
				// int.MinValue marks an unset DefaultLevelID, which skips straight to the tree
				// search.
				if (profile.DefaultLevelID != int.MinValue)
				{
					try
					{
						selectedLevel = this.infrastructure.BusinessCore.GetLevel(profile.DefaultLevelID, true);
						// A level that fails CheckLevelParent is rejected. The throw routes into
						// the catch, which records the error with a user message and lets
						// selection go on with the tree search.
						if (!selectedLevel.CheckLevelParent()) 
						{
							selectedLevel = null;
							throw new ELevelHasNotDepartment();
						}
					}
					catch (Exception e)
					{
						Error error = new Error();
						error.LastException = e;
						error.UserMessage = "Default Level is not valid for profile ";
						this.infrastructure.BaseShopManager.SetLastError(error);
					}
				}
				if (selectedLevel != null)
				{
					return selectedLevel;
				}

				Level RootLevel = this.infrastructure.BusinessCore.GetLevelRoot();

                // Debug-only: when DebugLayoutByDomain is on and the host is in the fixed list,
                // root and chosen level IDs other than fixed expected values are written to the DB
                // log. Selection itself is unaffected.
                if (RootLevel.IDLevel != 1) {
                    if (this.DebugLayoutByDomain && this.isDomain("shop.example|www.shop.example")) {
                        this.infrastructure.BusinessCore.LogToDB("shop.example: INVALID ROOT LEVEL: " + RootLevel.IDLevel, null);
                    }
                }

				// The search starts at the root with index 0 and looks depth-first for the first
				// visible DEPARTMENT level.
				selectedLevel = GetFirstLevelByTypeRek(RootLevel, 0, EnumLevelType.DEPARTMENT);
                if (selectedLevel != null && selectedLevel.IDLevel != 200) {
                    if (this.DebugLayoutByDomain && this.isDomain("shop.example|www.shop.example")) {
                        this.infrastructure.BusinessCore.LogToDB("shop.example: INVALID DEFAULT LEVEL: " + selectedLevel.IDLevel, "RootID: " + RootLevel.IDLevel + ", Root.ChildLevels.UsedQuery: " + RootLevel.ChildLevels.UsedQuery);
                    }
                }
				
				// A found level is used only when its SelectedLevelLangAttrs is non-null;
				// otherwise, and when nothing is found, the root level is returned.
				if (selectedLevel != null && selectedLevel.SelectedLevelLangAttrs != null)
					return selectedLevel;

				return RootLevel;
			}
			finally
			{
				// Runs on every return path, including the early return of the profile's level.
				this.infrastructure.BaseShopManager.TimeLogStop("LayoutModule.GetDefaultLevel");
			}
		}

        /// <summary>
        /// Returns true when the lowercased host of the current request equals one of the entries
        /// of domains, split on '|' or ';' and compared ignoring case. Returns false outside a
        /// request context.
        /// </summary>
        public bool isDomain(string domains) {
            if (HttpContext.Current != null
                && HttpContext.Current.Request != null) {

                string domain = HttpContext.Current.Request.Url.Host.ToLower();
                string[] domainsArray = domains.ToLower().Split(new char[] { '|', ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string currentDomain in domainsArray) {
                    if (currentDomain == domain) return true;
                }
            }
            return false;
        }

        private Level GetFirstLevelByType(Level RootLevel, EnumLevelType LevelType)
        {
            // Follows only the first child at each step while the level's type number is greater
            // than the wanted one. Hidden flags and siblings are not considered.
            if (RootLevel.Type == (short)LevelType)
                return RootLevel;
            else
                if (((short)RootLevel.Type > (short)LevelType) && RootLevel.ChildLevels != null && RootLevel.ChildLevels.Count > 0)
                    return GetFirstLevelByType(RootLevel.ChildLevels[0], LevelType);
                else
                    return null;
        }

        private Level GetFirstLevelByTypeRekI(Level CurrentLevel, int index, EnumLevelType LevelType)
        {
            int i;
            // Works like the four-argument overload below but reaches siblings through
            // CurrentLevel.ParentLevel: a hidden match, or a childless upper level, moves on to
            // the sibling at index + 1.
            if (CurrentLevel.Type == (short)LevelType)
            {
                if (CurrentLevel.Hidden)
                    if (CurrentLevel.ParentLevel != null && CurrentLevel.ParentLevel.ChildLevels.Count > 1)
                    {
                        i = index + 1;
                        return GetFirstLevelByTypeRek(CurrentLevel.ParentLevel.ChildLevels[i], i, LevelType);
                    }
                    else
                        return null;
                else
                    return CurrentLevel;
            }
            else
                if ((short)CurrentLevel.Type > (short)LevelType)
                {
                    if (CurrentLevel.ChildLevels.Count > 0)
                        return GetFirstLevelByTypeRek(CurrentLevel.ChildLevels[0], 0, LevelType);
                    else if (CurrentLevel.ParentLevel != null && CurrentLevel.ParentLevel.ChildLevels.Count > 1)
                    {
                        i = index + 1;
                        return GetFirstLevelByTypeRek(CurrentLevel.ParentLevel.ChildLevels[i], i, LevelType);
                    }
                    else
                        return null;
                }
                else
                    return null;
        }
        /// <summary>
        /// Entry point with no parent, so the top level has no siblings to fall back to.
        /// </summary>
        private Level GetFirstLevelByTypeRek(Level TopLevel, int index, EnumLevelType LevelType)
        {
            return GetFirstLevelByTypeRek(null, TopLevel, index, LevelType);
        }

        private Level GetFirstLevelByTypeRek(Level ParentLevel, Level CurrentLevel, int index, EnumLevelType LevelType)
        {
            // i is the index of the next sibling under ParentLevel.
            int i = index + 1;

            if (CurrentLevel.Type == (short)LevelType)
            {
                // A hidden matching level moves on to the next sibling. When there is no next
                // sibling, control falls through to the final null.
                if (!CurrentLevel.Hidden)
                    return CurrentLevel;
                else
                    if (ParentLevel != null && ParentLevel.ChildLevels.Count > i)
                        return GetFirstLevelByTypeRek(ParentLevel, ParentLevel.ChildLevels[i], i, LevelType);
            }
            else
                if (CurrentLevel.Type > (short)LevelType)
                {
                    // A visible level whose type number is greater than the target is entered
                    // through its first child. Whatever that subtree yields, even null, is
                    // returned without trying the current level's own siblings.
                    int c = CurrentLevel.ChildLevels.Count;
                    if (c > 0 && !CurrentLevel.Hidden) {
                        // Debug-only logging for the fixed domain list; it does not change which
                        // level is chosen.
                        if (this.DebugLayoutByDomain
                            && CurrentLevel.Type == (short)EnumLevelType.DEPARTMENT
                            && CurrentLevel.IDLevel != 5
                            && this.isDomain("shop.example|www.shop.example")) {

                            this.infrastructure.BusinessCore.LogToDB(
                                "shop.example: INVALID DEFAULT LEVEL: selecting invalid department. CurrentLevel.IDLevel=" + CurrentLevel.IDLevel, 
                                "childCount=" + c + ", Hidden:" + CurrentLevel.Hidden + ", Index=" + index + ", ParentLevel.ChildLevels.UsedQuery: " + ParentLevel.ChildLevels.UsedQuery + ", " + "CurrentLevel.ChildLevels.UsedQuery: " + CurrentLevel.ChildLevels.UsedQuery
                                );
                        }
                        return GetFirstLevelByTypeRek(CurrentLevel, CurrentLevel.ChildLevels[0], 0, LevelType);
                    }
                    else
                        if (ParentLevel != null && ParentLevel.ChildLevels.Count > i) {
                            if (this.DebugLayoutByDomain
                                && CurrentLevel.IDLevel == 5
                                && this.isDomain("shop.example|www.shop.example")) {

                                this.infrastructure.BusinessCore.LogToDB(
                                    "shop.example: INVALID DEFAULT LEVEL: selecting next department. CurrentLevel.IDLevel=" + CurrentLevel.IDLevel, 
                                    "childCount=" + c + ", Hidden:" + CurrentLevel.Hidden + ", ParentLevel.ChildLevels.UsedQuery: " + ParentLevel.ChildLevels.UsedQuery + ", " + "CurrentLevel.ChildLevels.UsedQuery: " + CurrentLevel.ChildLevels.UsedQuery
                                );
                            }
                            // Hidden or childless upper levels are passed over for the next
                            // sibling. Example: a root with children [hidden department A, visible
                            // department B] yields B, because A is hidden and the search moves on
                            // to index 1.
                            return GetFirstLevelByTypeRek(ParentLevel, ParentLevel.ChildLevels[i], i, LevelType);
						}
                }

            // Reached for types numerically below the target, and for hidden or childless levels
            // that have no next sibling.
            return null;
        }

        /// <summary>
        /// Each table key is a regular expression, with ".*" parts matching any id. The pattern is
        /// anchored at both ends, so every successful match spans the whole input, and the first
        /// matching key in Hashtable enumeration order is kept because later matches of equal
        /// length do not replace it. Returns the empty string when nothing matches.
        /// </summary>
        private string GetSkinKey(string skinKey, Hashtable SkinsTable)
        {
            string key = string.Empty;
            int sal = 0;
            Regex re = null;
            Match m;
            
            foreach (string sKey in SkinsTable.Keys)
            {
                // Anchored, so a condition for profile 1 does not match the key of profile 11.
                re = new Regex("^" + sKey + "$", RegexOptions.IgnoreCase);
                m = re.Match(skinKey);

                if (m.Success)
                {
                    if (m.Length > sal)
                    {
                        key = sKey;
                        sal = m.Length;
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// get selected skin by profile
        /// </summary>
        /// <param name="profile">Profile which determines selected skin via SkinUsageConditions</param>
        /// <returns>suitable Skin for given Profile</returns>
        public Skin GetSkin(Profile profile)
        {
            int selectedSkinID = this.GetSkinID(profile);
            return this.GetSkin(selectedSkinID);
        }

        /// <summary>
        /// get selected skin 
        /// </summary>
        /// <returns>suitable SkinID for given profile</returns>
        private int GetSkinID(Profile profile)
        {
            int selectedSkinID = 0, i;
            
            // The key has the form profile-level-product-language-manufacturer; for example,
            // profile 3, level 12, product 0, language 1 and manufacturer 0 give "3-12-0-1-0".
            string key = profile.IDProfile + "-" + this.infrastructure.BaseShopManager.ActualLevelID + "-" + this.infrastructure.BaseShopManager.ActualProductID + "-" + this.infrastructure.BaseShopManager.ActualLanguageID + "-" + this.infrastructure.BaseShopManager.ActualManufacturerID;
            Hashtable SkinsTable = this.infrastructure.BaseShopManager.SkinsTable;
            // The pattern table is built only when BaseShopManager.SkinsTable is null and is
            // stored there on success, so later calls reuse it while that property stays set.
            if (SkinsTable == null)
            {
                SkinUsageCondition suc = null;
                string skinKey = string.Empty;
				try {
					SkinsTable = new Hashtable();
					SkinUsageConditionCollection skinUsageConditions = profile.AllSkinUsageConditions;
					for (int idx = 0; idx < skinUsageConditions.Count; idx++)
					{
						suc = skinUsageConditions[idx];
						// A non-default condition becomes a pattern with ".*" for each unset id:
						// IDProfile 3 and IDLevel 12 with the rest unset give "3-12-.*-.*-.*",
						// which matches "3-12-0-1-0".
						if (!suc.IsDefault)
							skinKey = (suc.IDProfile == int.MinValue ? ".*" : suc.IDProfile.ToString()) + "-" +
									  (suc.IDLevel == int.MinValue ? ".*" : suc.IDLevel.ToString()) + "-" +
									  (suc.IDProduct == int.MinValue ? ".*" : suc.IDProduct.ToString()) + "-" +
									  (suc.IDLanguage == int.MinValue ? ".*" : suc.IDLanguage.ToString()) + "-" +
									  (suc.IDManufacturer == int.MinValue ? ".*" : suc.IDManufacturer.ToString());
                        

						// The first skin added for a given pattern wins, and later duplicates are
						// ignored.
						if (!SkinsTable.ContainsKey(skinKey))
							SkinsTable.Add(skinKey, suc.Skin.IDSkin);
                        
						// A default condition also sets BaseShopManager.ActualSkinID.
						if (suc.IsDefault)
							this.infrastructure.BaseShopManager.ActualSkinID = suc.Skin.IDSkin;
					}
					this.infrastructure.BaseShopManager.SkinsTable = SkinsTable;
				}
                catch (Exception e)
                {
                    // On failure, the error gets the skin id and current pattern when they are
                    // known and is recorded. The partly built table is still used below but is not
                    // stored.
                    if (suc != null && suc.Skin != null)
                        e.Data.Add("SkinErrorDetail", "Skin not found; SkinID: " + Convert.ToString(suc.Skin.IDSkin) + "; SkinKey(Profile|Level|Product|Language|Manufacturer)> " + skinKey);

                    this.infrastructure.SetLastError(e);
                }
            }

            string skinKey2 = this.GetSkinKey(key, SkinsTable);
            if (skinKey2 == string.Empty)
            {
                // When the exact key finds nothing, the selected level's ParentLevels take the
                // level's place one by one, in their order, with the other parts kept; the first
                // one that matches wins.
                for (i = 0; i < this.infrastructure.BaseShopManager.SelectedLevel.ParentLevels.Count; i++)
                {
                    key = profile.IDProfile + "-" + (this.infrastructure.BaseShopManager.SelectedLevel.ParentLevels[i].IDLevel == int.MinValue ? "*" : this.infrastructure.BaseShopManager.SelectedLevel.ParentLevels[i].IDLevel.ToString()) + "-" + this.infrastructure.BaseShopManager.ActualProductID + "-" + this.infrastructure.BaseShopManager.ActualLanguageID + "-" + this.infrastructure.BaseShopManager.ActualManufacturerID;
                    skinKey2 = this.GetSkinKey(key, SkinsTable);
                    if (skinKey2 != string.Empty)
                    { 
                        break;
                    }
                }
            }

            if (skinKey2 != string.Empty)
            {
                selectedSkinID = (int)SkinsTable[skinKey2];

                // This debug logging reads HttpContext.Current directly.
                if (this.DebugLayoutByDomain) {
                    string domain = HttpContext.Current.Request.Url.Host;
                    this.infrastructure.BaseShopManager.LogToDB("SKIN selected by usage conditions: " + skinKey2
                        +", domain: " + domain
                        +", selectedLevelID: " + this.infrastructure.BaseShopManager.SelectedLevel.IDLevel
                        +", IDSkin: " + selectedSkinID
                        );
                }
            }
            else
            {
                // With no matching pattern the profile's default skin is used, or 0 when none
                // exists.
                selectedSkinID = this.GetDefaultSkinID(profile);
            }

            bool isSkinVariationNeeded = false;
            // When the chosen skin has a fallback value, the skin whose UniqueID is the base
            // UniqueID plus "_" plus that value is used instead; if no such skin exists, the base
            // id stays.
            string yearVariation = this.getSkinFallbackYear(selectedSkinID);
            isSkinVariationNeeded = !String.IsNullOrEmpty(yearVariation);

            if (isSkinVariationNeeded) {
                Skin baseSkin = this.GetSkin(selectedSkinID);
                string newUniqueID = baseSkin.UniqueID + "_" + yearVariation;
                Skin yearSkin = this.GetSkin(newUniqueID);
                if (yearSkin != null) selectedSkinID = yearSkin.IDSkin;
            }

            return selectedSkinID;
        }

        private string getSkinFallbackYear(int IDSkin) {
            Skin skin = this.GetSkin(IDSkin);
            return getSkinFallbackYear(skin);
        }

        private string getSkinFallbackYear(Skin skin) {
            if (skin != null) {
                // Only this one skin UniqueID has a fallback. Its value comes from the
                // "lite_fallback" entry of "webconfig.skin" and is returned as text, or null when
                // that entry is not set.
                if (skin.UniqueID == "IS5_RESPONSIVE_SKIN") {
                    object val = this.GetConfigValue("webconfig.skin", "lite_fallback");
                    if (val != null) {
                        return val.ToString();
                    }
                }
            }
            return null;
        }

        private int GetDefaultSkinID(Profile profile)
        {
            int selectedSkinID = 0;
            Skin skin = this.GetDefaultSkin(profile);
            if (skin != null)
                selectedSkinID = skin.IDSkin;
            return selectedSkinID;
        }

        public Skin GetDefaultSkin(Profile profile)
        {
            Skin result = null;
            // All conditions are scanned without stopping, so the last default in order wins.
            // Without any default, the first skin of all skins is used, and null is returned when
            // there are none.
            for (int idx = 0; idx < profile.AllSkinUsageConditions.Count; idx++)
            {
                if (profile.AllSkinUsageConditions[idx].IsDefault)
                    result = profile.AllSkinUsageConditions[idx].Skin;
            }
            if (result == null)
            {
                SkinCollection skinColl = this.GetAllSkins();
                if (skinColl.Count > 0)
                    result = skinColl[0] as Skin;
            }
            return result;
        }

        /// <summary>
        /// Get skin with given ID
        /// </summary>
        /// <returns>Created skin</returns>
        public Skin GetSkin(int IDSkin)
        {
            try
            {
                // Only a missing record turns into null; any other exception from loading
                // propagates.
                return new Skin(this.infrastructure.BusinessCore, IDSkin);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// Get skin with given UID
        /// </summary>
        /// <returns>Created skin</returns>
        public Skin GetSkin(string UID)
        {
            try
            {
                // The lookup by UID is limited to the nest of the current user session.
                return new Skin(this.infrastructure.BusinessCore, UID, this.infrastructure.BusinessCore.UserSession.UserNest.IDNest, true);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// get code of request for determing existence in layoutInfo cache
        /// </summary>
        public string getLayoutInfoCode(InShopModuleActionProcessorResult actionResult, int IDSkin)
        {
            // The cache key joins the skin id, the page identifier, its subtype and the string
            // forms of LayoutIncluded and ReturnJSON without separators. Develop mode gets its own
            // suffix, so those layouts are cached apart.
            string layoutInfoCode = IDSkin.ToString() + actionResult.PageIdentifier + actionResult.PageIdentifierSubType + actionResult.LayoutIncluded + actionResult.ReturnJSON;
            if (this.infrastructure.BaseShopManager.IsDevelopMode)
                layoutInfoCode += "#devmode";

            // All static pages share the page identifier "staticpage", so their mainbar template
            // path is appended to tell different static pages apart.
            if (actionResult.PageIdentifier == "staticpage")
            {
                if (actionResult.TemplatesPath != null && actionResult.TemplatesPath["mainbar"] != null)
                    layoutInfoCode += actionResult.TemplatesPath["mainbar"].ToString();
            }
            return layoutInfoCode;
        }
    }
}
