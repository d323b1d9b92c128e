#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    
    
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        /// <summary>
        /// Each event here uses explicit add and remove accessors that attach or detach the handler
        /// with delegate += and -=. Adding the same handler twice makes it run twice, -= detaches
        /// only its last occurrence, and detaching a handler that was never added changes nothing.
        /// </summary>
        public event System.EventHandler<GetModuleStatusCompletedEventArgs> GetModuleStatusCompleted {
            add { u += value; }
            remove { u -= value; }
        }
        
        public event System.EventHandler<CompleteInfoMailSendingCompletedEventArgs> CompleteInfoMailSendingCompleted {
            add { v += value; }
            remove { v -= value; }
        }
        
        public event System.EventHandler<ImportDataAsynchronouslyCompletedEventArgs> ImportDataAsynchronouslyCompleted {
            add { w += value; }
            remove { w -= value; }
        }
        
        public event System.EventHandler<GetAsyncActionStateCompletedEventArgs> GetAsyncActionStateCompleted {
            add { z += value; }
            remove { z -= value; }
        }
        
        public event System.EventHandler<GetExchangeStatusCompletedEventArgs> GetExchangeStatusCompleted {
            add { aa += value; }
            remove { aa -= value; }
        }
        
        public event System.EventHandler<GetAppVersionCompletedEventArgs> GetAppVersionCompleted {
            add { ab += value; }
            remove { ab -= value; }
        }
        
        public event System.EventHandler<GetAutoGroupingStatusCompletedEventArgs> GetAutoGroupingStatusCompleted {
            add { ac += value; }
            remove { ac -= value; }
        }
        
        public event System.EventHandler<DoAutoGroupingCompletedEventArgs> DoAutoGroupingCompleted {
            add { ad += value; }
            remove { ad -= value; }
        }
        
        public event System.EventHandler<CheckProductAutoGroupingCompletedEventArgs> CheckProductAutoGroupingCompleted {
            add { ae += value; }
            remove { ae -= value; }
        }
        
        public event System.EventHandler<GetLastOrdersDownloadDateCompletedEventArgs> GetLastOrdersDownloadDateCompleted {
            add { af += value; }
            remove { af -= value; }
        }
        
        public event System.EventHandler<GetVersionCompletedEventArgs> GetVersionCompleted {
            add { ag += value; }
            remove { ag -= value; }
        }
        
        public event System.EventHandler<HelloWorldCompletedEventArgs> HelloWorldCompleted {
            add { ah += value; }
            remove { ah -= value; }
        }
        
        /// <summary>
        /// This event carries plain AsyncCompletedEventArgs, so handlers get only Error, Cancelled
        /// and UserState and no result value. Check Error before treating the call as done.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetLoggingPriorityCompleted {
            add { ai += value; }
            remove { ai -= value; }
        }
        
        public event System.EventHandler<FinishExchangeCompletedEventArgs> FinishExchangeCompleted {
            add { aj += value; }
            remove { aj -= value; }
        }
        
        public event System.EventHandler<GenerateInLevelsCompletedEventArgs> GenerateInLevelsCompleted {
            add { ak += value; }
            remove { ak -= value; }
        }
        
        /// <summary>
        /// Like SetLoggingPriorityCompleted, this carries no result, unlike
        /// GenerateInLevelsCompleted, whose arguments have their own type.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GenerateInLevelsExCompleted {
            add { al += value; }
            remove { al -= value; }
        }
        
        public event System.EventHandler<GenerateOrderingQByPriceCompletedEventArgs> GenerateOrderingQByPriceCompleted {
            add { am += value; }
            remove { am -= value; }
        }
        
        public event System.EventHandler<GetImportStateCompletedEventArgs> GetImportStateCompleted {
            add { an += value; }
            remove { an -= value; }
        }
        
        public event System.EventHandler<GetExportStateCompletedEventArgs> GetExportStateCompleted {
            add { ao += value; }
            remove { ao -= value; }
        }
        
        /// <summary>
        /// ImportData and ImportDataAsynchronously have separate events, so a handler added to one
        /// is not added to the other.
        /// </summary>
        public event System.EventHandler<ImportDataCompletedEventArgs> ImportDataCompleted {
            add { ap += value; }
            remove { ap -= value; }
        }
        
        /// <summary>
        /// UnPackingDataEx and UnPackingData likewise keep separate handler lists. Subscribe to the
        /// event that matches the call you start.
        /// </summary>
        public event System.EventHandler<UnPackingDataExCompletedEventArgs> UnPackingDataExCompleted {
            add { aq += value; }
            remove { aq -= value; }
        }
        
        public event System.EventHandler<UnPackingDataCompletedEventArgs> UnPackingDataCompleted {
            add { ar += value; }
            remove { ar -= value; }
        }
        
        public event System.EventHandler<PackFolderCompletedEventArgs> PackFolderCompleted {
            add { at += value; }
            remove { at -= value; }
        }
    }
}

#pragma warning restore 1591
