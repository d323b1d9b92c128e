/*
 * Typed collection of PriceList objects whose items come from the catalogue prices PriceList
 * module named by Get_Module; it can be created with or without an owning business object.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;


namespace Quaretix.InShop.BusinessLayer
{
    public class PriceListCollection : BasicCollection
    {
        public PriceListCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public PriceListCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        /// <summary>
        /// Casts each item fetched by GetObject to PriceList.
        /// </summary>
        public PriceList this[int index]
        {
            get
            {
                return (PriceList)GetObject(index);
            }
        }
    }
}
