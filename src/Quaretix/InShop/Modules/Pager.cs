/*
 * Builds a pager from a template. During Init, Pager loads a resolved .ascx layout into a
 * LayoutContainer. It then finds image links with the IDs First, Previous, Next, Last and Up and
 * sets their URLs, images and disabled state. PageIdx and PageCount fall back from ShopManager
 * values to the enclosing collection provider and the query string. Links step through the product
 * collection on detail pages, use friendly level URLs when no filters are active, and otherwise
 * are query URLs on the current address. SM.CurrentTemplate is changed only while the template
 * loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	#region [ LayoutContainer ]
	/// <summary>
	/// Naming container for the instantiated template. Its empty RenderBeginTag and RenderEndTag
	/// overrides stop WebControl from emitting a wrapper element, so only the template's markup is
	/// written.
	/// </summary>
	public class LayoutContainer : WebControl, INamingContainer
	{
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
		}
	}
	#endregion

	public class Pager : WebControl, INamingContainer
	{
		#region [ SubTags for Pager Container]
		/// <summary>
		/// AddLinks sets these to the template controls with matching IDs. Each stays null when the
		/// template lacks that ID, and that button is then skipped.
		/// </summary>
		protected IncludeLinkedImage First;
		protected IncludeLinkedImage Previous;
		protected IncludeLinkedImage Next;
		protected IncludeLinkedImage Last;
		protected IncludeLinkedImage Up;
		#endregion

		#region [ Declarationn Variable ]
		/// <summary>
		/// Template file name before resolution; CreateChildControls replaces it with the path
		/// returned by SM.GetTemplatePath.
		/// </summary>
		private string _templatePath = "Pager.ascx";
		private Page page;
		private LayoutContainer container;
		private ShopManager.ShopManager _SM;
		#endregion
		#region [ Constructor ]
		public Pager() : base() { }
		#endregion
		#region [ Property ]
		/// <summary>
		/// Lazily takes the ShopManager of the current handler, creating a new one if none is
		/// returned, and caches it for the control's lifetime.
		/// </summary>
		public ShopManager.ShopManager SM
		{
			get
			{
				if (_SM == null)
				{
					_SM = ShopManager.ShopManager.GetFromCurrentHttpHandler();
					if (_SM == null) _SM = new ShopManager.ShopManager();
				}
				return _SM;
			}
		}
		[Bindable(true), Category("Appearance"), DefaultValue("Pager.ascx")]
		public string TemplatePath
		{
			get { return _templatePath; }
			set { _templatePath = value; }
		}

		private ITemplate layout;
		[TemplateContainer(typeof(LayoutContainer))]
		public ITemplate Layout
		{
			get { return layout; }
			set { layout = value; }
		}

		/// <summary>
		/// EnsureChildControls makes the template's controls get built before any caller reads the
		/// collection.
		/// </summary>
		public override System.Web.UI.ControlCollection Controls
		{
			get
			{
				EnsureChildControls();
				return base.Controls;
			}
		}

		/// <summary>
		/// Recomputed on every read. Sources are tried in order: SM's page count, then the
		/// collection provider's, then, for level paging or text or advanced search, the
		/// GetProductCount result divided by the page size and rounded up. For example, 45 products
		/// at 10 per page give 5. Returns a value of 0 or less when no source yields a positive
		/// one.
		/// </summary>
		public int PageCount
		{
			get
			{
				int res = SM.ActualCollectionPageCount;
				if (res > 0)
					return res;
				else if (this.CollContainer == null)
					return res;
				else
				{
					 res = this.CollContainer.PageCount;
					 if (res > 0) return res;
					
					string collAction = this.CollContainer.CollectionAction;
					bool isLevelPaging = IsLevelPaging(SM, ref collAction);
					if (isLevelPaging || SM.IsTextSearch || SM.IsAdvancedSearch)
					{
						InShopModuleParametersTable parameters = SM.GetTagParams(this.CollContainer);
						object result = SM.ProcessTag("GetProductCount", parameters);
						if (result != null && result is int)
						{
							int count = (int)result;
							int sizePage = SM.ActualCollectionPageSize;
							// A zero page size from SM falls back to the collection provider's
							// PageSize.
							if (sizePage == 0)
							{
								//zjisteni velikosti strany z parentColl
								sizePage = this.CollContainer.PageSize;
							}
							res = Convert.ToInt32(Math.Ceiling((double)count / sizePage));
						}
					}

					return res;
				}
			}
		}

		/// <summary>
		/// Recomputed on every read. In list mode it is a page number; in product-detail mode it
		/// comes from SM.ActualProductIndex and AddLinks uses it as a 1-based position in the
		/// product collection.
		/// </summary>
		public int PageIdx
		{
			get
			{
				int res = SM.ActualCollectionPageIndex;
				if (res == 0 && this.CollContainer != null)
				{
					string collAction = this.CollContainer.CollectionAction;
					bool isLevelPaging = IsLevelPaging(SM, ref collAction);
					if (isLevelPaging || SM.IsAdvancedSearch || SM.IsTextSearch ||  collAction.ToLower() =="dochangetecdocsortimentgroup")
						res = SM.ProductListPageIndex;
					// Checked after the list index, so on a detail action the product position
					// replaces it.
					bool isDetailProduct = collAction.ToLower() == "doviewproductdetail";
					if (isDetailProduct)
						res = SM.ActualProductIndex;
				}

				// The PageIndex query value is the last resort. A parsed value is returned
				// unchanged, and a missing or unparsable one gives 1.
				if (res == 0)
				{
					if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.QueryString["PageIndex"] != null)
					{
						string inputIndex = HttpContext.Current.Request.QueryString["PageIndex"];
						if (!String.IsNullOrEmpty(inputIndex) && Int32.TryParse(inputIndex, out res))
							return res;
					}


					res = 1;
				}

				return res;
			}
		}

		public override void RenderBeginTag(HtmlTextWriter writer)
		{
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
		}

		private string _ParamsToUrl = string.Empty;
		/// <summary>
		/// Extra query text appended after an '&amp;' to list, level and Up links; product-detail
		/// links do not receive it.
		/// </summary>
		public string ParamsToUrl
		{
			get { return _ParamsToUrl; }
			set { _ParamsToUrl = value; }
		}
		#endregion

		#region [ Life Cicles ]

		/// <summary>
		/// Builds the children during Init, so the template's controls exist before later page
		/// events.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			page = HttpContext.Current.CurrentHandler as Page;
			this.EnsureChildControls();
			base.OnInit(e);

		}
		protected override void CreateChildControls()
		{
			//preserve previously set template
			string orgCurrentTemplate = SM.CurrentTemplate;
			try
			{
				if (page == null)
					page = HttpContext.Current.CurrentHandler as Page;

				Controls.Clear();

				container = new LayoutContainer();

				// The resolved path comes from GetTemplatePath using the ModTmpl position and
				// SM.ActualTemplateSetDirectory, and it overwrites TemplatePath.
				TemplatePath = SM.GetTemplatePath(TemplatePath, GlobalConstants.TemplatePosition.ModTmpl, SM.ActualTemplateSetDirectory);
				
				// The template is loaded only if the resolved file exists on disk. Otherwise a
				// Layout already assigned, for example from markup, is used; with none, no
				// children are added and nothing renders.
				if (System.IO.File.Exists(page.Server.MapPath(TemplatePath)))
				{
					// SM.CurrentTemplate points at the pager template while it loads, instantiates
					// and AddLinks runs. The finally block restores the previous value even if
					// these steps throw.
					SM.CurrentTemplate = TemplatePath;
					Layout = page.LoadTemplate(TemplatePath);
				}

				if (Layout != null)
				{
					Layout.InstantiateIn(container);
					Controls.Add(container);

					// Links are wired after the template is in the control tree, because AddLinks
					// searches that tree by ID.
					AddLinks(container);

				}
			}
			finally
			{
				//restore previously set template
				SM.CurrentTemplate = orgCurrentTemplate;
			}

		}
		protected override void Render(HtmlTextWriter writer)
		{
            EnsureChildControls();
			base.Render(writer);
		}
		#endregion

		#region [ Util Method ]
		/// <summary>
		/// Depth-first search by ID starting at the container itself. Returns the first match in
		/// child order, or null when none is found.
		/// </summary>
		private Control FindControlRecursiveDown(Control container, string id)
		{
			if (container.ID == id) return container;
			foreach (Control ctrl in container.Controls)
			{
				if (ctrl.ID == id)
					return ctrl;
				else if (ctrl.HasControls())
				{
					Control tmp = FindControlRecursiveDown(ctrl, id);
                    if (tmp != null && tmp.ID == id) return tmp;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks the Parent chain from ctrl. IsSubclassOf matches strict subclasses only, so a
		/// control whose type is exactly RequestedBaseType is not returned.
		/// </summary>
		protected Control FindControlRecursiveUp(Control ctrl, Type RequestedBaseType)
		{
			Control ctrlReturn = null;

			if (ctrl.GetType().IsSubclassOf(RequestedBaseType))
				return ctrl;
			else
			{
				ctrlReturn = FindControlRecursiveUp(ctrl.Parent, RequestedBaseType);
				return ctrlReturn;
			}
		}

		InShopBaseCollectionTagProvider _CollContainer = null;
		/// <summary>
		/// Nearest enclosing collection provider, cached once found; a null result is looked up
		/// again on the next read.
		/// </summary>
		internal InShopBaseCollectionTagProvider CollContainer
		{
			get
			{
				if (this._CollContainer == null)
					this._CollContainer = (InShopBaseCollectionTagProvider)FindControlRecursiveUp(this, typeof(InShopBaseCollectionTagProvider));
				return this._CollContainer;
			}
		}


		/// <summary>
		/// Requires CollContainer, whose actions are read first. First and Previous are disabled on
		/// page 1, and Next and Last on the last page, and they then show AltImg. PageIdx and
		/// PageCount are re-read in every check.
		/// </summary>
		private void AddLinks(Control container)
		{
			string collAction = this.CollContainer.CollectionAction;
			string parentCollAction = this.CollContainer.ParentCollectionAction;
			First = (IncludeLinkedImage)FindControlRecursiveDown(container, "First");
			Previous = (IncludeLinkedImage)FindControlRecursiveDown(container, "Previous");
			Next = (IncludeLinkedImage)FindControlRecursiveDown(container, "Next");
			Last = (IncludeLinkedImage)FindControlRecursiveDown(container, "Last");
			Up = (IncludeLinkedImage)FindControlRecursiveDown(container, "Up");

			string queryString = string.Empty;
			string queryString1= string.Empty;
			// Template wins over ViewType, so at most one of queryString and queryString1 is
			// non-empty.
			if (HttpContext.Current.Request.QueryString["Template"] != null)
				queryString = "&template=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString["Template"]);
			else if (HttpContext.Current.Request.QueryString["ViewType"] != null)
				queryString1 = "&viewtype=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString["ViewType"]);

            // Base address for query-style links: the current absolute URL without its query.
            string newupp = CleanUrl();

			string paramsToUrl = string.Empty;
			if (!String.IsNullOrEmpty(_ParamsToUrl)) paramsToUrl = "&" + _ParamsToUrl;


			// May rewrite collAction from dochangelevel to dosearch when filters are active.
			// isDetailProduct is decided before the empty-action fallback below.
			bool isLevelPaging = IsLevelPaging(SM, ref collAction);
			bool isDetailProduct = collAction.ToLower() == "doviewproductdetail";
			if (String.IsNullOrEmpty(collAction)) collAction = SM.CurrectAction;

			// Entries added to ht in one button's branch (pageindex, itemIdx, ordering keys) are
			// still present when the later branches build their URLs.
			Hashtable ht = SM.BasicSearchQueryForListing;


			if (First != null)
			{
				if (PageIdx != 1)
				{
					if (isDetailProduct)
					{
						// Detail mode links to a product from the getproduct collection by
						// position. When that collection is not found, no URL is set.
						string key = SM.GetCollectionIdentity("getproduct");
						SelectedProductCollection spc = SM.GetCollectionByKey(key) as SelectedProductCollection;
						if (spc != null)
						{
							int pos = 0; //1. polozka

							ht["itemIdx"] = 0;
							First.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, spc[pos], "doviewproductdetail", ht);
							First.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(First.SuccImg);
						}
					}
					else
					{
						if (!isLevelPaging)
						{ //tqk search

							// The else branch runs only when collAction was empty and
							// SM.CurrectAction supplied doviewproductdetail, because
							// isDetailProduct already catches the direct case.
							if(collAction.ToLower()!="doviewproductdetail")
								First.NavigateUrl = newupp + "?action=" + collAction  +SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=1" + queryString + queryString1 + paramsToUrl; 
							
							else
							{
							ht["pageindex"] = 1;
							First.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.ActualDetailedProduct, "doviewproductdetail", ht);
							}
						}
						else
						{
							//tady action nemusi byt dochangelevel

							ht["pageindex"] = 1;

							// Copies ordering and ordering-type keys into ht for the level URL.
							// _SM is already set here because SM was read earlier in this method.
							if (_SM.OrderingQueryString != null)
							{
								foreach (Object oj in _SM.OrderingQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingQueryString[s];
								}
							}

							if (_SM.OrderingTypeQueryString != null)
							{

								foreach (Object oj in _SM.OrderingTypeQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingTypeQueryString[s];
								}
							}

							First.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + queryString + queryString1 + paramsToUrl;
						}
					}

					First.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(First.SuccImg);
				}
				else
				{
					First.Disabled = true;
					First.UseAlt = true;
					First.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(First.AltImg);
				}
			}

			if (Previous != null)
			{
				if (PageIdx != 1)
				{
					if (isDetailProduct)
					{
						string key = SM.GetCollectionIdentity("getproduct");
						SelectedProductCollection spc = SM.GetCollectionByKey(key) as SelectedProductCollection;
						if (spc != null)
						{
							// Inside this branch PageIdx is not 1, so pos is PageIdx - 1 and
							// spc[pos - 1] is the previous product. For example, PageIdx 3 gives
							// pos 2, spc[1] and itemIdx 1.
							int pos = PageIdx != 1 ? (PageIdx - 1) : 1;
							ht["itemIdx"] = pos - 1;
							Previous.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, spc[pos - 1], "doviewproductdetail", ht);
							Previous.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Previous.SuccImg);
						}
					}
					else
					{
						if (!isLevelPaging)
						{
							if (collAction.ToLower() != "doviewproductdetail")
								Previous.NavigateUrl = newupp + "?action=" + collAction + SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=" + Convert.ToString(PageIdx != 1 ? (PageIdx - 1) : 1) + queryString + queryString1 + paramsToUrl;
							else
							{
							ht["pageindex"] = (PageIdx != 1 ? (PageIdx - 1) : 1);
							Previous.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.ActualDetailedProduct, "doviewproductdetail", ht);
							}
							Previous.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Previous.SuccImg);
						}
						else
						{

							if (_SM.OrderingQueryString != null)
							{
								foreach (Object oj in _SM.OrderingQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingQueryString[s];
								}
							}

							if (_SM.OrderingTypeQueryString != null)
							{

								foreach (Object oj in _SM.OrderingTypeQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingTypeQueryString[s];
								}
							}
							ht["pageindex"] = (PageIdx != 1 ? (PageIdx - 1) : 1);
							Previous.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + queryString + queryString1 + paramsToUrl;
						}
					}
				}
				else
				{
					Previous.Disabled = true;
					Previous.UseAlt = true;
					Previous.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Previous.AltImg);
				}
			}
			if (Next != null)
			{
				if (PageIdx != PageCount)
				{
					if (isDetailProduct)
					{
						string key = SM.GetCollectionIdentity("getproduct");
						SelectedProductCollection spc = SM.GetCollectionByKey(key) as SelectedProductCollection;
						if (spc != null)
						{
							// PageIdx differs from PageCount here, so pos is PageIdx + 1 and
							// spc[PageIdx] is the next product; PageIdx 3 gives spc[3] and itemIdx
							// 3.
							int pos = (PageIdx != PageCount ? (PageIdx + 1) : PageCount);
							ht["itemIdx"] = pos - 1;
							Next.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, spc[pos - 1], "doviewproductdetail", ht);
							Next.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Next.SuccImg);
						}
					}
					else
					{
						if (!isLevelPaging)
						{
							if (collAction.ToLower() != "doviewproductdetail")
								Next.NavigateUrl = newupp + "?action=" + collAction + SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=" + Convert.ToString(PageIdx != PageCount ? (PageIdx + 1) : PageCount) + queryString + queryString1 + paramsToUrl;
							else
							{
							ht["pageindex"] = (PageIdx != PageCount ? (PageIdx + 1) : PageCount);
							Next.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.ActualDetailedProduct, "doviewproductdetail", ht);
							}
							Next.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Next.SuccImg);
						}
						else
						{


							if (_SM.OrderingQueryString != null)
							{
								foreach (Object oj in _SM.OrderingQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingQueryString[s];
								}
							}

							if (_SM.OrderingTypeQueryString != null)
							{

								foreach (Object oj in _SM.OrderingTypeQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingTypeQueryString[s];
								}
							}
							ht["pageindex"] = (PageIdx != PageCount ? (PageIdx + 1) : PageCount);
							Next.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + queryString + queryString1 + paramsToUrl;
						}
					}
				}
				else
				{
					Next.Disabled = true;
					Next.UseAlt = true;
					Next.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Next.AltImg);
				}
			}
			if (Last != null)
			{
				if (PageIdx != PageCount)
				{
					if (isDetailProduct)
					{
						string key = SM.GetCollectionIdentity("getproduct");
						SelectedProductCollection spc = SM.GetCollectionByKey(key) as SelectedProductCollection;
						if (spc != null)
						{
							// The last position is PageCount, giving spc[PageCount - 1] and
							// itemIdx PageCount - 1.
							int pos = PageCount;
							ht["itemIdx"] = pos - 1;
							Last.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, spc[pos - 1], "doviewproductdetail", ht);
							Last.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Last.SuccImg);
						}
					}
					else
					{
						if (!isLevelPaging)
						{
							if (collAction.ToLower() != "doviewproductdetail")
								Last.NavigateUrl = newupp + "?action=" + collAction + SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=" + PageCount.ToString() + queryString + queryString1 + paramsToUrl;
							else
							{
							ht["pageindex"] = PageCount;
							Last.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.ActualDetailedProduct, "doviewproductdetail", ht);
							}
							Last.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Last.SuccImg);
						}
						else
						{

							if (_SM.OrderingQueryString != null)
							{
								foreach (Object oj in _SM.OrderingQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingQueryString[s];
								}
							}

							if (_SM.OrderingTypeQueryString != null)
							{

								foreach (Object oj in _SM.OrderingTypeQueryString.Keys)
								{
									string s = (string)oj;
									ht[s] = _SM.OrderingTypeQueryString[s];
								}
							}

							ht["pageindex"] = PageCount;
							Last.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + queryString + queryString1 + paramsToUrl;
						}
					}
				}
				else
				{
					Last.Disabled = true;
					Last.UseAlt = true;
					Last.ImageUrl = UrlPath.MakeVirtualPathAppAbsolute(Last.AltImg);
				}
			}

			// Up is wired only when the parent collection has a non-empty action. It points at the
			// parent page that holds the current item.
			if (Up != null && parentCollAction != "")
			{

				isLevelPaging = parentCollAction.ToLower() == "dochangelevel" && !SM.SearchFilters.HasConstraints && !SM.SearchFilters.HasParamsConstraints;
				if (isLevelPaging)
				{
					// Clearing ht drops the search, ordering and index entries added above, so the
					// level URL carries only pageindex.
					ht.Clear();
					ht["pageindex"] = GetParentCollPageIdx().ToString();
					Up.NavigateUrl = ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) +queryString + queryString1 + paramsToUrl;
				}
				else
				{
					Up.NavigateUrl = newupp + "?action=" + parentCollAction + SM.BasicSearchQueryForListingAsString + SM.
						OrderingQueryStringAsString + SM.OrderingTypeQueryStringAsString + "&pageindex=" + GetParentCollPageIdx().ToString() + queryString + queryString1 + paramsToUrl;
				}
			
			}
		}

		/// <summary>
		/// Level paging needs the action dochangelevel, in any case, with no filter constraints.
		/// When filters exist, the ref action becomes dosearch so callers build search URLs
		/// instead.
		/// </summary>
		public static bool IsLevelPaging(IBaseShopManager SM, ref string action)
		{
			bool isLevelPaging = action.ToLower() == "dochangelevel" && !SM.SearchFilters.HasConstraints && !SM.SearchFilters.HasParamsConstraints;
			if (!isLevelPaging && action.ToLower() == "dochangelevel") action = "dosearch"; 
			return isLevelPaging;
		}

		private string CleanUrl()
		{
			Uri url = HttpContext.Current.Request.Url; 
			string str = url.AbsoluteUri;
			string query = url.Query; 
			// When there is no query, Query is empty and IndexOf returns 0. The len > 0 test then
			// fails and the URL is kept whole.
			int len = str.IndexOf(query);
			if (len > 0)
				str = str.Remove(len);
			return new Uri(str).ToString();
		}

		/// <summary>
		/// Returns the parent-listing page that holds the current item:
		/// ceil((ActualCollectionItemIndex + 1) / page size), where the +1 treats the index as
		/// zero-based. Item 23 at size 10 gives page 3, and a page size of 0 gives 0.
		/// </summary>
		private int GetParentCollPageIdx()
		{
            int res = 0;
            int pos = SM.ActualCollectionItemIndex;
            int psize = SM.ActualCollectionPageSize;
            if (psize > 0)
            {
                double d = Math.Ceiling((double)(pos + 1) / (double)psize);
                res = Convert.ToInt32(d);
            }
            return res;
        } 
		#endregion
	}
}
