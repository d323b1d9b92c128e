using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Enables error object creation, it has all error informations.
    /// </summary>
    /// <remarks>
    /// Object is typically created when an exception occurs and is catched.
    /// Then all the information needed has to be stored.
    /// Methods with malformed parameters should in no case throw exceptions, also when it occurs 
    /// which violates no rule WHY should error object be created and added to error list?
    /// </remarks>
    public class Error
    {
        /// <summary>
        /// Field stores exception which has last occured.
        /// </summary>
        private Exception lastException = null;
        /// <summary>
        /// Field stores message specific for this error which is appropriate to be seen for user.
        /// </summary>
        private string userMessage = null;
        /// <summary>
        /// Field stores array specific for this error which can store more
        /// user specific informations.
        /// </summary>
        private ArrayList userArray = null;
        /// <summary>
        /// Field stores hashtable specific for this error which can store more
        /// user specific informations.
        /// </summary>
        private Hashtable userTable = null;
        /// <summary>
        /// Field stores exception which has last occured.
        /// </summary>
        public Exception LastException
        {
            // May be null, for example after the parameterless constructor, so readers must check
            // before using it.
            get { return lastException; }
            set { lastException = value; }
        }
        /// <summary>
        /// Field stores message specific for this error which is appropriate to be seen for user.
        /// </summary>
        public string UserMessage
        {
            get { return userMessage; }
            set { userMessage = value; }
        }
        /// <summary>
        /// Field stores array specific for this error which can store more
        /// user specific informations.
        /// </summary>
        public ArrayList UserArray
        {
            get { return userArray; }
            set { userArray = value; }
        }
        /// <summary>
        /// Field stores hashable specific for this error which can store more
        /// user specific informations.
        /// </summary>
        public Hashtable UserTable
        {
            get { return userTable; }
            set { userTable = value; }
        }
        /// <summary>
        /// Creates empty error object.
        /// </summary>
        public Error()
        {
        }
        /// <summary>
        /// Creates error object initialized
        /// with exception, user message and user array.
        /// </summary>
        /// <param name="lastException">The <B>Exception</B> to store.</param>
        /// <param name="userMessage">The <B>string</B> containing user message to store.</param>
        /// <param name="userArray">The <B>ArrayList</B> containing user data to store.</param>
        public Error(Exception lastException, string userMessage, ArrayList userArray = null)
        {
            // The user table stays null here; only the four-argument constructor sets it.
            this.lastException = lastException;
            this.userMessage = userMessage;
            this.userArray = userArray;
        }
        /// <summary>
        /// Creates error object initialized with exception, user message and user array and userTable.
        /// </summary>
        /// <param name="lastException">The <B>Exception</B> to store.</param>
        /// <param name="userMessage">The <B>string</B> containing user message to store.</param>
        /// <param name="userArray">The <B>ArrayList</B> containing user data to store.</param>
        /// <param name="userTable">The <B>Hashtable</B> containing user data to store.</param>
        public Error(Exception lastException, string userMessage, ArrayList userArray, Hashtable userTable)
        {
            // All four values are stored as given, null included; nothing is copied or checked.
            this.lastException = lastException;
            this.userMessage = userMessage;
            this.userArray = userArray;
            this.userTable = userTable;
        }
        /// <summary>
        /// Returns formatted error string from error.
        /// </summary>
        public string Formated()
        {
            // Starts empty so that an error built without an exception formats to an empty string
            // rather than null.
            string text = string.Empty;
            string format = "--- Zpráva ---<br/>{0}<br/>" +
                            "--- Zdroj ---<br/>{1}<br/>" +
                            "--- Zásobník ---<br/>{2}<br/>" +
                            "--- Skript ---<br/>{3}<br/><br/>";


            // Only the exception is reported; with no exception the result is an empty string even
            // when a user message, array or table is set. The four parts are message, source,
            // stack trace and target site, each followed by an HTML line break, so the text is
            // meant to be placed into an HTML page.
            if (lastException != null)
                text = string.Format(format, lastException.Message, lastException.Source,
                    lastException.StackTrace, lastException.TargetSite);
            return text;
        }
    }
}
