/*
 * Carries a transfer's status, phase text, error table and exception as public fields, with the
 * enum of status values.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class TransferEventArgs : EventArgs
    {
        /// <summary>
        /// With no constructor, Status defaults to NotTransferredYet, its zero value, and the other
        /// fields to null.
        /// </summary>
        public TransferStatus Status;
        public string Phase;
        public DataTable Errors;
        public Exception Error;
    }

    public enum TransferStatus
    {
        NotTransferredYet,
        Stopped,
        Active,
        Error,
        Warning,
        OK,
        Waiting,
        TestingConnection,
        Cancelled,
        Aborted,
        Starting,
    }
}
