namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    /// The older ExchangeLoginSoap contract that came in Reference.cs; ExchangeLoginSoap.cs holds the
    /// full one (kept out of the build).
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.vendor.example/WebsiteManagement/Exchange/", ConfigurationName="ExchangeService.ExchangeLoginSoap")]
    public interface ExchangeLoginSoap {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/GenerateFriendlyUrl", ReplyAction="*")]
        void GenerateFriendlyUrl();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateFriendlyUrl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DictionaryEntry))]
        RequestResult ForceGenerateFriendlyUrl();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateFriendlyUrl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginForceGenerateFriendlyUrl(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndForceGenerateFriendlyUrl(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendMailAboutOrderStateChanges", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DictionaryEntry))]
        RequestResult SendMailAboutOrderStateChanges();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendMailAboutOrderStateChanges", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginSendMailAboutOrderStateChanges(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndSendMailAboutOrderStateChanges(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendMailAboutOrderStateChangesEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DictionaryEntry))]
        SendMailAboutOrderStateChangesExResponse SendMailAboutOrderStateChangesEx(SendMailAboutOrderStateChangesExRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendMailAboutOrderStateChangesEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginSendMailAboutOrderStateChangesEx(SendMailAboutOrderStateChangesExRequest request, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        SendMailAboutOrderStateChangesExResponse EndSendMailAboutOrderStateChangesEx(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateXmlForSearchEngin" +
            "es", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        RequestResult ForceGenerateXmlForSearchEngines();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateXmlForSearchEngin" +
            "es", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginForceGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndForceGenerateXmlForSearchEngines(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateAvailabilityFeed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        RequestResult ForceGenerateAvailabilityFeed();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateAvailabilityFeed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginForceGenerateAvailabilityFeed(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndForceGenerateAvailabilityFeed(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateSqlViewDataFeed" +
            "", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        RequestResult ForceGenerateSqlViewDataFeed();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/ForceGenerateSqlViewDataFeed" +
            "", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginForceGenerateSqlViewDataFeed(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndForceGenerateSqlViewDataFeed(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/GenerateXmlForSearchEngines", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        RequestResult GenerateXmlForSearchEngines();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/GenerateXmlForSearchEngines", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndGenerateXmlForSearchEngines(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendPersonalizeInfoMailTest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        RequestResult SendPersonalizeInfoMailTest(string userid, string password);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/WebsiteManagement/Exchange/SendPersonalizeInfoMailTest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, Use=System.ServiceModel.OperationFormatUse.Literal, SupportFaults=true)]
        System.IAsyncResult BeginSendPersonalizeInfoMailTest(string userid, string password, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        RequestResult EndSendPersonalizeInfoMailTest(System.IAsyncResult result);
    }
}
