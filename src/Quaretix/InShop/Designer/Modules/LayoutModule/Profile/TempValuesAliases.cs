
/*
 * Holds one alias, its bare domain name, a message and one status for each of the four address
 * variants (HTTP or HTTPS, with or without www), all as get/set properties that store values
 * unchecked.
 */
namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    public class TempValuesAliases
    {
        /// <summary>
        /// Stays null until assigned, since no constructor or initializer sets it.
        /// </summary>
        private string alias;
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        /// <summary>
        /// Kept apart from Alias, and nothing here derives one from the other.
        /// </summary>
        private string bareDomainName;
        public string BareDomainName
        {
            get { return bareDomainName; }
            set { bareDomainName = value; }
        }

        /// <summary>
        /// The four status fields start at Status.NULL, which means that address variant has not
        /// been set yet rather than that it failed.
        /// </summary>
        private Status statusHTTPNoWWW = Status.NULL;
        public Status StatusHTTPNoWWW
        {
            get { return statusHTTPNoWWW; }
            set { statusHTTPNoWWW = value; }
        }

        /// <summary>
        /// The four status fields are independent, so setting one leaves the other three at
        /// Status.NULL.
        /// </summary>
        private Status statusHTTPSNoWWW = Status.NULL;
        public Status StatusHTTPSNoWWW
        {
            get { return statusHTTPSNoWWW; }
            set { statusHTTPSNoWWW = value; }
        }

        private Status statusHTTPWithWWW = Status.NULL;
        public Status StatusHTTPWithWWW
        {
            get { return statusHTTPWithWWW; }
            set { statusHTTPWithWWW = value; }
        }

        private Status statusHTTPSWithWWW = Status.NULL;
        public Status StatusHTTPSWithWWW
        {
            get { return statusHTTPSWithWWW; }
            set { statusHTTPSWithWWW = value; }
        }

        /// <summary>
        /// Starts null, unlike the status fields, which start with an explicit default.
        /// </summary>
        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

    }
}
