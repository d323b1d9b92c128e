/*
 * Holds the state shared by the partial ProductFullDetail class: the product shown, the
 * infrastructure that supplies texts, database and settings, the group and row panel lists, and
 * the event raised by the edit icons. Infrastructure must be set before LoadCustomerSetting or
 * ShowProductInfo runs, because both read from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductFullDetail
    {
        private Product product;
        private DesignerInfrastructure infrastructure;
        private SQLFileSystem sqlFileSystem;
        private int _lbCategoriesHoveredIndex = -1;
        private List<Control> _gpPanels = new List<Control>();
        private List<Control> _movablePanels = new List<Control>();
        /// <summary>
        /// Backing delegate of EditProductProperty; the explicit add and remove only forward to it.
        /// </summary>
        private EventHandler editProductProperty;

        /// <summary>
        /// Raised by the edit icons of the detail's groups; the sender is the icon clicked.
        /// </summary>
        public event EventHandler EditProductProperty
        {
            add { editProductProperty += value; }
            remove { editProductProperty -= value; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set { infrastructure = value; }
        }
    }
}
