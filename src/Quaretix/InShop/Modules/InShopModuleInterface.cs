/*
 * Holds the name-value data that shop modules pass around, plus the helper collections built on
 * it. InShopModuleParametersTable is a Hashtable whose lookups go through the comparer given to
 * its constructor. GetValue and TryGetValue read an entry and convert it to a requested type,
 * falling back to a caller-supplied default, while the prefix helpers scan every key to pick out
 * groups of related entries. InshopSelectTable wraps each added value in an InshopSelectTableItem,
 * so lookups by name or by value work on one item shape. InshopSearchTable keeps a list of search
 * conditions, made of InshopSearchTableItem leaves and nested InshopSearchTableOperator groups,
 * and builds filtered copies that drop a constraint or a single value without changing the source.
 * The remaining classes are small containers and exceptions whose ToString appends the stack
 * trace.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{

	//-- parameters table + parsing helper
	/*****************************************************************************/
	public class InShopModuleParametersTable : System.Collections.Hashtable
	{
    /// <summary>
    /// Within this class only Clone and cloneExcept touch this flag, and they just copy it to the
    /// new table; nothing here reads it to change behaviour.
    /// </summary>
    bool _privateCall = false;

    public bool PrivateCall
    {
      get { return _privateCall; }
      set { _privateCall = value; }
    }

		#region constructors
		/// <summary>
		/// All key lookups (Contains, ContainsKey, the indexer, Remove) compare keys through the
		/// comparer passed here. Clone and cloneExcept build through this constructor, so their
		/// copies keep the same key matching.
		/// </summary>
		public InShopModuleParametersTable() : base(new CaseInsensitiveEqualityComparer())
		{
		}
		#endregion

		#region adding valid parameters and clonning
		/// <summary>
		/// Hashtable.Add throws ArgumentException when the key is already present, so code that may
		/// repeat a key should use AddDistinct or Update instead.
		/// </summary>
		public void Add(string key, object value)
		{
			base.Add(key, value);
		}

		/// <summary>
		///  Distinct add that contains key check. 
		///  Use this method to add new params in code. 
		///  This method prevents overwriting existing keys!
		/// 
		/// 2.0.5 new distinct add method
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void AddDistinct(string key, object value)
		{
			if (!ContainsKey(key))
				Add(key, value);
		}
		#endregion

		#region GetValue
		/// <summary>
		/// Shortcut with no fallback key; the four-argument overload holds the conversion rules.
		/// </summary>
		public object GetValue(object key, System.Type type, object defaultvalue)
		{
			return GetValue(key, null, type, defaultvalue);
		}

		/// <summary>
		/// Returns the stored value converted to type, or defaultvalue when the key is missing, the
		/// value is null or the conversion fails. The caller casts the boxed result, so
		/// defaultvalue should already be of the requested type; for Int32, a default that is not a
		/// boxed int makes the (int) casts below throw InvalidCastException.
		/// </summary>
		public object GetValue(object key, object defKey, System.Type type, object defaultvalue)
		{
			// The fallback key is tried only when the primary key is absent altogether; a present
			// key with an unparsable value still resolves to defaultvalue, not to defKey. The
			// recursive call passes null, so the redirect happens at most once.
			if ((defKey != null) && (!base.ContainsKey(key)))
				return GetValue(defKey, null, type, defaultvalue);

			object result = defaultvalue;

			if (this.Contains(key))
			{
				object value = this[key];

				// A stored null yields the default for every target type, before any conversion is
				// attempted.
				if (value == null)
					return defaultvalue;

				// Enum types are recognised by their base type being System.Enum. That is why this
				// branch runs before the TypeCode switch, which would otherwise see only the
				// enum's underlying integer code.
				if (type.BaseType == typeof(Enum))
				{
					if ((value is string) && (string)value == string.Empty)
					{
						result = defaultvalue;                        
					}
					else
					{
						// A boxed int is accepted only when it matches a declared member, whereas
						// Enum.Parse below accepts any numeric text; for example, "99" gives the
						// undeclared value 99 rather than the default.
						if (value is int)
						{
							//must check against defined values before theconversion see fmVotesListing template edit
							if (Enum.IsDefined(type, value))
							{
								result = value;
							}
							else
								result = defaultvalue;
						}
						else
						{
							try
							{
								// Parsing ignores case, so "red" and "RED" resolve to the same
								// member; unknown names throw and fall back to the default.
								result = Enum.Parse(type, value.ToString(), true);
							}
							catch
							{
								result = defaultvalue;
							}
						}
					}
				}
				else
				{
					switch (Type.GetTypeCode(type))
					{
						case TypeCode.Boolean:
							try
							{
								if (value is bool)
									result = (bool)value;
								else
								{
									// Text counts as true for "true" or "on" in any case, or for
									// exactly "1"; any other text, such as "yes" or "0", gives
									// false rather than the default.
									string val = value.ToString();
									result = (val.ToLower().CompareTo("true") == 0 || val.ToLower().CompareTo("on") == 0 || val.CompareTo("1") == 0);
								}

							}
							catch
							{
								result = defaultvalue;
							}
							break;
						case TypeCode.Byte:
							try
							{
								result = Convert.ToByte(value);
							}
							catch
							{
								result = defaultvalue;
							}
							break;
						case TypeCode.DateTime:
							try
							{
								result = Convert.ToDateTime(value);
							}
							catch
							{
								result = defaultvalue;
							}
							break;
						case TypeCode.Double:
							// A stored double is returned directly, skipping text parsing.
							if (value is double)
								return (double)value;

							string valText = value.ToString();

							// Text that contains a dot is parsed with en-US number rules, where
							// the dot is the decimal separator; otherwise the current culture
							// decides. So "2.5" always gives 2.5, while "2,5" depends on the
							// server culture.
							System.Globalization.CultureInfo cultureInfo = (valText.Contains(".")) ? new System.Globalization.CultureInfo("en-US") : System.Globalization.CultureInfo.CurrentCulture;

							System.Globalization.NumberFormatInfo dNfo = cultureInfo.NumberFormat;

							double retVal;
							// The styles allow surrounding spaces, a leading sign, a decimal
							// point, group separators and an exponent, so " -1.5e3 " gives -1500;
							// currency symbols and parentheses are rejected.
							if (double.TryParse(valText, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, dNfo, out retVal))
								result = retVal;
							else
							{
								//fallback back to default value - formated correctly and then to 0
								if (defaultvalue is double)
									result = (double)defaultvalue;
								else
								{
									// A default that is not a double is parsed with the same
									// culture as the value, and if that also fails the result is
									// 0.0, so this case always yields a double.
									if (double.TryParse(defaultvalue.ToString(), System.Globalization.NumberStyles.Any, dNfo, out retVal))
										result = retVal;
									else
										result = 0.0;
								}
							}
							break;
						case TypeCode.Int32:
							// An int returns at once. An empty string takes the default without
							// calling Convert, which would throw FormatException on it.
							if (value is int)
								return (int)value;

							if (value is string && (string)value == string.Empty)
								return (int)defaultvalue;

							try
							{
								// Convert accepts numeric types and numeric text; text such as
								// "12a", or a number outside the Int32 range, lands in the catch
								// and gives the default.
								result = Convert.ToInt32(value);
							}
							catch
							{
								result = (int)defaultvalue;
							}
							break;
						case TypeCode.Int64:
							// Convert.ToInt64 throws on empty or non-numeric text, so such values
							// reach the fallback below.
							try
							{
								result = Convert.ToInt64(value);
							}
							catch
							{
								// The fallback converts the default, so the result is an Int64.
								result = Convert.ToInt64(defaultvalue);
							}
							break;
						case TypeCode.String:
							// A non-string value goes through Convert.ToString, which uses the
							// value's own formatting; for example, a boxed 5 becomes "5".
							if (value is string)
								result = (string)value;
							else
							{
								try
								{
									result = Convert.ToString(value);
								}
								catch
								{
									result = defaultvalue.ToString();
								}
							}
							break;
						case TypeCode.UInt32:
							// Negative numbers overflow UInt32 and fall back to the default, which
							// is returned as given, not converted to UInt32.
							try
							{
								result = Convert.ToUInt32(value);
							}
							catch
							{
								result = defaultvalue;
							}
							break;
						default:
							// Types with no case here, such as Decimal, Single or Int16, get the
							// stored object back unconverted, so the caller's cast must match what
							// was stored.
							try
							{
								result = this[key];
							}
							catch
							{
								result = defaultvalue;
							}
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Uses the same conversions as GetValue but reports through its return value: false when
		/// the key is absent or a conversion threw, with result set to defaultvalue. There is no
		/// fallback key. Boolean accepts only "true" (any case) and "1", not "on". Enums always go
		/// through Enum.Parse, so an int is not checked against the declared members.
		/// </summary>
		public bool TryGetValue(object key, System.Type type, object defaultvalue, out object result)
		{
			bool retVal = true;

			if (this.Contains(key))
			{
				if (type.BaseType == typeof(Enum))
				{
					try
					{
						result = Enum.Parse(type, this[key].ToString(), true);
					}
					catch
					{
						result = defaultvalue;
						retVal = false;
					}
				}
				else
				{
					switch (Type.GetTypeCode(type))
					{
						case TypeCode.Boolean:
							try
							{
								result = (this[key].ToString().ToLower().CompareTo("true") == 0 || this[key].ToString().CompareTo("1") == 0);
							}
							catch
							{
								result = defaultvalue;
								retVal = false;
							}
							break;
						case TypeCode.Byte:
							try
							{
								result = Convert.ToByte(this[key]);
							}
							catch
							{
								result = defaultvalue;
								retVal = false;
							}
							break;
						case TypeCode.DateTime:
							try
							{
								result = Convert.ToDateTime(this[key]);
							}
							catch
							{
								result = defaultvalue;
								retVal = false;
							}
							break;
						case TypeCode.Double:
							string valText = this[key].ToString();

							System.Globalization.CultureInfo cultureInfo = (valText.Contains(".")) ? new System.Globalization.CultureInfo("en-US") : System.Globalization.CultureInfo.CurrentCulture;

							System.Globalization.NumberFormatInfo dNfo = cultureInfo.NumberFormat;

							double parsedVal;
							// Unlike the other cases, a parse failure here leaves retVal true:
							// result becomes the parsed default or 0.0 and the method still
							// returns true.
							if (double.TryParse(valText, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, dNfo, out parsedVal))
								result = parsedVal;
							else
							{
								//fallback back to default value - formated correctly and then to 0
								if (double.TryParse(defaultvalue.ToString(), System.Globalization.NumberStyles.Any, dNfo, out parsedVal))
									result = parsedVal;
								else
									result = 0.0;
							}
							break;
						case TypeCode.Int32:
							try
							{
								result = Convert.ToInt32(this[key]);
							}
							catch
							{
								result = (int)defaultvalue;
								retVal = false;
							}
							break;
						case TypeCode.String:
							try
							{
								result = Convert.ToString(this[key]);
							}
							catch
							{
								result = defaultvalue.ToString();
								retVal = false;
							}
							break;
						case TypeCode.UInt32:
							try
							{
								result = Convert.ToUInt32(this[key]);
							}
							catch
							{
								result = defaultvalue;
								retVal = false;
							}
							break;
						default:
							// Unhandled types return the stored object as is and count as success.
							result = this[key];
							break;
					}
				}
			}
			else
			{
				// A missing key gives the default and reports false.
				result = defaultvalue;
				retVal = false;
			}

			return retVal;
		}
		#endregion

		#region overloaded methods
		/// <summary>
		/// Determines whether table contains parameter key.
		/// </summary>
		/// <returns></returns>
		public bool ContainsKey(string key)
		{
			return base.ContainsKey(key);
		}

		/// <summary>
		/// Removes parameter key from table.
		/// </summary>
		public void Remove(string key)
		{
			base.Remove(key);
		}

		/// <summary>
		/// Joins the entries as key=value pairs separated by &amp;, so {a:1, b:x} gives
		/// "a=1&amp;b=x". Pair order follows Hashtable enumeration, which is not guaranteed to
		/// match insertion order, and keys and values are not escaped.
		/// </summary>
		public override string ToString()
		{
			string sResult = string.Empty;
			string sValue;

			foreach (string sKey in Keys)
			{
				sValue = this[sKey].ToString();

				if (!string.IsNullOrEmpty(sResult))
					sResult += "&";

				sResult += sKey + "=" + sValue;
			}
			return sResult;
		}

		/// <summary>
		/// primarne slouzi pro zjisteni hodnoty definoval-e uzivatel ve sve sablone prislusny parametr
		/// </summary>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public bool IsDefined(string key, object defaultValue)
		{
			// True when the key exists and its value's text differs from defaultValue's text
			// ignoring case, so a stored "Yes" against the default "yes" counts as not defined.
			// With a null default, any non-null stored value counts as defined.
			bool result = false;

			if (this.Contains(key))
			{
				if (defaultValue == null)
				{
					if (this[key] != null)
						result = true;
				}
				else if (!this[key].ToString().Equals(defaultValue.ToString(), StringComparison.OrdinalIgnoreCase))
					result = true;
			}

			return result;
		}

		/// <summary>
		/// Works like IsDefined but trims the stored text before comparing, so " 0 " against the
		/// default 0 counts as not defined; the default itself is not trimmed.
		/// </summary>
		public bool IsDefinedEx(string key, object defaultValue)
		{
			bool result = false;

			if (this.Contains(key))
			{
				if (defaultValue == null)
				{
					if (this[key] != null)
						result = true;
				}
				else if (!this[key].ToString().Trim().Equals(defaultValue.ToString(), StringComparison.OrdinalIgnoreCase))
					result = true;
			}

			return result;
		}

		/// <summary>
		/// primarne slouzi pro zjisteni hodnoty definoval-e uzivatel ve sve sablone prislusny parametr
		/// </summary>
		/// <param name="keyPrefix"></param>
		/// <returns></returns>
		public bool IsAnyDefined(string keyPrefix)
		{
			// True as soon as any key starts with keyPrefix, ignoring case; values are not
			// examined.
			bool result = false;

			foreach (DictionaryEntry item in this)
			{
				if (item.Key.ToString().StartsWith(keyPrefix, StringComparison.OrdinalIgnoreCase))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Adds a value test: the key must start with keyPrefix (ignoring case) and the value's
		/// text must differ from the default's text by exact ordinal comparison, so "On" and "on"
		/// count as different here.
		/// </summary>
		public bool IsAnyDefined(string keyPrefix, object defaultValue)
		{
			bool result = false;

			foreach (DictionaryEntry item in this)
			{
				if (item.Key.ToString().StartsWith(keyPrefix, StringComparison.OrdinalIgnoreCase) && !item.Value.ToString().Equals(defaultValue.ToString()))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Works like IsAnyDefined with a default, with four differences: values are trimmed, a
		/// null value counts as empty text, the value comparison ignores case, and keys named in
		/// exceptList are skipped. exceptList is split on ';', so "sortby;page" skips those two
		/// keys whatever their values.
		/// </summary>
		public bool IsAnyDefinedExcept(string keyPrefix, object defaultValue, string exceptList)
		{
			bool result = false;

			string key;
			string val;
			string defVal = defaultValue.ToString().Trim();
			string[] excptArray = exceptList.Split(';');

			foreach (DictionaryEntry item in this)
			{
				key = item.Key.ToString();
				val = (item.Value == null) ? string.Empty : item.Value.ToString().Trim();

				if (key.StartsWith(keyPrefix, StringComparison.OrdinalIgnoreCase) && !(val.Equals(defVal, StringComparison.OrdinalIgnoreCase)) && !IsInList(item.Key.ToString(), excptArray))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Matches the whole key against each list entry, ignoring case; the empty entry left by a
		/// trailing ';' matches only an empty key.
		/// </summary>
		private bool IsInList(string key, string[] array)
		{
			bool result = false;

			foreach (string item in array)
			{
				if (String.Compare(key, item, true) == 0)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Equality is a case-insensitive match of the two ToString forms, so obj may be any object
		/// whose text renders the same pairs. Two tables with equal entries can still compare
		/// unequal if enumeration lists them in different orders.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (ToString().ToLower().CompareTo(obj.ToString().ToLower()) == 0);
		}

		public bool HasKeyPrefix(string prefix)
		{
			// Unlike the other prefix helpers, this one calls StartsWith without a comparison
			// option, so the match is case-sensitive and culture-aware.
			bool result = false;

			foreach (DictionaryEntry item in this)
				if (item.Key.ToString().StartsWith(prefix))
				{
					result = true;
					break;
				}

			return result;
		}

    /// <summary>
    /// Finds parameters tagged with the prefix and get its values as strings
    /// </summary>
    /// <param name="prefix">prefix</param>
    /// <returns></returns>
		public ArrayList GetValuesWithKeyPrefix(string prefix)
		{
			// Returns null, not an empty list, when no matching key has non-empty text; otherwise
			// returns the values as strings, sorted by ArrayList's default comparer.
			ArrayList result = null;
			string val;

			foreach (DictionaryEntry item in this)
			{
				if (item.Key.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					val = item.Value.ToString();
					if (val != string.Empty)
					{
						if (result == null)
							result = new ArrayList();

						result.Add(item.Value.ToString());
					}
				}
			}

			if (result != null)
				result.Sort();

			return result;
		}

    /// <summary>
    /// Finds parameters tagged with the prefix and get its values along with the key as hashtable with key
    /// </summary>
    /// <param name="prefix">prefix</param>
    /// <returns></returns>
		public Hashtable GetParamsWithKeyPrefix(string prefix)
		{
			// The result is a plain Hashtable with default key comparison, so string lookups in it
			// are case-sensitive even though keys were matched here ignoring case.
			Hashtable result = new Hashtable();

			foreach (DictionaryEntry item in this)
			{
				if (item.Key.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					result.Add(item.Key, item.Value);
			}

			return result;
		}

    /// <summary>
    /// get parameters with prefix and they order number as a sorted ArrayList
    /// </summary>
    /// <param name="prefix">prefix</param>
    public ArrayList GetSortParamsWithKeyPrefix(string prefix)
    {
      //pomocna kolekce pro sortovani
      ArrayList helperTable = new ArrayList();

      foreach (DictionaryEntry item in this)
      {
        if (item.Key.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
          helperTable.Add(item);
      }

      // Entries are ordered by key text, not by any number inside the key, so img1, img10, img2
      // come out in that order; only the values are returned, in the same order.
      helperTable.Sort(new DictionaryComparer());

      ArrayList resultTable = new ArrayList();
      for (int i = 0; i < helperTable.Count; i++)
      {
        resultTable.Add(((DictionaryEntry)helperTable[i]).Value);
      }

      return resultTable;
    }

		/// <summary>
		/// Returns the entries whose keys start with prefix (ignoring case) in a new plain
		/// Hashtable and, when asked, removes them from this table.
		/// </summary>
		public Hashtable GetAndRemoveParamsWithKeyPrefix(string prefix, bool removeFromOriginalTable)
		{
			Hashtable result = new Hashtable();

      // The entries are copied to an array first because removing from a Hashtable while
      // enumerating it makes the enumerator throw; with removeFromOriginalTable false the table is
      // left unchanged.
      DictionaryEntry[] dictItems = new DictionaryEntry[this.Count];

      this.CopyTo(dictItems, 0);

      foreach (DictionaryEntry item in dictItems)
			{
        if (item.Key.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					result.Add(item.Key, item.Value);

					if (removeFromOriginalTable)
						Remove(item.Key);
				}
			}

			return result;
		}
		
		/// <summary>
		/// Overwrites an existing key or adds a new one, so unlike Add it does not throw for a key
		/// that is already present.
		/// </summary>
		public void Update(object key, object value)
		{
			if (base.ContainsKey(key))
				this[key] = value;
			else
				base.Add(key, value);
		}

		/* normally base class has a method Clone implemented which works fine except the fact the behaviour during clonning is handled by base.Clonne */
		public override object Clone()
		{
			// Copies the entries one by one into a fresh table, so the copy uses this class's
			// constructor and comparer. Only references are copied, so a mutable value changed
			// through one table changes in both.
			InShopModuleParametersTable result = new InShopModuleParametersTable();

        result.PrivateCall = PrivateCall;

			IDictionaryEnumerator e = this.GetEnumerator();
			while (e.MoveNext())
			{
				result[e.Key] = e.Value;
			}			
			return result;
		}

    public InShopModuleParametersTable cloneExcept(string[] except, bool omitEmpty)
    {
      // Copies every entry except keys named in except (compared ignoring case). With omitEmpty,
      // it also leaves out values that are null, an empty string, Int32.MinValue or the text of
      // Int32.MinValue. PrivateCall is carried over, and values are shared as in Clone.
      InShopModuleParametersTable result = new InShopModuleParametersTable();

        result.PrivateCall = PrivateCall;

      object val;
      bool allowed;

      foreach (string key in this.Keys)
      {
        allowed = true;

        //check the except list
        if (except != null)
          allowed = !Array.Exists<string>(except, item => (string.Compare(key.ToLower(), item, true) == 0));

        if (allowed)
        {
          val = this[key];

          //check if value is omitted
          if (omitEmpty)
          {
            if (val == null)
              allowed = false;
            else if (val is int && (int)val == Int32.MinValue)
              allowed = false;
            else if (val is string && (string)val == string.Empty)
              allowed = false;
            else if (val is string && (string)val == Int32.MinValue.ToString())
              allowed = false;
          }

          if (allowed)
            //perform the clone
            result.Add(key, val);
        }
      }

      return result;
    }

		public string GetAttribute(string name)
		{
			// Attributes are read only when the HasAttributes entry converts to true. Any cast
			// failure, such as the Attributes entry holding another type, returns null instead of
			// throwing.
			bool hasAttributes = (bool)GetValue("HasAttributes", typeof(bool), false);

			if (hasAttributes)
			{
				try
				{
					System.Web.UI.AttributeCollection attributes = (System.Web.UI.AttributeCollection)this["Attributes"];

					if (attributes != null)
					{
						return attributes[name];
					}
				}
				catch
				{
					return null;
				}
			}

			return null;
		}

    public void Add(InShopModuleParametersTable items, bool update)
    {
      // Merges items into this table: new keys are added, and existing keys are overwritten only
      // when update is true; a null items does nothing.
      if (items != null)
      {
        foreach (string key in items.Keys)
        {
          if (!ContainsKey(key))
            Add(key, items[key]);
          else
            if (update)
              this[key] = items[key];
        }
      }
    }

		#endregion

    /// <summary>
    /// Orders DictionaryEntry objects by their keys' text with String.Compare, which is
    /// case-sensitive and culture-aware. Any element that is not a DictionaryEntry makes the cast
    /// throw InvalidCastException.
    /// </summary>
    private class DictionaryComparer : IComparer
    {
      int IComparer.Compare(Object x, Object y)
      {
        return String.Compare(((DictionaryEntry)x).Key.ToString(), ((DictionaryEntry)y).Key.ToString());
      }
    }
	}


	//-- select table + helper Item
	/*****************************************************************************/
	public class InshopSelectTableItem
	{
		/// <summary>
		/// Name can be changed after construction, but Value is set only by the constructors.
		/// </summary>
		private object name;
		private object value;
		public object Name { get { return name; } set { name = value; } }
		public object Value { get { return value; } }

		private bool isselected = false;
		public bool IsSelected { get { return isselected; } set { isselected = value; } }

		/// <summary>
		/// Stays Int32.MinValue unless the four-argument constructor supplies a count.
		/// </summary>
		private int itemsCount = Int32.MinValue;
		public int ItemsCount { get { return itemsCount; } set { itemsCount = value; } }

    public InshopSelectTableItem(object objName, object objValue)
		{
			name = objName;
			value = objValue;
			isselected = false;
		}
		public InshopSelectTableItem(object objName, object objValue, bool bitSelected)
		{
			name = objName;
			value = objValue;
			isselected = bitSelected;
		}

		public InshopSelectTableItem(object objName, object objValue, int itemsCount, bool bitSelected)
		{
			name = objName;
			value = objValue;
			isselected = bitSelected;
			this.itemsCount = itemsCount;
		}
	}

	/// <summary>
	/// Each Add and Insert overload here wraps its arguments in an InshopSelectTableItem, so the
	/// typed indexer can cast the elements they add. The one-value overloads use the value as both
	/// name and value.
	/// </summary>
	public class InshopSelectTable : System.Collections.ArrayList
	{
		public override int Add(object value)
		{
			return base.Add(new InshopSelectTableItem(value, value));
		}
		public int Add(object name, object value)
		{
			return base.Add(new InshopSelectTableItem(name, value));
		}
		public int Add(object value, bool selected)
		{
			return base.Add(new InshopSelectTableItem(value, value, selected));
		}
		public int Add(object name, object value, bool selected)
		{
			return base.Add(new InshopSelectTableItem(name, value, selected));
		}

		public int Add(object name, object value, int itemsCount, bool selected)
		{
			return base.Add(new InshopSelectTableItem(name, value, itemsCount, selected));
		}

		public override void Insert(int index, object value)
		{
			base.Insert(index, new InshopSelectTableItem(value, value));
		}
		public void Insert(int index, object name, object value)
		{
			base.Insert(index, new InshopSelectTableItem(name, value));
		}

		/// <summary>
		/// Hides the object indexer with a typed one; the setter stores the given item unchanged.
		/// </summary>
		public new InshopSelectTableItem this[int index]
		{
			get { return (InshopSelectTableItem)base[index]; }
			set { base[index] = value; }
		}
		/// <summary>
		/// Returns the index of the first item whose Name text matches ignoring case, or -1; a null
		/// or empty name returns -1 at once. A string argument binds to this overload and searches
		/// names, while any other argument type goes to GetIndex(object) and searches values.
		/// </summary>
		public int GetIndex(string name)
		{
			int returnIndex = -1;
			if (name != null && name.ToString() != string.Empty)
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (name.ToLower().CompareTo(this[i].Name.ToString().ToLower()) == 0)
					{
						returnIndex = i;
						break; //prohodi se
					}
				}
			}
			return returnIndex;
		}
		/// <summary>
		/// Compares value's text with each item's Value text ignoring case, so the value 5 matches
		/// an item whose Value is "5"; returns the first match or -1.
		/// </summary>
		public int GetIndex(object value)
		{
			int returnIndex = -1;
			if (value != null)
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (value.ToString().ToLower().CompareTo(this[i].Value.ToString().ToLower()) == 0)
					{
						returnIndex = i;
						break; //prohodi se
					}
				}//end for
			}
			return returnIndex;
		}

		/// <summary>
		/// SelIndex, Mode and ListStyle are stored as set; nothing in this class reads them.
		/// </summary>
		public int SelIndex
		{
			get { return _SelIndex; }
			set { _SelIndex = value; }
		}
		private int _SelIndex;
		public short Mode
		{
			get { return _Mode; }
			set { _Mode = value; }
		}
		private short _Mode;

		public EnumListStyle ListStyle
		{
			get { return _ListStyle; }
			set { _ListStyle = value; }
		}
		private EnumListStyle _ListStyle;
	}

	/*****************************************************************************/
	public class InshopSearchTableItem
	{
		/// <summary>
		/// Leaves Constraints and Phrases null; only subclasses such as InshopSearchTableOperator
		/// build through it.
		/// </summary>
		protected InshopSearchTableItem() { }

		private System.Collections.ArrayList constraints; //nazvy polozek ke ktere se btyka, (kdyz chci se btykat k descriptionu, tak se tam da dve polozky constraint description a subject constraing subject), na toto se nekouka, je to same jako u createsql (createsql takhle nemuze pracovat, protoze z neho se to volat nemuze, primo u nej jsou sloupce)
		public System.Collections.ArrayList Constraints { get { return constraints; } }

		private System.Collections.ArrayList phrases; //fraze do searchformu, 1.hledany vyraz 2.AND/OR 3.hledany vyraz atd...
		public System.Collections.ArrayList Phrases { get { return phrases; } }

		private int intOperator;
		public int Operator { get { return intOperator; } set { intOperator = value; } }

		public InshopSearchTableItem(System.Collections.ArrayList arrConstr, System.Collections.ArrayList arrPhr, int intOprtr)
		{
			constraints = arrConstr;
			phrases = arrPhr;
			intOperator = intOprtr;
		}

		/// <summary>
		/// Matches a constraint name ignoring case; an item with a null Constraints list has no
		/// constraints.
		/// </summary>
		public virtual bool HasConstraint(string constraintName)
		{
			if (this.Constraints != null)
			{
				foreach (string constraint in this.Constraints)
					if (constraint.ToLower() == constraintName.ToLower())
						return true;
			}

			return false;
		}

		/// <summary>
		/// The clone shares the Constraints and Phrases lists with this item, so a change to either
		/// list shows through both items.
		/// </summary>
		public virtual InshopSearchTableItem Clone()
		{
			InshopSearchTableItem retVal = new InshopSearchTableItem(this.Constraints, this.Phrases, this.Operator);

			return retVal;
		}

		/// <summary>
		/// A phrase matches by Equals or by equal ToString text, so the int 7 matches the phrase
		/// "7"; a null value never matches.
		/// </summary>
		public bool HasValue(object value)
		{
			foreach (object ph in this.Phrases)
			{
				if (value != null && ph != null && (ph.Equals(value) || ph.ToString() == value.ToString()))
					return true;
			}

			return false;
		}

		/// <summary>
		/// When this item has the constraint, returns a copy without the phrases equal to value, or
		/// null when nothing, or only a lone AND/OR, would remain. Trace with value "lcd": phrases
		/// [lcd, OR, led] become [OR, led] and are kept; [lcd] and [lcd, OR] give null; [led] is
		/// kept. Items without the constraint come back as a copy sharing both lists.
		/// </summary>
		public virtual InshopSearchTableItem CloneExcept(string constraint, object value)
		{
			// retVal shares the Phrases list with this item until a filtered copy replaces it
			// below.
			InshopSearchTableItem retVal = new InshopSearchTableItem(this.Constraints, this.Phrases, this.Operator);

			bool hasValue = false;

			if (retVal.HasConstraint(constraint))
			{
				System.Collections.Generic.List<object> newItems = new System.Collections.Generic.List<object>();

				foreach (object ph in retVal.Phrases)
				{
					if (ph != null && (ph.Equals(value) || ph.ToString() == value.ToString()))
					{
						if (retVal.Phrases.Count == 1)
							hasValue = true;
					}
					else //neni dana value
						newItems.Add(ph);
				}

				// A single remaining AND or OR has no expression left to join, so it counts as
				// empty and the item is dropped.
				if (newItems.Count > 1 || newItems.Count == 1 && newItems[0].ToString() != "OR" && newItems[0].ToString() != "AND") //je to podminka
				{
					retVal = new InshopSearchTableItem(this.Constraints, new System.Collections.ArrayList(newItems), this.Operator);
				}
				else
					hasValue = true;
			}

			if (!hasValue)
				return retVal;

			return null;
		}

	}

	/// <summary>
	/// Groups child conditions under a BindOperator string. Its own Constraints stay null, so every
	/// constraint test is answered by the children.
	/// </summary>
	public class InshopSearchTableOperator : InshopSearchTableItem
	{
		private string bindOperator;
		private System.Collections.Generic.List<InshopSearchTableItem> items;

		public InshopSearchTableOperator(string bindOperator)
			: base()
		{
			this.BindOperator = bindOperator;
			this.Items = new System.Collections.Generic.List<InshopSearchTableItem>();
		}

		public string BindOperator { get { return bindOperator; } set { bindOperator = value; } }
		public System.Collections.Generic.List<InshopSearchTableItem> Items { get { return items; } set { items = value; } }

    public override bool HasConstraint(string constraintName)
    {
      // Checks its own list first and then recurses into the children, so a match at any depth
      // counts.
      if (base.HasConstraint(constraintName))
        return true;
      else
      {
        if (this.Items != null)
        {
          foreach (InshopSearchTableItem item in this.Items)
            if (item.HasConstraint(constraintName))
              return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Clones the children through their own Clone, so nested operators are copied recursively
    /// while leaf clones still share their lists.
    /// </summary>
    public override InshopSearchTableItem Clone()
    {
      InshopSearchTableOperator retVal = new InshopSearchTableOperator(this.BindOperator);

      InshopSearchTableItem newItem;

      foreach (InshopSearchTableItem item in this.Items)
      {
        newItem = item.Clone();

        retVal.Items.Add(newItem);
      }

      return retVal;
    }

    /// <summary>
    /// Applies the value filter to every child and drops children that come back null. An operator
    /// left with no children returns null, so its parent drops it as well.
    /// </summary>
    public override InshopSearchTableItem CloneExcept(string constraint, object value)
    {
      InshopSearchTableOperator retVal = new InshopSearchTableOperator(this.BindOperator);

      InshopSearchTableItem cloned;

      foreach (InshopSearchTableItem item in this.Items)
      {
        cloned = item.CloneExcept(constraint, value);

        if (cloned != null)
          retVal.Items.Add(cloned);
      }

      if (retVal.Items.Count > 0)
        return retVal;

      return null;
    }

    /// <summary>
    /// Walks down to the first leaf holding the constraint, following the first matching child at
    /// each level; returns null when no child has it.
    /// </summary>
    internal InshopSearchTableItem FindConstraint(string constraintName)
    {
      foreach (InshopSearchTableItem item in this.Items)
      {
        if (item.HasConstraint(constraintName))
        {
          if (item is InshopSearchTableOperator)
          {
            return (item as InshopSearchTableOperator).FindConstraint(constraintName);
          }

          return item;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the operator that directly contains the first leaf with the constraint, descending
    /// through nested operators on the way.
    /// </summary>
    internal InshopSearchTableItem FindConstraintParent(string constraintName)
    {
      foreach (InshopSearchTableItem item in this.Items)
      {
        if (item.HasConstraint(constraintName))
        {
          if (item is InshopSearchTableOperator)
          {
            return (item as InshopSearchTableOperator).FindConstraintParent(constraintName);
          }

          return this;
        }
      }

      return null;
    }

    /// <summary>
    /// Removes every leaf that carries the constraint, recursing into nested operators and dropping
    /// any that end up empty; returns null when nothing is left. A null or empty constraint keeps
    /// and clones every child.
    /// </summary>
    internal InshopSearchTableItem CloneExcept(string constraint)
    {
      InshopSearchTableOperator retVal = new InshopSearchTableOperator(this.BindOperator);

      bool add;

      InshopSearchTableItem cloned;

      foreach (InshopSearchTableItem item in this.Items)
      {
        add = true;

        cloned = null;

        if (!string.IsNullOrEmpty(constraint))
        {
          if (item.HasConstraint(constraint))
          {
            if (item is InshopSearchTableOperator)
            {
              cloned = (item as InshopSearchTableOperator).CloneExcept(constraint);

              if (cloned == null || (cloned as InshopSearchTableOperator).Items.Count == 0)
                add = false;
            }
            else
              add = false;
          }
        }

        if (add)
        {
          if (cloned == null)
            cloned = item.Clone();

          retVal.Items.Add(cloned);
        }
      }

      if (retVal.Items.Count == 0)
        retVal = null;

      return retVal;
    }
	}

	/*****************************************************************************/
	public class InshopSearchTable : System.Collections.IEnumerable
	{
		/// <summary>
		/// Holds the top-level conditions in order; the items are enumerated only through the
		/// explicit IEnumerable implementation.
		/// </summary>
		private System.Collections.ArrayList list = new System.Collections.ArrayList();
		
		public bool IsEmpty { get { return (this.list.Count == 0); } }

		public int Add(InshopSearchTableItem item)
		{
			return this.list.Add(item);
		}

		public InshopSearchTableItem this[int index]
		{
			get { return (InshopSearchTableItem)list[index]; }
			set { list[index] = value; }
		}

		/// <summary>
		/// posledni filtrovani (uzivatel do toho nema prave sahat)
		/// </summary>
		/// <returns></returns>
		public InshopSearchTable Clone()
		{
			// A null constraint matches nothing, so every item is cloned.
			return CloneExcept(null);
		}

		public InshopSearchTable CloneExcept(string constraint)
		{
			// Drops top-level leaves that have the constraint, replaces operators containing it
			// with filtered copies (dropped when empty), and clones every other item.
			InshopSearchTable retVal = new InshopSearchTable();

			bool add;

			InshopSearchTableItem cloned;

			foreach (InshopSearchTableItem item in this)
			{
				add = true;

				cloned = null;

				if (!string.IsNullOrEmpty(constraint))
				{
					if (item.HasConstraint(constraint))
					{
						if (item is InshopSearchTableOperator)
						{
							cloned = (item as InshopSearchTableOperator).CloneExcept(constraint);

							if (cloned == null)
								add = false;
						}
						else
							add = false;
					}
				}

				if (add)
				{
					if (cloned == null)
						cloned = item.Clone();

					retVal.Add(cloned);
				}
			}
			
			return retVal;
		}

		/// <summary>
		/// Param Constraint - Filtrovani z param tabulek => z parametru druhu mediatype byli odflitrovany hodnoty  mediatype1=lcd
		/// 									 Value			- Filtrovani z param tabulek => do parametru druhu mediatype nebude pridana hodnota lcd (jelikoz uz je hodnotou filtrovana)
		/// </summary>
		/// <param name="constraint"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public InshopSearchTable CloneExcept(string constraint, object value)
		{
			// Hands each item to its own CloneExcept(constraint, value) and keeps the non-null
			// results, so only the matching value disappears while the other phrases of the same
			// condition stay.
			InshopSearchTable retVal = new InshopSearchTable();

			bool add;

			InshopSearchTableItem cloned;

			foreach (InshopSearchTableItem item in this)
			{
				add = true;

				cloned = item.CloneExcept(constraint, value);

				add = (cloned != null);

				if (add)
				{
					retVal.Add(cloned);
				}
			}

			return retVal;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

    public InshopSearchTable CloneExceptParam(int propertyid, string constraintValue)
    {
      // Treats the list as pairs (i, i+1) and keeps only pairs whose first item has the propertyid
      // constraint; a trailing unpaired item is ignored. In each pair whose first item has the
      // value propertyid, phrases whose text equals constraintValue exactly are removed from the
      // second item. With propertyid 7 and constraintValue "lcd", [lcd, OR, led] becomes [OR,
      // led], while [lcd] drops the whole pair. Other kept pairs are copied with shared lists.
      InshopSearchTable retVal = new InshopSearchTable();

      for (int i = 0; i < this.list.Count - 1; i+=2)
      {
        InshopSearchTableItem first = this[i];

        InshopSearchTableItem second = this[i + 1];

        if (first.HasConstraint("propertyid"))
        {
          InshopSearchTableItem firstClone = new InshopSearchTableItem(first.Constraints, first.Phrases, first.Operator);
          InshopSearchTableItem secondClone = null;

          if (first.HasValue(propertyid))
          {
            if (second.HasValue(constraintValue))
            {
              System.Collections.ArrayList filteredPhrases = new System.Collections.ArrayList();

              foreach (object item in second.Phrases)
              {
                if (!item.ToString().Equals(constraintValue))
                  filteredPhrases.Add(item);
              }

              if (filteredPhrases.Count > 1 || (filteredPhrases.Count == 1 && filteredPhrases[0].ToString() != "AND" && filteredPhrases[0].ToString() != "OR"))
                secondClone = new InshopSearchTableItem(second.Constraints, filteredPhrases, second.Operator);
            }
            else
              secondClone = new InshopSearchTableItem(second.Constraints, second.Phrases, second.Operator);

            if (secondClone != null)
            {
              retVal.Add(firstClone);
              retVal.Add(secondClone);
            }
          }
          else
          {
            retVal.Add(firstClone);

            secondClone = new InshopSearchTableItem(second.Constraints, second.Phrases, second.Operator);

            retVal.Add(secondClone);
          }
        }
      }

      return retVal;
    }

    public bool HasConstraint(string constraintName)
    {
      // True when any top-level item has the constraint, including nested operators through their
      // own HasConstraint.
      foreach (InshopSearchTableItem item in this)
      {
        if (item.HasConstraint(constraintName))
          return true;
      }

      return false;
    }

    public InshopSearchTableItem FindConstraint(string constraintName)
    {
      // Returns the first top-level leaf with the constraint, or the leaf found inside the first
      // operator that contains it.
      foreach (InshopSearchTableItem item in this)
      {
        if (item.HasConstraint(constraintName))
        {
          if (item is InshopSearchTableOperator)
          {
            InshopSearchTableOperator oper = item as InshopSearchTableOperator;

            return oper.FindConstraint(constraintName);
          }

          return item;
        }
      }
      
      return null;
    }

    public InshopSearchTableItem FindConstraintParent(string constraintName)
    {
      // Only operators are considered, so a constraint held only by a top-level leaf yields null
      // here even though FindConstraint finds it.
      foreach (InshopSearchTableItem item in this)
      {
        if ((item is InshopSearchTableOperator) && item.HasConstraint(constraintName))
        {
          InshopSearchTableOperator oper = item as InshopSearchTableOperator;

          return oper.FindConstraintParent(constraintName);
        }
      }

      return null;
    }

	}

	/// <summary>
	/// A plain Hashtable with default key comparison, so string keys are case-sensitive.
	/// </summary>
	public class InShopTextsTable : System.Collections.Hashtable
	{
		public InShopTextsTable()
			: base()
		{
		}
	}

	/// <summary>
	/// An immutable pair of strings, both set once by the constructor.
	/// </summary>
	public class InshopConfigItem
	{
		private string _Type;
		private string _Value;
		public InshopConfigItem(string inType, string inValue)
		{
			_Type	= inType;
			_Value	= inValue;
		}
		public string Type
		{
			get{ return _Type; }
		}
		public string Value
		{
			get{ return _Value; }
		}
	}

	#region InShopImagesTable Class
	/// <summary>
	/// Same shape as InShopTextsTable: a Hashtable with default key comparison.
	/// </summary>
	public class InShopImagesTable : System.Collections.Hashtable
	{
		public InShopImagesTable()
			: base()
		{
		}
	}
	#endregion


	#region Exception Classes

	/// <summary>
	/// Tyto vyjimky je treba umet v command_tag a v command_action zachytit na uzivatelskem rozhrani a ty se pak musi zobrazit
	/// </summary>
	public class EInShopModuleWrongParamTypeException : System.Exception
	{
		/// <summary>
		/// Replaces the default exception text with a fixed message listing the accepted types,
		/// followed by the stack trace; Message itself keeps the default text.
		/// </summary>
		public override string ToString()
		{
			return "Unsupported parameter type!" + Environment.NewLine + Environment.NewLine + "Only this types are allowed:" + Environment.NewLine + "System.String" + Environment.NewLine + "System.Int16" + Environment.NewLine + "System.Int32" + Environment.NewLine + "System.Int64" + Environment.NewLine + "System.Boolean" + Environment.NewLine + "System.Single" + Environment.NewLine + "System.Double" + Environment.NewLine + "System.DateTime" + Environment.NewLine + Environment.NewLine + this.StackTrace;
		}
	}

	public class EInShopModuleCollectionIsNotExists : System.Exception
	{
		/// <summary>
		/// The collection name appears only in ToString; Message is not overridden.
		/// </summary>
		private string collectionName;

		public EInShopModuleCollectionIsNotExists(string collectionName)
		{
			this.collectionName = collectionName;
		}
		public override string ToString()
		{
			return string.Format("Collection '{0}' isn't exists!"
				+ Environment.NewLine + Environment.NewLine
				+ this.StackTrace, collectionName);
		}
	}


	public class EInShopModuleCollectionInvalidCursor : System.Exception
	{
		public override string ToString()
		{
			return "Cursor is out of range! Cursor must be in (0 - collection.count-1) "
				+ Environment.NewLine + Environment.NewLine
				+ this.StackTrace;
		}
	}


	public class EInShopModuleIncorrectTagType : System.Exception
	{
		public override string ToString()
		{
			return "Incorrect tag type!"
				+ Environment.NewLine + Environment.NewLine
				+ this.StackTrace;

		}
	}

	public class EInShopModuleTagIsNotExists : System.Exception
	{
		private string tagName;

		public EInShopModuleTagIsNotExists(string tagName)
		{
			this.tagName = tagName;
		}

		/// <summary>
		/// Message appends the tag name to the base message, so code that reads Message sees the
		/// name as well; ToString uses its own wording.
		/// </summary>
		public override string Message
		{
			get
			{
				return string.Format("{0}. Tag '{1}' isn't exists in database!", base.Message, tagName);
			}
		}

		public override string ToString()
		{
			return string.Format("Tag '{0}' isn't exists in database!"
				+ Environment.NewLine + Environment.NewLine
				+ this.StackTrace, tagName);

		}
	}

	public class EInShopModuleActionIsNotExists : System.Exception
	{
		private string actionName;

		public EInShopModuleActionIsNotExists(string actionName)
		{
			this.actionName = actionName;
		}

		/// <summary>
		/// This is the only exception here that exposes its stored name through a property.
		/// </summary>
		public string ActionName
		{
			get { return actionName; }
		}

		public override string ToString()
		{
			return string.Format("Action '{0}' isn't exists in database!"
				+ Environment.NewLine + Environment.NewLine
				+ this.StackTrace, actionName);

		}
	}

	public class EInShopModuleTagIsDisabled : System.Exception
	{
		/// <summary>
		/// The tag name appears only in ToString; Message keeps the default text.
		/// </summary>
		private string tagName;

		public EInShopModuleTagIsDisabled(string tagName)
		{
			this.tagName = tagName;
		}

		public override string ToString()
		{
			return string.Format("'{0}' tag is disabled!"							 
							+ Environment.NewLine  + Environment.NewLine
							+ this.StackTrace, tagName);

		}
	}

	public class EInShopModuleActionIsDisabled : System.Exception
	{
		/// <summary>
		/// The action name appears only in ToString; Message keeps the default text.
		/// </summary>
		private string actionName;

		public EInShopModuleActionIsDisabled(string actionName)
		{
			this.actionName = actionName;
		}

		public override string ToString()
		{
			return string.Format("'{0}' action is disabled!"
							 + Environment.NewLine  + Environment.NewLine
							+ this.StackTrace, actionName);

		}
	}

	#endregion
}
