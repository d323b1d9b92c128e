using System;
using System.Text;
using System.Xml.XPath;

namespace Quaretix.InShop.PohodaConnectors.Utils
{
	/// <summary>
	/// Text of an order for Pohoda from a template: {Comment}, {PaymentName}, {DeliveryName},
	/// {DeliveryAddress} (the address lines of the order) and {EET} (the last EET record written by
	/// EETFormatString: {0} = its child elements "name: value"); {TaxPaperNeeded} gives the text
	/// only when a tax document is needed.
	/// </summary>
	public class OrderDescribeFormator
	{
		public string ShowComment { get; set; }
		public string ShowPaymentName { get; set; }
		public string ShowDeliveryName { get; set; }
		public XPathNodeIterator DeliveryAddressOrder { get; set; }
		public bool TaxPaperNeeded { get; set; }
		public XPathNodeIterator EETLastTransferRecord { get; set; }
		public string EETFormatString { get; set; }

		public string Format(string template)
		{
			if (string.IsNullOrEmpty(template)) return ShowComment ?? string.Empty;
			StringBuilder sb = new StringBuilder(template);
			sb.Replace("{Comment}", ShowComment ?? string.Empty);
			sb.Replace("{PaymentName}", ShowPaymentName ?? string.Empty);
			sb.Replace("{DeliveryName}", ShowDeliveryName ?? string.Empty);
			sb.Replace("{DeliveryAddress}", Lines(DeliveryAddressOrder, Environment.NewLine, false));
			sb.Replace("{TaxPaperNeeded}", TaxPaperNeeded ? "Daňový doklad" : string.Empty);
			string eet = Lines(EETLastTransferRecord, ", ", true);
			sb.Replace("{EET}", eet.Length == 0 ? string.Empty : string.Format(string.IsNullOrEmpty(EETFormatString) ? "{0}" : EETFormatString, eet));
			return sb.ToString();
		}

		private static string Lines(XPathNodeIterator nodes, string separator, bool withNames)
		{
			if (nodes == null) return string.Empty;
			StringBuilder sb = new StringBuilder();
			foreach (XPathNavigator node in nodes.Clone())
			{
				XPathNodeIterator children = node.SelectChildren(XPathNodeType.Element);
				if (children.Count == 0)
				{
					if (node.Value.Trim().Length > 0) Append(sb, node.Value.Trim(), separator);
					continue;
				}
				foreach (XPathNavigator child in children)
					if (child.Value.Trim().Length > 0) Append(sb, withNames ? child.Name + ": " + child.Value.Trim() : child.Value.Trim(), separator);
			}
			return sb.ToString();
		}

		private static void Append(StringBuilder sb, string text, string separator)
		{
			if (sb.Length > 0) sb.Append(separator);
			sb.Append(text);
		}
	}
}
