namespace Quaretix.InShop.Designer.Modules.Loyalty
{
    /// <summary>
    /// Dialog that sets the points of each of the given loyalty accounts to the entered value.
    /// </summary>
    public class setValues : LoyaltyPointsDialog
    {
        public setValues(string[] uniqueIDs, LoyaltyConnector loyaltyConnector)
            : base(uniqueIDs, loyaltyConnector, "Set points")
        {
        }

        protected override void apply(double value, string remark)
        {
            _LoyaltyConnector.setValues(_UniqueIDs, value, true, remark);
        }
    }
}
