/*
 * A simple codebook of account groups, read from the business core. Every new item is created as a
 * STANDARD account group.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class AccountGroupsCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetAccountGroups();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateAccountGroup(AccountGroup.EnumAccountGroupType.STANDARD);
        }

        protected override string DefaultCaption
        {
            get { return "Account groups"; }
        }
    }
}
