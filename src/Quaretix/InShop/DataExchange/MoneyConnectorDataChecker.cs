/*
 * Decides whether an exchange may run by comparing the stamps reported by the
 * MoneyConnectorConvertor web service with keys already stored in the local SVR_GARBAGE table.
 * LoadStamps returns the server stamps that have no local row yet. CheckData passes when the
 * exchange settings qualify or no stamps are pending. MarkLocalDataAsCheck stores the pending
 * stamps so that later checks pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataExchange.DataConnectors;
using System.Data.SqlClient;
using Quaretix.InShop.DataExchange.WebServices;
using System.Data;

namespace Quaretix.InShop.DataExchange
{
    public class MoneyConnectorDataChecker : IDataChecker
    {
        /// <summary>
        /// LoadStamps reads back only the local keys that start with this prefix.
        /// </summary>
        const string DbPrefix = "MONEYCONNECTORCONVERTOR_";
        BusinessCore businessCore;
        UserData userData;

        public MoneyConnectorDataChecker(BusinessCore businessCore, UserData userData)
        {
            this.businessCore = businessCore;
            this.userData = userData;
        }

        #region IDataChecker Members

        bool _isEnable;
        string _name;

        public string Name 
        { 
            get 
            {
                // An empty string falls back to the class name, the same as null.
                return string.IsNullOrEmpty(_name) ? GetType().Name : _name;
            }
            set
            {
                _name = value;
            }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
            }
        }

        public string FailedReason
        {
            get {
                return "Je nutno stáhnout zákazníky a katalog v módu datové vyměny Vše.";
            }
        }

        public bool CheckData(bool isContextCheck)
        {
            if (isContextCheck)
            {
                // Passes for direction 1 or 2 in initialize mode when the export type names both
                // customers and catalogue, ignoring case, e.g. "Customers;Catalogue".
                if ((userData.ExchangeDirect == 1 || userData.ExchangeDirect == 2) &&
                    (userData.ExchangeMode == EnumExchangeMode.emInitialize
                    && !string.IsNullOrEmpty(userData.ExportType) 
                    && userData.ExportType.ToLower().Contains("customers"))
                    && userData.ExportType.ToLower().Contains("catalogue"))
                    return true;
                // Also passes for direction 0 or 2 when the export type is empty or names neither
                // word. Every other case falls through to the stamp check, as does any call with
                // isContextCheck false.
                if ((userData.ExchangeDirect == 0 || userData.ExchangeDirect == 2)
                    && (string.IsNullOrEmpty(userData.ExportType) 
                    || !(userData.ExportType.ToLower().Contains("customers") || userData.ExportType.ToLower().Contains("catalogue"))))
                    return true;
            }
            // True when every server stamp already has a local row, or when no web address is
            // configured.
            return LoadStamps().Count == 0;
        }

        public void MarkLocalDataAsCheck()
        {
            // Only a nonzero direction with both words in the export type records anything. Each
            // pending stamp is stored as a key with the server time as its value, so the next
            // LoadStamps drops it.
            if (userData.ExchangeDirect != 0 && !string.IsNullOrEmpty(userData.ExportType) 
                    && userData.ExportType.ToLower().Contains("customers") && userData.ExportType.ToLower().Contains("catalogue"))
	            foreach(string item in LoadStamps()) 
                    businessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO SVR_GARBAGE (strKey, strValue) VALUES (@key, GETDATE())", new SqlParameter("@key", item));
        }
        #endregion

        private List<string> LoadStamps()
        {
            List<string> stampPrefix = new List<string>();
            // With no address, or only the bare scheme, the empty list lets CheckData pass.
            if (string.IsNullOrEmpty(userData.ConfigTable.WWWAddress) || userData.ConfigTable.WWWAddress == "http://")
                return stampPrefix;
            //Vakidace M:S
            MoneyConnectorConvertor srv = new MoneyConnectorConvertor();

            srv.Timeout = 7200000;
            srv.CookieContainer = new System.Net.CookieContainer();
            srv.Proxy = userData.ConfigTable.ProxySettings.WWWProxy;

            //Alow glue to other server than WS server ;-)
            srv.Url = userData.ConfigTable.getWebServiceUrl("MoneyConectorConvertor.asmx");

            RequestResult result = srv.Login(userData.ServerUser, userData.ServerPassword);
            // A login error ends the check with an exception instead of returning a list.
            if (!string.IsNullOrEmpty(result.Error))
                throw new Exception(string.Format("Web login : {0}", result.Error));
            stampPrefix = new List<string>(srv.GetServerMoneySvrGarbage());
            using (SqlDataReader dr = businessCore.DBEngineMod.ExecuteReader(CommandType.Text, string.Format("SELECT strKey FROM SVR_GARBAGE WHERE strKey Like '{0}%'", DbPrefix)))
            {
                while (dr.Read())
                    stampPrefix.Remove(dr.GetString(0));
            }
            srv.LogOut();
            return stampPrefix;
        }
    }
}
