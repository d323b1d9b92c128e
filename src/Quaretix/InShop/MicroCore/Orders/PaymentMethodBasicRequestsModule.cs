/*
 * Reads payment method data from the PaymentMethod table with parameterized SQL text through the
 * MicroCore database engine. The reads return RESULT_STATE codes and log exceptions with
 * WriteError. A private request method chains these reads behind a rights check. It looks up the
 * method's IS object ID, gathers a function class ID and a right type, and asks CheckRights for a
 * status, reading the payment method data only when that status is 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Quaretix.InShop.MicroCore.Orders
{
    public class PaymentMethodBasicRequestsModule :
        BaseModule
    {
        public PaymentMethodBasicRequestsModule(MicroCoreModule inMicroCoreModule) : base(inMicroCoreModule) { }

        public int ReadPaymentMethodISObjectID(int inpPaymentMethodID, ref int outISObjectID)
        {
            try
            {
                object res = _MicroCore.DBEngineMod.ExecuteScalar(CommandType.Text,
                    "SELECT intIDISObject FROM PaymentMethod WHERE intIDPaymentMethod = @intIDPaymentMethod",
                    new SqlParameter("@intIDPaymentMethod", inpPaymentMethodID));
                // No row gives null and a NULL column gives DBNull; both report DBITEMNOTEXISTS
                // and leave outISObjectID unchanged.
                if (res == null || res == DBNull.Value) return RESULT_STATE.DBITEMNOTEXISTS;
                outISObjectID = Convert.ToInt32(res);
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                // Query errors and conversion errors alike are logged and reported as
                // SQL_QUERY_ERROR.
                _MicroCore.WriteError(ex);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }

        /// <summary>
        /// Reads the payment method row; it is found by its ID alone (the external and nest IDs
        /// do not narrow it).
        /// </summary>
        public int ReadPaymentMethodData(int inpExternalID, int inpNestID, int inpPaymentMethodID, ref PaymentMethodData outPaymentMethodData)
        {
            SqlDataReader reader = null;
            try
            {
                reader = _MicroCore.DBEngineMod.ExecuteReader(CommandType.Text,
                    "SELECT * FROM PaymentMethod WHERE intIDPaymentMethod = @intIDPaymentMethod",
                    new SqlParameter("@intIDPaymentMethod", inpPaymentMethodID));
                // Only the first matching row is read.
                if (!reader.Read()) return RESULT_STATE.DBITEMNOTEXISTS;
                PaymentMethodData data = new PaymentMethodData();
                // Every column is copied in the order SELECT * returns it, so callers find cells
                // by position.
                for (int i = 0; i < reader.FieldCount; i++) data.Data.Add(reader.GetValue(i));
                // Assigned only on success; on a missing row or an error the caller's object is
                // kept.
                outPaymentMethodData = data;
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                _MicroCore.WriteError(ex);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                // Runs on every path, including the early DBITEMNOTEXISTS return.
                if (reader != null) reader.Close();
            }
        }


        private int ReadPaymentMethodRequest(int inpExternalID, int inpNestID, int inpPaymentMethodID, int inpSessionID, ref PaymentMethodData outPaymentMethodData, ref string outRefusalReason)
        {
            // Never changed below, so this method returns 0 whatever happens; the outcome shows
            // only in outPaymentMethodData and outRefusalReason.
            int localRetVal = 0;

            short localRightType = 0;
            int localFunctionClassID = 0;
            int localISObjectID = 0;
            short localRightsStatus = 0;

            // The result codes of these three reads are not checked; any local a read does not set
            // keeps its starting value of 0.
            _MicroCore.Orders.PaymentMethod.ReadPaymentMethodISObjectID(inpPaymentMethodID, ref localISObjectID);
            ReadPaymentMethodSupplyFCID(ref localFunctionClassID);
            ReadPaymentMethodSupplyRT(ref localRightType);

            _MicroCore.Users.Rights.RightsChecking.CheckRights(localFunctionClassID, localISObjectID, localRightType, inpSessionID, ref outRefusalReason, ref localRightsStatus);
            // Any status other than 1 skips the read and leaves outPaymentMethodData as it was
            // passed in.
            if (localRightsStatus == 1)
            {
                _MicroCore.Orders.PaymentMethod.ReadPaymentMethodData(inpExternalID, inpNestID, inpPaymentMethodID, ref outPaymentMethodData);
            }
            return localRetVal;
        }


        private int ReadPaymentMethodSupplyFCID(ref int outFunctionClassID)
        {
            int localRetVal = 0;

            return localRetVal;
        }


        private int ReadPaymentMethodSupplyRT(ref short outRightType)
        {
            int localRetVal = 0;

            return localRetVal;
        }


        private int UpdatePaymentMethodSupplyFCID(ref int outFunctionClassID)
        {
            int localRetVal = 0;

            return localRetVal;
        }


        private int UpdatePaymentMethodSupplyRT(ref short outRightType)
        {
            int localRetVal = 0;

            return localRetVal;
        }


        private int UpdatePaymentMethodLogEntry(string inpAcceptInfo, int inpPaymentMethodID, string inpRefusalReason, ref LoggedRequest outLoggedRequest)
        {
            int localRetVal = 0;

            return localRetVal;
        }


        private int UpdatePaymentMethodSupplyAI(ref string outAcceptInfo)
        {
            int localRetVal = 0;

            return localRetVal;
        }
    }
}
