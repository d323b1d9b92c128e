namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// Loyalty programme options from the LOYALTYSETTINGS section. The field defaults apply when
    /// the section does not exist.
    /// </summary>
    public class LoyaltySetting
    {
        private BusinessCore _BusinessCore;
        private Account.EnumPointsAccountState _DefaultLoyaltyAccountState = Account.EnumPointsAccountState.ACTIVE;
        private bool _FreeDeliveryOnProductForPoints = true;

        public LoyaltySetting(BusinessCore inBusinessCore)
        {
            _BusinessCore = inBusinessCore;
            RefreshSetting();
        }

        public void RefreshSetting()
        {
            GlobalSettSection section = _BusinessCore.GetGlobalSettSection("LOYALTYSETTINGS");

            if (section != null)
            {
                _DefaultLoyaltyAccountState = (Account.EnumPointsAccountState)System.Convert.ToInt32(section.FindValue("BASIC", "DefaultLoyaltyAccountState"));
                _FreeDeliveryOnProductForPoints = (bool)section.FindValue("BASIC", "FreeDeliveryOnProductForPoints");
            }
        }

        /// <summary>
        /// State of a points account whose own state is not set (Account.PointsAccountAccess 0).
        /// </summary>
        public Account.EnumPointsAccountState DefaultLoyaltyAccountState
        {
            get { return _DefaultLoyaltyAccountState; }
        }

        public bool FreeDeliveryOnProductForPoints
        {
            get { return _FreeDeliveryOnProductForPoints; }
        }
    }
}
