/*
 * Checks UrlPath helpers for joining segments with exactly one slash, for placing a path on a
 * domain and for replacing a query parameter.
 */
using Quaretix.InShop;
using Xunit;

namespace Tests.Foundation
{
    public class UrlPathTests
    {
        [Fact]
        public void CombineJoinsPartsWithSingleSlashes()
        {
            // Slashes at both ends of each part are trimmed, a backslash becomes "/", and the
            // leading "~/" is kept.
            Assert.Equal("~/files/12/img/a.jpg", UrlPath.Combine("~/", "files", "12", "/img\\a.jpg"));
            // An empty part adds nothing, so no double slash appears.
            Assert.Equal("~/layout/schemata/default/x.css", UrlPath.Combine("~/layout/schemata", "", "default/", "x.css"));
        }

        [Fact]
        public void GetAbsoluteUrlPutsPathOnTheGivenDomain()
        {
            Assert.Equal("http://shop.example/catalogue/a.jpg", UrlPath.GetAbsoluteUrl("/catalogue/a.jpg", "shop.example"));
            Assert.Equal("https://shop.example/a.jpg", UrlPath.GetAbsoluteUrl("a.jpg", "https://shop.example/"));
            Assert.Equal("https://cdn.example/a.jpg", UrlPath.GetAbsoluteUrl("https://cdn.example/a.jpg", "shop.example"));
        }

        [Fact]
        public void SetUrlParameterReplacesTheEarlierValue()
        {
            // The name matches regardless of case, so "Sort" is removed and the new value is
            // appended after "page", with the space encoded as "+" and the fragment kept at the
            // end.
            Assert.Equal("/list.aspx?page=2&sort=name+asc#top", UrlPath.SetUrlParameter("/list.aspx?Sort=price&page=2#top", "sort", "name asc"));
            // Reading it back decodes "+" into a space.
            Assert.Equal("name asc", UrlPath.GetQueryParameters("/list.aspx?page=2&sort=name+asc#top")["sort"]);
        }
    }
}
