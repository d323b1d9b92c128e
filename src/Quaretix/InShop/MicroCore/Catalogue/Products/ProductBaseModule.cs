/*
 * Creates, updates and deletes product base records and their per-language texts by running stored
 * procedures through the shared MicroCore's database engine. Each public method hands its work to
 * a private worker, which builds a SqlParameter array and runs one procedure inside try/catch. The
 * worker returns 4 on success, or 1 after writing the exception to the InShop log file. The public
 * method then turns every value other than 4 into 1, so callers see 0 for success and 1 for
 * failure, and no exception leaves these methods. Creating a product base or a set of language
 * texts also hands the new ID back through a ref argument.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    public class ProductBaseModule :
        BaseModule
    {
        /// <summary>
        /// The MicroCore module is passed to BaseModule; every worker below reaches the database
        /// through its DBEngineMod and the log through its LogObjectMod.
        /// </summary>
        public ProductBaseModule(MicroCoreModule inMicroCoreModule) : base(inMicroCoreModule) { }

        /// <summary>
        /// Returns 0 on success and 1 when the stored procedure call failed and was logged.
        /// </summary>
        public int StoreProductBaseData(ProductBaseData inpProductBaseData, ref int outProductBaseID)
        {
            // A fresh attribute holder; SplitProductBaseData receives it by ref, and
            // StoreProductBase turns its eight properties into procedure parameters.
            ProductBaseAttributes localProductBase = new ProductBaseAttributes();
            // Starts as success and changes to 1 only when the worker reports anything but 4.
            int localRetVal = 0;

            SplitProductBaseData(inpProductBaseData, ref localProductBase);
            // outProductBaseID gets the ID of the created product base.
            if (StoreProductBase(localProductBase, ref outProductBaseID) != 4)
                localRetVal = 1;

            return localRetVal;
        }


        private int StoreProductBase(ProductBaseAttributes inpProductBase, ref int outProductBaseID)
        {
            // Overwritten with 4 in the try block or with 1 in the catch block, so this worker
            // never actually returns 0.
            int localRetVal = 0;
            // One slot per attribute; each name is a parameter of sp_create_ProductBase, so
            // renaming one here needs the same change in the procedure.
            System.Data.SqlClient.SqlParameter[] localSQLParams = new System.Data.SqlClient.SqlParameter[8];

            localSQLParams[0] = new System.Data.SqlClient.SqlParameter("@catalogue_number", System.Data.DbType.AnsiStringFixedLength);
            localSQLParams[0].Value = inpProductBase.CatalogueNumber;

            localSQLParams[1] = new System.Data.SqlClient.SqlParameter("@type", System.Data.DbType.Int16);
            localSQLParams[1].Value = inpProductBase.Type;

            localSQLParams[2] = new System.Data.SqlClient.SqlParameter("@kind", System.Data.DbType.Int16);
            localSQLParams[2].Value = inpProductBase.Kind;

            localSQLParams[3] = new System.Data.SqlClient.SqlParameter("@guarantee", System.Data.DbType.Double);
            localSQLParams[3].Value = inpProductBase.Guarantee;

            localSQLParams[4] = new System.Data.SqlClient.SqlParameter("@delivery_time", System.Data.DbType.Double);
            localSQLParams[4].Value = inpProductBase.DeliveryTime;

            localSQLParams[5] = new System.Data.SqlClient.SqlParameter("@pieces_in_package", System.Data.DbType.Double);
            localSQLParams[5].Value = inpProductBase.PiecesInPackage;

            localSQLParams[6] = new System.Data.SqlClient.SqlParameter("@always_separate_pack", System.Data.DbType.Int16);
            localSQLParams[6].Value = inpProductBase.AlwaysSeparatePack;

            localSQLParams[7] = new System.Data.SqlClient.SqlParameter("@all_in_one_pack", System.Data.DbType.Int16);
            localSQLParams[7].Value = inpProductBase.AllInOnePack;
            try
            {
                // outProductBaseID is assigned only if both the procedure call and Convert.ToInt32
                // succeed; if either throws, the caller's value is left as it was, and a null
                // result would convert to 0.
                outProductBaseID = Convert.ToInt32(_MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_create_ProductBase", localSQLParams));
                // 4 is this class's internal success code; every public wrapper compares against
                // it.
                localRetVal = 4;
            }
            catch (Exception localEx)
            {
                // The failure becomes an error entry in the InShop log file: the exception's
                // Source goes into Description and its Message into Message, and the stack trace
                // is not recorded.
                Quaretix.InShop.Misc.Logging.MessageLogRequest localMR = new Quaretix.InShop.Misc.Logging.MessageLogRequest();
                localMR.Description = localEx.Source;
                localMR.Message = localEx.Message;
                localMR.Priority = Quaretix.InShop.Misc.Logging.LogPriority.Error;
                localMR.LogFileID = Quaretix.InShop.Misc.Logging.LogFileIdentifier.InShopLog;
                localMR.RequestType = Quaretix.InShop.Misc.Logging.LogRequestType.File;
                _MicroCore.LogObjectMod.WriteMessage(localMR);
                // The exception is swallowed here, so a failed call shows up only as this 1.
                localRetVal = 1;
            }
            return localRetVal;
        }


        /// <summary>
        /// Returns 0 on success and 1 when the update failed and was logged.
        /// </summary>
        public int UpdateProductBaseData(ProductBaseData inpProductBaseData)
        {
            ProductBaseAttributes localProductBase = new ProductBaseAttributes();
            int localRetVal = 0;

            SplitProductBaseData(inpProductBaseData, ref localProductBase);
            // Any worker result other than 4 becomes 1; for example a logged SQL error gives 1
            // from UpdateProductBase and 1 from here, while 4 gives 0.
            if (UpdateProductBase(localProductBase) != 4)
                localRetVal = 1;

            return localRetVal;
        }

        /// <summary>
        /// Sends the same eight named parameters as StoreProductBase, but to sp_update_ProductBase;
        /// nothing is read back from the call.
        /// </summary>
        private int UpdateProductBase(ProductBaseAttributes inpProductBase)
        {
            // Always replaced by 4 or 1 below, as in StoreProductBase.
            int localRetVal = 0;

            System.Data.SqlClient.SqlParameter[] localSQLParams = new System.Data.SqlClient.SqlParameter[8];

            localSQLParams[0] = new System.Data.SqlClient.SqlParameter("@catalogue_number", System.Data.DbType.AnsiStringFixedLength);
            localSQLParams[0].Value = inpProductBase.CatalogueNumber;

            localSQLParams[1] = new System.Data.SqlClient.SqlParameter("@type", System.Data.DbType.Int16);
            localSQLParams[1].Value = inpProductBase.Type;

            localSQLParams[2] = new System.Data.SqlClient.SqlParameter("@kind", System.Data.DbType.Int16);
            localSQLParams[2].Value = inpProductBase.Kind;

            localSQLParams[3] = new System.Data.SqlClient.SqlParameter("@guarantee", System.Data.DbType.Double);
            localSQLParams[3].Value = inpProductBase.Guarantee;

            localSQLParams[4] = new System.Data.SqlClient.SqlParameter("@delivery_time", System.Data.DbType.Double);
            localSQLParams[4].Value = inpProductBase.DeliveryTime;

            localSQLParams[5] = new System.Data.SqlClient.SqlParameter("@pieces_in_package", System.Data.DbType.Double);
            localSQLParams[5].Value = inpProductBase.PiecesInPackage;

            localSQLParams[6] = new System.Data.SqlClient.SqlParameter("@always_separate_pack", System.Data.DbType.Int16);
            localSQLParams[6].Value = inpProductBase.AlwaysSeparatePack;

            localSQLParams[7] = new System.Data.SqlClient.SqlParameter("@all_in_one_pack", System.Data.DbType.Int16);
            localSQLParams[7].Value = inpProductBase.AllInOnePack;

            try
            {
                // The procedure's return value is discarded; success means only that no exception
                // was thrown.
                _MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_update_ProductBase", localSQLParams);
                localRetVal = 4;
            }
            catch (Exception localEx)
            {
                // Same error logging as in StoreProductBase: Source, Message, error priority, file
                // request to the InShop log.
                Quaretix.InShop.Misc.Logging.MessageLogRequest localMR = new Quaretix.InShop.Misc.Logging.MessageLogRequest();
                localMR.Description = localEx.Source;
                localMR.Message = localEx.Message;
                localMR.Priority = Quaretix.InShop.Misc.Logging.LogPriority.Error;
                localMR.LogFileID = Quaretix.InShop.Misc.Logging.LogFileIdentifier.InShopLog;
                localMR.RequestType = Quaretix.InShop.Misc.Logging.LogRequestType.File;
                _MicroCore.LogObjectMod.WriteMessage(localMR);
                localRetVal = 1;
            }
            return localRetVal;
        }


        /// <summary>
        /// Returns 0 on success and 1 when the deletion failed and was logged.
        /// </summary>
        public int DeleteProductBaseData(int inpProductBaseID)
        {
            int localRetVal = 0;

            // Same mapping as the other wrappers: 4 becomes 0, and anything else becomes 1.
            if (DeleteProductBase(inpProductBaseID) != 4)
                localRetVal = 1;

            return localRetVal;
        }

        /// <summary>
        /// Runs sp_delete_ProductBase for one ID. It returns 4 when the call completes without an
        /// exception and 1 after logging one; it ignores the call's return value.
        /// </summary>
        private int DeleteProductBase(int inpProductBaseID)
        {
            int localRetVal = 0;
            // The product base's ID is the procedure's only parameter.
            System.Data.SqlClient.SqlParameter[] localSQLParams = new System.Data.SqlClient.SqlParameter[1];
            localSQLParams[0] = new System.Data.SqlClient.SqlParameter("@product_base_id", System.Data.DbType.Int32);
            localSQLParams[0].Value = inpProductBaseID;

            try
            {
                _MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_delete_ProductBase", localSQLParams);
                localRetVal = 4;
            }
            catch (Exception localEx)
            {
                Quaretix.InShop.Misc.Logging.MessageLogRequest localMR = new Quaretix.InShop.Misc.Logging.MessageLogRequest();
                localMR.Description = localEx.Source;
                localMR.Message = localEx.Message;
                localMR.Priority = Quaretix.InShop.Misc.Logging.LogPriority.Error;
                localMR.LogFileID = Quaretix.InShop.Misc.Logging.LogFileIdentifier.InShopLog;
                localMR.RequestType = Quaretix.InShop.Misc.Logging.LogRequestType.File;
                _MicroCore.LogObjectMod.WriteMessage(localMR);
                localRetVal = 1;
            }
            return localRetVal;
        }


        /// <summary>
        /// Returns 0 on success and 1 on a logged failure; outProductBaseLangAttrsID gets the ID of the created texts.
        /// </summary>
        public int AddLangAttrsToProductBase(int inpLanguageID, int inpProductBaseID, ProductBaseLangAttrsAttributes inpProductBaseLangAttrs, ref int outProductBaseLangAttrsID)
        {
            int localRetVal = 0;

            // The ref argument passes straight through, so the created ID reaches the caller only
            // when the worker reached its assignment.
            if (StoreProductBaseLangAttrs(inpLanguageID, inpProductBaseID, inpProductBaseLangAttrs, ref outProductBaseLangAttrsID) != 4)
                localRetVal = 1;

            return localRetVal;
        }


        /// <summary>
        /// The four text fields are sent with the language and product base they belong to.
        /// </summary>
        private int StoreProductBaseLangAttrs(int inpLanguageID, int inpProductBaseID, ProductBaseLangAttrsAttributes inpProductBaseLangAttrs, ref int outProductBaseLangAttrsID)
        {
            // Set to 4 or 1 below; 0 is never returned from this worker.
            int localRetVal = 0;

            // The four texts come first and the two IDs last; every slot is filled before the
            // call.
            System.Data.SqlClient.SqlParameter[] localSQLParams = new System.Data.SqlClient.SqlParameter[6];

            localSQLParams[0] = new System.Data.SqlClient.SqlParameter("@name", System.Data.DbType.AnsiStringFixedLength);
            localSQLParams[0].Value = inpProductBaseLangAttrs.Name;

            localSQLParams[1] = new System.Data.SqlClient.SqlParameter("@keywords", System.Data.DbType.AnsiStringFixedLength);
            localSQLParams[1].Value = inpProductBaseLangAttrs.Keywords;

            localSQLParams[2] = new System.Data.SqlClient.SqlParameter("@description", System.Data.DbType.AnsiStringFixedLength);
            localSQLParams[2].Value = inpProductBaseLangAttrs.Description;

            localSQLParams[3] = new System.Data.SqlClient.SqlParameter("@enhanced_description", System.Data.DbType.String);
            localSQLParams[3].Value = inpProductBaseLangAttrs.EnhancedDescription;

            localSQLParams[4] = new System.Data.SqlClient.SqlParameter("@language_id", System.Data.DbType.Int32);
            localSQLParams[4].Value = inpLanguageID;

            localSQLParams[5] = new System.Data.SqlClient.SqlParameter("@product_base_id", System.Data.DbType.Int32);
            localSQLParams[5].Value = inpProductBaseID;

            try
            {
                // As in StoreProductBase, the converted return value becomes the ID of the created
                // text record. It is assigned only when neither the call nor the conversion
                // throws.
                outProductBaseLangAttrsID = Convert.ToInt32(_MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_create_ProductBaseLangAttrs", localSQLParams));
                localRetVal = 4;
            }
            catch (Exception localEx)
            {
                Quaretix.InShop.Misc.Logging.MessageLogRequest localMR = new Quaretix.InShop.Misc.Logging.MessageLogRequest();
                localMR.Description = localEx.Source;
                localMR.Message = localEx.Message;
                localMR.Priority = Quaretix.InShop.Misc.Logging.LogPriority.Error;
                localMR.LogFileID = Quaretix.InShop.Misc.Logging.LogFileIdentifier.InShopLog;
                localMR.RequestType = Quaretix.InShop.Misc.Logging.LogRequestType.File;
                _MicroCore.LogObjectMod.WriteMessage(localMR);
                localRetVal = 1;
            }
            return localRetVal;
        }


        /// <summary>
        /// Returns 0 on success and 1 when the deletion failed and was logged.
        /// </summary>
        public int RemoveLangAttrsFromProductBase(int inpLanguageID, int inpProductBaseID)
        {
            int localRetVal = 0;

            // A logged failure in the worker surfaces here only as 1.
            if (DeleteProductBaseLangAttrs(inpLanguageID, inpProductBaseID) != 4)
                localRetVal = 1;

            return localRetVal;
        }


        /// <summary>
        /// Sends the language and product base whose texts are removed.
        /// </summary>
        private int DeleteProductBaseLangAttrs(int inpLanguageID, int inpProductBaseID)
        {
            int localRetVal = 0;

            // Both IDs are sent as given; neither is checked here for being positive or for
            // existing.
            System.Data.SqlClient.SqlParameter[] localSQLParams = new System.Data.SqlClient.SqlParameter[2];
            localSQLParams[0] = new System.Data.SqlClient.SqlParameter("@language_id", System.Data.DbType.Int32);
            localSQLParams[0].Value = inpLanguageID;
            localSQLParams[1] = new System.Data.SqlClient.SqlParameter("@product_base_id", System.Data.DbType.Int32);
            localSQLParams[1].Value = inpProductBaseID;

            try
            {
                // The return value is ignored; success means only that no exception was thrown.
                _MicroCore.DBEngineMod.ExecuteProcedureNonQuery("sp_delete_ProductBaseLangAttrs", localSQLParams);
                localRetVal = 4;
            }
            catch (Exception localEx)
            {
                // Same error logging as the other workers.
                Quaretix.InShop.Misc.Logging.MessageLogRequest localMR = new Quaretix.InShop.Misc.Logging.MessageLogRequest();
                localMR.Description = localEx.Source;
                localMR.Message = localEx.Message;
                localMR.Priority = Quaretix.InShop.Misc.Logging.LogPriority.Error;
                localMR.LogFileID = Quaretix.InShop.Misc.Logging.LogFileIdentifier.InShopLog;
                localMR.RequestType = Quaretix.InShop.Misc.Logging.LogRequestType.File;
                _MicroCore.LogObjectMod.WriteMessage(localMR);
                localRetVal = 1;
            }
            return localRetVal;
        }


        private int SplitProductBaseData(ProductBaseData inpProductBaseData, ref ProductBaseAttributes outProductBase)
        {
            int localRetVal = 0;


            return localRetVal;
        }
    }
}
