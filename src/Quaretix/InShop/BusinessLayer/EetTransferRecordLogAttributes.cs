/*
 * Holds one transfer-record log row as public fields, with IDTransferRecordLog acting as the
 * primary key through the BaseAttributes overrides. Every field starts at a fixed initial value:
 * int.MinValue for ids and numbers, DBEngine.DATETIME_NULL_VALUE for dates, and empty strings,
 * false or 0 otherwise.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
  internal class EetTransferRecordLogAttributes : BaseAttributes
  {
    public override int GetPrimaryKey()
    {
      return this.IDTransferRecordLog;
    }

    public override void SetPrimaryKey(int Value)
    {
      IDTransferRecordLog = Value;
    }


    /// <summary>
    /// Stays int.MinValue until SetPrimaryKey assigns it, and GetPrimaryKey returns it unchanged.
    /// </summary>
    public int IDTransferRecordLog = int.MinValue;
    public int IDTransferRecord = int.MinValue;
    public string UUID = string.Empty;
    public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
    public DateTime TransferDate = DBEngine.DATETIME_NULL_VALUE;
    public DateTime SendOn = DBEngine.DATETIME_NULL_VALUE;
    public DateTime AnsweredOn = DBEngine.DATETIME_NULL_VALUE;
    public DateTime ServerDate = DBEngine.DATETIME_NULL_VALUE;
    /// <summary>
    /// These doubles take int.MinValue, so an unassigned amount or rate reads as -2147483648 rather
    /// than 0. Code must not treat that value as a real amount.
    /// </summary>
    public double PaidAmount = int.MinValue;
    public Int16 State = 0;
    public bool IsPostponed = false;
    public bool IsTest = false;
    public string SigningCode = string.Empty;
    public string SigningCodeDigest = string.Empty;
    public string TransferDocID = string.Empty;
    public string ReceivedTransferID = string.Empty;
    public double AmountNoVAT = int.MinValue;
    public double AmountVAT1 = int.MinValue;
    public double VAT1 = int.MinValue;
    public double AmountVAT2 = int.MinValue;
    public double VAT2 = int.MinValue;
    public double AmountVAT3 = int.MinValue;
    public double VAT3 = int.MinValue;
    public double UsedAmount1 = int.MinValue;
    public double UsedAmount2 = int.MinValue;
    public double UsedAmount3 = int.MinValue;
    public double AmountForNextUse = int.MinValue;
    public double NextUseAmount = int.MinValue;
    public Int16 Mode = 0;
    public bool IsWarning = false;
    public string Errors = string.Empty;
    public string Warnings = string.Empty;
    public string Response = string.Empty;
    public string Message = string.Empty;
    public bool InPlaygroundMode = false;
    public bool ServerAsTest = false;
  }
}
