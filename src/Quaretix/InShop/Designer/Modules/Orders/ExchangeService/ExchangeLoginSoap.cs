/*
 * Declares the SOAP contract that WCF clients use to call the exchange web service: login and test
 * calls, data import, export and packing, mail sending, site generation tasks, and status queries.
 * Each operation appears as a blocking method and as a Begin/End pair with the same SOAP action,
 * so WCF treats the pair as the asynchronous form of that one operation. Messages are serialized
 * with XmlSerializer, and faults are supported on the synchronous declarations. To finish an
 * asynchronous call, pass the IAsyncResult returned by Begin to the matching End method.
 * ConfigurationName must match the contract name of the client endpoint in the application
 * configuration.
 */
namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="ExchangeService.ExchangeLoginSoap")]
    public interface ExchangeLoginSoap {
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendPersonalizeInfoMail", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendPersonalizeInfoMail(string[] AccountGroups);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendPersonalizeInfoMail", ReplyAction="*")]
        System.IAsyncResult BeginSendPersonalizeInfoMail(string[] AccountGroups, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendPersonalizeInfoMail(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendInfoMail", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendInfoMail();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendInfoMail", ReplyAction="*")]
        System.IAsyncResult BeginSendInfoMail(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendInfoMail(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendInfoMailEx", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendInfoMailEx(string domain, bool wait);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendInfoMailEx", ReplyAction="*")]
        System.IAsyncResult BeginSendInfoMailEx(string domain, bool wait, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendInfoMailEx(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TestSendInfoMail", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult TestSendInfoMail(string recipients);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/TestSendInfoMail", ReplyAction="*")]
        System.IAsyncResult BeginTestSendInfoMail(string recipients, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndTestSendInfoMail(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpgradeData", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult UpgradeData(string name, string password, string directory);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UpgradeData", ReplyAction="*")]
        System.IAsyncResult BeginUpgradeData(string name, string password, string directory, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndUpgradeData(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetModuleStatus", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ModuleStatus GetModuleStatus(string ModuleName);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetModuleStatus", ReplyAction="*")]
        System.IAsyncResult BeginGetModuleStatus(string ModuleName, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ModuleStatus EndGetModuleStatus(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CompleteInfoMailSending", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult CompleteInfoMailSending();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/CompleteInfoMailSending", ReplyAction="*")]
        System.IAsyncResult BeginCompleteInfoMailSending(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndCompleteInfoMailSending(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ImportDataAsynchronously", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ImportDataAsynchronously(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ImportDataAsynchronously", ReplyAction="*")]
        System.IAsyncResult BeginImportDataAsynchronously(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        string EndImportDataAsynchronously(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAsyncActionState", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AsyncActionState GetAsyncActionState(string AsyncActionID, int MaxWaitTimeForAction);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetAsyncActionState", ReplyAction="*")]
        System.IAsyncResult BeginGetAsyncActionState(string AsyncActionID, int MaxWaitTimeForAction, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AsyncActionState EndGetAsyncActionState(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetExchangeStatus", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeStatus GetExchangeStatus();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetExchangeStatus", ReplyAction="*")]
        System.IAsyncResult BeginGetExchangeStatus(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeStatus EndGetExchangeStatus(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAppVersion", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersion GetAppVersion();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetAppVersion", ReplyAction="*")]
        System.IAsyncResult BeginGetAppVersion(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersion EndGetAppVersion(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAutoGroupingStatus", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AutoGroupingStatus GetAutoGroupingStatus();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetAutoGroupingStatus", ReplyAction="*")]
        System.IAsyncResult BeginGetAutoGroupingStatus(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AutoGroupingStatus EndGetAutoGroupingStatus(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DoAutoGrouping", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AutoGroupingResult DoAutoGrouping();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/DoAutoGrouping", ReplyAction="*")]
        System.IAsyncResult BeginDoAutoGrouping(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AutoGroupingResult EndDoAutoGrouping(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckProductAutoGrouping", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.CheckProductGroupingResult CheckProductAutoGrouping(string catalogueNumber);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/CheckProductAutoGrouping", ReplyAction="*")]
        System.IAsyncResult BeginCheckProductAutoGrouping(string catalogueNumber, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.CheckProductGroupingResult EndCheckProductAutoGrouping(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLastOrdersDownloadDate", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LastDownloadRequest GetLastOrdersDownloadDate();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetLastOrdersDownloadDate", ReplyAction="*")]
        System.IAsyncResult BeginGetLastOrdersDownloadDate(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LastDownloadRequest EndGetLastOrdersDownloadDate(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetVersion", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersionInfo GetVersion();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetVersion", ReplyAction="*")]
        System.IAsyncResult BeginGetVersion(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersionInfo EndGetVersion(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string HelloWorld();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        string EndHelloWorld(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetLoggingPriority", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetLoggingPriority(Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LoggingPriority LoggingPriority);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SetLoggingPriority", ReplyAction="*")]
        System.IAsyncResult BeginSetLoggingPriority(Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LoggingPriority LoggingPriority, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        void EndSetLoggingPriority(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FinishExchange", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult FinishExchange(string ExchangerID, int State);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/FinishExchange", ReplyAction="*")]
        System.IAsyncResult BeginFinishExchange(string ExchangerID, int State, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndFinishExchange(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateInLevels", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult GenerateInLevels();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateInLevels", ReplyAction="*")]
        System.IAsyncResult BeginGenerateInLevels(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndGenerateInLevels(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateInLevelsEx", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GenerateInLevelsEx();

        /// <summary>
        /// Asynchronous form of GenerateInLevelsEx. It carries the same Action string, and WCF
        /// pairs it with EndGenerateInLevelsEx by dropping the Begin and End prefixes, so renaming
        /// either method or changing the Action breaks the pairing. The returned IAsyncResult
        /// completes when the reply arrives. The callback then runs, and asyncState is available
        /// through IAsyncResult.AsyncState for the caller to pick up.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateInLevelsEx", ReplyAction="*")]
        System.IAsyncResult BeginGenerateInLevelsEx(System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// The remote operation returns nothing, but a caller must still invoke this with the
        /// IAsyncResult from BeginGenerateInLevelsEx. That call completes the exchange and, in WCF,
        /// rethrows any fault or communication error from the call. Skipping it leaves such
        /// failures unobserved.
        /// </summary>
        void EndGenerateInLevelsEx(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateOrderingQByPrice", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult GenerateOrderingQByPrice();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateOrderingQByPrice", ReplyAction="*")]
        System.IAsyncResult BeginGenerateOrderingQByPrice(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndGenerateOrderingQByPrice(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetImportState", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Xml.XmlNode GetImportState(string ExchangerID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetImportState", ReplyAction="*")]
        System.IAsyncResult BeginGetImportState(string ExchangerID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        System.Xml.XmlNode EndGetImportState(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetExportState", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Xml.XmlNode GetExportState(string ExchangerID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetExportState", ReplyAction="*")]
        System.IAsyncResult BeginGetExportState(string ExchangerID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        System.Xml.XmlNode EndGetExportState(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ImportData", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ImportData(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ImportData", ReplyAction="*")]
        System.IAsyncResult BeginImportData(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndImportData(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UnPackingDataEx", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult UnPackingDataEx(string ExchangeID, string source, string dest, string userid, string password, string NestID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UnPackingDataEx", ReplyAction="*")]
        System.IAsyncResult BeginUnPackingDataEx(string ExchangeID, string source, string dest, string userid, string password, string NestID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndUnPackingDataEx(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UnPackingData", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult UnPackingData(string ExchangeID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UnPackingData", ReplyAction="*")]
        System.IAsyncResult BeginUnPackingData(string ExchangeID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndUnPackingData(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PackFolder", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult PackFolder(string ExchangeID, string directory);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PackFolder", ReplyAction="*")]
        System.IAsyncResult BeginPackFolder(string ExchangeID, string directory, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndPackFolder(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PackingData", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult PackingData(string ExchangeID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PackingData", ReplyAction="*")]
        System.IAsyncResult BeginPackingData(string ExchangeID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndPackingData(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/InitImport", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult InitImport(string ExchangeID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/InitImport", ReplyAction="*")]
        System.IAsyncResult BeginInitImport(string ExchangeID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndInitImport(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateBackgrounds", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult GenerateBackgrounds();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateBackgrounds", ReplyAction="*")]
        System.IAsyncResult BeginGenerateBackgrounds(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndGenerateBackgrounds(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MinimizeCss", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.MinimizeRequestResult MinimizeCss(bool force);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MinimizeCss", ReplyAction="*")]
        System.IAsyncResult BeginMinimizeCss(bool force, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.MinimizeRequestResult EndMinimizeCss(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FinishExportFromServer", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult FinishExportFromServer(string ExchangeID, int State);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/FinishExportFromServer", ReplyAction="*")]
        System.IAsyncResult BeginFinishExportFromServer(string ExchangeID, int State, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndFinishExportFromServer(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SimpleLogin", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SimpleLogin(string UserID, string Password, string NestID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SimpleLogin", ReplyAction="*")]
        System.IAsyncResult BeginSimpleLogin(string UserID, string Password, string NestID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSimpleLogin(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ClearCache", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ClearCache();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ClearCache", ReplyAction="*")]
        System.IAsyncResult BeginClearCache(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndClearCache(System.IAsyncResult result);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Login", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult Login(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Login", ReplyAction="*")]
        System.IAsyncResult BeginLogin(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndLogin(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLastExport", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LastDownloadRequest GetLastExport(string ExchangeType);

        /// <summary>
        /// Asynchronous form of GetLastExport. ExchangeType is sent as the only message argument,
        /// and EndGetLastExport returns the same LastDownloadRequest that the blocking call would.
        /// The Action must stay identical to the synchronous declaration above so that WCF maps
        /// both to one operation.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetLastExport", ReplyAction="*")]
        System.IAsyncResult BeginGetLastExport(string ExchangeType, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LastDownloadRequest EndGetLastExport(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ExportData", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ExportData(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ExportData", ReplyAction="*")]
        System.IAsyncResult BeginExportData(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndExportData(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PackingAddingFiles", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult PackingAddingFiles(string ExchangerID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PackingAddingFiles", ReplyAction="*")]
        System.IAsyncResult BeginPackingAddingFiles(string ExchangerID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndPackingAddingFiles(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TestWebService", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult TestWebService(string UserID, string Password, string NestID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/TestWebService", ReplyAction="*")]
        System.IAsyncResult BeginTestWebService(string UserID, string Password, string NestID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndTestWebService(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetImportStatus", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ImportStateResult GetImportStatus(string ExchangerID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetImportStatus", ReplyAction="*")]
        System.IAsyncResult BeginGetImportStatus(string ExchangerID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ImportStateResult EndGetImportStatus(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PrecompileTemplates", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult PrecompileTemplates();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PrecompileTemplates", ReplyAction="*")]
        System.IAsyncResult BeginPrecompileTemplates(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndPrecompileTemplates(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PrecompileTemplatesEx", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult PrecompileTemplatesEx(bool force, string ExchangerID);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PrecompileTemplatesEx", ReplyAction="*")]
        System.IAsyncResult BeginPrecompileTemplatesEx(bool force, string ExchangerID, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndPrecompileTemplatesEx(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateFriendlyUrl", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult GenerateFriendlyUrl();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateFriendlyUrl", ReplyAction="*")]
        System.IAsyncResult BeginGenerateFriendlyUrl(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndGenerateFriendlyUrl(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ForceGenerateFriendlyUrl", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ForceGenerateFriendlyUrl();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ForceGenerateFriendlyUrl", ReplyAction="*")]
        System.IAsyncResult BeginForceGenerateFriendlyUrl(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndForceGenerateFriendlyUrl(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendMailAboutOrderStateChanges", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendMailAboutOrderStateChanges();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendMailAboutOrderStateChanges", ReplyAction="*")]
        System.IAsyncResult BeginSendMailAboutOrderStateChanges(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendMailAboutOrderStateChanges(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendMailAboutOrderStateChangesEx", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.SendMailAboutOrderStateChangesExResponse SendMailAboutOrderStateChangesEx(Quaretix.InShop.Designer.Modules.Orders.ExchangeService.SendMailAboutOrderStateChangesExRequest request);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendMailAboutOrderStateChangesEx", ReplyAction="*")]
        System.IAsyncResult BeginSendMailAboutOrderStateChangesEx(Quaretix.InShop.Designer.Modules.Orders.ExchangeService.SendMailAboutOrderStateChangesExRequest request, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.SendMailAboutOrderStateChangesExResponse EndSendMailAboutOrderStateChangesEx(System.IAsyncResult result);

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ForceGenerateXmlForSearchEngines", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ForceGenerateXmlForSearchEngines();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ForceGenerateXmlForSearchEngines", ReplyAction="*")]
        System.IAsyncResult BeginForceGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndForceGenerateXmlForSearchEngines(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ForceGenerateAvailabilityFeed", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ForceGenerateAvailabilityFeed();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ForceGenerateAvailabilityFeed", ReplyAction="*")]
        System.IAsyncResult BeginForceGenerateAvailabilityFeed(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndForceGenerateAvailabilityFeed(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ForceGenerateSqlViewDataFeed", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult ForceGenerateSqlViewDataFeed();

        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ForceGenerateSqlViewDataFeed", ReplyAction="*")]
        System.IAsyncResult BeginForceGenerateSqlViewDataFeed(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndForceGenerateSqlViewDataFeed(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateXmlForSearchEngines", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult GenerateXmlForSearchEngines();
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GenerateXmlForSearchEngines", ReplyAction="*")]
        System.IAsyncResult BeginGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndGenerateXmlForSearchEngines(System.IAsyncResult result);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendPersonalizeInfoMailTest", ReplyAction="*")]
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendPersonalizeInfoMailTest(string userid, string password);
        
        /// <remarks/>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendPersonalizeInfoMailTest", ReplyAction="*")]
        System.IAsyncResult BeginSendPersonalizeInfoMailTest(string userid, string password, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendPersonalizeInfoMailTest(System.IAsyncResult result);
    }
}
