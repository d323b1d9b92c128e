using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Permissions;
using System.Web;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Univerzální definice navigace pro InShop
    /// </summary>
    public class InshopSiteMapProvider : StaticSiteMapProvider
    {
        /// <summary>
        /// Level.Type codes that decide which crumbs are shown and how a product's level is chosen.
        /// </summary>
        private const int ProductCategoryLevelType = 1;
        private const int CategorizationLevelType = 2;
        private const int ManufacturerLevelType = 3;
        private const int SortingLevelType = 4;

        private SiteMapNode _rootNode;
        private bool _rebuildSiteMap;
	    private InShopModuleParametersTable _parameters;
	    private Dictionary<string,string> _nodeImages = new Dictionary<string,string>();
	    private bool? _useAutoPicture = null;

        /// <summary>
        /// Inicializace providera.
        /// </summary>
        public InshopSiteMapProvider()
        {
		    _rebuildSiteMap = true;
        }

        /// <summary>
        /// Inicializace providera.
        /// </summary>
        public InshopSiteMapProvider(InShopModuleParametersTable parameters)
        {
            _rebuildSiteMap = true;
		    _parameters = parameters;
        }

        /// <summary>
        /// Initializes the provider.
        /// </summary>
        /// <param name="name">The friendly name of the provider.</param>
        /// <param name="attributes">A collection of the name/value pairs representing the provider-specific attributes specified in the configuration for this provider.</param>
        /// <exception cref="T:System.ArgumentNullException">The name of the provider is null.</exception>
        /// <exception cref="T:System.ArgumentException">The name of the provider has a length of zero.</exception>
        /// <exception cref="T:System.InvalidOperationException">An attempt is made to call <see cref="M:System.Web.StaticSiteMapProvider.Initialize(System.String,System.Collections.Specialized.NameValueCollection)"></see> after the provider has already been initialized.</exception>
        public override void Initialize(string name, System.Collections.Specialized.NameValueCollection attributes)
        {
            base.Initialize(name, attributes);
        }


        /// <summary>
        /// Builds a site map from the breadcrumbs of the current page.
        /// </summary>
        /// <returns>
        /// The root node of a <see cref="T:System.Web.SiteMapNode"></see> instance that represents the entire navigable structure of the website.
        /// </returns>
	    public override SiteMapNode BuildSiteMap()
        {
		    try
		    {
			    // The lock and the flag make only the first call rebuild; AddNode sets the flag
			    // again, so building the nodes also marks the map for the next rebuild.
			    lock (this)
			    {
				    if (_rebuildSiteMap)
				    {					
					    ShopManager.ShopManager SM = ((IInShopBasePage)((System.Web.UI.Page)System.Web.HttpContext.Current.CurrentHandler)).ShopManager;
					    Clear();
					    // Breadcrumbs cached for the page take priority over ones built from the
					    // request.
					    ArrayList breadcrumbs = (ArrayList)SM.LoadDataFromPageCache("breadcrumbs");
					    if (breadcrumbs == null)
						    breadcrumbs = CreateDynamicCrumbLinks(SM);
					    _rootNode = CreateRootNode(breadcrumbs);

					    _rebuildSiteMap = false;
				    }
			    }
		    }
		    catch(Exception obex)
		    {
			    // Errors are logged and the previous _rootNode, possibly null, is returned
			    // instead.
			    ShopManager.ShopManager SM = ((IInShopBasePage)((System.Web.UI.Page)System.Web.HttpContext.Current.CurrentHandler)).ShopManager;
			    SM.LogToDB(obex);
		    }
		    return _rootNode;
	    }

	    /// <summary>
	    /// Slovník s url adresou uzlu mapy stránek a adresou obrázku.
	    /// </summary>
	    public Dictionary<string, string> NodeImages
	    {
		    get { return _nodeImages; }
	    }

	    /// <summary>
	    /// Metoda odvozuje nalezena úroveň u produktu . Jen u kategorizace.
	    /// Nejdřív se ptá u produktu. pokud nelze, aktualni uroven nebo uroven v rodici
        /// </summary>
        /// <param name="product"></param>
        /// <param name="ActualLevel"></param>
        /// <returns></returns>
        private Level GetProductLevel(Product product, Level ActualLevel)
        {
            Level productLvl = null;
            try
            {
                LevelCollection levels = product.ProductLevels;

                for (int i = 0; i < levels.Count; i++)
                {
                    Level lvl = levels[i];
                    if (lvl.Type == ProductCategoryLevelType)
                    {
                        // Only the first category-type level is checked in this pass; after a miss
                        // productLvl stays set and later levels are skipped.
                        if (productLvl == null)
                        {
                            productLvl = lvl;
                            if (productLvl.IDLevel == ActualLevel.PrimaryKey)
                                break;
                            else
                                //na zaklade aktualni levelu je vybran odpovidajici ML
                                if (!levels[i].ParentLevels.IsHiddenBranch())
                                {
                                    // Used only as a found test; on a hit the product's own level
                                    // is kept, not the parent.
                                    productLvl = (Level)lvl.ParentLevels.FindByPrimaryKey(ActualLevel.PrimaryKey);
                                    if (productLvl != null)
                                    {
                                        productLvl = lvl;
                                        break;
                                    }
                                }
                                else
                                {
                                    productLvl = null;
                                }
                        }
                    }
                }

                if (productLvl == null)
                {
                    for (int i = 0; i < ActualLevel.ParentLevels.Count; i++)
                    {
                        for (int j = 0; j < levels.Count; j++)
                        {
                            if (levels[j].Type == ProductCategoryLevelType)
                            {
                                if (!levels[j].ParentLevels.IsHiddenBranch())
                                {
                                    if (levels[j].IDLevel == ActualLevel.ParentLevels[i].PrimaryKey)
                                    {
                                        productLvl = levels[j];
                                        break;
                                    }
                                    else
                                    {
                                        productLvl = (Level)levels[j].ParentLevels.FindByPrimaryKey(ActualLevel.ParentLevels[i].PrimaryKey);
                                        if (productLvl != null)
                                        {
                                            productLvl = levels[j];
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                        if (productLvl != null)
                            break;
                    }
                }

                if (productLvl == null)
                {
                    for (int i = 0; i < product.ProductLevels.Count; i++)
                    {
                        if (product.ProductLevels[i].Type != SortingLevelType)
                        {
                            productLvl = product.ProductLevels[i];
                        }
                    }
                }
            } 
            catch(Exception ex)
            {
            }
            return productLvl;
        }

	    /// <summary>
	    /// Create links for crumb from request string
	    /// </summary>
	    /// <returns>prepared list of crumb</returns>
        private ArrayList CreateDynamicCrumbLinks(ShopManager.ShopManager SM)
        {
			ArrayList list = new ArrayList();

            Level productListLevel = null;

            BusinessLayer.Product product = null;
            bool isSearch = false;

            // A search counts only when a phrase is set, the action is dosearch and no Level
            // parameter is given; its crumbs then follow the product list level.
            if (!string.IsNullOrEmpty(SM.SearchPhrase) && SM.CurrectAction.ToLower() == "dosearch" && !_parameters.IsDefined("Level",string.Empty))
            {
                isSearch = true;
                productListLevel = SM.BusinessCore.GetLevel(SM.ProductListLevelID, true);
            }
        
            if (!_parameters.IsDefined("Level",string.Empty))
            {
                //product id
                if (SM.ActualPageIdentifier.ToLower().StartsWith("productdetail"))
				{
					if (SM.ActualSelectedProduct != null)
					{
	                    productListLevel = GetProductLevel(SM.ActualSelectedProduct.Product, SM.SelectedLevel);
	                    product = SM.ActualSelectedProduct.Product;
					}
                }
                else
                {
                    if (productListLevel == null)
                    {
                        productListLevel = SM.SelectedLevel;
                    }
                }
            }
            else
            {
                if (productListLevel == null)
                {
                    int level;
                    // A Level parameter that does not parse as an int falls back to the current
                    // level.
                    if (!int.TryParse(_parameters["Level"].ToString(), out level))
                        level = SM.ActualLevelID;

                    if (level == SM.ActualLevelID)
                        productListLevel = SM.SelectedLevel;
                    else
                        productListLevel = SM.BusinessCore.GetLevel(level, true);
                }
            }

            ArrayList arrTitles, arrLinks, arrDescripts, arrImgs;
            GetBCLists(productListLevel, product, isSearch, SM.SearchPhrase
                                , out arrTitles, out arrLinks, out arrDescripts, out arrImgs);

            list = StaticFunctions.CreateCrumbLinks(arrTitles, arrLinks, arrDescripts, arrImgs);

            return list;
        }

    /// <summary>
    /// Fills the lists of crumb titles, links, descriptions and images
    /// for home, the level path, the product and the search.
    /// </summary>
    private void GetBCLists(Level level, BusinessLayer.Product product, bool isSearch, string searchPhrase
    	                    , out ArrayList arrTitles, out ArrayList arrLinks, out ArrayList arrDescripts, out ArrayList arrImgs)
    {
		arrTitles = new ArrayList();
		arrLinks = new ArrayList();
		arrDescripts = new ArrayList();
		arrImgs = new ArrayList();

	    bool tmpBool;
	    // Any value that does not parse as a bool falls back to these defaults, so only "false"
	    // turns WithHome, Categorization or Department off, and only "true" turns Root on.
	    bool withHome = bool.TryParse(_parameters["WithHome"].ToString(), out tmpBool) ? tmpBool : true;
	    bool isCategorization = bool.TryParse(_parameters["Categorization"].ToString(), out tmpBool) ? tmpBool : true;
	    bool isDepartment = bool.TryParse(_parameters["Department"].ToString(), out tmpBool) ? tmpBool : true;
	    bool isRoot = bool.TryParse(_parameters["Root"].ToString(), out tmpBool) ? tmpBool : false;
	    string tmpStr;
	    string homeTitle = (string)_parameters.GetValue("HomeTitle", typeof(string), "Home");
	    string homeDescript = (string)_parameters.GetValue("HomeDescription", typeof(string), "Home");
	    string homeUrl = (string)_parameters.GetValue("HomeUrl", typeof(string), string.Empty);
	    string imgUrl = string.Empty;
	    string searchTitle = (string)_parameters.GetValue("SearchTitle", typeof(string), "Search");
	    string levelAction = (string)_parameters.GetValue("LevelAction", typeof(string), "DoChangeLevel");
	    bool levelWithPicture = (bool)_parameters.GetValue("LevelWithPicture", typeof(bool), false);
	    string paramsToUrl = (string)_parameters.GetValue("ParamsToUrl", typeof(string), string.Empty);
	    InShopModuleInfrastructure infrastructure = (InShopModuleInfrastructure)_parameters["Infrastructure"];
	    InShopModuleParametersTable parameters = new InShopModuleParametersTable();

	    string actualFriendlyUrlPathAndFile = HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath;
	    string actualFriendlyUrlQuery = HttpContext.Current.Request.Url.Query;

	    //home
	    if (withHome)
	    {
		    tmpStr = string.Empty;
		    
		    if(string.IsNullOrEmpty(homeUrl))
			    tmpStr = GetFriendlyUrl(null, actualFriendlyUrlPathAndFile, infrastructure, null, null);
		    else
			    tmpStr = homeUrl;
		    
		    arrLinks.Add(tmpStr);
		    arrTitles.Add(homeTitle);
		    arrDescripts.Add(homeDescript);
		    arrImgs.Add(imgUrl);
	    }

	    // level
	    if (level != null)
	    {
		    // ParentLevels is walked backwards so crumbs go from the top level down to the nearest
		    // parent.
		    for (int i = level.ParentLevels.Count - 1; i >= 0; i--)
		    {
			    Level lvl = level.ParentLevels[i];
			    // A level of a hidden type is skipped, and the chain then links its neighbours
			    // directly.
			    if ((lvl.Type != CategorizationLevelType || isCategorization) &&
				    (lvl.Type != ManufacturerLevelType || isDepartment) &&
				    (lvl.Type != SortingLevelType || isRoot))
			    {
				    parameters.Clear();
				    parameters.Add("Level", lvl.IDLevel);
				    
				    tmpStr = GetFriendlyUrl(lvl, null, infrastructure, parameters, levelAction);
					
				    if (!string.IsNullOrEmpty(paramsToUrl))
				    {
					    // ParamsToUrl is appended with & or ? depending on whether the link
					    // already has a query.
					    if (tmpStr.Contains("?"))
						    tmpStr += "&";
					    else
						    tmpStr += "?";
					    tmpStr += paramsToUrl;
				    }

				    arrLinks.Add(tmpStr);

				    string title = lvl.Name_PlainText;
				    string imgPath = string.Empty;
				    if (levelWithPicture)
					    if (!string.IsNullOrEmpty(lvl.Thumbnail))
						    imgPath = getLevelThumbnailUrl(lvl, infrastructure);
				    arrTitles.Add(title);
				    arrDescripts.Add(lvl.Description_PlainText);
				    arrImgs.Add(imgPath);
				    // Keyed by the link, so two crumbs with the same link keep only the last
				    // image.
				    _nodeImages[tmpStr] = imgPath;
			    }
		    }

		    if ((level.Type != CategorizationLevelType || isCategorization) &&
			    (level.Type != ManufacturerLevelType || isDepartment) &&
			    (level.Type != SortingLevelType || isRoot))
		    {
			    parameters.Clear();
			    parameters.Add("Level", level.IDLevel);
			    tmpStr = GetFriendlyUrl(level, null, infrastructure, parameters, levelAction);
			    

			    if (!string.IsNullOrEmpty(paramsToUrl))
			    {
				    if (tmpStr.Contains("?"))
					    tmpStr += "&";
				    else
					    tmpStr += "?";
				    tmpStr += paramsToUrl;
			    }

			    arrLinks.Add(tmpStr);
			    arrTitles.Add(level.Name_PlainText);
			    arrDescripts.Add(level.Description_PlainText);

			    string imgPath = string.Empty;
			    if (levelWithPicture)
				    if (!string.IsNullOrEmpty(level.Thumbnail))
					    imgPath = getLevelThumbnailUrl(level, infrastructure);
			    arrImgs.Add(imgPath);
			    _nodeImages[tmpStr] = imgPath;
		    }
	    }

	    // produkt
	    if (product != null)
	    {
		    tmpStr = string.Empty;

		    // Without a query string the link is built from the product; otherwise the current
		    // path and query are turned into a friendly link.
		    if (actualFriendlyUrlQuery == string.Empty)
		    {
			    parameters.Clear();
			    parameters.Add("ProductID", product.IDProduct);
			    tmpStr = GetFriendlyUrl(product, null, infrastructure, parameters, "DoViewProductDetail");
		    }
		    else
		    {
			    tmpStr = actualFriendlyUrlPathAndFile + actualFriendlyUrlQuery;
			    tmpStr = GetFriendlyUrl(null, tmpStr, infrastructure, null, null);
		    }

		    arrLinks.Add(tmpStr);
		    arrTitles.Add(product.Name_PlainText);
		    arrDescripts.Add(product.Description_PlainText);
		    arrImgs.Add(string.Empty);
	    }

	    // search
	    if (isSearch)
	    {
		    tmpStr = string.Empty;
		    // The search adds two crumbs, the title and then the phrase, both with empty links;
		    // the title gets no image entry, so arrImgs ends up one shorter than the other lists.
		    arrLinks.Add(tmpStr);
		    arrTitles.Add(searchTitle);
		    arrDescripts.Add("");

		    //search phrase
		    Hashtable tmpHt = new Hashtable();
		    tmpHt.Add("searchphrase", searchPhrase);
		    UrlBuilder noBU = new UrlBuilder("dosearch", tmpHt);

		    arrLinks.Add(tmpStr);
		    arrTitles.Add(searchPhrase);
		    arrDescripts.Add(searchPhrase);
		    arrImgs.Add(string.Empty);
	    }
    }

    /// <summary>
    /// The config value is read once per provider instance and reused afterwards.
    /// </summary>
    private bool getUseAutoPicture(InShopModuleInfrastructure infrastructure)
    {
	    if (_useAutoPicture != null)
		    return _useAutoPicture.Value;

	    bool useAutoPicture = (bool)infrastructure.BaseShopManager.GetConfigValue("Basic1", "UseLevelAutoPicture", typeof(bool), true);
	    _useAutoPicture = useAutoPicture;
	    return useAutoPicture;
    }

    private string getLevelThumbnailUrl(Level level, InShopModuleInfrastructure infrastructure)
    {
	    bool useAutoPicture = getUseAutoPicture(infrastructure);
	    bool isProduct = false;
	    string thumb = level.Thumbnail;
	    // A missing thumbnail falls back to AutoThumbnail, which lives under the products folder;
	    // if that is also null, thumb.ToString() below throws.
	    if (useAutoPicture && (thumb == null || thumb.ToString() == string.Empty))
	    {
		    thumb = level.GetValue("AutoThumbnail") as string;
		    isProduct = true;
	    }

	    if (thumb.ToString() != string.Empty &&
		    !thumb.ToString().StartsWith("http://") &&
		    !thumb.ToString().StartsWith("https://"))
	    {
		    var owner = "levels";
		    if (isProduct)
			    owner = "products";
		    // A relative name becomes, for example, ~/catalogue/levels/thumbs/a.jpg; http and
		    // https links are left unchanged.
		    thumb = UrlPath.Combine("~/catalogue", owner, "thumbs", thumb);
	    }

	    return thumb;
    }

    private string GetFriendlyUrl(ISObjectBase inObject, string inUrl, InShopModuleInfrastructure infrastructure, InShopModuleParametersTable inParams, string inAction)
    {
	    string friendlyUrl = string.Empty;
	    IFriendlyURLManager fm = FriendlyURLManagerAccessor.Current;
	    if (fm != null)
	    {
		    if (inObject != null)
		    {
			    // Levels get a friendly link only for the dochangelevel action; otherwise, or when
			    // no manager exists, a plain UrlBuilder link is used.
			    if (!(inObject is Level) ||
					inAction.ToLower() == "dochangelevel")
			    {
				    if (!fm.CreateFriendlyURLForObject(inObject, false, inParams, null, infrastructure, true, out friendlyUrl))
					    friendlyUrl = null;
			    }
		    }
		    else if (!string.IsNullOrEmpty(inUrl))
		    {
			    if (UrlPath.IsRelativeUrl(inUrl))
				    inUrl = UrlPath.MakeVirtualPathAppAbsolute(inUrl);

			    if (!fm.NativeURLToFriendlyURL(inUrl, infrastructure, true, out friendlyUrl))
				    friendlyUrl = null;
		    }
	    }
	    if (string.IsNullOrEmpty(friendlyUrl))
	    {
		    var ub = new UrlBuilder(inAction,inParams,true);
		    friendlyUrl = ub.Url;
	    }
	    return friendlyUrl;
    }


    /// <summary>
    /// Create list of SiteMapNode and than linked every together.
    /// </summary>
    /// <param name="crumbLinks">list with crumb title and link</param>
    /// <returns>first node link in the chain</returns>
    private SiteMapNode CreateRootNode(ArrayList crumbLinks)
        {
            SiteMapNode result = null;
            SiteMapNode parentNode = null;

            // Each crumb becomes the child of the one before it, so the map is a single chain and
            // the first crumb is its root.
            foreach (ArrayList crumbItem in crumbLinks)
                {
                CreateSiteMapNode(ref result, ref parentNode, crumbItem);
                }
            return result;
        }

        /// <summary>
        /// create node from the crumb link item
        /// </summary>
        /// <param name="result">result, last saved node</param>
        /// <param name="parentNode">parentNode, one level above the new node</param>
        /// <param name="crumbItem">item for creation</param>
        private void CreateSiteMapNode(ref SiteMapNode result, ref SiteMapNode parentNode, ArrayList crumbItem)
        {
		    SiteMapNode newNode;
            // The key joins link and title, so two crumbs with the same link and title collide,
            // and AddNode then drops the second.
            string key = (string)crumbItem[1] + (string)crumbItem[0];
            string title = (string)crumbItem[0];
            string description = (string)crumbItem[2];
            string url = (string)crumbItem[1];
            bool httpUrl = (UrlPath.StartsHttpProtocol(url) || UrlPath.StartsHttpsProtocol(url));

            if (httpUrl)
            {
			    // The node is added with a virtual path, then its Url is set back to the absolute
			    // link after adding.
			    url = UrlPath.AbsoluteToVirtual(url);
                if(url == null)
				    url = string.Empty;
            }

		    NameValueCollection columns = null;
            if (crumbItem.Count >= 4)
            {
                string imageUrl = crumbItem[3] as string;
                columns = new NameValueCollection();
                columns.Add("ImageUrl", imageUrl);
            }
            // Crumbs with fewer than four items get no ImageUrl attribute.
            newNode = new SiteMapNode(this, key, url, title, description, null, columns, null, null);

            AddNode(newNode, parentNode);

            if(httpUrl)
                newNode.Url = (string)crumbItem[1];

            if (parentNode == null)
                result = newNode;

            //replace parentnode for new node - starting of the next cycle => new creation
            parentNode = newNode;
        }

        /// <summary>
        /// Clears the site map.
        /// </summary>
		protected override void Clear()
        {
            // The base Clear also empties the node tables the base provider keeps.
            lock (this)
            {
                _rootNode = null;
                // volam i clear rodice, aby se smazalo cache
                base.Clear();
            }
		}

        /// <summary>
        /// When overridden in a derived class, retrieves the root node in a site map. Calls cannot be made to PageSiteMapProvider::RootNode here, because it causes an infinite loop. To enable PageSiteMapProvider::RootNode, access to site map objects happens through GetRootNodeCore instead of GetRootNode.
        /// </summary>
        /// <returns>
        /// The root <see cref="T:System.Web.SiteMapNode"></see> of the <see cref="T:System.Web.SiteMapProvider"></see> data source.
        /// </returns>
        protected override SiteMapNode GetRootNodeCore()
	    {
		    // Root lookups rebuild through BuildSiteMap instead of the base path.
		    return BuildSiteMap();
	    }

	    /// <summary>
        /// Gets the root SiteMapNode object of the site map data that is maintained by the SiteMapProvider.
	    /// </summary>
        /// <value></value>
        /// <returns>
        /// The root <see cref="T:System.Web.SiteMapNode"></see> of the SiteMapProvider data.
        /// </returns>
        public override SiteMapNode RootNode
        {
			get
			{
				return BuildSiteMap();
			}
        }

        /// <summary>
        /// Gets the SiteMapNode that represents the currently requested page.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// A <see cref="T:System.Web.SiteMapNode"></see> that represents the currently requested page; otherwise, null if no corresponding node can be found in the site map.
        /// </returns>
        public override SiteMapNode CurrentNode
        {
            get
            {
                // The current node is the end of the first-child chain, i.e. the last crumb; no
                // URL matching is done.
                return FindCurrentNode(_rootNode);
            }
        }

	    /// <summary>
        /// Retrieves a SiteMapNode object that represents the page at the specified URL.
	    /// </summary>
        /// <returns>
        /// A <see cref="T:System.Web.SiteMapNode"></see> that represents the page at the specified URL.
        /// </returns>
        /// <param name="rawUrl">The URL of the page for which to retrieve a SiteMapNode object.</param>
        public override SiteMapNode FindSiteMapNode(string rawUrl)
	    {
		    return base.FindSiteMapNode(rawUrl);
	    }

        /// <summary>
        /// Retrieves a SiteMapNode object that represents a particular page in the site map.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Web.SiteMapNode"></see> that represents a page in the site map.
        /// </returns>
        /// <param name="key">A key by which a <see cref="T:System.Web.SiteMapNode"></see> can be retrieved.</param>
        public override SiteMapNode FindSiteMapNodeFromKey(string key)
	    {
		    return base.FindSiteMapNodeFromKey(key);
        }

        /// <summary>
        /// Finds the current node
        /// </summary>
        /// <param name="parentNode">Parent node of the searched node</param>
        /// <returns>First node SiteMapNode</returns>
        protected SiteMapNode FindCurrentNode(SiteMapNode parentNode)
		{
			if (parentNode != null && parentNode.HasChildNodes)
				return FindCurrentNode(parentNode.ChildNodes[0]);
			else
				return parentNode;
		}


        /// <summary>
        /// Adds a SiteMapNode to the provider.
        /// </summary>
        /// <param name="node">The SiteMapNode that represents the page that is identified by the url parameter.</param>
        /// <param name="parentNode">The SiteMapNode that identifies the page that is to be the parent of the page identified by the node parameter.</param>
        protected override void AddNode(SiteMapNode node, SiteMapNode parentNode)
	    {
		    try
		    {
			    // An InvalidOperationException from the base, for example on a duplicate key or
			    // URL, is ignored and the node is left out.
			    base.AddNode(node, parentNode);
		    } 
            catch (InvalidOperationException)
            {
			    // zjisteno, ze kdyz smazu stranku, ktera se nyni zobrazuje, nekdy tato vyhodi vyjimku
			    // internal error
		    }
		    _rebuildSiteMap = true;
	    }

	    public void AddNewNode(SiteMapNode node, SiteMapNode parentNode)
	    {
		    AddNode(node, parentNode);
	    }

	    public void Remove(SiteMapNode node)
        {
		    RemoveNode(node);
        }

        /// <summary>
        /// Removes a SiteMapNode from the provider.
        /// </summary>
        /// <param name="node">The SiteMapNode to remove.</param>
        protected override void RemoveNode(SiteMapNode node)
        {
            base.RemoveNode(node);
		    _rebuildSiteMap = true;
	    }
    }
}
