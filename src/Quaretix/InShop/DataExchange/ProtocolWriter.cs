/*
 * Streams the protocol through an indented XmlTextWriter. The constructor opens the PROTOCOL root
 * with the version and start time. AddActionElement and AddSubActionElement open elements that
 * their End methods close, and the Write methods add children to whatever element is open. Calls
 * must nest, with a sub-action inside an action. The End methods flush, so finished actions reach
 * the file, and Close ends anything still open.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Writes the XML protocol of an exchange run: one ACTION element per action with its
	/// sub-actions, result, errors and notes.
	/// </summary>
	public class ProtocolWriter
	{
		private string _FileName;
		public string FileName { get { return _FileName; } }

		private XmlTextWriter _Writer;
		public XmlTextWriter Writer { get { return _Writer; } }

		public ProtocolWriter(string fileName, string version)
		{
			_FileName = fileName;
			string dir = Path.GetDirectoryName(fileName);
			if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
			_Writer = new XmlTextWriter(fileName, Encoding.UTF8);
			_Writer.Formatting = Formatting.Indented;
			_Writer.WriteStartDocument();
			_Writer.WriteStartElement("PROTOCOL");
			_Writer.WriteAttributeString("Version", version);
			// Times use the sortable yyyy-MM-ddTHH:mm:ss form in local time, which
			// ExchangeProtocolControl shows unchanged.
			_Writer.WriteAttributeString("Date", DateTime.Now.ToString("s"));
		}

		public void AddActionElement(string name)
		{
			_Writer.WriteStartElement("ACTION");
			_Writer.WriteAttributeString("Name", name);
			_Writer.WriteAttributeString("Start", DateTime.Now.ToString("s"));
		}

		public void EndActionElement()
		{
			_Writer.WriteEndElement();
			_Writer.Flush();
		}

		public void AddSubActionElement(string name, int maxValue)
		{
			_Writer.WriteStartElement("SUBACTION");
			_Writer.WriteAttributeString("Name", name);
			_Writer.WriteAttributeString("MaxValue", maxValue.ToString());
			_Writer.WriteAttributeString("Start", DateTime.Now.ToString("s"));
		}

		public void EndSubActionElement()
		{
			_Writer.WriteEndElement();
			_Writer.Flush();
		}

		public void WriteSingleNode(string name, object value)
		{
			// The name is escaped with EncodeLocalName so any text can serve as an element name,
			// and ExchangeProtocolControl decodes it; a null value writes an empty element.
			_Writer.WriteElementString(XmlConvert.EncodeLocalName(name), value == null ? String.Empty : value.ToString());
		}

		public void WriteResult(string result)
		{
			_Writer.WriteElementString("RESULT", result);
		}

		public void WriteError(string error, string description)
		{
			_Writer.WriteStartElement("ERROR");
			_Writer.WriteAttributeString("Name", error);
			_Writer.WriteString(description);
			_Writer.WriteEndElement();
		}

		public void WriteException(Exception e)
		{
			if (e == null) return;
			_Writer.WriteStartElement("EXCEPTION");
			_Writer.WriteAttributeString("Type", e.GetType().FullName);
			_Writer.WriteElementString("Message", e.Message);
			_Writer.WriteElementString("StackTrace", e.StackTrace ?? String.Empty);
			// An inner exception is written inside its outer EXCEPTION element, after Message and
			// StackTrace, so a chain of exceptions becomes nested elements.
			if (e.InnerException != null) WriteException(e.InnerException);
			_Writer.WriteEndElement();
		}

		public void WriteNotes(ProtocolNotes notes)
		{
			if (notes == null || notes.Count == 0) return;
			_Writer.WriteStartElement("NOTES");
			foreach (string note in notes) _Writer.WriteElementString("NOTE", note);
			_Writer.WriteEndElement();
		}

		public void Flush()
		{
			_Writer.Flush();
		}

		/// <summary>
		/// Ends all open elements and closes the file.
		/// </summary>
		public void Close()
		{
			// WriteEndDocument closes every element still open, and dropping the writer makes a
			// second Close do nothing.
			if (_Writer == null) return;
			_Writer.WriteEndDocument();
			_Writer.Close();
			_Writer = null;
		}
	}
}
