using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
	/// <summary>
	/// Transformation of one source data file by its routes (stylesheets) into target files.
	/// </summary>
	public class Transform
	{
		private bool _isEnable = true;
		private string _sourceDataFile;
		private bool _copySourceDataFile;
		private bool _deleteSourceDataFile;
		private bool _checkSourceDataFile = true;
		private List<Route> _routes = new List<Route>();
		private ExchangeEntity _owner;
		private Transfer _transfer;

		[XmlAttribute]
		public bool IsEnable
		{
			get { return _isEnable; }
			set { _isEnable = value; }
		}
		[XmlAttribute]
		public string SourceDataFile
		{
			get { return _sourceDataFile; }
			set { _sourceDataFile = value; }
		}
		/// <summary>A copy of the source file is kept in SourceDataLocationCopy.</summary>
		[XmlAttribute]
		public bool CopySourceDataFile
		{
			get { return _copySourceDataFile; }
			set { _copySourceDataFile = value; }
		}
		[XmlAttribute]
		public bool DeleteSourceDataFile
		{
			get { return _deleteSourceDataFile; }
			set { _deleteSourceDataFile = value; }
		}
		/// <summary>The source file must exist after the external system was called.</summary>
		[XmlAttribute]
		public bool CheckSourceDataFile
		{
			get { return _checkSourceDataFile; }
			set { _checkSourceDataFile = value; }
		}
		[XmlArray]
		public List<Route> Routes
		{
			get { return _routes; }
			set { _routes = value; }
		}

		/// <summary>Entity the transform runs for (set at the start of a run).</summary>
		[XmlIgnore]
		public ExchangeEntity Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		/// <summary>Records of the objects this transform moved in the current run.</summary>
		[XmlIgnore]
		public Transfer Transfer
		{
			get { return _transfer; }
		}

		/// <summary>
		/// Opens the record table of the run for this transform, in which the XSL extension notes
		/// the objects it maps.
		/// </summary>
		public void CreateTransferTable(string table)
		{
			if (_transfer == null)
			{
				_transfer = new Transfer();
				if (_owner != null) _owner.Transfers.Add(_transfer);
			}
			_transfer.CreateTable(table);
		}
	}

	/// <summary>
	/// Transform of SQL data of InShop: the input query gives the records, the route elements
	/// transform each of them.
	/// </summary>
	public class TransformElement : Transform
	{
		private TransformElementInput _inputQuery;
		private List<RouteElement> _routeElements = new List<RouteElement>();

		[XmlElement]
		public TransformElementInput InputQuery
		{
			get { return _inputQuery; }
			set { _inputQuery = value; }
		}
		[XmlArray]
		public List<RouteElement> RouteElements
		{
			get { return _routeElements; }
			set { _routeElements = value; }
		}
	}

	/// <summary>
	/// SQL text given for one read mode.
	/// </summary>
	public class ModeQuery
	{
		private Mode _mode;
		private string _text;

		[XmlAttribute]
		public Mode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}
		[XmlText]
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
	}

	/// <summary>
	/// Query of a record part of a TransformElement (item rows); Name and Type say where its rows go.
	/// </summary>
	public class TransformElementInputSubquery
	{
		private string _name;
		private string _type;
		private string _query;
		private List<ModeQuery> _modeQueries = new List<ModeQuery>();

		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[XmlAttribute]
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}
		[XmlElement]
		public string Query
		{
			get { return _query; }
			set { _query = value; }
		}
		[XmlElement("ModeQuery")]
		public List<ModeQuery> ModeQueries
		{
			get { return _modeQueries; }
			set { _modeQueries = value; }
		}

		/// <summary>Query for the read mode; null when none is given for it.</summary>
		public string getQuery(Mode mode)
		{
			ModeQuery query = _modeQueries.Find(delegate(ModeQuery q) { return q.Mode == mode; });
			return query == null ? null : query.Text;
		}
	}

	/// <summary>
	/// Input of a TransformElement: list query (with its key columns), single record query column,
	/// sub-queries and the route of the list.
	/// </summary>
	public class TransformElementInput : TransformElementInputSubquery
	{
		private string _column;
		private string _columnHashTable;
		private RouteElement _route;
		private List<TransformElementInputSubquery> _itemSubqueries = new List<TransformElementInputSubquery>();

		[XmlAttribute]
		public string Column
		{
			get { return _column; }
			set { _column = value; }
		}
		[XmlAttribute]
		public string ColumnHashTable
		{
			get { return _columnHashTable; }
			set { _columnHashTable = value; }
		}
		[XmlElement]
		public RouteElement Route
		{
			get { return _route; }
			set { _route = value; }
		}
		[XmlArray]
		public List<TransformElementInputSubquery> ItemSubqueries
		{
			get { return _itemSubqueries; }
			set { _itemSubqueries = value; }
		}
		public bool HasItemSubqueries
		{
			get { return _itemSubqueries != null && _itemSubqueries.Count > 0; }
		}
	}
}
