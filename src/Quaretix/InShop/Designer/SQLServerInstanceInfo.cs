/*
 * Plain data holder describing one SQL Server instance: its full name, its server and instance
 * parts, its version string and whether it is local.
 */
using System;
using System.Data.Sql;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Data.SqlClient;
using Microsoft.Win32;

namespace Quaretix.InShop.Designer
{
    public class SQLServerInstanceInfo
    {
        /// <summary>
        /// The fields are independent: setting ServerName or InstanceName does not rebuild
        /// FullName, so whoever fills the object must keep them consistent.
        /// </summary>
        string fullName;
        string serverName;
        string instanceName;
        string version;
        bool isLocal;

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public bool IsLocal
        {
            get { return isLocal; }
            set { isLocal = value; }
        }
    }
}
