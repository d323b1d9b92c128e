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
		private List<Mapping> _defaultStandardRateMapping = new List<Mapping>();
		private List<Mapping> _flagsTypesMapping = new List<Mapping>();
		private List<Mapping> _ownFieldsMapping = new List<Mapping>();

		/// <summary>File the configuration was loaded from / is saved to.</summary>
		[XmlIgnore]
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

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

		/// <summary>Preferences common to all connectors.</summary>
		[XmlIgnore]
		public PreferenceWraper PreferenceWraper
		{
			get { return new PreferenceWraper(_preferences); }
		}

		/// <summary>Preferences through the wrapper of a connector.</summary>
		public T GetPreferenceWraper<T>() where T : PreferenceWraper
		{
			return (T)Activator.CreateInstance(typeof(T), _preferences);
		}
	}

	public class Channels
	{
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
	/// Log folder of the connector; CurrentFolder is the folder of the running exchange.
	/// </summary>
	public class LogService
	{
		private string _logLocation;
		private string _currentFolder;

		[XmlElement]
		public string LogLocation
		{
			get { return _logLocation; }
			set { _logLocation = value; }
		}

		[XmlIgnore]
		public string CurrentFolder
		{
			get { return _currentFolder; }
			set { _currentFolder = value; }
		}
	}
}
