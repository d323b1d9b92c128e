// Client of the shop's exchange web service (Exchange.asmx), in the form of a web reference proxy.
// The address is set by the caller (WWWClient takes it from the ConfigTable).
using System;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace DataTransfer.testinshop20
{
	/// <summary>
	/// Each operation method below has the same shape: its arguments go into an object array in
	/// parameter order, Invoke sends them as one wrapped document/literal SOAP message, and element
	/// 0 of the returned array is cast to the declared return type. The binding name and namespace
	/// must agree with the service's description, or requests will not match its operations.
	/// </summary>
	[WebServiceBinding(Name = "ExchangeLoginSoap", Namespace = "http://tempuri.org/")]
	[XmlInclude(typeof(RequestResult))]
	[DesignerCategory("code")]
	public class ExchangeLogin : SoapHttpClientProtocol
	{
		/// <summary>
		/// One constant forms the SOAP action of every operation (Ns plus the operation name) and
		/// both the request and response namespaces, so changing it changes all messages at once.
		/// </summary>
		private const string Ns = "http://tempuri.org/";

		/// <summary>Keep-Alive of the HTTP connections of this proxy.</summary>
		public bool KeepAliveEnabled { get; set; } = true;

		/// <summary>
		/// Raised only by ExportDataAsync and GetExportStateAsync, from the completion callback
		/// passed to InvokeAsync; when no handler is attached, the result is discarded.
		/// </summary>
		public event ExportDataCompletedEventHandler ExportDataCompleted;
		public event GetExportStateCompletedEventHandler GetExportStateCompleted;

		/// <summary>
		/// Every request this proxy sends, synchronous or asynchronous, is created here, so the
		/// KeepAlive setting applies to all calls. The cast requires the Url to use http or https.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri uri)
		{
			// base.GetWebRequest applies the proxy's own settings, such as credentials and
			// timeout, before KeepAlive is set here.
			HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
			// With KeepAliveEnabled false, each call asks the server to close the connection
			// afterwards instead of reusing it.
			request.KeepAlive = KeepAliveEnabled;
			return request;
		}

		/// <summary>
		/// The array must follow the method's parameter order, since Invoke pairs its entries with
		/// the parameters by position and names each wrapped child element after that parameter.
		/// </summary>
		[SoapDocumentMethod(Ns + "Login", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult Login(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion)
		{
			return (RequestResult)Invoke("Login", new object[] { UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion })[0];
		}
		[SoapDocumentMethod(Ns + "SimpleLogin", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult SimpleLogin(string UserID, string Password, string NestID)
		{
			return (RequestResult)Invoke("SimpleLogin", new object[] { UserID, Password, NestID })[0];
		}
		[SoapDocumentMethod(Ns + "TestWebService", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult TestWebService(string UserName, string Password, string NestID)
		{
			return (RequestResult)Invoke("TestWebService", new object[] { UserName, Password, NestID })[0];
		}
		[SoapDocumentMethod(Ns + "SetExchangeEncryptionKey", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult SetExchangeEncryptionKey(string ExchangeID, string key)
		{
			return (RequestResult)Invoke("SetExchangeEncryptionKey", new object[] { ExchangeID, key })[0];
		}
		[SoapDocumentMethod(Ns + "InitImport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult InitImport(string ExchangeID)
		{
			return (RequestResult)Invoke("InitImport", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "FinishExchange", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult FinishExchange(string ExchangeID, int State)
		{
			return (RequestResult)Invoke("FinishExchange", new object[] { ExchangeID, State })[0];
		}
		[SoapDocumentMethod(Ns + "FinishExportFromServer", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult FinishExportFromServer(string ExchangeID, int State)
		{
			return (RequestResult)Invoke("FinishExportFromServer", new object[] { ExchangeID, State })[0];
		}
		[SoapDocumentMethod(Ns + "PackingAddingFiles", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult PackingAddingFiles(string ExchangeID)
		{
			return (RequestResult)Invoke("PackingAddingFiles", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "PackingData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult PackingData(string ExchangeID)
		{
			return (RequestResult)Invoke("PackingData", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "PackFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult PackFolder(string ExchangeID, string Folder)
		{
			return (RequestResult)Invoke("PackFolder", new object[] { ExchangeID, Folder })[0];
		}
		[SoapDocumentMethod(Ns + "UnPackingData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult UnPackingData(string ExchangeID)
		{
			return (RequestResult)Invoke("UnPackingData", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "UnPackingDataEx", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult UnPackingDataEx(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
		{
			return (RequestResult)Invoke("UnPackingDataEx", new object[] { ExchangeID, Source, Dest, UserID, Password, NestID })[0];
		}
		[SoapDocumentMethod(Ns + "PrecompileTemplatesEx", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult PrecompileTemplatesEx(bool Force, string ExchangeID)
		{
			return (RequestResult)Invoke("PrecompileTemplatesEx", new object[] { Force, ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "ClearCache", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult ClearCache()
		{
			// Operations without parameters still pass an empty array, which produces an empty
			// wrapper element.
			return (RequestResult)Invoke("ClearCache", new object[] {  })[0];
		}
		[SoapDocumentMethod(Ns + "GenerateFriendlyUrl", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult GenerateFriendlyUrl()
		{
			return (RequestResult)Invoke("GenerateFriendlyUrl", new object[] {  })[0];
		}
		[SoapDocumentMethod(Ns + "GenerateOrderingQByPrice", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult GenerateOrderingQByPrice()
		{
			return (RequestResult)Invoke("GenerateOrderingQByPrice", new object[] {  })[0];
		}
		[SoapDocumentMethod(Ns + "GenerateInLevels", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult GenerateInLevels()
		{
			return (RequestResult)Invoke("GenerateInLevels", new object[] {  })[0];
		}
		/// <summary>
		/// DictionaryEntry here is the class declared in this namespace, not
		/// System.Collections.DictionaryEntry. Its Key and Value are typed object, so each value is
		/// written with an xsi:type and must be of a type the serializer knows.
		/// </summary>
		[SoapDocumentMethod(Ns + "SendMailAboutOrderStateChangesEx", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult SendMailAboutOrderStateChangesEx(DictionaryEntry[] ActionParams)
		{
			return (RequestResult)Invoke("SendMailAboutOrderStateChangesEx", new object[] { ActionParams })[0];
		}
		[SoapDocumentMethod(Ns + "SendInfoMail", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult SendInfoMail()
		{
			return (RequestResult)Invoke("SendInfoMail", new object[] {  })[0];
		}
		/// <summary>
		/// The string array is written as one wrapper element holding a child element per group.
		/// </summary>
		[SoapDocumentMethod(Ns + "SendPersonalizeInfoMail", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult SendPersonalizeInfoMail(string[] AccountGroups)
		{
			return (RequestResult)Invoke("SendPersonalizeInfoMail", new object[] { AccountGroups })[0];
		}
		[SoapDocumentMethod(Ns + "TestSendInfoMail", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult TestSendInfoMail(string recipients)
		{
			return (RequestResult)Invoke("TestSendInfoMail", new object[] { recipients })[0];
		}
		[SoapDocumentMethod(Ns + "CompleteInfoMailSending", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult CompleteInfoMailSending()
		{
			return (RequestResult)Invoke("CompleteInfoMailSending", new object[] {  })[0];
		}
		/// <summary>
		/// The response is read as LastDownloadRequest, one of the derived types that RequestResult
		/// names in its XmlInclude attributes.
		/// </summary>
		[SoapDocumentMethod(Ns + "GetLastExport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public LastDownloadRequest GetLastExport(string ExchangeType)
		{
			return (LastDownloadRequest)Invoke("GetLastExport", new object[] { ExchangeType })[0];
		}
		[SoapDocumentMethod(Ns + "GetImportStatus", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ImportStateResult GetImportStatus(string ExchangeID)
		{
			return (ImportStateResult)Invoke("GetImportStatus", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "GetAsyncActionState", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public AsyncActionState GetAsyncActionState(string AsyncActionID, int MaxWaitTime)
		{
			return (AsyncActionState)Invoke("GetAsyncActionState", new object[] { AsyncActionID, MaxWaitTime })[0];
		}
		/// <summary>
		/// Unlike most operations here, this one returns a bare string instead of a RequestResult.
		/// </summary>
		[SoapDocumentMethod(Ns + "ImportDataAsynchronously", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string ImportDataAsynchronously(string DataFile, XmlNode Config, string ExchangeID, string ISObjectType, string ActionName)
		{
			return (string)Invoke("ImportDataAsynchronously", new object[] { DataFile, Config, ExchangeID, ISObjectType, ActionName })[0];
		}
		/// <summary>
		/// The export state comes back as an untyped XmlNode, and callers read its content
		/// themselves.
		/// </summary>
		[SoapDocumentMethod(Ns + "GetExportState", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetExportState(string ExchangeID)
		{
			return (XmlNode)Invoke("GetExportState", new object[] { ExchangeID })[0];
		}
		[SoapDocumentMethod(Ns + "ExportData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RequestResult ExportData(int Mode, XmlNode Config, string ExchangeID, DateTime DateFrom, string ISObjectType, bool WithPictures)
		{
			// DateFrom is written in XmlSerializer's dateTime form, which adds a time zone offset
			// or none depending on the value's Kind.
			return (RequestResult)Invoke("ExportData", new object[] { Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures })[0];
		}
		/// <summary>
		/// Returns at once, and the outcome arrives through ExportDataCompleted. The user state is
		/// null, so e.UserState in the handler is always null and calls cannot be told apart by it.
		/// </summary>
		public void ExportDataAsync(int Mode, XmlNode Config, string ExchangeID, DateTime DateFrom, string ISObjectType, bool WithPictures)
		{
			InvokeAsync("ExportData", new object[] { Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures }, delegate (object state)
			{
				// InvokeAsync hands its callback an InvokeCompletedEventArgs carrying the results
				// array, the error and the cancellation flag.
				InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)state;
				// The event is raised on failure and cancellation too; the handler's read of
				// Result then throws instead of returning a value.
				if (ExportDataCompleted != null) ExportDataCompleted(this, new ExportDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}, null);
		}

		/// <summary>
		/// Same pattern as ExportDataAsync, reporting through GetExportStateCompleted.
		/// </summary>
		public void GetExportStateAsync(string ExchangeID)
		{
			InvokeAsync("GetExportState", new object[] { ExchangeID }, delegate (object state)
			{
				InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)state;
				if (GetExportStateCompleted != null) GetExportStateCompleted(this, new GetExportStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}, null);
		}
	}

	/// <summary>
	/// XmlInclude lets the serializer accept ImportStateResult and LastDownloadRequest wherever a
	/// RequestResult is declared, including the xsi:type form of a derived response.
	/// </summary>
	[XmlInclude(typeof(ImportStateResult))]
	[XmlInclude(typeof(LastDownloadRequest))]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class RequestResult
	{
		/// <summary>
		/// Order fixes the element sequence. Once one serialized member of a class has an Order,
		/// XmlSerializer requires it on all of them.
		/// </summary>
		[XmlElement(Order = 0)] public bool Result { get; set; }
		[XmlElement(Order = 1)] public string Error { get; set; }
		[XmlElement(Order = 2)] public string ErrorType { get; set; }
		[XmlElement(Order = 3)] public string Message { get; set; }
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public class ImportStateResult : RequestResult
	{
		/// <summary>
		/// Orders restart at 0 in a derived class because base-class members are serialized first,
		/// so Data follows the four RequestResult elements.
		/// </summary>
		[XmlElement(Order = 0)] public DataSet Data { get; set; }
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public class LastDownloadRequest : RequestResult
	{
		/// <summary>
		/// If the response lacks this element, LastDownload keeps DateTime.MinValue, its default.
		/// </summary>
		[XmlElement(Order = 0)] public DateTime LastDownload { get; set; }
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public class DictionaryEntry
	{
		[XmlElement(Order = 0)] public object Key { get; set; }
		[XmlElement(Order = 1)] public object Value { get; set; }
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public enum AsyncActionStateEnum
	{
		/// <summary>
		/// Enum members are read and written by name, so these names must match the text the
		/// service sends.
		/// </summary>
		Waiting,
		Running,
		Finished
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public enum AsyncActionResultStateEnum
	{
		/// <summary>
		/// The @ prefix allows the C# keywords true and false as member names, so the values
		/// serialize as the strings "true" and "false".
		/// </summary>
		@true,
		@false
	}

	[XmlType(Namespace = "http://tempuri.org/")]
	public class AsyncActionState
	{
		/// <summary>
		/// When these elements are missing, Finished stays false and State stays Waiting, the
		/// enum's first member.
		/// </summary>
		[XmlElement(Order = 0)] public bool Finished { get; set; }
		[XmlElement(Order = 1)] public AsyncActionStateEnum State { get; set; }
		/// <summary>
		/// Nullable with IsNullable, so an xsi:nil element gives null rather than a default enum
		/// value.
		/// </summary>
		[XmlElement(Order = 2, IsNullable = true)] public AsyncActionResultStateEnum? ResultState { get; set; }
		/// <summary>
		/// Result is typed object, so its runtime type depends on the xsi:type in the response.
		/// </summary>
		[XmlElement(Order = 3)] public object Result { get; set; }
		[XmlElement(Order = 4)] public string Error { get; set; }
		/// <summary>
		/// Progress stays an untyped XmlNode, so its structure is left to the caller.
		/// </summary>
		[XmlElement(Order = 5)] public XmlNode Progress { get; set; }
	}

	public delegate void ExportDataCompletedEventHandler(object sender, ExportDataCompletedEventArgs e);
	public delegate void GetExportStateCompletedEventHandler(object sender, GetExportStateCompletedEventArgs e);
	public delegate void ImportDataCompletedEventHandler(object sender, ImportDataCompletedEventArgs e);

	/// <summary>
	/// Result calls RaiseExceptionIfNecessary first: a cancelled call throws
	/// InvalidOperationException and a failed one throws TargetInvocationException wrapping Error,
	/// so handlers should check Error and Cancelled before reading it.
	/// </summary>
	public class ExportDataCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;
		/// <summary>
		/// The internal constructor is called from the proxy's completion callbacks, which pass the
		/// results array straight through.
		/// </summary>
		internal ExportDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
		/// <summary>
		/// results[0] is the operation's return value, the same element the synchronous method
		/// returns.
		/// </summary>
		public RequestResult Result { get { RaiseExceptionIfNecessary(); return (RequestResult)results[0]; } }
	}

	public class GetExportStateCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;
		internal GetExportStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
		/// <summary>
		/// Same checks as ExportDataCompletedEventArgs.Result, but the value is cast to XmlNode.
		/// </summary>
		public XmlNode Result { get { RaiseExceptionIfNecessary(); return (XmlNode)results[0]; } }
	}

	public class ImportDataCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;
		/// <summary>
		/// Built the same way as the other two argument classes, with Result typed RequestResult.
		/// </summary>
		internal ImportDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
		public RequestResult Result { get { RaiseExceptionIfNecessary(); return (RequestResult)results[0]; } }
	}
}
