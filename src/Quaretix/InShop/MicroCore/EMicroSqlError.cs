using System;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// SQL error of a MicroCore request with the name of the procedure/query that failed.
    /// </summary>
    public class EMicroSqlError : Exception
    {
        private string _ProcedureName;
        public string ProcedureName
        {
            get { return _ProcedureName; }
            set { _ProcedureName = value; }
        }

        public EMicroSqlError(string Message, Exception InnerException)
            : base(Message, InnerException)
        {
        }
    }
}
