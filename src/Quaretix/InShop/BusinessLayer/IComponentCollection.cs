/*
 * Read-only, index-based view of components used in price calculation.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	public interface IComponentCollection
	{
		int Count { get; }
		ICompItemForPriceCalc this[int Index]{get;}
	}
}
