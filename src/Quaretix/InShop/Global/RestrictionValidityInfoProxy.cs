/*
 * Holds the values of one restriction check as plain mutable properties with no validation or
 * logic. Every string starts null, BuyEnabled starts false and Rank starts with no value until a
 * caller sets them.
 */
namespace Quaretix.InShop.Global {
    public class RestrictionValidityInfoProxy {
        private string key;
        private string currentValue;
        private string enabledValue;
        private string state;
        private string exceptionType;
        private string exceptionMessage;
        private bool buyEnabled;
        /// <summary>
        /// Nullable, so an instance can carry no rank at all, which stays distinct from a rank of
        /// zero.
        /// </summary>
        private System.Nullable<int> rank;
        public string Key { get => key; set => key = value; }
        public string CurrentValue { get => currentValue; set => currentValue = value; }
        public string EnabledValue { get => enabledValue; set => enabledValue = value; }
        public string State { get => state; set => state = value; }
        public string ExceptionType { get => exceptionType; set => exceptionType = value; }
        public string ExceptionMessage { get => exceptionMessage; set => exceptionMessage = value; }
        public bool BuyEnabled { get => buyEnabled; set => buyEnabled = value; }
        public System.Nullable<int> Rank { get => rank; set => rank = value; }
    }
}
