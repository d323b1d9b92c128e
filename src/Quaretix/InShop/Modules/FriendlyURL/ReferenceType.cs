using System;

namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// This class describes what reference resource user is referencing.
	/// It is easly possible to determine the referencing action by simply
	/// comparing action to zero, thus:
	/// if (refType==ReferenceType.Level) "Department" else "Product"
	/// </summary>
	public enum ReferenceType {
		/// <summary>
		/// The referencing resource is a level.
		/// </summary>
		Level=0,

		/// <summary>
		/// The referencing resource is a product.
		/// </summary>
		Product=1,

		/// <summary>
		/// The referencing resource is a level, but it is homepage.
		/// </summary>
		Homepage=2,

		/// <summary>
		/// The referenceing resource is an action. Skip it.
		/// </summary>
		Action=3,

		/// <summary>
		/// The referencing resource is extension script. Skip it.
		/// </summary>
		Script=4,

		/// <summary>
		/// The referencing resource is unknown. Skip it.
		/// </summary>
		Unknown=5,

		/// <summary>
		/// The referencing resource is a language version of the shop.
		/// </summary>
		Language=6
	}
}
