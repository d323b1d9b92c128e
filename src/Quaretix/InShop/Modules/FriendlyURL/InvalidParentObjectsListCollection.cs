using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Globally handled items that are invalid as parents for higher level objects.
    /// </summary>
    public class InvalidParentObjectsListCollection : List<object> // nelze pouzit wrappery, ty pri getu vytvari nove objekty a singletony se hazely temer po kazdem prirazeni jednotlivych items a pak zakazem redirectu
    {
        public InvalidParentObjectsListCollection()
        {
        }
    }
}
