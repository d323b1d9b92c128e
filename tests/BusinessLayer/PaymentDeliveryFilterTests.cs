using System.Runtime.Serialization;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace Tests.BusinessLayer
{
    public class PaymentDeliveryFilterTests
    {
        [Fact]
        public void WildcardDomainEntryEnablesAPaymentOnDeeperSubdomains()
        {
            // IsEnabledForDomain checks without higher-order domains; a "*." entry still covers
            // every subdomain below it.
            Assert.True(PaymentMethod.isDomainInArray("a.b.example.com", new[] { "*.example.com" }, false));
        }

        [Fact]
        public void ProductKindMasksHoldOneBitPerKind()
        {
            // The allow/deny masks of a delivery method hold 2^kind for each kind.
            DeliveryMethod method = (DeliveryMethod)FormatterServices.GetUninitializedObject(typeof(DeliveryMethod));
            Assert.Equal(8, method.SetProductKindInField(EnumProductKind.SECONDHAND, 0));
            Assert.True(method.GetIsProductKindInField(EnumProductKind.ELECTRONICGOODS, 2));
        }
    }
}
