namespace Quaretix.InShop.Designer.Modules.Loyalty
{
    /// <summary>
    /// Dialog that makes a deposit of the entered points to each of the given loyalty accounts.
    /// </summary>
    public class makeDeposits : LoyaltyPointsDialog
    {
        public makeDeposits(string[] uniqueIDs, LoyaltyConnector loyaltyConnector)
            : base(uniqueIDs, loyaltyConnector, "Deposit points")
        {
        }

        protected override void apply(double value, string remark)
        {
            _LoyaltyConnector.makeTransactions(_UniqueIDs, value, remark);
        }
    }
}
