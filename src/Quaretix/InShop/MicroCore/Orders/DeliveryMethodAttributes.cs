/*
 * Holds one delivery method's column values as public fields, with IDDeliveryMethod as the primary
 * key behind the get and set overrides. Ids start at int.MinValue, and numbers and flags start at
 * zero or false until they are filled.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Attributes of a delivery method; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class DeliveryMethodAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Returns int.MinValue until SetPrimaryKey or a direct assignment sets the id.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDDeliveryMethod;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDDeliveryMethod = Value;
        }

        /// <summary>
        /// Starts at int.MinValue rather than 0, so an unset id can be told apart from an id of 0.
        /// The same marker holds for every foreign id field from IDPackingVATRate to
        /// IDLanguageDependant.
        /// </summary>
        public int IDDeliveryMethod = int.MinValue;
        public bool UsageEnabled = false;
        public bool MustSetPostageAndPackingPrices = false;
        public bool AlwaysUsePostageLumpPrice = false;
        public short PostageIntervalsBy = 0;
        /// <summary>
        /// MaxWeight starts at 0 like the prices, so an unfilled record reads as a zero limit.
        /// </summary>
        public double MaxWeight = 0;
        public double PackingLumpPrice = 0;
        public short AccountType = 0;
        public short DeliveryType = 0;
        public int Ordering = 0;
        public short UsageWithProductKinds = 0;
        public int AllowedForProductKinds = 0;
        public short AllowedForProductKindsMode = 0;
        public int DisabledForProductKinds = 0;
        public short DisabledForProductKindsMode = 0;
        public double PackingLumpPriceWithVAT = 0;
        public bool AlwaysUsePackingLumpPrice = false;
        public bool PostageByParcels = false;
        public short PackingIntervalsBy = 0;
        public int IDPackingVATRate = int.MinValue;
        public int IDPostageVATRate = int.MinValue;
        public int IDPostageCurrency = int.MinValue;
        public int IDPackingCurrency = int.MinValue;
        public int IDLanguageDependant = int.MinValue;
    }
}
