/*
 * The XML-serialized settings of a data connector. Configuration is the root element and holds the
 * import and export Channels, the preference list, transform settings, LogService, the code-list
 * mappings and the transfer rules. Every list and child object is created when the configuration
 * is constructed, so callers can add to the lists straight away unless a setter has put null
 * there. Path and the log's CurrentFolder are marked XmlIgnore and so never reach the file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// Configuration of a data connector (XML file read and written by ConfigurationManager):
	/// channels, preferences, mappings, XSL extensions, listeners and the log folder.
	/// </summary>
	[XmlRoot("Configuration")]
	public class Configuration
	{
		private string _path;
		private Channels _channels = new Channels();
		private List<Preference> _preferences = new List<Preference>();
		private TransformConfiguration _transformConfiguration = new TransformConfiguration();
		private LogService _logService = new LogService();
		/// <summary>
		/// Each mapping list becomes its own XML array; with no name given, XmlArray uses the
		/// property name, such as RateTypesMapping.
		/// </summary>
		private List<Mapping> _rateTypesMapping = new List<Mapping>();
		private List<Mapping> _pricelistMapping = new List<Mapping>();
		private List<Mapping> _currencyMapping = new List<Mapping>();
		private List<Mapping> _countryMapping = new List<Mapping>();
		private List<Mapping> _paymentTypesMapping = new List<Mapping>();
		private List<Mapping> _deliveryMethodsMapping = new List<Mapping>();
		private List<Mapping> _languagesMapping = new List<Mapping>();
		private List<Mapping> _orderStateMapping = new List<Mapping>();
		private List<Mapping> _defaultStandardRateMapping = new List<Mapping>();
		private List<Mapping> _flagsTypesMapping = new List<Mapping>();
		private List<Mapping> _ownFieldsMapping = new List<Mapping>();
		private TransferRulesSetting _transferRulesSetting = new TransferRulesSetting();

		/// <summary>File the configuration was loaded from / is saved to.</summary>
		[XmlIgnore]
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// XmlElement with no name writes this child under the property name; the serializer uses
		/// the public setters when it loads.
		/// </summary>
		[XmlElement]
		public Channels Channels
		{
			get { return _channels; }
			set { _channels = value; }
		}

		[XmlArray]
		public List<Preference> Preferences
		{
			get { return _preferences; }
			set { _preferences = value; }
		}

		[XmlElement]
		public TransformConfiguration TransformConfiguration
		{
			get { return _transformConfiguration; }
			set { _transformConfiguration = value; }
		}

		[XmlElement]
		public LogService LogService
		{
			get { return _logService; }
			set { _logService = value; }
		}

		// code lists of InShop mapped to those of the external system
		[XmlArray]
		public List<Mapping> RateTypesMapping
		{
			get { return _rateTypesMapping; }
			set { _rateTypesMapping = value; }
		}

		[XmlArray]
		public List<Mapping> PricelistMapping
		{
			get { return _pricelistMapping; }
			set { _pricelistMapping = value; }
		}

		[XmlArray]
		public List<Mapping> CurrencyMapping
		{
			get { return _currencyMapping; }
			set { _currencyMapping = value; }
		}

		[XmlArray]
		public List<Mapping> CountryMapping
		{
			get { return _countryMapping; }
			set { _countryMapping = value; }
		}

		[XmlArray]
		public List<Mapping> PaymentTypesMapping
		{
			get { return _paymentTypesMapping; }
			set { _paymentTypesMapping = value; }
		}

		[XmlArray]
		public List<Mapping> DeliveryMethodsMapping
		{
			get { return _deliveryMethodsMapping; }
			set { _deliveryMethodsMapping = value; }
		}

		[XmlArray]
		public List<Mapping> LanguagesMapping
		{
			get { return _languagesMapping; }
			set { _languagesMapping = value; }
		}

		[XmlArray]
		public List<Mapping> OrderStateMapping
		{
			get { return _orderStateMapping; }
			set { _orderStateMapping = value; }
		}

		[XmlArray]
		public List<Mapping> DefaultStandardRateMapping
		{
			get { return _defaultStandardRateMapping; }
			set { _defaultStandardRateMapping = value; }
		}

		[XmlArray]
		public List<Mapping> FlagsTypesMapping
		{
			get { return _flagsTypesMapping; }
			set { _flagsTypesMapping = value; }
		}

		[XmlArray]
		public List<Mapping> OwnFieldsMapping
		{
			get { return _ownFieldsMapping; }
			set { _ownFieldsMapping = value; }
		}

		[XmlElement]
		public TransferRulesSetting TransferRulesSetting
		{
			get { return _transferRulesSetting; }
			set { _transferRulesSetting = value; }
		}

		/// <summary>Preferences common to all connectors.</summary>
		[XmlIgnore]
		public PreferenceWraper PreferenceWraper
		{
			// A new wrapper is built over _preferences on each read; nothing caches it.
			get { return new PreferenceWraper(_preferences); }
		}

		/// <summary>Preferences through the wrapper of a connector.</summary>
		public T GetPreferenceWraper<T>() where T : PreferenceWraper
		{
			// Activator needs a public constructor of T that accepts a List<Preference>; a T
			// without one throws MissingMethodException at run time.
			return (T)Activator.CreateInstance(typeof(T), _preferences);
		}
	}

	public class Channels
	{
		/// <summary>
		/// Both channels exist from construction, so Import and Export are non-null unless set to
		/// null.
		/// </summary>
		private Channel _import = new Channel();
		private Channel _export = new Channel();

		[XmlElement]
		public Channel Import
		{
			get { return _import; }
			set { _import = value; }
		}

		[XmlElement]
		public Channel Export
		{
			get { return _export; }
			set { _export = value; }
		}
	}

	/// <summary>
	/// Log of the connector: folder under which every run gets its own, and whether files are
	/// backed up there. CurrentFolder is the folder of the running exchange.
	/// </summary>
	public class LogService
	{
		/// <summary>
		/// Folder and OldLogFolder start as null, unlike the objects in Configuration, until a load
		/// or a setter fills them.
		/// </summary>
		private string _folder;
		private string _oldLogFolder;
		private bool _isEnable;
		private bool _isBackupEnable;
		private string _currentFolder;

		[XmlElement]
		public string Folder
		{
			get { return _folder; }
			set { _folder = value; }
		}
		/// <summary>Log folder of former versions.</summary>
		[XmlElement]
		public string OldLogFolder
		{
			get { return _oldLogFolder; }
			set { _oldLogFolder = value; }
		}
		/// <summary>
		/// IsEnable and IsBackupEnable are written as XML attributes of the LogService element
		/// rather than as child elements, and both default to false.
		/// </summary>
		[XmlAttribute]
		public bool IsEnable
		{
			get { return _isEnable; }
			set { _isEnable = value; }
		}
		[XmlAttribute]
		public bool IsBackupEnable
		{
			get { return _isBackupEnable; }
			set { _isBackupEnable = value; }
		}

		/// <summary>
		/// Not serialized, so after loading it stays null until code sets it for the running
		/// exchange.
		/// </summary>
		[XmlIgnore]
		public string CurrentFolder
		{
			get { return _currentFolder; }
			set { _currentFolder = value; }
		}
	}
}
