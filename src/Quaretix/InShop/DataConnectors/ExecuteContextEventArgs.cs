/*
 * Event arguments for running an action named by an ActionsIdentifier. The base type carries the
 * identifier and optional exchange entities. The begin variant lets handlers request cancellation
 * and mark the first message. The completed variant adds a success flag and a state, and the fail
 * variant adds a message and an exception. DebugEventArgs carries only a free-form message.
 */
using System;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Exceptions;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// ActionIdentifier is fixed at construction by its private setter. ExchangeEntites is publicly
    /// settable, so it can be attached after the args are created.
    /// </summary>
    public class ExecutedEventArgs:EventArgs
    {
        #region Fields
        private ActionsIdentifier _actionIdentifier;
        private IEnumerable<ExchangeEntity> _exchangeEntites;
        #endregion

        #region Properties
        public ActionsIdentifier ActionIdentifier
        {
            get { return _actionIdentifier; }
            private set { _actionIdentifier = value; }
        }

        public IEnumerable<ExchangeEntity> ExchangeEntites
        {
            get { return _exchangeEntites; }
            set { _exchangeEntites = value; }
        }     
        #endregion

        #region Constructors
        public ExecutedEventArgs(ActionsIdentifier actionIdentifier)
        {
            ActionIdentifier = actionIdentifier;
        }
        #endregion
    }

    /// <summary>
    /// CancelRequired starts false and does nothing by itself. It takes effect only where the code
    /// that raised the event reads it after the handlers return.
    /// </summary>
    public class ExecutedBeginEventArgs : ExecutedEventArgs
    {
        #region Fields
        private Boolean _cancelRequired;
        private bool _isFirst = false;
        #endregion

        #region Properties
        /// <summary>
        /// Request for stop the action
        /// </summary>
        public Boolean CancelRequired
        {
            get { return _cancelRequired; }
            set { _cancelRequired = value; }
        }

        /// <summary>
        /// Zprava je preposlana jako prvni zpracovavana v ExecuteBeginEventHandleru
        /// </summary>
        public bool IsFirst
        {
            get { return _isFirst; }
            set { _isFirst = value; }
        }
        #endregion

        #region Constructors
        public ExecutedBeginEventArgs(ActionsIdentifier actionIdentifier)
            :base(actionIdentifier)
        {
        }
        #endregion
    }

    public class ExecutedCompletedEventArgs : ExecutedEventArgs
    {
        #region Fields
        /// <summary>
        /// Read-only after construction. The short constructor passes false together with
        /// States.Undefine, so completed args built that way read as not completed.
        /// </summary>
        private Boolean _isExecuteCompleted;
        private States _state;
        #endregion

        #region Properties
        public Boolean IsExecuteCompleted
        {
            get { return _isExecuteCompleted; }
            private set { _isExecuteCompleted = value; }
        }

        public States State
        {
            get { return _state; }
            set { _state = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Fail executed
        /// </summary>
        /// <param name="actionIdentifier">Identifikator vykonavane akce</param>
        public ExecutedCompletedEventArgs(ActionsIdentifier actionIdentifier, IEnumerable<ExchangeEntity> exchangeEntites)
            :this(actionIdentifier, false,  States.Undefine, exchangeEntites)
        {
        }

        /// <summary>
        /// Uspesne provedeni prikazu
        /// </summary>
        public ExecutedCompletedEventArgs(ActionsIdentifier actionIdentifier, bool isExecuteCompleted, States state, IEnumerable<ExchangeEntity> exchangeEntites)
            :base(actionIdentifier)
        {
            IsExecuteCompleted = isExecuteCompleted;
            State = state;
            ExchangeEntites = exchangeEntites;
        }
        #endregion
        
    }

    /// <summary>
    /// Message and Exception are read-only after construction. The constructor does not check them,
    /// so either may be null.
    /// </summary>
    public class ExecutedFailEventArgs : ExecutedEventArgs
    {
        #region Fields
        private Exception _exception;
        private String _message;
        #endregion

        #region Properties
        public Exception Exception
        {
            get { return _exception; }
            private set { _exception = value; }
        }

        public String Message
        {
            get { return _message; }
            private set { _message = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Fail executed
        /// </summary>
        /// <param name="actionIdentifier">Identifikator vykonavane akce</param>
        /// <param name="message">Zprava</param>
        /// <param name="exception">Vyvolana vyjimka</param>
        public ExecutedFailEventArgs(ActionsIdentifier actionIdentifier, String message, Exception exception, IEnumerable<ExchangeEntity> exchangeEntites)
            :base(actionIdentifier)

        {
            Message = message;
            Exception = exception;
            ExchangeEntites = exchangeEntites;
        }
        #endregion
    }

    public class DebugEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// A public field that the constructor does not set, so it stays null until a caller
        /// assigns it.
        /// </summary>
        public string Message;
        #endregion

        #region Constructors
        public DebugEventArgs()
        {
        }
        #endregion
    }
}
