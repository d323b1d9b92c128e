using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Quaretix.InShop.Misc.General
{
	/// <summary>
	/// Helpers for user texts and page markup: telling HTML from plain text, turning one into the
	/// other and removing head elements.
	/// </summary>
	public static class SafeHtml
	{
		private static readonly Regex htmlTagRegex = new Regex(@"</?[a-zA-Z][a-zA-Z0-9]*(\s[^<>]*)?/?>", RegexOptions.Compiled);
		private static readonly Regex htmlEntityRegex = new Regex(@"&(#[0-9]+|#x[0-9a-fA-F]+|[a-zA-Z]+);", RegexOptions.Compiled);
		private static readonly Regex scriptStyleRegex = new Regex(@"<(script|style)[^>]*>.*?</\1\s*>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex blockEndRegex = new Regex(@"<br\s*/?>|</(p|div|li|tr|h[1-6])\s*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex anyTagRegex = new Regex(@"<[^>]*>", RegexOptions.Compiled);
		private static readonly Regex spacesRegex = new Regex(@"[ \t\f\v]+", RegexOptions.Compiled);
		private static readonly Regex blankLinesRegex = new Regex(@"\s*\n\s*", RegexOptions.Compiled);
		private static readonly Regex titleRegex = new Regex(@"<title(\s[^>]*)?>.*?</title\s*>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex metaRegex = new Regex(@"<meta\s[^>]*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex attrValueStartRegex = new Regex(@"=\s*[""']?$", RegexOptions.Compiled);

		/// <summary>
		/// True when the text holds an HTML tag or entity.
		/// </summary>
		public static bool IsHtml(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			return htmlTagRegex.IsMatch(text) || htmlEntityRegex.IsMatch(text);
		}

		/// <summary>
		/// Text without tags, scripts and styles; entities are decoded, line breaks kept for block
		/// ends and runs of spaces joined.
		/// </summary>
		public static string HTMLToPlainText(string html)
		{
			if (string.IsNullOrEmpty(html))
				return html;
			string text = scriptStyleRegex.Replace(html, string.Empty);
			text = blockEndRegex.Replace(text, "\n");
			text = anyTagRegex.Replace(text, " ");
			text = HttpUtility.HtmlDecode(text).Replace('\u00a0', ' ').Replace("\r", string.Empty);
			text = spacesRegex.Replace(text, " ");
			text = blankLinesRegex.Replace(text, "\n");
			return text.Trim();
		}

		/// <summary>
		/// Plain text made safe to show as HTML: special characters are encoded and line breaks
		/// become &lt;br /&gt;.
		/// </summary>
		public static string SimpleFilter(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			string html = HttpUtility.HtmlEncode(text);
			return html.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br />");
		}

		/// <summary>
		/// True when the text ends where an attribute value of a tag starts, e.g. &lt;a href=".
		/// </summary>
		public static bool IsHtmlTagAttrValue(string text)
		{
			if (string.IsNullOrEmpty(text) || !isInTag(text))
				return false;
			return attrValueStartRegex.IsMatch(text);
		}

		/// <summary>
		/// True when the text ends inside a quoted attribute value of an unclosed tag.
		/// </summary>
		public static bool IsInHtmlTagAttrValue(string text)
		{
			if (string.IsNullOrEmpty(text) || !isInTag(text))
				return false;
			string tag = text.Substring(text.LastIndexOf('<'));
			char quote = '\0';
			foreach (char c in tag)
			{
				if (quote == '\0')
				{
					if (c == '"' || c == '\'')
						quote = c;
				}
				else if (c == quote)
					quote = '\0';
			}
			return quote != '\0';
		}

		private static bool isInTag(string text)
		{
			return text.LastIndexOf('<') > text.LastIndexOf('>');
		}

		/// <summary>
		/// Elements of the document root (well-formed markup wrapped in &lt;HTML&gt;) by lower-case
		/// name: the inner markup, or a list of them when the element repeats.
		/// </summary>
		public static Hashtable ParseHtml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return childElements(doc.DocumentElement);
		}

		/// <summary>
		/// Like ParseHtml, for the elements of the HEAD element.
		/// </summary>
		public static Hashtable ParseHtmlHead(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlNode head = null;
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && string.Compare(node.Name, "head", true) == 0)
				{
					head = node;
					break;
				}
			}
			return head != null ? childElements(head) : new Hashtable();
		}

		private static Hashtable childElements(XmlNode parent)
		{
			Hashtable result = new Hashtable();
			foreach (XmlNode node in parent.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element)
					continue;
				string name = node.Name.ToLower();
				if (!result.ContainsKey(name))
					result.Add(name, node.InnerXml);
				else
				{
					ArrayList list = result[name] as ArrayList;
					if (list == null)
					{
						list = new ArrayList();
						list.Add(result[name]);
						result[name] = list;
					}
					list.Add(node.InnerXml);
				}
			}
			return result;
		}

		/// <summary>
		/// Removes the title element.
		/// </summary>
		public static string RemoveHtmlTitle(string html)
		{
			if (string.IsNullOrEmpty(html))
				return html;
			return titleRegex.Replace(html, string.Empty);
		}

		/// <summary>
		/// Removes the meta elements whose name, http-equiv or property (those given) match,
		/// ignoring case.
		/// </summary>
		public static string RemoveHtmlMeta(string html, string name, string httpEquiv, string property)
		{
			if (string.IsNullOrEmpty(html))
				return html;
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(httpEquiv) && string.IsNullOrEmpty(property))
				return html;
			return metaRegex.Replace(html, delegate(Match m)
			{
				if (attributeMatches(m.Value, "name", name) && attributeMatches(m.Value, "http-equiv", httpEquiv)
					&& attributeMatches(m.Value, "property", property))
					return string.Empty;
				return m.Value;
			});
		}

		private static bool attributeMatches(string tag, string attribute, string value)
		{
			if (string.IsNullOrEmpty(value))
				return true;
			Match m = Regex.Match(tag, @"\s" + Regex.Escape(attribute) + @"\s*=\s*(""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))", RegexOptions.IgnoreCase);
			return m.Success && string.Compare(HttpUtility.HtmlDecode(m.Groups["v"].Value), value, true) == 0;
		}
	}
}
