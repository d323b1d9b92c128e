/*
 * Parses one line of settings text into a code plus four settings, and reads those settings back
 * by name. The constructor takes the text before the first colon as Code, splits the rest on
 * semicolons, and passes each piece to parseItem. parseItem splits a piece into key and value with
 * splitKeyValue and matches the key case-insensitively; unknown keys are ignored, and a repeated
 * key overwrites the earlier value. GetValue returns the same four fields by case-insensitive
 * name.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
  public class EetProviderSimpleSetting : IInShopItem
  {
    public string Code;
    public bool Active;
    public bool IsTest;
    public bool IsPlayground;
    public string WarningEmail;
   


    public EetProviderSimpleSetting (string line)
    {
      string line2 = line;
      int p = line2.IndexOf (':');
      // A colon at index 0 is not treated as a separator, so Code stays null and the colon remains
      // at the start of the first key. Example: "shop1: active=1; istest=true" sets Code "shop1",
      // Active true and IsTest true.
      if (p > 0)
      {
        this.Code = line2.Substring (0, p);
        this.Code = this.Code.Trim ();
        line2 = line2.Substring (p + 1).Trim ();
      }

      string[] parts = line2.Split (new char[] { ';' });
      foreach (var item in parts)
      {
        parseItem (item);
      }

    }

    private void parseItem (string item)
    {
      var kv = this.splitKeyValue (item);
      // splitKeyValue returns a default pair with a null key when an item has no '=' or starts
      // with '='. This also covers empty items left by a trailing semicolon, so such items are
      // skipped.
      if (string.IsNullOrEmpty (kv.Key))
        return;
      var key = kv.Key;
      var val = kv.Value;
      switch (key.ToLower ())
      {
        case "active":
          this.Active = asBool (val, false);
          break;
        case "istest":
          this.IsTest = asBool (val, false);
          break;
        case "isplayground":
          this.IsPlayground = asBool (val, false);
          break;
        case "warningemail":
          this.WarningEmail = val;
          break;
      }
    }

    private KeyValuePair<string, string> splitKeyValue (string item)
    {
      int p = item.IndexOf ('=');
      if (p > 0)
      {
        string key = item.Substring (0, p).Trim ();
        string val = item.Substring (p + 1).Trim ();
        return new KeyValuePair<string, string> (key, val);
      }
      return new KeyValuePair<string, string> ();
    }

    /// <summary>
    /// Only "1", "true", "0" and "false" are recognised, in any case; anything else, such as "yes",
    /// gives defValue.
    /// </summary>
    private bool asBool (string v, bool defValue)
    {
      if (string.IsNullOrEmpty (v))
        return defValue;
      v = v.ToLower ();
      if (v == "1" || v == "true")
        return true;
      else if (v == "0" || v == "false")
        return false;

      return defValue;
    }

    public object GetValue (string name)
    {
      switch (name.ToLower ())
      {
        case "istest":
          return this.IsTest;
        case "isplayground":
          return this.IsPlayground;
        case "active":
          return this.Active;
        case "warningemail":
          return this.WarningEmail;
      }
      // Any name other than these four returns null instead of throwing.
      return null;
    }
  }
}
