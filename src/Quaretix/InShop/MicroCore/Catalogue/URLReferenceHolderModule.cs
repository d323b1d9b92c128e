using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.MicroCore.Catalogue
{
	/// <summary>
	/// Implements requests that create or modify column 'ProductGroup' of table 'ProductGroup'
	/// and this data are in table 'URLReferenceHolder'.
	/// This class must not be directed by the GUI programmer.
	/// </summary>
	public class URLReferenceHolderModule : BaseModule
	{
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public URLReferenceHolderModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
		{ }

        /// <summary>
        /// Proc. ISP_StoreURLReferenceHolder - C.2.002
        /// </summary>
        /// <param name="inpURLReferenceHolderData">INPUT(U): Instance of URLReferenceHolderData</param>
        /// <param name="outURLReferenceHolderID">OUTPUT: URLReferenceHolder ID</param>
        /// <returns>Result of procedure</returns>
        public int StoreURLReferenceHolderData(URLReferenceHolderData inpURLReferenceHolderData, ref int outURLReferenceHolderID)
        {
            // The split and store steps run in that order. The caller receives the result of the
            // store step.
            URLReferenceHolder aURLReferenceHolder = new URLReferenceHolder();

            int funcRes = RESULT_STATE.INITIALIZED;

            // === Split the URLReferenceHolderData ===
            SplitURLReferenceHolderData(inpURLReferenceHolderData, ref aURLReferenceHolder);

            // === Store URLReferenceHolder ===
            funcRes = StoreURLReferenceHolder(aURLReferenceHolder, ref outURLReferenceHolderID);

            // outURLReferenceHolderID holds the ID of the created holder.
            return funcRes;
        }

        /// <summary>
        /// Implements ISP_StoreURLReferenceHolder (using Insert operator because the
        /// the record does not exist).
        /// </summary>
        /// <param name="inpURLReferenceHolder">INPUT(U): Instance of URLReferenceHolder</param>
        /// <param name="outURLReferenceHolderID">OUTPUT: URLReferenceHolder ID</param>
        /// <returns>Result of procedure</returns>
        private int StoreURLReferenceHolder(URLReferenceHolder inpURLReferenceHolder, ref int outURLReferenceHolderID)
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            // The holder has no values of its own; the procedure creates the row and returns its
            // new ID, which is handed to the caller.
            SqlParameter[] Parameters = new SqlParameter[0];

            try
            {

                outURLReferenceHolderID = Convert.ToInt32(this._MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_create_URLReferenceHolder", Parameters));
                funcRes = RESULT_STATE.FINISHED;
            }
            catch (Exception e)
            {
                // Failures are logged as critical to the error log and returned as FAILED rather
                // than thrown.
                MessageLogRequest messageLogRequest = new MessageLogRequest();
                messageLogRequest.Description = e.Source;
                messageLogRequest.Message = e.Message;
                messageLogRequest.Priority = MessageLogRequest.Prio.PriorityCritical;
                messageLogRequest.LogFileID = LogFileIdentifier.ERROR_LOG;
                messageLogRequest.RequestType = LogRequestType.REQUEST_ERROR;
                this._MicroCore.LogObjectMod.WriteMessage(messageLogRequest);
                funcRes = RESULT_STATE.FAILED;
            }

            return funcRes;
        }

        /// <summary>
        /// Proc. ISP_UpdateURLReferenceHolderData - C.2.004
        /// </summary>
        /// <param name="inpURLReferenceHolderData">INPUT(U): Instance of URLReferenceHolderData</param>
        /// <returns>Result of procedure</returns>

        public int UpdateURLReferenceHolderData(URLReferenceHolderData inpURLReferenceHolderData)
        {
            // Instance of URLReferenceHolderData 
            URLReferenceHolder aURLReferenceHolder = new URLReferenceHolder();

            // The result of UpdateURLReferenceHolder is discarded; the caller gets INITIALIZED.
            int funcRes = RESULT_STATE.INITIALIZED;

            // === Split the URLReferenceHolderData ===
            SplitURLReferenceHolderData(inpURLReferenceHolderData, ref aURLReferenceHolder);

            // === Update URLReferenceHolder ===
            UpdateURLReferenceHolder(aURLReferenceHolder);
            return funcRes;
        }

        /// <summary>
        /// Implements ISP_UpdateURLReferenceHolderData
        /// </summary>
        /// <param name="inpURLReferenceHolder">INPUT(U): Instance of URLReferenceHolder</param>
        /// <returns>Result of procedure</returns>
        private int UpdateURLReferenceHolder(URLReferenceHolder inpURLReferenceHolder)
        {
            // Returns INITIALIZED without any database call.
            int funcRes = RESULT_STATE.INITIALIZED;
            // no fields which we can update.
            return funcRes;
        }

        /// <summary>
        /// Proc. ISP_DeleteURLReferenceHolderData - C.2.007
        /// </summary>
        /// <param name="inpURLReferenceHolderID">INPUT(U): URLReferenceHolder ID</param>
        /// <returns>Result of procedure</returns>
        public int DeleteURLReferenceHolderData(int inpURLReferenceHolderID)
        {
            // The caller gets the result of the delete.
            int funcRes = RESULT_STATE.INITIALIZED;

            // === Delete URLReferenceHolder ===
            funcRes = DeleteURLReferenceHolder(inpURLReferenceHolderID);

            return funcRes;
        }

        /// <summary>
        /// Implements ISP_DeleteURLReferenceHolderData
        /// </summary>
        /// <param name="inpURLReferenceHolderID">INPUT(U): URLReferenceHolder ID</param>
        /// <returns>Result of procedure</returns>
        private int DeleteURLReferenceHolder(int inpURLReferenceHolderID)
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            // The holder's ID is the procedure's only parameter.
            SqlParameter[] Parameters = new SqlParameter[] { new SqlParameter("@intIDURLReferenceHolder", inpURLReferenceHolderID) };

            try
            {
                this._MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_delete_URLReferenceHolder", Parameters);
                funcRes = RESULT_STATE.FINISHED;
            }
            catch (Exception e)
            {
                MessageLogRequest messageLogRequest = new MessageLogRequest();
                messageLogRequest.Description = e.Source;
                messageLogRequest.Message = e.Message;
                messageLogRequest.Priority = MessageLogRequest.Prio.PriorityCritical;
                messageLogRequest.LogFileID = LogFileIdentifier.ERROR_LOG;
                messageLogRequest.RequestType = LogRequestType.REQUEST_ERROR;
                this._MicroCore.LogObjectMod.WriteMessage(messageLogRequest);
                funcRes = RESULT_STATE.FAILED;
            }

            return funcRes;
        }

        /// <summary>
        /// Proc. ISP_AddURLReferToURLReferenceHolder - C.2.015
        /// </summary>
        /// <param name="inpURLReferenceHolderID">INPUT(U): URLReferenceHolder ID</param>
        /// <param name="outURLReferenceID">OUTPUT: URLReference ID</param>
        /// <returns>Result of procedure</returns>
        public int AddURLReferToURLReferenceHolder(URLReference inpURLReference, int inpURLReferenceHolderID, ref int outURLReferenceID)
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            // === Store URLReference and add it to URLReferenceHolder ===
            funcRes = this._MicroCore.Catalogue.URLReference.StoreURLReference(inpURLReference, inpURLReferenceHolderID, ref outURLReferenceID);

            return funcRes;
        }

        //===================================================================

        /// <summary>
        /// Splits URLReferenceHolderData
        /// </summary>
        /// <param name="inpURLReferenceHolderData">INPUT: URLReferenceHolderData</param>
        /// <param name="outURLReferenceHolder">OUTPUT: URLReferenceHolder</param>
        /// <returns>Result of function execution (RESULT_STATE)</returns>
        private int SplitURLReferenceHolderData(URLReferenceHolderData inpURLReferenceHolderData,
                                              ref URLReferenceHolder outURLReferenceHolder)
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            return funcRes;
        }
	}
}
