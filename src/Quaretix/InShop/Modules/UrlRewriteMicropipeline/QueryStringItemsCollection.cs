using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	/// <summary>
	/// Ukládá jednotlivé parametry Query stringu včetně možnosti pracovat s
	/// parametry bez hodnoty (např. StringValue=aaa&IntValue&-BooleanValue=true).
	/// Porovnání klíčů je uděláno case-insensitive.
	/// </summary>
	public class QueryStringItemsCollection: Dictionary<string, string> {

		public QueryStringItemsCollection(): base(StringComparer.InvariantCultureIgnoreCase) {
			//Nothing to do
		}

		internal QueryStringItemsCollection(string QueryString): base(StringComparer.InvariantCultureIgnoreCase) {
			Parse(QueryString);
		}

		private void Parse(string QueryString) {
			if (string.IsNullOrEmpty(QueryString))
				return;

			if (QueryString.StartsWith("?"))
				QueryString = QueryString.Substring(1);

			// Splitting only on '&' keeps '=' inside values, so "a=b=c" yields key "a" with value
			// "b=c". Empty segments from "&&" or a trailing '&' are skipped.
			string[] QueryStringParams = QueryString.Split(QueryStringParamsSeparators);
			for (int i = 0; i < QueryStringParams.Length; i++) {
				string ThisParam = QueryStringParams[i];
				if (!string.IsNullOrEmpty(ThisParam)) {
					int SeparatorPos = ThisParam.IndexOf('=');
					// A repeated key overwrites the earlier value, so "x=1&x=2" leaves x as "2".
					// Keys differing only in case also collide.
					if (SeparatorPos < 0)
						this[HttpUtility.UrlDecode(ThisParam)] = string.Empty; //Parametr bez hodnoty
					else {
						//Parametr s hodnotou
						if (ThisParam.Length > (SeparatorPos + 1))
							this[HttpUtility.UrlDecode(ThisParam.Substring(0, SeparatorPos))] = HttpUtility.UrlDecode(ThisParam.Substring(SeparatorPos + 1));
						else
							this[HttpUtility.UrlDecode(ThisParam.Substring(0, SeparatorPos))] = string.Empty;
					} // if (SeparatorPos < 0)
				} //if (!string.IsNullOrEmpty(ThisParam)) {
			} // for (int i = 0; i < QueryStringParams.Length; i ++) {
		}

		/// <summary>
		/// Every item is written as "name=value", so a parameter parsed without a value comes back
		/// as "name=" rather than "name". Key order follows the dictionary and is not guaranteed to
		/// match the input.
		/// </summary>
		public override string ToString() {
			StringBuilder Result = new StringBuilder();
			foreach (string ItemName in this.Keys) {
				if (Result.Length > 0)
					Result.Append('&');
				Result.Append(Uri.EscapeDataString(ItemName));
				Result.Append('=');
				Result.Append(Uri.EscapeDataString(this[ItemName]));
			}

			return Result.ToString();
		}

		private static char[] QueryStringParamsSeparators = new char[] { '&' };
	}
}
