namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
	/// <summary>
	/// Extension object handed to the stylesheets under a namespace URI (empty = "xslExtension").
	/// </summary>
	public class XslExtensionItem
	{
		private object _xslExtensionObject;
		private string _namespaceUri;

		public XslExtensionItem(object xslExtensionObject)
			: this(xslExtensionObject, null)
		{
		}

		public XslExtensionItem(object xslExtensionObject, string namespaceUri)
		{
			_xslExtensionObject = xslExtensionObject;
			_namespaceUri = namespaceUri;
		}

		public object XslExtensionObject
		{
			get { return _xslExtensionObject; }
		}

		public string NamespaceUri
		{
			get { return _namespaceUri; }
		}
	}
}
