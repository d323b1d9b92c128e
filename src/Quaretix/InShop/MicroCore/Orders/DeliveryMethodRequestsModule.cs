using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Implements requests that create or modify references between firm etc.(main module) and
    /// delivery method isobject (subject requests module).
    /// </summary>
    public class DeliveryMethodRequestsModule : BaseModule
    {
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public DeliveryMethodRequestsModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        {
        }

        /// <summary>
        /// A request for Store ProcedureNamed ISPAdd_PostageIntervalLumpPriceToCountry
        /// </summary>
        private int AddPostageIntervalLumpPriceToCountryR()
        {
            // Returns RESULT_STATE.INITIALIZED without touching the database.
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }
        /// <summary>
        /// A request for Store ProcedureNamed sp_url_ReferenceREL_DeliveryMethod_DeliveryPa
        /// </summary>
        private int AddPackingIntervalToDeliveryMethodReq()
        {
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }
        /// <summary>
        /// A request for Store ProcedureNamed ISPAdd_WeightIntervalPriceToCountry
        /// </summary>
        private int AddWeightIntervalPriceToCountryReq()
        {
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }
        /// <summary>
        /// A request for Store ProcedureNamed sp_url_ReferenceREL_PostageInterval
        /// </summary>
        private int AddWeightIntervalToPostageIntervalReq()
        {
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }
        /// <summary>
        /// A request for Store ProcedureNamed ISPAdd_PackingVATRateToDelMethod
        /// </summary>
        private int AssignPackingVATRateToDeliMethodReq()
        {
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }
        /// <summary>
        /// A request to forbid a DeliveryMethod to a Country.
        /// </summary>
        /// <param name="inpCountryID">The ID of the country to which the DM is forbiden</param>
        /// <param name="inpDeliveryMethodID">The ID of the DM which is forbiden</param>
        /// <param name="inpSessionID">valid Session ID for authenticating the user</param>
        /// <param name="outAcceptInfo">To accept information text - for example how to proceed</param>
        /// <param name="outRefusalReason">The reason of refusal text</param>                                                                    
        /// <returns></returns>
        private int ForbidDeliveryMethodToCountryReq(int inpCountryID, int inpDeliveryMethodID, int inpSessionID,
                                                   ref string outAcceptInfo, ref string outRefusalReason)
        {
            // RESULT_STATE.INITIALIZED must fit in a short for this assignment to compile.
            short funcResult = RESULT_STATE.INITIALIZED;
            LoggedRequest strLoggedRequest = new LoggedRequest();
            int outFirmID = 0;
            int outFirmAccountID = 0;

            // The result is RESULT_STATE.INITIALIZED; the arguments are not read.
            return funcResult;
        }
        /// <summary>
        /// A request for Store ProcedureNamed sp_delete_RefPostageInterval_Country
        /// </summary>
        private int AddPostageIntervalToDeliveryMethodReq()
        {
            int funcResult = RESULT_STATE.INITIALIZED;
            
            return funcResult;
        }

        /// <summary>
        /// Proc. ISPAdd_LangAttrsToDeliveryMethod - C.1.004
        /// </summary>
        public int AddLangAttrsToDeliveryMethodReq()
        {
            // Public, yet it returns RESULT_STATE.INITIALIZED without any database call.
            int iRes = RESULT_STATE.INITIALIZED;

            return iRes;
        }
    }
}
