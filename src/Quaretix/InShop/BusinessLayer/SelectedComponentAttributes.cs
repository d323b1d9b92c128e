using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Tato třída popisuje vlastnosti vybráné komponenty (nepovinná nebo povinná část produktu ve variaci)
    /// </summary>
    public class SelectedComponentAttributes : SelectedProductPartAttributes
    {
        public int IDComponentOfProduct = int.MinValue;
        public int IDComponentGroupForProduct = int.MinValue;
    }
}
