using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Order settings of the shop (section ORDERSETTINGS, written by the Designer): free payment
    /// with free delivery (GENERAL) and how reservations are counted (RESERVATIONS). The field
    /// defaults apply when a value is missing.
    /// </summary>
    [Serializable]
    public class OrderSetting
    {
        private const string SECTION = "ORDERSETTINGS";

        public bool PaymentFreeByDelivery = false;
        public bool NegativeReservationsEnabled = false;
        public bool SubtractCancelledOrdersFromReserved = false;
        public bool IncludeCancelRequestInReserved = false;
        public int CancelledIgnoreHours = 0;

        public OrderSetting(BusinessCore inBusinessCore)
        {
            GlobalSettSection section = inBusinessCore.GetGlobalSettSection(SECTION);
            if (section == null) return;
            object o = section.FindValue("GENERAL", "PAYMENTFREEBYDELIVERY");
            if (o != null) PaymentFreeByDelivery = Convert.ToBoolean(o);
            o = section.FindValue("RESERVATIONS", "NEGATIVERESERVATIONSENABLED");
            if (o != null) NegativeReservationsEnabled = Convert.ToBoolean(o);
            o = section.FindValue("RESERVATIONS", "SUBTRACTCANCELLEDORDERS");
            if (o != null) SubtractCancelledOrdersFromReserved = Convert.ToBoolean(o);
            o = section.FindValue("RESERVATIONS", "INCLUDECANCELREQUEST");
            if (o != null) IncludeCancelRequestInReserved = Convert.ToBoolean(o);
            o = section.FindValue("RESERVATIONS", "CANCELLEDIGNOREHOURS");
            if (o != null) CancelledIgnoreHours = Convert.ToInt32(o);
        }
    }
}
