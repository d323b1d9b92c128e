/*
 * Wires delivery methods into the codebook framework. The list comes from GetDeliveryMethods with
 * false passed as it stands, and new items come from CreateDeliveryMethod. Each request for an
 * edit control gets a new editor.
 */
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Delivery methods, edited in their own DeliveryMethodsCodebookEdit.
    /// </summary>
    public class DeliveryMethodsCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetDeliveryMethods(false);
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateDeliveryMethod();
        }

        protected override string DefaultCaption
        {
            get { return "Delivery methods"; }
        }

        /// <summary>
        /// Each call builds a new editor, which gets its infrastructure and its texts only once its
        /// MasterEditForm is set.
        /// </summary>
        protected override UserControl CreateEditControl()
        {
            return new DeliveryMethodsCodebookEdit();
        }
    }
}
