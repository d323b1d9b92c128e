/*
 * Event data that reports whether an operation succeeded and, when it failed, the exception that
 * caused it.
 */
using System;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
    public class ExecuteCompletedEventArgs : EventArgs
    {
        #region Private fields

        private bool _isSuccess;

        private Exception _exception;

        #endregion

        #region Constructors

        /// <summary>
        /// IsSuccess keeps the bool default of false here, so a successful result must set it to
        /// true explicitly; Exception stays null.
        /// </summary>
        public ExecuteCompletedEventArgs()
        {
        }


        public ExecuteCompletedEventArgs(Exception exception)
        {
            this.IsSuccess = false;
            this.Exception = exception;
        }


        #endregion

        public bool IsSuccess
        {
            get { return _isSuccess; }
            set { _isSuccess = value; }
        }

        public Exception Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }
    }
}
