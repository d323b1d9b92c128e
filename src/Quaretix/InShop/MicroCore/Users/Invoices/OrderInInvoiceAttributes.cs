using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Invoices
{
    /// <summary>
    /// Attributes of an order in an invoice; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class OrderInInvoiceAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDOrder = int.MinValue;
        public int IDInvoice = int.MinValue;
    }
}
