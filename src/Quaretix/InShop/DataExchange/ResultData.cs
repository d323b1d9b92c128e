/*
 * Event data of exchange runs: ResultData carries a finish state (NONE until set), an error table,
 * an exception, a phase and caller state, and DebugEventArgs carries one debug message.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;

using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;



namespace Quaretix.InShop.DataExchange
{
    public class ResultData : EventArgs
    {
        public DataTable Errors = null;
        public Exception Error = null;
        public EnumFinishState Result = EnumFinishState.NONE;
        public string Phase;
        public object UserState;
    }


    public class DebugEventArgs : EventArgs
    {
        public string Message;
    }


}
