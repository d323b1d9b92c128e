using System;
using System.Globalization;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// How the delivery time of a product is shown (section DELIVERYTIMESETTINGS): by which rule a
    /// product counts as not in store, when the product's own delivery time applies and which
    /// value stands in otherwise. The field defaults apply when no section exists; then the
    /// product's own delivery time is always used.
    /// </summary>
    [Serializable]
    public class DeliveryTimeSetting
    {
        public enum NotInStoreDetectionEnum
        {
            FLAG = 0,
            AMOUNT = 1,
            COMBINE = 2,
            FlagValue = FLAG,
            AmountValue = AMOUNT,
            CombineFlagAndAmount = COMBINE
        }

        /// <summary>
        /// When the product's own delivery time is used: always, only in store, only not in store.
        /// </summary>
        public enum DeliveryTimeUsage
        {
            ALWAYS = 0,
            INSTORE = 1,
            NOTINSTORE = 2
        }

        private const string SECTION = "DELIVERYTIMESETTINGS";
        private const string SUBSECTION = "BASIC";

        [NonSerialized]
        private BusinessCore _BusinessCore;

        public DeliveryTimeUsage Mode = DeliveryTimeUsage.ALWAYS;
        public NotInStoreDetectionEnum NotInStoreDetection = NotInStoreDetectionEnum.FLAG;
        public bool AutoSetNotInStore = false;
        public double MinAmountInStore = 0;
        public double ValueForInStore = 0;
        public double ValueForNotInStore = 0;
        public bool UseNextSupplyDate = false;
        public int NextSupplyPlusDays = 0;
        public bool UseValueForForbidden = false;
        public double ValueForForbidden = 0;
        public bool UseValueForHidden = false;
        public double ValueForHidden = 0;
        public bool UseValueForSaleForbidden = false;
        public double ValueForSaleForbidden = 0;
        public bool AutoSetUnAvailableForSale = false;

        public DeliveryTimeSetting(BusinessCore inBusinessCore, bool Load)
        {
            _BusinessCore = inBusinessCore;
            if (Load) RefreshSetting();
        }

        public void RefreshSetting()
        {
            GlobalSettSection section = _BusinessCore.GetGlobalSettSection(SECTION);
            if (section == null) return;
            Mode = (DeliveryTimeUsage)ReadInt(section, "Mode", (int)Mode);
            NotInStoreDetection = (NotInStoreDetectionEnum)ReadInt(section, "NotInStoreDetection", (int)NotInStoreDetection);
            AutoSetNotInStore = ReadBool(section, "AutoSetNotInStore", AutoSetNotInStore);
            MinAmountInStore = ReadDouble(section, "MinAmountInStore", MinAmountInStore);
            ValueForInStore = ReadDouble(section, "ValueForInStore", ValueForInStore);
            ValueForNotInStore = ReadDouble(section, "ValueForNotInStore", ValueForNotInStore);
            UseNextSupplyDate = ReadBool(section, "UseNextSupplyDate", UseNextSupplyDate);
            NextSupplyPlusDays = ReadInt(section, "NextSupplyPlusDays", NextSupplyPlusDays);
            UseValueForForbidden = ReadBool(section, "UseValueForForbidden", UseValueForForbidden);
            ValueForForbidden = ReadDouble(section, "ValueForForbidden", ValueForForbidden);
            UseValueForHidden = ReadBool(section, "UseValueForHidden", UseValueForHidden);
            ValueForHidden = ReadDouble(section, "ValueForHidden", ValueForHidden);
            UseValueForSaleForbidden = ReadBool(section, "UseValueForSaleForbidden", UseValueForSaleForbidden);
            ValueForSaleForbidden = ReadDouble(section, "ValueForSaleForbidden", ValueForSaleForbidden);
            AutoSetUnAvailableForSale = ReadBool(section, "AutoSetUnAvailableForSale", AutoSetUnAvailableForSale);
        }

        /// <summary>
        /// The delivery time depends on the store state (the product's own time is not always
        /// used).
        /// </summary>
        public bool IsSetting
        {
            get { return Mode != DeliveryTimeUsage.ALWAYS; }
        }

        /// <summary>
        /// SQL of the DeliveryTime constraint field that gives the same value as
        /// SelectedProduct.DeliveryTime for the mode: the product's time where it applies, the
        /// configured value elsewhere.
        /// </summary>
        public string getFieldSQL()
        {
            string inStore;
            string amount = MinAmountInStore == 0d
                ? "Product.numAmountInStore > 0"
                : "Product.numAmountInStore >= " + MinAmountInStore.ToString(CultureInfo.InvariantCulture) + " * Product.numPieceAmount";
            switch (NotInStoreDetection)
            {
                case NotInStoreDetectionEnum.AMOUNT:
                    inStore = amount;
                    break;
                case NotInStoreDetectionEnum.COMBINE:
                    inStore = "Product.bitNotInStore = 0 AND " + amount;
                    break;
                default:
                    inStore = "Product.bitNotInStore = 0";
                    break;
            }
            string own = "Product.numDeliveryTime";
            string other = (Mode == DeliveryTimeUsage.INSTORE ? ValueForNotInStore : ValueForInStore).ToString(CultureInfo.InvariantCulture);
            if (Mode == DeliveryTimeUsage.INSTORE)
                return "(CASE WHEN " + inStore + " THEN " + own + " ELSE " + other + " END)";
            if (Mode == DeliveryTimeUsage.NOTINSTORE)
                return "(CASE WHEN " + inStore + " THEN " + other + " ELSE " + own + " END)";
            return own;
        }

        private static object Read(GlobalSettSection section, string name)
        {
            return section.FindValue(SUBSECTION, name);
        }

        private static bool ReadBool(GlobalSettSection section, string name, bool def)
        {
            object o = Read(section, name);
            return o == null ? def : Convert.ToBoolean(o);
        }

        private static int ReadInt(GlobalSettSection section, string name, int def)
        {
            object o = Read(section, name);
            return o == null ? def : Convert.ToInt32(o);
        }

        private static double ReadDouble(GlobalSettSection section, string name, double def)
        {
            object o = Read(section, name);
            return o == null ? def : Convert.ToDouble(o);
        }
    }
}
