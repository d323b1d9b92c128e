#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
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
    }
}

#pragma warning restore 1591
