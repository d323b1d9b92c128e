/*
 * Every class here pairs one asynchronous call with its reply and has the same shape. The
 * constructor passes exception, cancelled and userState to AsyncCompletedEventArgs and keeps the
 * raw results array. Result first calls RaiseExceptionIfNecessary and then casts element 0 to the
 * reply type. Reply types are RequestResult, its subclasses, the status types declared beside
 * them, XmlNode or string. Because Result throws on a failed or cancelled call, check Error and
 * Cancelled, or catch, before reading it.
 */
namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    // Completion arguments of the asynchronous calls of ExchangeLoginSoapClient (the ones
    // Reference.cs does not hold); Result is the operation's return value.

    public partial class CheckProductAutoGroupingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The array reference from the constructor, kept without copying; only element 0 is ever
        /// read.
        /// </summary>
        private object[] results;

        /// <summary>
        /// exception, cancelled and userState become the base class's Error, Cancelled and
        /// UserState. results is not checked here, so a null or empty array fails only when Result
        /// reads it.
        /// </summary>
        public CheckProductAutoGroupingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public CheckProductGroupingResult Result {
            get {
                // With Error set, this throws TargetInvocationException with Error as its
                // InnerException. Otherwise, if Cancelled is true, it throws
                // InvalidOperationException. Only a completed call reaches the cast.
                this.RaiseExceptionIfNecessary();
                // The reply type is CheckProductGroupingResult, not AutoGroupingResult. A null
                // element gives null, and an element of any other type throws
                // InvalidCastException.
                return ((CheckProductGroupingResult)(this.results[0]));
            }
        }
    }

    public partial class ClearCacheCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the service reply as a one-element array, as in every class here.
        /// </summary>
        private object[] results;

        public ClearCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // This runs before indexing, so a failed call whose results array is null throws
                // the wrapped error rather than a NullReferenceException.
                this.RaiseExceptionIfNecessary();
                // Base RequestResult: its bool Result is false, and its strings are null, for any
                // element the reply left out.
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class CompleteInfoMailSendingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public CompleteInfoMailSendingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Example: built with results {r}, exception null and cancelled false, this returns r.
        /// Built with an exception e, it throws and never reads results.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class DoAutoGroupingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public DoAutoGroupingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// AutoGroupingResult derives from RequestResult and adds no fields, so it carries the same
        /// outcome fields as the base type.
        /// </summary>
        public AutoGroupingResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AutoGroupingResult)(this.results[0]));
            }
        }
    }

    public partial class ExportDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public ExportDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // Reading Result after a cancelled call throws InvalidOperationException; read
                // Cancelled first to avoid it.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class FinishExchangeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public FinishExchangeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Reading this twice repeats the check and the cast and returns element 0 again.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class FinishExportFromServerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public FinishExportFromServerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A reply of any RequestResult subclass still passes this cast, since the cast
                // accepts derived types.
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class GenerateBackgroundsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// userState is handed to the base class untouched and plays no part in Result.
        /// </summary>
        public GenerateBackgroundsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class GenerateFriendlyUrlCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GenerateFriendlyUrlCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Only element 0 is used; any further elements of results are ignored.
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class GenerateInLevelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the raw reply. The types of its elements are not checked until Result casts
        /// element 0.
        /// </summary>
        private object[] results;

        public GenerateInLevelsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class GenerateOrderingQByPriceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GenerateOrderingQByPriceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Returns the reply as RequestResult, whose fields are Result, Error, ErrorType and
        /// Message.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class GetAppVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetAppVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// AppVersion is the RequestResult subclass, unlike GetVersion's AppVersionInfo, which has
        /// no base class.
        /// </summary>
        public AppVersion Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AppVersion)(this.results[0]));
            }
        }
    }

    public partial class GetAsyncActionStateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetAsyncActionStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// AsyncActionState does not derive from RequestResult, so this reply has no Result or
        /// Error fields.
        /// </summary>
        public AsyncActionState Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AsyncActionState)(this.results[0]));
            }
        }
    }

    public partial class GetAutoGroupingStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetAutoGroupingStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Differs from DoAutoGroupingCompletedEventArgs: the reply type here is
        /// AutoGroupingStatus, not AutoGroupingResult.
        /// </summary>
        public AutoGroupingStatus Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AutoGroupingStatus)(this.results[0]));
            }
        }
    }

    public partial class GetExchangeStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetExchangeStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public ExchangeStatus Result {
            get {
                // Throws here, before the cast, when the call ended in error or was cancelled.
                this.RaiseExceptionIfNecessary();
                return ((ExchangeStatus)(this.results[0]));
            }
        }
    }

    public partial class GetExportStateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetExportStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The reply is a raw XmlNode, handed over without being mapped onto any of the data
        /// classes.
        /// </summary>
        public System.Xml.XmlNode Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    public partial class GetImportStateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetImportStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Like GetExportState, this is an XmlNode; the typed ImportStateResult comes from
        /// GetImportStatus instead.
        /// </summary>
        public System.Xml.XmlNode Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    public partial class GetImportStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetImportStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// ImportStateResult derives from RequestResult, so its Result flag and error texts are
        /// available after the cast.
        /// </summary>
        public ImportStateResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ImportStateResult)(this.results[0]));
            }
        }
    }

    public partial class GetLastExportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetLastExportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// LastDownloadRequest, whose LastDownload is DateTime.MinValue when the reply left it out.
        /// </summary>
        public LastDownloadRequest Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LastDownloadRequest)(this.results[0]));
            }
        }
    }

    public partial class GetLastOrdersDownloadDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetLastOrdersDownloadDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Shares LastDownloadRequest with GetLastExport, so both replies are read the same way.
        /// </summary>
        public LastDownloadRequest Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LastDownloadRequest)(this.results[0]));
            }
        }
    }

    public partial class GetModuleStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetModuleStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public ModuleStatus Result {
            get {
                this.RaiseExceptionIfNecessary();
                // ModuleStatus derives from RequestResult. A null element 0 yields null here
                // rather than an exception.
                return ((ModuleStatus)(this.results[0]));
            }
        }
    }

    public partial class GetVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public GetVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Returns AppVersionInfo, not the AppVersion of GetAppVersion; the two types are
        /// unrelated.
        /// </summary>
        public AppVersionInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AppVersionInfo)(this.results[0]));
            }
        }
    }

    public partial class HelloWorldCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public HelloWorldCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// A plain string reply; a null element 0 comes back as null.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class ImportDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public ImportDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// RequestResult, unlike ImportDataAsynchronously, whose reply is a string.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class ImportDataAsynchronouslyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public ImportDataAsynchronouslyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Returns a string instead of a RequestResult, so this reply has no outcome or error
        /// fields.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class InitImportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Takes its parts in the order results, exception, cancelled, userState; the last three go
        /// straight to the base constructor.
        /// </summary>
        public InitImportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // A failed call surfaces here as TargetInvocationException. A reply whose own
                // Result field is false passes through as an ordinary value, so both outcomes need
                // checking.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class MinimizeCssCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public MinimizeCssCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// MinimizeRequestResult is a RequestResult subclass, so code that takes a RequestResult
        /// also accepts this value.
        /// </summary>
        public MinimizeRequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MinimizeRequestResult)(this.results[0]));
            }
        }
    }

    public partial class PackFolderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only the reference is stored, so later changes to the same array show up in Result.
        /// </summary>
        private object[] results;

        public PackFolderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class PackingAddingFilesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public PackingAddingFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // Error and Cancelled can be read without throwing; only this property throws on
                // them.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class PackingDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public PackingDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Casts element 0; an element of an unrelated type throws InvalidCastException.
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class PrecompileTemplatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public PrecompileTemplatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Same reply type as PrecompileTemplatesEx; both return the base RequestResult.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class PrecompileTemplatesExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The constructor is the only place results is set; the class offers no way to replace it
        /// afterwards.
        /// </summary>
        public PrecompileTemplatesExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class SendInfoMailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public SendInfoMailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The reply's outcome is in the bool Result and the Error, ErrorType and Message texts of
        /// RequestResult.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class SendInfoMailExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public SendInfoMailExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // Error is checked before Cancelled, so a call that both failed and was cancelled
                // throws the wrapped error.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class SendPersonalizeInfoMailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public SendPersonalizeInfoMailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Base RequestResult, as for the other mail calls here.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class SimpleLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public SimpleLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Same reply type as Login; both hand back a RequestResult.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class TestSendInfoMailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public TestSendInfoMailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // TargetInvocationException keeps the original exception as its InnerException,
                // which is where its details are.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class TestWebServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public TestWebServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Declared as RequestResult; a subclass element would still pass the cast.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class UnPackingDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Set once by the constructor and read only through Result.
        /// </summary>
        private object[] results;

        public UnPackingDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class UnPackingDataExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public UnPackingDataExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Same RequestResult reply as UnPackingData.
        /// </summary>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class UpgradeDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public UpgradeDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // Throws before touching results when the call failed or was cancelled, as every
                // Result here does.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
}
