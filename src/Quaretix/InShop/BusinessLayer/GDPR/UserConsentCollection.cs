using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// A consent collection built by name or from an existing collection, with no extra logic of
	/// its own.
	/// </summary>
	public class UserConsentCollection:BasicCollection{
	
		#region TCtor

		/// <summary>
		/// Konstuktor na zaklade jmena
		/// </summary>
		/// <param name="core"></param>
		/// <param name="Name"></param>
		public UserConsentCollection(BusinessCore core,string Name):base(core,Name)
		{}

		/// <summary>
		/// Konstruktor na zakalde existujici kolekce
		/// </summary>
		/// <param name="parentCollection"></param>
		public UserConsentCollection(BasicCollection parentCollection):base(parentCollection)
		{}

		#endregion

		#region TCtor

		/// <summary>
		/// Konstuktor na zaklade jmena
		/// </summary>
		/// <param name="core"></param>
		/// <param name="Name"></param>
		/// <param name="Owner"></param>
		protected UserConsentCollection(BusinessCore core,string Name,BaseBusinessObject Owner):base(core,Name,Owner)
		{}

		#endregion

	}
}
