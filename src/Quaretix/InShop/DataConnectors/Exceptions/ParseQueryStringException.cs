using System;

namespace Quaretix.InShop.DataConnectors.Exceptions
{
    /// <summary>
    /// Defines a custom exception thrown when we encounter problems parsing the query string.
    /// </summary>
    [Serializable]
    public class ParseQueryStringException : DataProviderException
    {
        /// <summary>
        /// These constructors only pass through to DataProviderException. No state is added, so
        /// serialization needs nothing beyond the base.
        /// </summary>
        public ParseQueryStringException()
            : base()
        {
        }

        public ParseQueryStringException(string message)
            : base(message)
        {
        }

        public ParseQueryStringException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
