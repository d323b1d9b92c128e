/*
 * Records per-record import failures in the database through stored procedures on the core's
 * DBEngineMod. Create runs the table-creating procedure once per instance under a lock, and
 * Destroy drops the error table only if this instance created it. WriteError inserts one row per
 * exception, and ReadErrors returns every row of the error table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
  public sealed class ImportErrorTable
  {
    private BusinessCore _Core;
    private string _ImportID;
    private object _SyncRoot = new object();
    private bool _TableCreated = false;

    public ImportErrorTable(BusinessCore Core, string ImportID)
    {
      if (Core == null) throw new ArgumentNullException("Core");
      _Core = Core;
      _ImportID = ImportID;
    }

    public void Create()
    {
      lock (_SyncRoot)
      {
        // The flag turns repeated Create calls into no-ops, and a later Destroy resets it so
        // Create can run again.
        if (!_TableCreated)
        {
          _Core.DBEngineMod.ExecuteNonQuery(
            System.Data.CommandType.StoredProcedure,
            "sp_create_import_table_client",
            new SqlParameter("@name", _ImportID)
          );
          _TableCreated = true;
        }
      }
    }

    public DataTable ReadErrors()
    {
      return _Core.DBEngineMod.ExecuteDataset(System.Data.CommandType.Text,
        "SELECT * FROM [tab_import_errors]").Tables[0];
    }

    public void Destroy()
    {
      lock (_SyncRoot)
      {
        if (_TableCreated)
        {
          _Core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text,
          "DROP TABLE [tab_import_errors]");
          _TableCreated = false;
        }
      }
    }

    public void WriteError(Exception e, string externalid, int ISObjectType, string Action, string ProtocolIdentity)
    {
      // The formatted exception text is stored as the description, with single quotes doubled, so
      // it's becomes it''s.
      string message = StaticFunctions.ExceptionsToString(e, true, true, false);
      SqlParameter[] sp = new SqlParameter[]{
        new SqlParameter("@strExternalID", externalid), // id importovaneho objektu (muze nastat pri add, update i dalsich akcich)
        new SqlParameter("@intISObjectType", ISObjectType), // typ objektu
        new SqlParameter("@importstate", -1), // error
        new SqlParameter("@strError", e.GetType().Name),  // chybova hlaska
        new SqlParameter("@strErrorDescription", message.Replace("'","''")), // naformatovany stack trace vyjimky
        new SqlParameter("@strAction", Action), // akce prenosu zpusobujici toto chovani (Add/Update)
        new SqlParameter("@ExchangeID", _Core.ExchangeID), // exchange id, 
        new SqlParameter("@ProtocolIdentity", ProtocolIdentity), // protokol 
      };

      _Core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure,
        "sp_insert_import_error_client", sp);
    }
  }
}
