using System;

namespace Quaretix.InShop.Utils.JSON
{
    /// <summary>
    /// Chyba formatu JSON textu
    /// </summary>
    public class JSONParseException : Exception
    {
        public JSONParseException(string message)
            : base(message)
        {
        }
    }
}
