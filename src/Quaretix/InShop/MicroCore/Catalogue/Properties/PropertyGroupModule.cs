using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// Implements PropertyGroup requests.
	/// </summary>
	public class PropertyGroupModule : BaseModule
	{
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public PropertyGroupModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
		{ }

        /// <summary>
        /// Proc. ISP_ReadPropertyGroupLangDependant - B.2.165
        /// </summary>
        /// <param name="inpPropertyGroupID">INPUT(U): Identifier of Product Group</param>
        /// <param name="outLangDependantID">Identifier of language dependendt group properties</param>
        /// <returns>RESULT STATE(TEC)</returns>
        public int ReadPropertyGroupLangDependantID(int inpPropertyGroupID, ref int outLangDependantID)
        {
            // The inner result is returned to the caller.
            int funcRes = RESULT_STATE.INITIALIZED;

            funcRes = GetPropertyGroupLangDependantID(inpPropertyGroupID, ref outLangDependantID);

            return funcRes;
        }

        /// <summary>
        /// Implements ISP_ReadPropertyGroupLangDependantID
        /// </summary>
        /// <param name="inpPropertyGroupID">INPUT(U): Identifier of Product Group</param>
        /// <param name="outLangDependantID">OUTPUT: Identifier of language dependendt group properties</param>
        /// <returns>RESULT STATE(TEC)</returns>
        private int GetPropertyGroupLangDependantID(int inpPropertyGroupID, ref int outLangDependantID)
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            SqlParameter[] Parameters = new SqlParameter[0];

            try
            {
                // outLangDependantID is not assigned here, so the caller's value stays as it was.
                SqlDataReader dataReader = this._MicroCore.DBEngineMod.ExecuteReader("sp_read_PropertyGroup", Parameters);

                dataReader.Close();

                funcRes = RESULT_STATE.FINISHED;
            }
            catch (Exception e)
            {
                // Errors are logged as critical and returned as FAILED rather than thrown.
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
        /// Implements ISPCreate_PropertyGroup - A.1.016  
        /// </summary>  
        private int CreatePropertyGroup()
        {
            // These PropertyGroup steps return INITIALIZED and do no work.
            int funcRes = RESULT_STATE.INITIALIZED;
            return funcRes;
        }


        /// <summary>
        /// Implements ISPStore_PropertyGroup - A.1.017
        /// </summary>
        private int StorePropertyGroup()
        {
            int funcRes = RESULT_STATE.INITIALIZED;
            return funcRes;
        }

        
        /// <summary>
        /// Splits PropertyGroupData
        /// </summary>
        /// <returns>Result of function execution (RESULT_STATE)</returns>
        private int SplitPropertyGroupData()
        {
            int funcRes = RESULT_STATE.INITIALIZED;

            return funcRes;
        }
	}
}
