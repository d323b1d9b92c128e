/*
 * Holds a query string and its parsed name/value pairs, and brings each up to date only when it is
 * needed. Two flags record which form is current: the raw string, or the pairs in the base
 * NameValueCollection. Reads parse the string on first use. Add, Set and Remove parse first,
 * change the pairs, mark the string stale and raise Changed unless ChangeEventEnabled is false.
 * The QueryString getter rebuilds the string only when it is stale, while its setter throws away
 * pairs that were current.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
	/// <summary>
	/// Describes QueryString parser class. Actualy, it is just
	/// wrapper elong NameValueCollection class wich only implements
	/// <see cref="QueryString" /> property.
	/// </summary>
	/// <summary>
	/// From the URL, The only redirector should maintain this between those events. One instance of his class
	/// per HttpContext.<br/>
	/// This implementation works very lazy - it updates the state of the query string and it parses it right
	/// when needed.
	/// </summary>
	public class QueryStringParserOld : NameValueCollection
	{
		string _QueryString;
		/// <summary>
		/// True when _QueryString matches the current pairs; Add, Set and any Remove that deletes
		/// something clear it.
		/// </summary>
		bool IsValidQueryString;
		/// <summary>
		/// True when the base collection holds the pairs of _QueryString; while it is false, each
		/// accessor calls ParseQueryString first.
		/// </summary>
		bool IsValidParsedParams;
		public bool ChangeEventEnabled=true;

		public QueryStringParserOld(string QueryString) {
			// Null or empty input marks both forms valid, because an empty string and an empty
			// collection agree.
			if (String.IsNullOrEmpty(QueryString)) {
				_QueryString="";
				IsValidParsedParams=true; // true because *any* internal array is maintained
				IsValidQueryString=true; // true because *any* internal array is maintained
			} else {
				_QueryString=QueryString;
				IsValidParsedParams=false;
				IsValidQueryString=true;
			}
		}

		public override void Add(string name, string value) {
			if (!IsValidParsedParams) ParseQueryString();
			base.Add(name, value);
			IsValidQueryString=false;
			if (ChangeEventEnabled && Changed!=null) Changed(this, null);
		}

		public override void Clear() {
			// Changed fires only if nonempty data that was current got discarded, and
			// ChangeEventEnabled is not checked here.
			bool IsAnythingClearedWithWork=
				(IsValidParsedParams && base.Count>0)
				|| (IsValidQueryString && !string.IsNullOrEmpty(_QueryString));
			if (base.Count>0) base.Clear();
			IsValidParsedParams=true;
			_QueryString="";
			IsValidQueryString=true;
			if (Changed!=null && IsAnythingClearedWithWork) Changed(this, null);
		}

		public override int Count {
			get {
				if (!IsValidParsedParams) ParseQueryString();
				return base.Count;
			}
		}

		public override string Get(int index) {
			if (!IsValidParsedParams) ParseQueryString();
			return base.Get(index);
		}

		public override string Get(string name) {
			if (!IsValidParsedParams) ParseQueryString();
			return base.Get(name);
		}

		public override System.Collections.IEnumerator GetEnumerator() {
			if (!IsValidParsedParams) ParseQueryString();
			return base.GetEnumerator();
		}

		public override string GetKey(int index) {
			if (!IsValidParsedParams) ParseQueryString();
			return base.GetKey(index);
		}

		public override NameObjectCollectionBase.KeysCollection Keys {
			get {
				if (!IsValidParsedParams) ParseQueryString();
				return base.Keys;
			}
		}

		public override void Remove(string name) {
			if (!IsValidParsedParams) ParseQueryString();
			// Comparing counts shows whether the name existed, so removing a missing key leaves
			// the string valid and raises no event.
			int CountBak=base.Count;
			base.Remove(name);
			if (base.Count<CountBak) {
        IsValidQueryString=false;
				if (ChangeEventEnabled && Changed!=null) Changed(this, null);
			}
		}

		public override void Set(string name, string value) {
			if (!IsValidParsedParams) ParseQueryString();
			base.Set(name, value);
			IsValidQueryString=false;
			if (ChangeEventEnabled && Changed!=null) Changed(this, null);
		}

		public string QueryString {
			get {
				if (!IsValidQueryString) Assemble();
				return _QueryString;
			}
			set {
				// Pairs are cleared only if they were current; for a nonempty value they turn
				// stale and are parsed again on the next read.
				if (IsValidParsedParams) {
					base.Clear();
					IsValidParsedParams=string.IsNullOrEmpty(value);
				}
				_QueryString=value;
				IsValidQueryString=true;
				if (ChangeEventEnabled && Changed!=null) Changed(this, null);
			}
		}

		public override string ToString() {
			return QueryString;
		}

		public bool IsEmpty {
			get {
				// Tests whichever form is current, so it neither parses nor assembles.
				return (IsValidQueryString && string.IsNullOrEmpty(this._QueryString))
					|| (IsValidParsedParams && base.Count==0);
			}
		}

		/// <summary>
		/// Joins pairs as key=value with &amp; and no escaping; for example, pairs a→1 and b→2 give
		/// "a=1&amp;b=2".
		/// </summary>
		void Assemble() {
			StringBuilder S=new StringBuilder("");
			for (int i=0; i<Count; ++i) {
				if (i>0) S.Append("&");
				S.Append(GetKey(i));
				S.Append("=");
				S.Append(Get(i));
			}
			_QueryString=S.ToString();
			IsValidQueryString=true;
		}

		void ParseQueryString() {
			// Clearing first keeps repeated parses from adding the same entries twice.
			base.Clear();
			string StrKey, StrValue;
			if (!string.IsNullOrEmpty(_QueryString))
			foreach (string Pair in _QueryString.Split('&')) {
				// Each &-separated piece is split into key and value by StringUtils.Divide;
				// "a=1&b=2" yields a→1 and b→2.
				StringUtils.Divide(Pair, "=", true, out StrKey, out StrValue);
				base.Add(StrKey, StrValue);
			}
			IsValidParsedParams=true;
		}

		public delegate void ChangedDelegate(object Sender, object arg);
		public event ChangedDelegate Changed;
	}
}
