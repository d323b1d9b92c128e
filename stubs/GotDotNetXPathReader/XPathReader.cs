// Replacement for the outside library GotDotNet.XPath.XPathReader (streaming XPath reader from
// the former GotDotNet site), which no package here provides. It holds only what the product
// calls: absolute location paths of element names, optionally ending with an attribute
// ("/A/B/@c").
using System;
using System.Collections.Generic;
using System.Xml;

namespace GotDotNet.XPath
{
	public class XPathReader : XmlTextReader
	{
		private string[] _steps;
		private string _attribute;
		private List<string> _path = new List<string>();

		public XPathReader(string url, string xpath)
			: base(url)
		{
			if (!xpath.StartsWith("/")) throw new ArgumentException("Only absolute paths are supported: " + xpath);
			List<string> steps = new List<string>(xpath.Substring(1).Split('/'));
			if (steps.Count > 0 && steps[steps.Count - 1].StartsWith("@"))
			{
				_attribute = steps[steps.Count - 1].Substring(1);
				steps.RemoveAt(steps.Count - 1);
			}
			_steps = steps.ToArray();
		}

		/// <summary>
		/// Reads on to the next node matching the path (for an attribute path the reader stands on
		/// the attribute); false at the end of the document.
		/// </summary>
		public bool ReadUntilMatch(bool skipCurrent)
		{
			while (Read())
			{
				if (NodeType == XmlNodeType.EndElement)
				{
					_path.RemoveAt(_path.Count - 1);
					continue;
				}
				if (NodeType != XmlNodeType.Element) continue;
				while (_path.Count > Depth) _path.RemoveAt(_path.Count - 1);
				_path.Add(LocalName);
				bool empty = IsEmptyElement;
				if (IsMatch())
				{
					if (_attribute == null) return true;
					if (MoveToAttribute(_attribute)) return true;
				}
				if (empty) _path.RemoveAt(_path.Count - 1);
			}
			return false;
		}

		private bool IsMatch()
		{
			if (_path.Count != _steps.Length) return false;
			for (int i = 0; i < _steps.Length; i++)
				if (_steps[i] != "*" && _steps[i] != _path[i]) return false;
			return true;
		}
	}
}
