/*
 * Carries the settings and working state of one exchange run as a set of properties that the
 * actions read and fill in. Most string properties start as empty strings, not null. References
 * such as DataConnector, SpecialImportData, RecordCounts, AccountGroups, ErrorTable and ResultData
 * start null and must be set before use. WWWAddress and ProtocolPathSec are computed on each read,
 * from ConfigTable and ProtocolPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Settings and working state of one exchange run: folders, login, mode and the results handed
	/// between the actions.
	/// </summary>
	public class UserData
	{
		public UserData(ConfigTable configTable)
		{
			// The table is stored as given. WWWAddress reads through it, so with a null table
			// WWWAddress throws NullReferenceException.
			ConfigTable = configTable;
		}

		public ConfigTable ConfigTable { get; set; }
		public bool AllowLongPathNames { get; set; }
		public string ExchangerID { get; set; } = String.Empty;
		public string ServerUser { get; set; } = String.Empty;
		public string ServerPassword { get; set; } = String.Empty;
		public string ClientComputerName { get; set; } = String.Empty;
		public string ClientUserName { get; set; } = String.Empty;
		public string ManagerVersion { get; set; } = String.Empty;
		public string DBVersion { get; set; } = String.Empty;
		public string WWWAddress { get { return ConfigTable.WWWAddress; } }

		public EnumExchangeMode ExchangeMode { get; set; }
		public int ExchangeDirect { get; set; }
		public string ExportType { get; set; } = String.Empty;
		public EnumExchangeFile ExportFileType { get; set; } = EnumExchangeFile.XML;
		public bool WithPictures { get; set; }
		public bool WithPreview { get; set; }
		public bool OnlyChangedFiles { get; set; }
		/// <summary>
		/// From starts at DateTime.MinValue, the earliest date the type can hold.
		/// </summary>
		public DateTime From { get; set; } = DateTime.MinValue;
		public int ForcedImportType { get; set; } = -1;
		public bool InsertDisabled { get; set; }
		public bool CreateImportFileList { get; set; }
		public bool BuiltMode { get; set; }
		public bool IsEsExchange { get; set; }
		public bool TemplatePrecompileRequired { get; set; }
		public bool SendNewsLetter { get; set; }
		public bool CompleteMailing { get; set; }
		public List<string> AccountGroups { get; set; }
		public int IDSelectedLanguage { get; set; }
		public string LanguageCode { get; set; } = String.Empty;
		public string ActiveProfile { get; set; } = String.Empty;
		/// <summary>
		/// ActionParams has no setter. The Hashtable is created with the object and can be filled
		/// but not replaced, so it is never null.
		/// </summary>
		public Hashtable ActionParams { get; } = new Hashtable();

		public bool IsExchangeEncryption { get; set; }
		public byte[] ExchangeEncryptionKey { get; set; }

		/// <summary>
		/// ProtocolPathSec is derived from this path. ChangeExtension replaces the last extension,
		/// so "run.xml" gives "run.sec.xml", and "run" also gives "run.sec.xml". An empty or null
		/// path gives an empty string.
		/// </summary>
		public string ProtocolPath { get; set; } = String.Empty;
		/// <summary>Second protocol of the run, beside the first one.</summary>
		public string ProtocolPathSec { get { return String.IsNullOrEmpty(ProtocolPath) ? String.Empty : System.IO.Path.ChangeExtension(ProtocolPath, ".sec.xml"); } }
		public string ExportXmlDocument { get; set; } = String.Empty;
		public string ImportXmlDocument { get; set; } = String.Empty;
		public XmlDocument ImportCSVSchema { get; set; }
		public string ImportFileInfoPath { get; set; } = String.Empty;
		public string ImportFileRootDir { get; set; } = String.Empty;
		public string InstallDBDir { get; set; } = String.Empty;

		public string OutputDir { get; set; } = String.Empty;
		public string ZipOutputDir { get; set; } = String.Empty;
		public string LocalInDir { get; set; } = String.Empty;
		public string LocalOutDir { get; set; } = String.Empty;
		public string LocalZipInDir { get; set; } = String.Empty;
		public string LocalFilesInDir { get; set; } = String.Empty;
		public string LocalFilesOutDir { get; set; } = String.Empty;
		public string LocalFilesZipInDir { get; set; } = String.Empty;
		public string LocalFilesZipOutDir { get; set; } = String.Empty;
		public string LocalLayoutInShopInDir { get; set; } = String.Empty;
		public string RemoteInDir { get; set; } = String.Empty;
		public string RemoteOutDir { get; set; } = String.Empty;
		public string RemoteZipInDir { get; set; } = String.Empty;
		public string RemoteZipOutDir { get; set; } = String.Empty;
		public string RemoteLayoutOutDir { get; set; } = String.Empty;
		public string RemoteExportOutFile { get; set; } = String.Empty;
		public string DestDir { get; set; } = String.Empty;
		public bool CopyDownloadedXMLs { get; set; }
		public string CopyDownloadedXMLsDestDir { get; set; } = String.Empty;

		public string XslInputDir { get; set; } = String.Empty;
		public string XslOutputDir { get; set; } = String.Empty;
		public string XslTransformationTemplatesDir { get; set; } = String.Empty;
		/// <summary>
		/// XslTransformations and TxtExportAttribs start as new instances, so actions can use them
		/// without a null check unless someone assigns null.
		/// </summary>
		public XslTransformationList XslTransformations { get; set; } = new XslTransformationList();

		public TxtExportAttributes TxtExportAttribs { get; set; } = new TxtExportAttributes();
		public string TxtTransformAssembly { get; set; } = String.Empty;
		public string TxtTransformType { get; set; } = String.Empty;
		public bool InShop3Emulation { get; set; }
		public bool ImportFromInshop3 { get; set; }
		public string CSVImportPictureFile { get; set; } = String.Empty;
		public bool FilePathWithObjectDef { get; set; }

		public bool ResizeBigProductThumbs { get; set; }
		public int MaxThumbWidth { get; set; }
		public int MaxThumbHeight { get; set; }

		public DataConnector DataConnector { get; set; }
		public SpecialImportSettings SpecialImportData { get; set; }
		/// <summary>
		/// Like ActionParams, this dictionary is created with the object and cannot be replaced.
		/// </summary>
		public Dictionary<string, DateTime> ESLastExports { get; } = new Dictionary<string, DateTime>();
		/// <summary>
		/// Starts null; a RecordCountsByObjectType must be assigned before counts can be kept.
		/// </summary>
		public RecordCountsByObjectType RecordCounts { get; set; }
		public object DBFileInfos { get; set; }
		public int ExportedFilesCount { get; set; }
		public DataTable ErrorTable { get; set; }
		public DataSet ResultData { get; set; }
	}
}
