/*
 * Stores preferences as name/value strings and gives typed access to them. The wrapper keeps the
 * very list passed to it, so every setter writes straight into the owner's list. Every read goes
 * through GetSavePreference, which adds an empty entry for an unknown name, so even reading a
 * property can grow the list. Values are written as invariant-culture strings and parsed back with
 * invariant rules; a value that fails to parse gives the getter's fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	public class Preference
	{
		private string _name;
		private string _value;

		public Preference() { }

		public Preference(string name, string value)
		{
			_name = name;
			_value = value;
		}

		[XmlAttribute()]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[XmlAttribute()]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	/// <summary>
	/// Typed access to the preferences of a configuration; connectors derive their own wrappers.
	/// </summary>
	public class PreferenceWraper
	{
		private List<Preference> _preferences;

		public PreferenceWraper(List<Preference> preferenceCollection)
		{
			_preferences = preferenceCollection;
		}

		/// <summary>The preference of that name; it is added (empty) when missing.</summary>
		protected Preference GetSavePreference(string name)
		{
			// Names are compared case-sensitively. Find returns the first match, so when a name is
			// duplicated only its first entry is ever read or written.
			Preference preference = _preferences.Find(delegate(Preference p) { return p.Name == name; });
			if (preference == null)
			{
				// The new entry's empty value fails every parse below, so the typed getters return
				// their fallback for a name never set.
				preference = new Preference(name, string.Empty);
				_preferences.Add(preference);
			}
			return preference;
		}

		protected void SavePreference(string name, object value)
		{
			// Null is stored as an empty string. Other values are formatted with the invariant
			// culture, e.g. true becomes "True" and 1.5 becomes "1.5", whatever the machine's
			// culture.
			GetSavePreference(name).Value = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected bool GetAsBoolean(string name, bool defaultValue)
		{
			bool result;
			// bool.TryParse accepts "True" or "false" in any case, so what SavePreference wrote
			// reads back. "1" or an empty value gives defaultValue.
			return bool.TryParse(GetSavePreference(name).Value, out result) ? result : defaultValue;
		}

		protected int GetAsInteger(string name, int defaultValue)
		{
			int result;
			// NumberStyles.Integer allows a sign and surrounding white space but no group
			// separators, so "1,000" falls back to defaultValue.
			return int.TryParse(GetSavePreference(name).Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		protected DateTime GetAsDateTime(string name)
		{
			DateTime result;
			// No fallback can be passed in: a missing or unparsable date reads as
			// DateTime.MinValue.
			return DateTime.TryParse(GetSavePreference(name).Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
		}

		protected T GetAsEnum<T>(string name) where T : struct
		{
			T result;
			// Names match ignoring case. A numeric string also parses, even one outside the
			// defined values. Failure gives default(T), the member whose value is zero.
			return Enum.TryParse<T>(GetSavePreference(name).Value, true, out result) ? result : default(T);
		}

		/// <summary>Data of the external system are taken from given files, not from the application.</summary>
		public bool ImportDataFromFiles
		{
			get { return GetAsBoolean("ImportDataFromFiles", false); }
			set { SavePreference("ImportDataFromFiles", value); }
		}

		public bool WithAlreadyExportedOrders
		{
			get { return GetAsBoolean("WithAlreadyExportedOrders", false); }
			set { SavePreference("WithAlreadyExportedOrders", value); }
		}

		public bool ImportIndividualPrice
		{
			get { return GetAsBoolean("ImportIndividualPrice", false); }
			set { SavePreference("ImportIndividualPrice", value); }
		}

		public bool UsePriceWithVat
		{
			get { return GetAsBoolean("UsePriceWithVat", false); }
			set { SavePreference("UsePriceWithVat", value); }
		}

		/// <summary>Only documents of the accounting year (AccountingYearFrom - AccountingYearTo) are exchanged.</summary>
		public bool UseAccountingYear
		{
			get { return GetAsBoolean("UseAccountingYear", false); }
			set { SavePreference("UseAccountingYear", value); }
		}

		public DateTime AccountingYearFrom
		{
			get { return GetAsDateTime("AccountingYearFrom"); }
			// The "s" format is yyyy-MM-ddTHH:mm:ss with no offset, so DateTimeKind is lost;
			// GetAsDateTime parses it back with the invariant culture.
			set { SavePreference("AccountingYearFrom", value.ToString("s", CultureInfo.InvariantCulture)); }
		}

		public DateTime AccountingYearTo
		{
			get { return GetAsDateTime("AccountingYearTo"); }
			set { SavePreference("AccountingYearTo", value.ToString("s", CultureInfo.InvariantCulture)); }
		}

		public bool ProductParameterAsSelectable
		{
			get { return GetAsBoolean("ProductParameterAsSelectable", false); }
			set { SavePreference("ProductParameterAsSelectable", value); }
		}

		/// <summary>Order states whose orders are not exported.</summary>
		public string OrderStateExportDisable
		{
			// String preferences come back exactly as stored, so one never set reads as an empty
			// string and is added to the list.
			get { return GetSavePreference("OrderStateExportDisable").Value; }
			set { SavePreference("OrderStateExportDisable", value); }
		}

		/// <summary>Level new categories of the external system are put under.</summary>
		public string NewLevelParentLevel
		{
			get { return GetSavePreference("NewLevelParentLevel").Value; }
			set { SavePreference("NewLevelParentLevel", value); }
		}

		public string NewLevelParentLevelType
		{
			get { return GetSavePreference("NewLevelParentLevelType").Value; }
			set { SavePreference("NewLevelParentLevelType", value); }
		}

		public string ExternalHomeCurrency
		{
			get { return GetSavePreference("ExternalHomeCurrency").Value; }
			set { SavePreference("ExternalHomeCurrency", value); }
		}
	}
}
