using Quaretix.InShop.UserFilters;
using Xunit;

namespace Tests.Shop
{
    public class UserFilterTests
    {
        // Range texts as a user types them into a numeric filter field.
        [Fact]
        public void RangeTextsSplitIntoTheirBounds()
        {
            string first = null, second = null, op = null;
            Filter.SplitRange("-5-10", ref first, ref second, ref op);
            Assert.Equal(new[] { "-5", "10", "between" }, new[] { first, second, op });
            Filter.SplitRange("<=5", ref first, ref second, ref op);
            Assert.Equal(new[] { "-999999999", "5", "<=" }, new[] { first, second, op });
        }
    }
}
