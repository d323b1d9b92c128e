/*
 * Product catalogue for one category, plus a subclass used when the catalogue is opened to pick
 * products. PrepareData loads the products of SourceLevel into a sorted collection and falls back
 * to the root level when no category is set. Changing SourceLevel clears the collection, so the
 * next load uses the new category. An edit request either brings an edit window already open for
 * that product forward, or builds a MasterEditForm around a ProductsCodebookEdit for the same
 * category. Grid selection changes and detail reloads are passed on through two events, the reload
 * event only for Product objects.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Catalogue of the products of one category (SourceLevel). Edit windows host a
    /// ProductsCodebookEdit.
    /// </summary>
    public class ProductsCodebook : BaseCodebook
    {
        /// <summary>
        /// Event data carrying the product whose detail should be reloaded.
        /// </summary>
        public class ProductEventArgs : EventArgs
        {
            public ProductEventArgs(Product product)
            {
                Product = product;
            }

            public Product Product { get; private set; }
        }

        private Level _sourceLevel;

        public event EventHandler OnGridSelectionChanged;
        public event EventHandler<ProductEventArgs> OnReloadDetailNeeded;

        /// <summary>
        /// Category tree of the module, giving the category the list shows.
        /// </summary>
        public AVCategoryTreeView CategoryTreeView { get; set; }

        /// <summary>
        /// Auction (Aukro) provider handed on to the product detail; null when none.
        /// </summary>
        public ISObjectBase AukroProvider { get; set; }

        /// <summary>
        /// Category whose products are listed; a change takes effect with the next EnsureData.
        /// </summary>
        public Level SourceLevel
        {
            get { return _sourceLevel; }
            set
            {
                _sourceLevel = value;
                // Clearing DataCollection drops the products loaded for the previous category.
                DataCollection = null;
            }
        }

        public override string ModalWindowCaption
        {
            // Gives an empty caption while no Infrastructure is set.
            get { return Infrastructure != null ? Infrastructure.LanguageManager.GetString("ProductsCodebook.ModalWindowCaption") : string.Empty; }
        }

        public override void PrepareData()
        {
            // The root level is remembered in _sourceLevel, so later edit windows get the same
            // category.
            if (_sourceLevel == null)
                _sourceLevel = Infrastructure.BusinessCore.GetLevelRoot();
            DataCollection = new SortedCollection(new ProductCollectionInLevel(Infrastructure.BusinessCore, "ProductsInLevel", _sourceLevel));
        }

        /// <summary>
        /// Returns null when an edit window for the same primary key is already open; that window
        /// is restored if minimised and activated instead. In Add mode no open window is looked up
        /// and no Index is set.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm opened = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (opened != null)
                {
                    if (opened.WindowState == FormWindowState.Minimized)
                        opened.WindowState = FormWindowState.Normal;
                    opened.Activate();
                    return null;
                }
            }
            // The form is keyed by the runtime type name, so the selection subclass gets its own
            // name.
            MasterEditForm result = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            result.Codebook = this;
            result.DataCollection = DataCollection;
            if (editorMode != EditorModes.Add)
                result.Index = index;
            // The edit control receives the catalogue's current category.
            result.ClientUserControl = new ProductsCodebookEdit(_sourceLevel);
            return result;
        }

        public override void GridSelectionChanged()
        {
            base.GridSelectionChanged();
            if (OnGridSelectionChanged != null)
                OnGridSelectionChanged(this, EventArgs.Empty);
        }

        protected override void ReloadObjectDetail(BaseBusinessObject obj)
        {
            base.ReloadObjectDetail(obj);
            // Subscribers hear only about Product objects; other business objects get only the
            // base reload.
            if (OnReloadDetailNeeded != null && obj is Product)
                OnReloadDetailNeeded(this, new ProductEventArgs((Product)obj));
        }
    }

    /// <summary>
    /// The products catalogue opened to pick products (CodebookHelper.ShowCodebookForSelection).
    /// </summary>
    public class ProductsCodebookForSelection : ProductsCodebook
    {
    }
}
