using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// Implements ProductAssignment requests.
	/// </summary>
	public class ProductAssignmentsModule : BaseModule
	{
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public ProductAssignmentsModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
		{ }

		/// <summary>
		/// Proc. ISPAssign_VATRateToProduct - B.2.045
		/// </summary>
		public int AssignVATRateToProductRequest()
		{
			// Each of these assignment requests returns RESULT_STATE.INITIALIZED without any
			// database call, so callers cannot treat INITIALIZED as a failure.
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}

		/// <summary>
		/// Proc. ISPAssign_AlternateProductToProduct - B.2.049
		/// </summary>
		public int AssignAlternateProductToProductReq()
		{
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}

		/// <summary>
		/// Proc. ISPAssign_AmountPriceListToProduct - B.2.121
		/// </summary>
		public int AssignAmountPriceListToProductReq()
		{
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}

		/// <summary>
		/// Proc. ISPAssign_BuyingPriceListToProduct - B.2.125
		/// </summary>
		public int AssignBuyingPriceListToProductReq()
		{
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}

		/// <summary>
		/// Doplnujici zbozi - priloZene zboží - support product; Proc. ISPAssign_CoupledProductToProduct - B.2.137
		/// </summary>
		public int AssignCoupledProductToProductReq()
		{
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}

		/// <summary>
		/// Proc. ISPAssign_DefaultCurrencyToProduct - B.2.33
		/// </summary>
		public int AssignDefaultCurrencyToProductReq()
		{
			int iRes = RESULT_STATE.INITIALIZED;

			return iRes;
		}


	}
}
