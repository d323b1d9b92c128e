using System;

namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Class describing actions
	/// </summary>
	public enum InShopActionEnum {
		/// <summary>
		/// Don't know, resource is of different type.
		/// </summary>
		Unknown,

		/// <summary>
		/// Action which changes the current department.
		/// <seealso cref="Quaretix.InShop.ActionDoChangeLevel"/>
		/// </summary>
		DoChangeLevel,

		/// <summary>
		/// Action which changes the current product.
		/// <seealso cref="Quaretix.InShop.ActionDoViewProductDetail"/>
		/// </summary>
		DoViewProductDetail
	}
}
