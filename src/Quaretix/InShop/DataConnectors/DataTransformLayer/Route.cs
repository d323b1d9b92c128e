/*
 * Describes one output of a transform as XML-serialized settings. Most options are attributes,
 * while the inline Stylesheet is a child element. RouteElement adds no members and only types the
 * routes of a TransformElement. By default a route is enabled, uses xslt, and has every boolean
 * option false.
 */
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
	/// <summary>
	/// One output of a transform: stylesheet (file or inline), target file and options.
	/// </summary>
	public class Route
	{
		/// <summary>
		/// Written under the attribute name TransformType through enumTransformType. The member
		/// names are stored as they stand, so renaming a member stops stored configurations that
		/// use it from loading.
		/// </summary>
		public enum eTransformType
		{
			xslt,
			XmlToJson,
			JsonToXml,
			GenerateEmptyFile
		}

		/// <summary>
		/// Starts true, so a route without an IsEnable attribute in the XML stays enabled.
		/// </summary>
		private bool _isEnable = true;
		private string _stylesheetFile;
		private string _stylesheet;
		private string _targetDataFile;
		private string _targetEncoding;
		private bool _outputToSourceData;
		private bool _justCopy;
		private bool _discardTargetDataFile;
		private bool _autoCreateTransferTable;
		private string _defaultRelationTable;
		/// <summary>
		/// Starts as xslt, so a route without a TransformType attribute is treated as an XSLT
		/// route.
		/// </summary>
		private eTransformType _transformType = eTransformType.xslt;

		[XmlAttribute]
		public bool IsEnable
		{
			get { return _isEnable; }
			set { _isEnable = value; }
		}
		[XmlAttribute]
		public string StylesheetFile
		{
			get { return _stylesheetFile; }
			set { _stylesheetFile = value; }
		}
		/// <summary>Stylesheet written in the configuration (used when StylesheetFile is empty).</summary>
		[XmlElement]
		public string Stylesheet
		{
			get { return _stylesheet; }
			set { _stylesheet = value; }
		}
		[XmlAttribute]
		public string TargetDataFile
		{
			get { return _targetDataFile; }
			set { _targetDataFile = value; }
		}
		[XmlAttribute]
		public string TargetEncoding
		{
			get { return _targetEncoding; }
			set { _targetEncoding = value; }
		}
		[XmlAttribute]
		public bool OutputToSourceData
		{
			get { return _outputToSourceData; }
			set { _outputToSourceData = value; }
		}
		[XmlAttribute]
		public bool JustCopy
		{
			get { return _justCopy; }
			set { _justCopy = value; }
		}
		[XmlAttribute]
		public bool DiscardTargetDataFile
		{
			get { return _discardTargetDataFile; }
			set { _discardTargetDataFile = value; }
		}
		[XmlAttribute]
		public bool AutoCreateTransferTable
		{
			get { return _autoCreateTransferTable; }
			set { _autoCreateTransferTable = value; }
		}
		[XmlAttribute]
		public string DefaultRelationTable
		{
			get { return _defaultRelationTable; }
			set { _defaultRelationTable = value; }
		}
		[XmlAttribute("TransformType")]
		public eTransformType enumTransformType
		{
			get { return _transformType; }
			set { _transformType = value; }
		}
	}

	/// <summary>
	/// Route of a TransformElement (applied to every record).
	/// </summary>
	public class RouteElement : Route
	{
	}
}
