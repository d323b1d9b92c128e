/*
 * Declares a collection type for product amount price lists; it has only a parameterless
 * constructor, which chains to BasicCollection's parameterless constructor.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Schema;
using System.Xml.Serialization;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Typed collection for amount-dependent price lists; all behaviour comes from BasicCollection.
    /// </summary>
    public class ProductAmountPriceListCollection : BasicCollection
    {
        /// <summary>
        /// Unlike the other collections, no business core, name or owner is passed to the base.
        /// </summary>
        public ProductAmountPriceListCollection() : base() { }
    }
}
