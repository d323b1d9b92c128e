using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer.SQLObjects
{
	/// <summary>
	/// Data of one record between SQL and the transforms, saved as XML:
	/// &lt;SQLObjectTable CommandText=".."&gt;&lt;Column Name=".."&gt;value&lt;/Column&gt;...
	/// &lt;Row Name=".." Type=".." CommandText=".."&gt;&lt;Column .../&gt;&lt;/Row&gt;&lt;/SQLObjectTable&gt;.
	/// Read from SQL: the columns are the fields of the record (or one value a record for a list),
	/// the rows the records of its item queries. Written to SQL: CommandText runs with the columns
	/// as parameters, then each row's CommandText with the row's columns.
	/// </summary>
	public class SQLObjectTable
	{
		private List<SQLObjectColumn> _columns = new List<SQLObjectColumn>();
		private List<SQLObjectRow> _rows = new List<SQLObjectRow>();

		public string CommandText { get; set; }

		public List<SQLObjectColumn> Columns
		{
			get { return _columns; }
		}

		public List<SQLObjectRow> Rows
		{
			get { return _rows; }
		}

		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(CommandText) && _rows.Count == 0;
		}

		/// <summary>Columns of the current record of the reader.</summary>
		public static List<SQLObjectColumn> ReadColumns(SqlDataReader reader)
		{
			List<SQLObjectColumn> columns = new List<SQLObjectColumn>(reader.FieldCount);
			for (int i = 0; i < reader.FieldCount; i++)
				columns.Add(new SQLObjectColumn(reader.GetName(i), reader.IsDBNull(i) ? null : reader.GetValue(i)));
			return columns;
		}

		public MemoryStream Save()
		{
			MemoryStream stream = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("SQLObjectTable");
				if (!string.IsNullOrEmpty(CommandText)) writer.WriteAttributeString("CommandText", CommandText);
				WriteColumns(writer, _columns);
				foreach (SQLObjectRow row in _rows)
				{
					writer.WriteStartElement("Row");
					if (row.Name != null) writer.WriteAttributeString("Name", row.Name);
					if (row.Type != null) writer.WriteAttributeString("Type", row.Type);
					if (!string.IsNullOrEmpty(row.CommandText)) writer.WriteAttributeString("CommandText", row.CommandText);
					WriteColumns(writer, row.Columns);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			stream.Seek(0, SeekOrigin.Begin);
			return stream;
		}

		private static void WriteColumns(XmlWriter writer, List<SQLObjectColumn> columns)
		{
			foreach (SQLObjectColumn column in columns)
			{
				writer.WriteStartElement("Column");
				writer.WriteAttributeString("Name", column.Name);
				if (column.Value == null)
					writer.WriteAttributeString("IsNull", "true");
				else
				{
					writer.WriteAttributeString("Type", column.Value.GetType().Name);
					writer.WriteString(column.ValueToString());
				}
				writer.WriteEndElement();
			}
		}

		public static SQLObjectTable Load(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			SQLObjectTable table = new SQLObjectTable();
			XmlElement root = doc.DocumentElement;
			if (root == null) return table;
			table.CommandText = root.GetAttribute("CommandText");
			ReadColumns(root, table._columns);
			foreach (XmlElement rowElement in root.SelectNodes("Row"))
			{
				SQLObjectRow row = new SQLObjectRow(rowElement.GetAttribute("Name"), rowElement.GetAttribute("Type"));
				row.CommandText = rowElement.GetAttribute("CommandText");
				ReadColumns(rowElement, row.Columns);
				table._rows.Add(row);
			}
			return table;
		}

		private static void ReadColumns(XmlElement parent, List<SQLObjectColumn> columns)
		{
			foreach (XmlElement element in parent.SelectNodes("Column"))
			{
				object value = element.GetAttribute("IsNull") == "true" ? null : (object)element.InnerText;
				columns.Add(new SQLObjectColumn(element.GetAttribute("Name"), value));
			}
		}
	}

	public class SQLObjectColumn
	{
		public string Name;
		public object Value;

		public SQLObjectColumn(string name, object value)
		{
			Name = name;
			Value = value;
		}

		/// <summary>Value in XML form (dates and numbers culture independent).</summary>
		public string ValueToString()
		{
			if (Value is DateTime) return XmlConvert.ToString((DateTime)Value, XmlDateTimeSerializationMode.Unspecified);
			if (Value is bool) return XmlConvert.ToString((bool)Value);
			if (Value is byte[]) return Convert.ToBase64String((byte[])Value);
			if (Value is IFormattable) return ((IFormattable)Value).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
			return Value.ToString();
		}
	}

	/// <summary>Record of an item query of the table (Name/Type of the subquery).</summary>
	public class SQLObjectRow
	{
		private List<SQLObjectColumn> _columns = new List<SQLObjectColumn>();

		public string Name;
		public string Type;
		public string CommandText;

		public SQLObjectRow(string name, string type)
		{
			Name = name;
			Type = type;
		}

		public List<SQLObjectColumn> Columns
		{
			get { return _columns; }
		}
	}
}
