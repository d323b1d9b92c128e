using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// The values of a sale report sent by hand for an order: the paid amount, the split by VAT
    /// rates (bases without VAT) and the reason; filled from the order as the EET record is.
    /// </summary>
    public class CustomTransferData
    {
        public double NewPaidAmount;
        /// <summary>
        /// The VAT split is sent only by a VAT payer.
        /// </summary>
        public bool UseVATData;
        public double AmountVAT1;
        public double AmountVAT2;
        public double AmountVAT3;
        public double AmountNoVAT;
        public dashboardservices.EnumEetTransferReason Reason = dashboardservices.EnumEetTransferReason.UNDEFINED;

        /// <summary>
        /// Takes the amounts of the order in the main currency (rateToMain) the way an EET
        /// record of the order is filled; the record is not saved.
        /// </summary>
        public void FillValuesByOrder(BusinessCore core, double rateToMain, Order order)
        {
            EetTransferRecord record = new EetTransferRecord(core);
            record.Order = order;
            record.FillValuesByOrder(rateToMain);

            NewPaidAmount = record.PaidAmount;
            UseVATData = core.PriceModule.IAmTaxPayer;
            if (UseVATData)
            {
                AmountVAT1 = record.AmountVAT1;
                AmountVAT2 = record.AmountVAT2;
                AmountVAT3 = record.AmountVAT3;
                AmountNoVAT = record.AmountNoVAT;
            }
        }
    }
}
