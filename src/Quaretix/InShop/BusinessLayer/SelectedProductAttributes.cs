using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Attributes of a selected product: those of its part.
	/// </summary>
	[Serializable()]
	public class SelectedProductAttributes : SelectedProductPartAttributes
	{
	}
}
