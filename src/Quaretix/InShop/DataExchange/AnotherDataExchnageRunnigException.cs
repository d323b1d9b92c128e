/*
 * Exception that carries a message and, optionally, who holds the exchange: the exchanger ID and
 * the client's external IP, computer ID, computer name and user name.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
    public class AnotherDataExchnageRunnigException : System.Exception
    {
        public readonly string ExchangerID;
        public readonly string ClientExternalIP;
        public readonly string ClientComputerID;
        public readonly string ClientComputerName;
        public readonly string ClientUserName;
        /// <summary>
        /// With only a message, all five identity fields stay null, so code that reads them must
        /// handle null.
        /// </summary>
        public AnotherDataExchnageRunnigException(string Message)
            : base(Message)
        { }
        public AnotherDataExchnageRunnigException(string Message, string ExchangerID, string ClientExternalIP, string ClientComputerID, string ClientComputerName, string ClientUserName)
            : base(Message)
        {
            this.ExchangerID = ExchangerID;
            this.ClientExternalIP = ClientExternalIP;
            this.ClientComputerID = ClientComputerID;
            this.ClientComputerName = ClientComputerName;
            this.ClientUserName = ClientUserName;
        }
    }
}
