using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Implements requests that create or modify references between firm etc.(main module) and
    /// account group isobject (subject requests module).
    /// </summary>
    public class AccountGroupRequestsModule : BaseModule
    {
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public AccountGroupRequestsModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        {
        }

        /// <summary>
        /// Proc. ISPAdd_RightsToISObjectToAccountGroup - B.4.005
        /// </summary>
        private int AddRightsToISObjectToAccountGroupReq()
        {
            // These requests each return RESULT_STATE.INITIALIZED and make no database call.
            int iRes = RESULT_STATE.INITIALIZED;

            return iRes;
        }

        /// <summary>
        /// Proc. ISP_UpdateAccountGroupRightsToISObject - B.4.006
        /// </summary>
        private int UpdateAccountGpRightsToISObjectReq()
        {
            int iRes = RESULT_STATE.INITIALIZED;

            return iRes;
        }

        /// <summary>
        /// Proc. ISPSet_PriceListToAccountGroup - B.4.008
        /// </summary>
        private int AssignPriceListToAccountGroupReq()
        {
            // The caller cannot tell this result apart from a request that has not run.
            int iRes = RESULT_STATE.INITIALIZED;

            return iRes;
        }
    }
}
