using System;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The last change of an agenda made on the server.
    /// </summary>
    public class AgendChange
    {
        public DateTime LastChange;
    }
}
