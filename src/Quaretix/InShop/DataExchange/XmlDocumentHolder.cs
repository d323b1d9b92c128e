using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Imported document that does not keep its records in memory: a file is read once, every
	/// record is stored in a copy store file and kept here only with its attributes (RecordNodes);
	/// getNode reads the whole record back. A connector's document reader is used the same way.
	/// </summary>
	public class XmlDocumentHolder : XmlDocument
	{
		private string _fileName;
		private bool _serverMode;
		private IXmlInshopDocumentReader _reader;
		private XmlCopyStoreList _store;
		private XmlElement _root;

		public event ProgressEventHandler OnProgress;

		public XmlDocumentHolder(string fileName, bool load, bool serverMode)
		{
			_fileName = fileName;
			_serverMode = serverMode;
			if (load) Load(fileName);
		}

		public XmlDocumentHolder(IXmlInshopDocumentReader reader, bool serverMode)
		{
			_reader = reader;
			_serverMode = serverMode;
			_reader.OnProgress += delegate(object sender, ProgressEventArgs e) { if (OnProgress != null) OnProgress(this, e); };
		}

		/// <summary>Root element with its attributes only.</summary>
		public XmlNode RootNode
		{
			get { return DocumentElement == null ? null : DocumentElement.CloneNode(false); }
		}

		public new XmlElement DocumentElement
		{
			get { return _reader != null ? _reader.DocumentElement : _root; }
		}

		/// <summary>Records (with their attributes) in document order, comments included.</summary>
		public XmlNodeList RecordNodes
		{
			get { return _reader != null ? _reader.RecordNodes : _root.ChildNodes; }
		}

		public override void Load(string filename)
		{
			if (_reader != null)
			{
				_reader.Load(filename);
				return;
			}
			if (_root != null) return;
			_fileName = filename;
			if (_store != null) _store.DeleteFile();
			_store = new XmlCopyStoreList(filename, _serverMode);
			XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Ignore };
			using (XmlReader reader = XmlReader.Create(filename, settings))
			{
				reader.MoveToContent();
				_root = (XmlElement)ReadNode(reader).CloneNode(false);
				AppendChild(_root);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					int position = 0;
					while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
					{
						XmlNode record = ReadNode(reader);
						if (record == null) break;
						if (record.NodeType == XmlNodeType.Element)
						{
							_store.Add(record.OuterXml);
							_root.AppendChild(record.CloneNode(false));
						}
						else
						{
							_store.Add(string.Empty);
							_root.AppendChild(record);
						}
						if (++position % 1000 == 0 && OnProgress != null)
							OnProgress(this, new ProgressEventArgs(position, 0, "XML: loading"));
					}
				}
			}
			_store.LockFile();
		}

		/// <summary>Whole record at the position of RecordNodes.</summary>
		public XmlNode getNode(int index)
		{
			if (_reader != null) return _reader.getNode(index);
			string xml = _store.getString(index);
			if (string.IsNullOrEmpty(xml)) return _root.ChildNodes[index];
			XmlDocumentFragment fragment = CreateDocumentFragment();
			fragment.InnerXml = xml;
			return fragment.FirstChild;
		}

		public void releaseNode(int index)
		{
			if (_reader != null) _reader.releaseNode(index);
		}

		/// <summary>Frees the copy store (or the connector's reader).</summary>
		public void Release()
		{
			if (_reader != null)
				_reader.Release();
			else if (_store != null)
			{
				_store.DeleteFile();
				_store = null;
			}
		}
	}
}
