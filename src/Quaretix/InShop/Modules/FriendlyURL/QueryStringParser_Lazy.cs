/*
 * Keeps a query string both as raw text and as a case-insensitive name and value collection, and
 * converts between them only when a member needs the other form. Three flags record which form is
 * current and whether the content still matches the LazyMaster. After ILazySlave.Invalidate, the
 * next access pulls a fresh string from the master. Members that change content report it back
 * through SlaveChangedNotification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Specialized;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {

    public class QueryStringParser_Lazy : NameValueCollection, ILazySlave {

      protected string _QueryString;

      /// <summary>
      /// Starts empty with both forms current, so no parsing is ever needed before the first
      /// change.
      /// </summary>
      public QueryStringParser_Lazy(ILazyMaster<string> LazyMaster)
        : base(StringComparer.OrdinalIgnoreCase) {
        _QueryString = "";
        IsValidParsedParams = true;
        IsValidQueryString = true;
        this.LazyMaster = LazyMaster;
        IsValid = true;
      }

      /// <summary>
      /// A non-empty string is stored as is, and parsing is deferred until a member needs the
      /// collection.
      /// </summary>
      public QueryStringParser_Lazy(string QueryString, ILazyMaster<string> LazyMaster) : base(StringComparer.OrdinalIgnoreCase) {
        if (String.IsNullOrEmpty(QueryString)) {
          _QueryString = "";
          IsValidParsedParams = true;
          IsValidQueryString = true;
        } else {
          _QueryString = QueryString;
          IsValidParsedParams = false;
          IsValidQueryString = true;
        }
        this.LazyMaster = LazyMaster;
        IsValid = true;
      }

      /// <summary>
      /// Parses first so the new pair joins the existing parameters. The raw string then becomes
      /// stale and is rebuilt on demand.
      /// </summary>
      public override void Add(string name, string value) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        base.Add(name, value);
        IsValidQueryString = false;
        if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
      }

      /// <summary>
      /// These indexers hide the base ones with new rather than overriding them. The lazy refresh
      /// therefore happens only when they are used through a reference of this type.
      /// </summary>
      public new string this[int index] {
        get {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidParsedParams) ParseQueryString();
          return base[index];
        }
      }

      public new string this[string name] {
        get {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidParsedParams) ParseQueryString();
          return base[name];
        }
        set {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidParsedParams) ParseQueryString();
          base[name] = value;
          if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
        }
      }

      /// <summary>
      /// Rebuilds the string first so pending collection edits are not lost, then appends the raw
      /// text. For example, "a=1" with "b=2" appended gives "a=1&amp;b=2". Params is not checked,
      /// and it is split into pairs only on the next access.
      /// </summary>
      public void Append(string Params) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidQueryString) Assemble();
        if (String.IsNullOrEmpty(_QueryString))
          _QueryString = Params;
        else
          _QueryString = _QueryString + "&" + Params;
        IsValidParsedParams = false;
        if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
      }

      public override void Clear() {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        // The master is notified only if there was content to clear in either current form.
        bool NotifyBeforeClear = (IsValidParsedParams && (base.Count > 0)) ||
          ((IsValidQueryString) && (!String.IsNullOrEmpty(_QueryString)));
        if (base.Count > 0) base.Clear();
        IsValidParsedParams = true;
        _QueryString = "";
        IsValidQueryString = true;
        if (NotifyBeforeClear)
          if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
      }

      public override int Count {
        get {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidParsedParams) ParseQueryString();
          return base.Count;
        }
      }

      public override string Get(int index) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        return base.Get(index);
      }

      public override string Get(string name) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        return base.Get(name);
      }

      public override System.Collections.IEnumerator GetEnumerator() {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        return base.GetEnumerator();
      }

      public override string GetKey(int index) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        return base.GetKey(index);
      }

      public override KeysCollection Keys {
        get {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidParsedParams) ParseQueryString();
          return base.Keys;
        }
      }

      /// <summary>
      /// Marks the string stale and notifies the master only when a name was actually removed,
      /// which is detected by the drop in Count.
      /// </summary>
      public override void Remove(string name) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        int ActCount = base.Count;
        base.Remove(name);
        if (base.Count < ActCount) {
          IsValidQueryString = false;
          if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
        }
      }

      public override void Set(string name, string value) {
        if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
        if (!IsValidParsedParams) ParseQueryString();
        base.Set(name, value);
        IsValidQueryString = false;
        if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
      }

      public string QueryString {
        get {
          if (!IsValid) UpdateInstanceContent(LazyMaster.GetActualValue(this));
          if (!IsValidQueryString)
            Assemble();
          return _QueryString;
        }
        // Unlike the other members, the setter does not refresh from the master first. It replaces
        // the content outright and marks it current. An already parsed collection is emptied and
        // counts as current only for an empty value.
        set {
          if (IsValidParsedParams) {
            base.Clear();
            IsValidParsedParams = string.IsNullOrEmpty(value);
          }
          _QueryString = value;
          IsValid = true;
          IsValidQueryString = true;
          if (LazyMaster != null) LazyMaster.SlaveChangedNotification(this);
        }
      }

      public override string ToString() {
        return QueryString;
      }

      /// <summary>
      /// Reads the flags and the base collection directly, without refreshing from the master or
      /// parsing.
      /// </summary>
      public bool IsEmpty {
        get {
          return (((IsValidQueryString) && (String.IsNullOrEmpty(_QueryString))) ||
            ((IsValidParsedParams) && (base.Count == 0)));
        }
      }

      /// <summary>
      /// Joins name=value pairs with '&amp;' and does no URL encoding. For example, the pairs a=1
      /// and b=2 give "a=1&amp;b=2". A name added twice comes back from NameValueCollection.Get as
      /// comma-joined values, for example "a=1,2".
      /// </summary>
      private void Assemble() {
        StringBuilder sb = new StringBuilder("");
        for (int i = 0; i < Count; i++) {
          if ((i > 0)) sb.Append("&");
          sb.Append(base.GetKey(i));
          sb.Append("=");
          sb.Append(base.Get(i));
        }
        _QueryString = sb.ToString();
        IsValidQueryString = true;
      }

      /// <summary>
      /// Splits on '&amp;' and divides each piece at "=" with StringUtils.Divide. Every piece is
      /// added, so repeated names collect several values under one key.
      /// </summary>
      private void ParseQueryString() {
        base.Clear();
        if (!String.IsNullOrEmpty(_QueryString)) {
          string name; string val; string item;
          string[] tupples = _QueryString.Split(new char[] { '&' });
          for (int tupple = 0; tupple < tupples.Length; tupple++) {
            item = tupples[tupple];
            StringUtils.Divide(item, "=", true, out name, out val);
            base.Add(name, val);
          }
        }
        IsValidParsedParams = true;
      }

      /// <summary>
      /// Works like the QueryString setter but sends no SlaveChangedNotification, so refreshing
      /// from the master is not reported back to it as a change.
      /// </summary>
      protected void UpdateInstanceContent(string NewValue) {
        if (IsValidParsedParams) {
          base.Clear();
          IsValidParsedParams = string.IsNullOrEmpty(NewValue);
        }
        _QueryString = NewValue;
        IsValid = true;
        IsValidQueryString = true;
      }

      /// <summary>
      /// False when the collection has been changed since _QueryString was last built.
      /// </summary>
      protected bool IsValidQueryString;
      /// <summary>
      /// False when _QueryString holds text that has not yet been parsed into the base collection.
      /// </summary>
      protected bool IsValidParsedParams;
      /// <summary>
      /// False after the master invalidated this instance. Every accessor checks it first and pulls
      /// the master's current value.
      /// </summary>
      protected bool IsValid;
      protected ILazyMaster<string> LazyMaster;

      void ILazySlave.Invalidate() {
        IsValid = false;
      }
}
}
