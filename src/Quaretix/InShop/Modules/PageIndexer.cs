/*
 * Renders the page-number links for the current collection as one HTML string. DoProcessTag reads
 * the page count and current index from SM, then picks the link style from the enclosing
 * collection's action and the search filters. It either lists every page or a window of 2 ×
 * RightPageCount + 1 pages, with NextString links just outside the window. The current page is a
 * span with class selectedpageindex and every other entry is an anchor. Links are order-list URLs
 * for showorders, friendly level URLs when no filter constraints are set, and dosearch query URLs
 * otherwise.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;

using Quaretix.InShop.Misc;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:PageIndexer runat=server/>")]
	public class PageIndexer : InShopBaseTagProvider
	{
		#region [ Properties ]
		#region [ RightPageCount ]
		[Bindable(true), Category("Appearance")]
		private int _RightPageCount = 4;

		/// <summary>
		/// Number of page links shown on each side of the current page in windowed mode. With the
		/// default 4, up to 9 pages are listed in full before windowing starts.
		/// </summary>
		public int RightPageCount { get { return _RightPageCount; } set { _RightPageCount = value; } }
		#endregion

		#region [ NextString ]
		/// <summary>
		/// Label of the two links that jump to the page just before or just after the visible
		/// window.
		/// </summary>
		private string _NextString = "...";

		public string NextString { get { return _NextString; } set { _NextString = value; } }
		#endregion

		#endregion
		#region [ protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters) ]
		protected override object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
		{
			// When no enclosing collection provider is found, the action stays empty and only the
			// level or search choice applies.
			InShopBaseCollectionTagProvider parentColl = (InShopBaseCollectionTagProvider)this.FindControlRecursiveUp(this, typeof(InShopBaseCollectionTagProvider));
			string collAction = string.Empty;
			if (parentColl != null) collAction = parentColl.CollectionAction;
			int pageCount = SM.ActualCollectionPageCount;
			int pageIdx = SM.ActualCollectionPageIndex;
			// One Hashtable is reused for every level link, and only its pageindex entry changes
			// between calls.
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			string url = string.Empty;
			// Friendly level URLs are used only when neither kind of filter constraint is set.
			bool isLevelPaging = !SM.SearchFilters.HasConstraints && !SM.SearchFilters.HasParamsConstraints;
			bool isShowOrders = collAction.ToLower() == "showorders";

			string res = string.Empty;
			string partUrl=string.Empty;
			string queryString=string.Empty;
						
			// Template takes precedence over ViewType, and the chosen one is carried only into
			// dosearch links.
			if (HttpContext.Current.Request.QueryString["Template"] != null)
				queryString = "&template=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString["Template"]);
			else if (HttpContext.Current.Request.QueryString["ViewType"] != null)
				queryString = "&viewtype=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString["ViewType"]);
			
			if (pageCount <= (this.RightPageCount * 2 + 1))
			{
				for (int i = 1; i <= pageCount; i++)
				{
					if (i == pageIdx)
						res += "<span class=\"selectedpageindex\">" + i + "</span>";
					else
					{
						if (isShowOrders)
						{
							ht["pageindex"] = i;
							res += "<a href=\"scripts/shop.aspx?action=showorders&pageindex=" + i + "\">" + i + "</a>";
						}
						else
						{
							if (isLevelPaging)
							{
								ht["pageindex"] = i;
								res += "<a href=\"" + ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + "\">" + i + "</a>";
							}
							else
							{
								partUrl="scripts/shop.aspx?action=dosearch" +
								SM.BasicSearchQueryForListingAsString +
								SM.OrderingQueryStringAsString +
								SM.OrderingTypeQueryStringAsString +
								"&pageindex=" + (i).ToString() + queryString;

								res += "<a href=\"" + partUrl + "\">" + i + "</a>";
							}
						}
					}
				}
			}
			else
			{

				// Each side is trimmed to the pages that exist and capped at RightPageCount. The
				// slots a side loses at an edge are then given to the other side. With
				// RightPageCount 4 and 20 pages, index 2 gives acc1 1 and acc2 7 (pages 1–9),
				// index 10 gives 4 and 4 (pages 6–14), and index 19 gives 7 and 1 (pages 12–20).
				int acc1 = pageIdx - 1;
				if (acc1 > this.RightPageCount) { acc1 = this.RightPageCount; };
				int acc2 = pageCount - pageIdx;
				if (acc2 > this.RightPageCount) acc2 = this.RightPageCount;

				int acc;
				// acctemp keeps the trimmed left count, because acc1 is overwritten before acc2
				// needs it.
				int acctemp = acc1;
				acc1 = acc1 + this.RightPageCount - acc2;
				acc2 = acc2 + this.RightPageCount - acctemp;


				// A leading NextString link appears only when the window does not start at page 1.
				// It targets the page just before the window, for example page 5 for window 6–14.
				if (pageIdx - acc1 > 1)
				{
					ht["pageindex"] = pageIdx - acc1 - 1;
					if (isShowOrders)
						res += "<a href=\"scripts/shop.aspx?action=showorders&pageindex=" + (pageIdx - acc1 - 1) + "\">" + this.NextString + "</a>";
					else
					{
						if (isLevelPaging)
						{
							res += "<a href=\"" + ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + "\">" + this.NextString + "</a>";
						}
						else
						{
							partUrl = "scripts/shop.aspx?action=dosearch" +
							SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=" + (pageIdx - acc1 - 1).ToString() + queryString;

							res += "<a href=\"" + partUrl + "\">" + this.NextString + "</a>";
						}
					}
				}

				// dalsi vypis linku
				for (acc = pageIdx - acc1; acc <= pageIdx + acc2; acc++)
				{
					if (acc == pageIdx)
						res += "<span class=\"selectedpageindex\">" + acc + "</span>";
					else
					{
						if (isShowOrders)
						{
							ht["pageindex"] = acc;
							res += "<a href=\"scripts/shop.aspx?action=showorders&pageindex=" + acc + "\">" + acc + "</a>";

						}
						else
						{
							if (isLevelPaging)
							{
								ht["pageindex"] = acc;
								res += "<a href=\"" + ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + "\">" + acc + "</a>";
							}
							else
							{
								partUrl = "scripts/shop.aspx?action=dosearch" +
								SM.BasicSearchQueryForListingAsString +
								SM.OrderingQueryStringAsString +
								SM.OrderingTypeQueryStringAsString +
								"&pageindex=" + acc.ToString() + queryString;

								res += "<a href=\"" + partUrl + "\">" + acc + "</a>";
							}
						}
					}
				}

				// posledni link
				if (acc <= pageCount)
				{
					if (isShowOrders)
					{
						res += "<a href=\"scripts/shop.aspx?action=showorders&pageindex=" + (pageIdx + acc2 + 1) + "\">" + this.NextString + "</a>";
					}
					else
					{
						if (isLevelPaging)
						{
							ht["pageindex"] = pageIdx + acc2 + 1;
							res += "<a href=\"" + ShopManager.ShopManager.CreateFriendlyUrl(SM, SM.SelectedLevel, "dochangelevel", ht) + "\">" + this.NextString + "</a>";
						}
						else
						{
							partUrl = "scripts/shop.aspx?action=dosearch" +
							SM.BasicSearchQueryForListingAsString +
							SM.OrderingQueryStringAsString +
							SM.OrderingTypeQueryStringAsString +
							"&pageindex=" + (pageIdx + acc2 + 1).ToString() + queryString;

							res += "<a href=\"" + partUrl + "\">" + this.NextString + "</a>";
						}
					}

				}
			}		

			return res;

		}
		#endregion
	}
}
