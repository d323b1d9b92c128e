/*
 * Holds one EET transfer record as plain fields keyed by IDTransferRecord, with the order, its
 * payment method and the provider referenced by ID. The defaults mark unset values: int.MinValue
 * for IDs and DateTime.MinValue for dates. Guid.Empty and empty strings mark unset text and
 * identifiers, and zero marks unset amounts, rates and short codes.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributes of an EET transfer record; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class EetTransferRecordAttributes : BaseAttributes
    {
        /// <summary>
        /// The primary key is IDTransferRecord, and SetPrimaryKey writes the same field.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDTransferRecord;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDTransferRecord = Value;
        }

        public int IDTransferRecord = int.MinValue;
        /// <summary>
        /// Foreign keys; int.MinValue means the key is not set.
        /// </summary>
        public int IDOrder = int.MinValue;
        public int IDOrderPaymentMethod = int.MinValue;
        public int IDEETProvider = int.MinValue;
        public Guid guid = Guid.Empty;
        public string UUID = string.Empty;
        public double PaidAmount = 0;
        public DateTime TransferDate = DateTime.MinValue;
        public DateTime CreatedOn = DateTime.MinValue;
        public DateTime SendOn = DateTime.MinValue;
        public DateTime ServerDate = DateTime.MinValue;
        public bool IsPostponed = false;
        public bool IsTest = false;
        public bool InPlaygroundMode = false;
        public string ReceivedTransferID = string.Empty;
        public string SigningCode = string.Empty;
        public string SigningCodeDigest = string.Empty;
        public string TransferDocID = string.Empty;
        /// <summary>
        /// The amount without VAT and three AmountVATn/VATn pairs; all of them start at zero.
        /// </summary>
        public double AmountNoVAT = 0;
        public double AmountVAT1 = 0;
        public double VAT1 = 0;
        public double AmountVAT2 = 0;
        public double VAT2 = 0;
        public double AmountVAT3 = 0;
        public double VAT3 = 0;
        public double AmountForNextUse = 0;
        public double NextUseAmount = 0;
        public double UsedAmount1 = 0;
        public double UsedAmount2 = 0;
        public double UsedAmount3 = 0;
        /// <summary>
        /// State, Mode, TransferType, InsertMethod and Reason are short codes that start at 0; for
        /// Mode, 0 is EetTransferRecordMode.Normal.
        /// </summary>
        public short State = 0;
        public short Mode = 0;
        public bool IsWarning = false;
        public bool ServerAsTest = false;
        public string Warnings = string.Empty;
        public string Errors = string.Empty;
        public string DataHash = string.Empty;
        public string CertHash = string.Empty;
        public string Str1 = string.Empty;
        public string Str2 = string.Empty;
        public string Str3 = string.Empty;
        /// <summary>
        /// OriginalAmount goes with OriginalCurrency and RateToMainCurrency; the rate starts at 0,
        /// not 1.
        /// </summary>
        public double OriginalAmount = 0;
        public double RateToMainCurrency = 0;
        public string OriginalCurrency = string.Empty;
        public string Remark = string.Empty;
        public bool Repeat = false;
        public short TransferType = 0;
        public short InsertMethod = 0;
        public short Reason = 0;
        public string InsertedBy = string.Empty;
    }
}
