/*
 * Carries a transfer's status, phase name, error table and exception to event handlers.
 */
using System;
using System.Data;

namespace Quaretix.InShop.Designer.Modules {
	public class TransferEventArgs : EventArgs {

        #region Public fields

        public TransferStatus Status;
		public string Phase;
		public DataTable Errors;
		public Exception Error;

        #endregion
	}
}
