using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors;
using static Quaretix.InShop.DataExchange.ExchangeClientControl;
using static Quaretix.InShop.DataExchange.MainExchanger;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Interface pro jednotlive kontrolky pro export
    /// </summary>
    /// <typeparam name="TDCManager"></typeparam>
    public interface IESExecutorControl<TDCManager> where TDCManager : DataConnectorManager
    {
        /// <summary>
        /// Event volany, jakmile je dokoncen (at uz uspesne nebo neuspesne) export nebo import
        /// </summary>
        event CompletedAction ExchangeCompleted;

        /// <summary>
        /// Event posilany z kontrolky o behu provadeni
        /// </summary>
        event EventHandler<ProgressChangedEventArgs> OnProgressChanged;
        /// <summary>
        /// Raised once the total number of actions is known, so a listener can set the upper bound
        /// of its progress display before progress reports arrive.
        /// </summary>
        event EventHandler<MaxActionValueSetEventArgs> OnMaxActionValueSet;
        /// <summary>
        /// Reports the actions planned for this run, before they are carried out.
        /// </summary>
        event EventHandler<ActionsCreatedEventArgs> OnActionsCreated;

        /// <summary>
        /// Constrained to DataConnectorManager, so every implementation works through the same
        /// manager base whatever connector it drives.
        /// </summary>
        TDCManager ConnectorManager { get; set; }
        /// <summary>
        /// Obsahuje unikatni log-folder, ve ktery se bude logovat
        /// </summary>
        string LogFolder { get; set; }
        /// <summary>
        /// Urcuje, zda se provadi import
        /// </summary>
        bool Import { get; set; }
        /// <summary>
        /// Urcuje, zda se provadi export
        /// </summary>
        bool Export { get; set; }
        /// <summary>
        /// Obsahuje data pro spusteni exportu/importu
        /// </summary>
        ExchangeInvokeInfo InvokeInfo { get; set; }

        /// <summary>
        /// Urcuje IDTask pro UCTask. Nepovinne. Pouzije se, pokud export nebo import neprobihaji v ramci precchoziho UCTasku (napr.: po ESEx nebo v designeru).
        /// </summary>
        int IDTaskRun { get; set; }

        /// <summary>
        /// Gives the control access to the designer it is hosted in.
        /// </summary>
        DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// With silentMode true the run is expected to proceed without prompting the user;
        /// completion is still signalled through ExchangeCompleted.
        /// </summary>
        void StartExchange(bool silentMode);
        /// <summary>
        /// Stopping is still expected to end with ExchangeCompleted, since that event covers
        /// unsuccessful runs too.
        /// </summary>
        void StopExchange();
    }
}
