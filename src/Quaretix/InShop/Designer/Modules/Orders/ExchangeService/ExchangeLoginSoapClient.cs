namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendPersonalizeInfoMailDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendPersonalizeInfoMailDelegate;
        
        private System.Threading.SendOrPostCallback onSendPersonalizeInfoMailCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendInfoMailDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendInfoMailDelegate;
        
        private System.Threading.SendOrPostCallback onSendInfoMailCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendInfoMailExDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendInfoMailExDelegate;
        
        private System.Threading.SendOrPostCallback onSendInfoMailExCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginTestSendInfoMailDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndTestSendInfoMailDelegate;
        
        private System.Threading.SendOrPostCallback onTestSendInfoMailCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginUpgradeDataDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndUpgradeDataDelegate;
        
        private System.Threading.SendOrPostCallback onUpgradeDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetModuleStatusDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetModuleStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetModuleStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginCompleteInfoMailSendingDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndCompleteInfoMailSendingDelegate;
        
        private System.Threading.SendOrPostCallback onCompleteInfoMailSendingCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginImportDataAsynchronouslyDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndImportDataAsynchronouslyDelegate;
        
        private System.Threading.SendOrPostCallback onImportDataAsynchronouslyCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetAsyncActionStateDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetAsyncActionStateDelegate;
        
        private System.Threading.SendOrPostCallback onGetAsyncActionStateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetExchangeStatusDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetExchangeStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetExchangeStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetAppVersionDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetAppVersionDelegate;
        
        private System.Threading.SendOrPostCallback onGetAppVersionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetAutoGroupingStatusDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetAutoGroupingStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetAutoGroupingStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginDoAutoGroupingDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndDoAutoGroupingDelegate;
        
        private System.Threading.SendOrPostCallback onDoAutoGroupingCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginCheckProductAutoGroupingDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndCheckProductAutoGroupingDelegate;
        
        private System.Threading.SendOrPostCallback onCheckProductAutoGroupingCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetLastOrdersDownloadDateDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetLastOrdersDownloadDateDelegate;
        
        private System.Threading.SendOrPostCallback onGetLastOrdersDownloadDateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetVersionDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetVersionDelegate;
        
        private System.Threading.SendOrPostCallback onGetVersionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginHelloWorldDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndHelloWorldDelegate;
        
        private System.Threading.SendOrPostCallback onHelloWorldCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSetLoggingPriorityDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSetLoggingPriorityDelegate;
        
        private System.Threading.SendOrPostCallback onSetLoggingPriorityCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginFinishExchangeDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndFinishExchangeDelegate;
        
        private System.Threading.SendOrPostCallback onFinishExchangeCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateInLevelsDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateInLevelsDelegate;
        
        private System.Threading.SendOrPostCallback onGenerateInLevelsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateInLevelsExDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateInLevelsExDelegate;
        
        private System.Threading.SendOrPostCallback onGenerateInLevelsExCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateOrderingQByPriceDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateOrderingQByPriceDelegate;
        
        private System.Threading.SendOrPostCallback onGenerateOrderingQByPriceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetImportStateDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetImportStateDelegate;
        
        private System.Threading.SendOrPostCallback onGetImportStateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetExportStateDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetExportStateDelegate;
        
        private System.Threading.SendOrPostCallback onGetExportStateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginImportDataDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndImportDataDelegate;
        
        private System.Threading.SendOrPostCallback onImportDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginUnPackingDataExDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndUnPackingDataExDelegate;
        
        private System.Threading.SendOrPostCallback onUnPackingDataExCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginUnPackingDataDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndUnPackingDataDelegate;
        
        private System.Threading.SendOrPostCallback onUnPackingDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginPackFolderDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndPackFolderDelegate;
        
        private System.Threading.SendOrPostCallback onPackFolderCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginPackingDataDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndPackingDataDelegate;
        
        private System.Threading.SendOrPostCallback onPackingDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginInitImportDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndInitImportDelegate;
        
        private System.Threading.SendOrPostCallback onInitImportCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateBackgroundsDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateBackgroundsDelegate;
        
        private System.Threading.SendOrPostCallback onGenerateBackgroundsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginMinimizeCssDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndMinimizeCssDelegate;
        
        private System.Threading.SendOrPostCallback onMinimizeCssCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginFinishExportFromServerDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndFinishExportFromServerDelegate;
        
        private System.Threading.SendOrPostCallback onFinishExportFromServerCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSimpleLoginDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSimpleLoginDelegate;
        
        private System.Threading.SendOrPostCallback onSimpleLoginCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginClearCacheDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndClearCacheDelegate;
        
        private System.Threading.SendOrPostCallback onClearCacheCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginLoginDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndLoginDelegate;
        
        private System.Threading.SendOrPostCallback onLoginCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetLastExportDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetLastExportDelegate;
        
        private System.Threading.SendOrPostCallback onGetLastExportCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginExportDataDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndExportDataDelegate;
        
        private System.Threading.SendOrPostCallback onExportDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginPackingAddingFilesDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndPackingAddingFilesDelegate;
        
        private System.Threading.SendOrPostCallback onPackingAddingFilesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginTestWebServiceDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndTestWebServiceDelegate;
        
        private System.Threading.SendOrPostCallback onTestWebServiceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGetImportStatusDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGetImportStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetImportStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginPrecompileTemplatesDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndPrecompileTemplatesDelegate;
        
        private System.Threading.SendOrPostCallback onPrecompileTemplatesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginPrecompileTemplatesExDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndPrecompileTemplatesExDelegate;
        
        private System.Threading.SendOrPostCallback onPrecompileTemplatesExCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateFriendlyUrlDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateFriendlyUrlDelegate;

        private System.Threading.SendOrPostCallback onGenerateFriendlyUrlCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginForceGenerateFriendlyUrlDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndForceGenerateFriendlyUrlDelegate;

        private System.Threading.SendOrPostCallback onForceGenerateFriendlyUrlCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendMailAboutOrderStateChangesDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendMailAboutOrderStateChangesDelegate;

        private System.Threading.SendOrPostCallback onSendMailAboutOrderStateChangesCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendMailAboutOrderStateChangesExDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendMailAboutOrderStateChangesExDelegate;

        private System.Threading.SendOrPostCallback onSendMailAboutOrderStateChangesExCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginForceGenerateXmlForSearchEnginesDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndForceGenerateXmlForSearchEnginesDelegate;

        private System.Threading.SendOrPostCallback onForceGenerateXmlForSearchEnginesCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginForceGenerateAvailabilityFeedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndForceGenerateAvailabilityFeedDelegate;

        private System.Threading.SendOrPostCallback onForceGenerateAvailabilityFeedCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginForceGenerateSqlViewDataFeedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndForceGenerateSqlViewDataFeedDelegate;

        private System.Threading.SendOrPostCallback onForceGenerateSqlViewDataFeedCompletedDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginGenerateXmlForSearchEnginesDelegate;

        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndGenerateXmlForSearchEnginesDelegate;

        private System.Threading.SendOrPostCallback onGenerateXmlForSearchEnginesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate onBeginSendPersonalizeInfoMailTestDelegate;
        
        private System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate onEndSendPersonalizeInfoMailTestDelegate;
        
        private System.Threading.SendOrPostCallback onSendPersonalizeInfoMailTestCompletedDelegate;
        
        public event System.EventHandler<SendPersonalizeInfoMailCompletedEventArgs> SendPersonalizeInfoMailCompleted;

        public event System.EventHandler<SendInfoMailCompletedEventArgs> SendInfoMailCompleted;

        public event System.EventHandler<SendInfoMailExCompletedEventArgs> SendInfoMailExCompleted;

        public event System.EventHandler<TestSendInfoMailCompletedEventArgs> TestSendInfoMailCompleted;
        
        public event System.EventHandler<UpgradeDataCompletedEventArgs> UpgradeDataCompleted;

        public event System.EventHandler<GetModuleStatusCompletedEventArgs> GetModuleStatusCompleted;
        
        public event System.EventHandler<CompleteInfoMailSendingCompletedEventArgs> CompleteInfoMailSendingCompleted;
        
        public event System.EventHandler<ImportDataAsynchronouslyCompletedEventArgs> ImportDataAsynchronouslyCompleted;
        
        public event System.EventHandler<GetAsyncActionStateCompletedEventArgs> GetAsyncActionStateCompleted;
        
        public event System.EventHandler<GetExchangeStatusCompletedEventArgs> GetExchangeStatusCompleted;
        
        public event System.EventHandler<GetAppVersionCompletedEventArgs> GetAppVersionCompleted;
        
        public event System.EventHandler<GetAutoGroupingStatusCompletedEventArgs> GetAutoGroupingStatusCompleted;
        
        public event System.EventHandler<DoAutoGroupingCompletedEventArgs> DoAutoGroupingCompleted;
        
        public event System.EventHandler<CheckProductAutoGroupingCompletedEventArgs> CheckProductAutoGroupingCompleted;
        
        public event System.EventHandler<GetLastOrdersDownloadDateCompletedEventArgs> GetLastOrdersDownloadDateCompleted;
        
        public event System.EventHandler<GetVersionCompletedEventArgs> GetVersionCompleted;
        
        public event System.EventHandler<HelloWorldCompletedEventArgs> HelloWorldCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetLoggingPriorityCompleted;
        
        public event System.EventHandler<FinishExchangeCompletedEventArgs> FinishExchangeCompleted;
        
        public event System.EventHandler<GenerateInLevelsCompletedEventArgs> GenerateInLevelsCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GenerateInLevelsExCompleted;
        
        public event System.EventHandler<GenerateOrderingQByPriceCompletedEventArgs> GenerateOrderingQByPriceCompleted;
        
        public event System.EventHandler<GetImportStateCompletedEventArgs> GetImportStateCompleted;
        
        public event System.EventHandler<GetExportStateCompletedEventArgs> GetExportStateCompleted;
        
        public event System.EventHandler<ImportDataCompletedEventArgs> ImportDataCompleted;
        
        public event System.EventHandler<UnPackingDataExCompletedEventArgs> UnPackingDataExCompleted;
        
        public event System.EventHandler<UnPackingDataCompletedEventArgs> UnPackingDataCompleted;
        
        public event System.EventHandler<PackFolderCompletedEventArgs> PackFolderCompleted;
        
        public event System.EventHandler<PackingDataCompletedEventArgs> PackingDataCompleted;
        
        public event System.EventHandler<InitImportCompletedEventArgs> InitImportCompleted;
        
        public event System.EventHandler<GenerateBackgroundsCompletedEventArgs> GenerateBackgroundsCompleted;
        
        public event System.EventHandler<MinimizeCssCompletedEventArgs> MinimizeCssCompleted;
        
        public event System.EventHandler<FinishExportFromServerCompletedEventArgs> FinishExportFromServerCompleted;
        
        public event System.EventHandler<SimpleLoginCompletedEventArgs> SimpleLoginCompleted;
        
        public event System.EventHandler<ClearCacheCompletedEventArgs> ClearCacheCompleted;
        
        public event System.EventHandler<LoginCompletedEventArgs> LoginCompleted;
        
        public event System.EventHandler<GetLastExportCompletedEventArgs> GetLastExportCompleted;
        
        public event System.EventHandler<ExportDataCompletedEventArgs> ExportDataCompleted;
        
        public event System.EventHandler<PackingAddingFilesCompletedEventArgs> PackingAddingFilesCompleted;
        
        public event System.EventHandler<TestWebServiceCompletedEventArgs> TestWebServiceCompleted;
        
        public event System.EventHandler<GetImportStatusCompletedEventArgs> GetImportStatusCompleted;
        
        public event System.EventHandler<PrecompileTemplatesCompletedEventArgs> PrecompileTemplatesCompleted;
        
        public event System.EventHandler<PrecompileTemplatesExCompletedEventArgs> PrecompileTemplatesExCompleted;

        public event System.EventHandler<GenerateFriendlyUrlCompletedEventArgs> GenerateFriendlyUrlCompleted;

        public event System.EventHandler<ForceGenerateFriendlyUrlCompletedEventArgs> ForceGenerateFriendlyUrlCompleted;

        public event System.EventHandler<SendMailAboutOrderStateChangesCompletedEventArgs> SendMailAboutOrderStateChangesCompleted;

        public event System.EventHandler<SendMailAboutOrderStateChangesExCompletedEventArgs> SendMailAboutOrderStateChangesExCompleted;

        public event System.EventHandler<ForceGenerateXmlForSearchEnginesCompletedEventArgs> ForceGenerateXmlForSearchEnginesCompleted;

        public event System.EventHandler<ForceGenerateAvailabilityFeedCompletedEventArgs> ForceGenerateAvailabilityFeedCompleted;

        public event System.EventHandler<ForceGenerateSqlViewDataFeedCompletedEventArgs> ForceGenerateSqlViewDataFeedCompleted;

        public event System.EventHandler<GenerateXmlForSearchEnginesCompletedEventArgs> GenerateXmlForSearchEnginesCompleted;
        
        public event System.EventHandler<SendPersonalizeInfoMailTestCompletedEventArgs> SendPersonalizeInfoMailTestCompleted;
        
        public ExchangeLoginSoapClient() {
        }
        
        public ExchangeLoginSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ExchangeLoginSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExchangeLoginSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExchangeLoginSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
    }
}
