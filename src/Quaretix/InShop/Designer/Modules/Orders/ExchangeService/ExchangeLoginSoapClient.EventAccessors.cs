#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    
    
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        /// <summary>
        /// Adding combines the handler into the field's invocation list, so a handler added twice
        /// runs twice, and each removal takes out only its last occurrence. Removing a handler that
        /// was never added leaves the field unchanged, and removing the only handler sets the field
        /// back to null.
        /// </summary>
        public event System.EventHandler<GetModuleStatusCompletedEventArgs> GetModuleStatusCompleted {
            add { getModuleStatusCompleted += value; }
            remove { getModuleStatusCompleted -= value; }
        }
        
        public event System.EventHandler<CompleteInfoMailSendingCompletedEventArgs> CompleteInfoMailSendingCompleted {
            add { completeInfoMailSendingCompleted += value; }
            remove { completeInfoMailSendingCompleted -= value; }
        }
        
        /// <summary>
        /// This event and ImportDataCompleted below are backed by separate fields and use different
        /// argument types, so a handler attached to one is never added to the other.
        /// </summary>
        public event System.EventHandler<ImportDataAsynchronouslyCompletedEventArgs> ImportDataAsynchronouslyCompleted {
            add { importDataAsynchronouslyCompleted += value; }
            remove { importDataAsynchronouslyCompleted -= value; }
        }
        
        public event System.EventHandler<GetAsyncActionStateCompletedEventArgs> GetAsyncActionStateCompleted {
            add { getAsyncActionStateCompleted += value; }
            remove { getAsyncActionStateCompleted -= value; }
        }
        
        public event System.EventHandler<GetExchangeStatusCompletedEventArgs> GetExchangeStatusCompleted {
            add { getExchangeStatusCompleted += value; }
            remove { getExchangeStatusCompleted -= value; }
        }
        
        public event System.EventHandler<GetAppVersionCompletedEventArgs> GetAppVersionCompleted {
            add { getAppVersionCompleted += value; }
            remove { getAppVersionCompleted -= value; }
        }
        
        public event System.EventHandler<GetAutoGroupingStatusCompletedEventArgs> GetAutoGroupingStatusCompleted {
            add { getAutoGroupingStatusCompleted += value; }
            remove { getAutoGroupingStatusCompleted -= value; }
        }
        
        public event System.EventHandler<DoAutoGroupingCompletedEventArgs> DoAutoGroupingCompleted {
            add { doAutoGroupingCompleted += value; }
            remove { doAutoGroupingCompleted -= value; }
        }
        
        public event System.EventHandler<CheckProductAutoGroupingCompletedEventArgs> CheckProductAutoGroupingCompleted {
            add { checkProductAutoGroupingCompleted += value; }
            remove { checkProductAutoGroupingCompleted -= value; }
        }
        
        /// <summary>
        /// Handlers receive GetLastOrdersDownloadDateCompletedEventArgs, the argument type paired
        /// with this operation, and are stored only in the field this event's accessors name.
        /// </summary>
        public event System.EventHandler<GetLastOrdersDownloadDateCompletedEventArgs> GetLastOrdersDownloadDateCompleted {
            add { getLastOrdersDownloadDateCompleted += value; }
            remove { getLastOrdersDownloadDateCompleted -= value; }
        }
        
        public event System.EventHandler<GetVersionCompletedEventArgs> GetVersionCompleted {
            add { getVersionCompleted += value; }
            remove { getVersionCompleted -= value; }
        }
        
        public event System.EventHandler<HelloWorldCompletedEventArgs> HelloWorldCompleted {
            add { helloWorldCompleted += value; }
            remove { helloWorldCompleted -= value; }
        }
        
        /// <summary>
        /// Unlike most events here, this one and GenerateInLevelsExCompleted use the base
        /// AsyncCompletedEventArgs, so their handlers get only Error, Cancelled and UserState and
        /// no typed result.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetLoggingPriorityCompleted {
            add { setLoggingPriorityCompleted += value; }
            remove { setLoggingPriorityCompleted -= value; }
        }
        
        public event System.EventHandler<FinishExchangeCompletedEventArgs> FinishExchangeCompleted {
            add { finishExchangeCompleted += value; }
            remove { finishExchangeCompleted -= value; }
        }
        
        public event System.EventHandler<GenerateInLevelsCompletedEventArgs> GenerateInLevelsCompleted {
            add { generateInLevelsCompleted += value; }
            remove { generateInLevelsCompleted -= value; }
        }
        
        /// <summary>
        /// Shares the plain argument type with SetLoggingPriorityCompleted, while
        /// GenerateInLevelsCompleted above has its own typed arguments and its own field, so each
        /// handler must be attached to the event it is meant for.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GenerateInLevelsExCompleted {
            add { generateInLevelsExCompleted += value; }
            remove { generateInLevelsExCompleted -= value; }
        }
        
        public event System.EventHandler<GenerateOrderingQByPriceCompletedEventArgs> GenerateOrderingQByPriceCompleted {
            add { generateOrderingQByPriceCompleted += value; }
            remove { generateOrderingQByPriceCompleted -= value; }
        }
        
        public event System.EventHandler<GetImportStateCompletedEventArgs> GetImportStateCompleted {
            add { getImportStateCompleted += value; }
            remove { getImportStateCompleted -= value; }
        }
        
        public event System.EventHandler<GetExportStateCompletedEventArgs> GetExportStateCompleted {
            add { getExportStateCompleted += value; }
            remove { getExportStateCompleted -= value; }
        }
        
        public event System.EventHandler<ImportDataCompletedEventArgs> ImportDataCompleted {
            add { importDataCompleted += value; }
            remove { importDataCompleted -= value; }
        }
        
        /// <summary>
        /// UnPackingDataExCompleted and UnPackingDataCompleted are distinct events with separate
        /// fields and argument types; a handler on one is not added to the other.
        /// </summary>
        public event System.EventHandler<UnPackingDataExCompletedEventArgs> UnPackingDataExCompleted {
            add { unPackingDataExCompleted += value; }
            remove { unPackingDataExCompleted -= value; }
        }
        
        public event System.EventHandler<UnPackingDataCompletedEventArgs> UnPackingDataCompleted {
            add { unPackingDataCompleted += value; }
            remove { unPackingDataCompleted -= value; }
        }
        
        /// <summary>
        /// Removal matches delegates by target and method rather than by instance, so detaching
        /// works with a newly created delegate for the same method on the same object, but a lambda
        /// written out again is usually a different method and is not removed.
        /// </summary>
        public event System.EventHandler<PackFolderCompletedEventArgs> PackFolderCompleted {
            add { packFolderCompleted += value; }
            remove { packFolderCompleted -= value; }
        }
    }
}

#pragma warning restore 1591
