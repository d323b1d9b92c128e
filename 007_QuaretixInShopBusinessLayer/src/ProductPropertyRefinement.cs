using System.Data;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Business object for a property refinement row. It has only constructors.
    /// </summary>
    public class ProductPropertyRefinement : BaseBusinessObject
    {
        #region Constructors

        public ProductPropertyRefinement(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        public ProductPropertyRefinement(IBaseBusinessCore inpBussinessCore, string Name, DataTable inpTable, int rowNo)
            : base(inpBussinessCore, Name, inpTable, rowNo)
        {
        }

        public ProductPropertyRefinement(BaseBusinessObject inpParent, DataTable inpTable, int rowNo)
            : base(inpParent, inpTable, rowNo)
        {
        }

        #endregion
    }
}
