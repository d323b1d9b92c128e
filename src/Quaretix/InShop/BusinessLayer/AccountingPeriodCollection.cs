/*
 * Declares a BasicCollection subclass whose parameterless constructor adds no logic of its own.
 */
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class AccountingPeriodCollection : BasicCollection
    {
        public AccountingPeriodCollection()
        {
        }

    }
}
