using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.SMSSenderModule;
using Xunit;

namespace Tests.Designer
{
    public class OrderStateTextsTests
    {
        // The texts of an order state (shown in the shop, sent by mail or SMS) are found under keys
        // made from the state: built-in states by name (some mail keys spelled their own way),
        // states the shop owner added by number.
        [Fact]
        public void OrderStateTextKeysForBuiltInAndCustomStates()
        {
            Assert.Equal("ORDERSTATE_PARTIALLY_EXECUTED", OrderStateInfo.getOrderStateTextIdentifier((short)EnumOrderState.PARTIALLY_EXECUTED));
            Assert.Equal("ORDERSTATE_RETURNED_COMPLAINT", OrderStateInfo.getOrderStateTextIdentifier((short)EnumOrderState.RETURNED_COMPLAINT));
            Assert.Equal("ORDERSTATE_CUSTOM-14", OrderStateInfo.getOrderStateTextIdentifier(14));
            Assert.Equal("ORDERSTATE_CUSTOM-0", OrderStateInfo.getOrderStateTextIdentifier(0));

            Assert.Equal("MailChangeState_SHIPPED", OrderStateInfo.getOrderStateMailTextIdentifier((short)EnumOrderState.SHIPPED));
            Assert.Equal("MailChangeState_Refused", OrderStateInfo.getOrderStateMailTextIdentifier((short)EnumOrderState.UNEXECUTABLE));
            Assert.Equal("MailChangeState_Canceled", OrderStateInfo.getOrderStateMailTextIdentifier((short)EnumOrderState.CANCELLED));
            Assert.Equal("MailSendChangeState_Executing", OrderStateInfo.getOrderStateMailTextIdentifier((short)EnumOrderState.PROCESSING));
            Assert.Equal("MailChangeState_PartlyExecuted", OrderStateInfo.getOrderStateMailTextIdentifier((short)EnumOrderState.PARTIALLY_EXECUTED));
            Assert.Equal("MailChangeState_CUSTOM-20", OrderStateInfo.getOrderStateMailTextIdentifier(20));
        }
    }
}
