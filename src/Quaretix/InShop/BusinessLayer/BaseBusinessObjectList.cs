using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A plain list of business objects taken out of a collection.
	/// </summary>
	public class BaseBusinessObjectList : List<BaseBusinessObject>
	{
	}
}
