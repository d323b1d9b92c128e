/*
 * Builds links to the shop page from an action name and a Hashtable of query parameters. The link
 * is either an app-relative "~/" path or, when requested, the result of
 * UrlPath.ResolveAbsoluteUrl. Url appends parameter text as given, while EncodedUrl URL-encodes
 * keys and values; neither encodes the action.
 */
using System;
using System.Web;
using System.Text;
using System.Collections;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.ShopManager
{
	public class UrlBuilder
	{
		private string _Action;
		private Hashtable _Parameters;
		private bool _AbsoluteUrl = false;

		public UrlBuilder(string Action, Hashtable Parameters)
		{
			_Parameters = Parameters;
			_Action = Action;
		}

		public UrlBuilder(string Action, Hashtable Parameters, bool AbsUrl)
		{
			_Parameters = Parameters;
			_Action = Action;
			_AbsoluteUrl = AbsUrl;
		}

		public string Url
		{
			get
			{
				string basePartOfUrl = "~/scripts/shop.aspx";

				StringBuilder stringUrl = new StringBuilder();

				if (_AbsoluteUrl)
					stringUrl.Append(UrlPath.ResolveAbsoluteUrl(basePartOfUrl)); // vraci vygenerovanou adresu absolutni
				else
					stringUrl.Append(basePartOfUrl); // vraci vygenerovanou adresu bez adresy serveru


				stringUrl.Append("?action=");
				stringUrl.Append(_Action);

				// Hashtable enumeration order is not defined, so parameters may come out in any
				// order. Example: action "cart" with {id: 5} gives
				// ~/scripts/shop.aspx?action=cart&id=5.
				if (_Parameters != null)
				{
					// parsovani prvku
					foreach (object key in _Parameters.Keys)
					{
						stringUrl.Append("&");
						stringUrl.Append(key.ToString());
						stringUrl.Append("=");
						stringUrl.Append(_Parameters[key]);
					}
				}
				return stringUrl.ToString();
			}
		}

		public string EncodedUrl
		{
			get
			{
				string basePartOfUrl = "~/scripts/shop.aspx";

				StringBuilder stringUrl = new StringBuilder();

				if (_AbsoluteUrl)
					stringUrl.Append(UrlPath.ResolveAbsoluteUrl(basePartOfUrl)); // vraci vygenerovanou adresu absolutni
				else
					stringUrl.Append(basePartOfUrl); // vraci vygenerovanou adresu bez adresy serveru


				stringUrl.Append("?action=");
				stringUrl.Append(_Action);

				if (_Parameters != null)
				{
					// parsovani prvku
					foreach (object key in _Parameters.Keys)
					{
						stringUrl.Append("&");
						stringUrl.Append(HttpUtility.UrlEncode(key.ToString()));
						stringUrl.Append("=");
						// A null value makes ToString throw here, whereas Url appends nothing
						// after the equals sign.
						stringUrl.Append(HttpUtility.UrlEncode(_Parameters[key].ToString()));
					}
				}
				return stringUrl.ToString();
			}
		}
	}
}
