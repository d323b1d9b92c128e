using System;
using System.Data.SqlClient;
using Quaretix.InShop.DataExchange.InShopServices;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
    public class FinishUploadAction : BaseExchangeAction
    {
        private const int STEPS_COUNT = 3;

        UserData _UserData;
        DataTransporter _Transfer;
        ExchangeConfig _ExchCfg;
        BusinessCore _Core;

        public UserData UserData { get { return _UserData; } }
        public bool DisableUpdateISObject = false;

        public FinishUploadAction(DataTransporter dtTransfer,
            UserData userData, ExchangeConfig exchCfg, BusinessCore busCore)
        {
            _UserData = userData;
            _Transfer = dtTransfer;
            _ExchCfg = exchCfg;
            _Core = busCore;
        }

        protected override void Load()
        {
            _Count = STEPS_COUNT;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            bool Cancel = false;
            System.Collections.Hashtable param = new System.Collections.Hashtable();
            // The server gets -1 if any import error was recorded, otherwise 100.
            param.Add("ExchangeStatus", _UserData.ErrorTable.Rows.Count > 0 ? -1 : 100);
            Next(EnumAction.REMOTEFINISHUPLOAD.ToString(), 1, out Cancel, EnumFinishState.None);
            if (Cancel) return EnumFinishState.CanceledByImportAction;
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.FINISHUPLOAD, param);
            RunFinishSubAction(EnumFinishState.OK);
            return UploadTableChanges(_ExchCfg);
        }

        private EnumFinishState UploadTableChanges(ExchangeConfig exchCfg)
        {
            // ResultData is expected to hold versions at index 0 and objects at index 1; fewer
            // tables throws here.
            System.Data.DataTable DT_ISObjects = _UserData.ResultData.Tables[1];
            System.Data.DataTable DT_ISObjectVersions = _UserData.ResultData.Tables[0];

            Next(EnumAction.UPLOADCHANGETABLE.ToString(), DT_ISObjectVersions.Rows.Count, out this._Cancel, EnumFinishState.OK);

            // pokud zrusi oplati se prerusit (je jedno jestli uz odeslal radky, z aplikacniho hlediska
            // je data import neproveden)
            if (this.Cancel)
                return EnumFinishState.CanceledByImportAction;

            try
            {
                SqlParameter[] sp = new SqlParameter[3];
                SqlParameter[] spUpdate;

                // pozor tabulku take nepotrebuju drzet, sql server by mel sam ukplidit
                sp[2] = new SqlParameter("@table", _UserData.ExchangerID);
                _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_create_temp_import_errors",
                    new SqlParameter[]{sp[2]}
                );

                // errory k importu poslu drive....
                int columnExtID = DT_ISObjects.Columns["strExternalID"].Ordinal;
                int columnISOT = DT_ISObjects.Columns["intISObjectType"].Ordinal;

                // Only the object rows are sent here; their external ID and type identify the
                // erroneous objects.
                for (int i = 0; i < DT_ISObjects.Rows.Count; i++)
                {
                    sp[0] = new SqlParameter("@ExternalID", DT_ISObjects.Rows[i][columnExtID]);
                    sp[1] = new SqlParameter("@ISObjectType", DT_ISObjects.Rows[i][columnISOT]);
                    // spusteni stored procedury (objekty zarucene existuji, protoze webservice prvne importuje ISObjecty
                    // a potom errory)
                    _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_insert_temp_import_errors", sp);
                }

                // pak importuju update radky naklonovanych default (casove lepe o ostrou hranu)
                columnExtID = DT_ISObjects.Columns["strExternalID"].Ordinal;
                columnISOT = DT_ISObjects.Columns["intISObjectType"].Ordinal;

                // bohuzel prisel pozadavek, tahat update i pri chybe...
                if (DisableUpdateISObject == false)
                {
                    for (int i = 0; i < DT_ISObjectVersions.Rows.Count; i++)
                    {

                        // provedu insert polozky
                        sp[0] = new SqlParameter("@ExternalID", DT_ISObjectVersions.Rows[i][columnExtID]);
                        sp[1] = new SqlParameter("@ISObjectType", DT_ISObjectVersions.Rows[i][columnISOT]);
                        _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_insert_temp_import", sp);

                        // Progress is reported every 100 rows to keep the UI calls cheap; cancel
                        // is not checked in this loop.
                        if (i % 100 == 0)
                        {
                            Progress(i, string.Empty, out this._Cancel);
                        }

                        // updatuju posledni update cas, abych pokud by nastala chyba, tak
                        // tady by to melo pokracovat stejnym casem
                        // (projeveno pri provadeni rozmetam na kratke transakcce tady) id
                        // jakozto IDENTITY ve strukture je nutne uzavirat DBEngine...
                        // proto bych to delal jen na konci co je jinak nebezpecne zasekem
                        // pri preruseni na siti (a to by prijmout fce ze SQL Exchange dale nejela)

                        if (i % 1000 == 0 && i > 0)
                        {
                            spUpdate = new SqlParameter[2];
                            spUpdate[0] = new SqlParameter("@datServerUpdating", DateTime.Now);
                            spUpdate[1] = new SqlParameter("@table", this._UserData.ExchangerID);
                            _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_update_isobjectversion_client", spUpdate);
                        }
                    }

                    // Final save of the update time covers the rows after the last multiple of
                    // 1000.
                    spUpdate = new SqlParameter[2];
                    spUpdate[0] = new SqlParameter("@datServerUpdating", DateTime.Now);
                    spUpdate[1] = new SqlParameter("@table", this._UserData.ExchangerID);
                    _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_update_isobjectversion_client", spUpdate);
                }
                RunFinishSubAction(EnumFinishState.OK);

                return EnumFinishState.OK;
            }
            finally
            {
            }
        }
    }
}
