using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The categories right under the category selected in CategoryTreeView; edited in a
    /// CategoriesCodebookEdit.
    /// </summary>
    public class CategoriesCodebook : BaseCodebook
    {
        private Type CLIENT_USER_CONTROL_TYPE = typeof(CategoriesCodebookEdit);
        private AVCategoryTreeView categoryTreeView;

        public AVCategoryTreeView CategoryTreeView
        {
            get { return categoryTreeView; }
            set { categoryTreeView = value; }
        }

        /// <summary>
        /// The tree's selection has changed: the categories under the new one are read.
        /// </summary>
        public void SourceLevelChanged()
        {
            DataRequested();
            EnsureData();
        }

        public override void PrepareData()
        {
            Level level = categoryTreeView == null ? null : categoryTreeView.GetSelectedLevel();
            if (level == null)
                level = Infrastructure.BusinessCore.GetLevelRoot();
            DataCollection = new SortedCollection(level.ChildLevels);
            base.PrepareData();
        }

        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            MasterEditForm frm;
            // An editor already open for the category is brought to the front instead of a new one.
            if (editorMode == EditorModes.Edit)
            {
                frm = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (frm != null)
                {
                    if (frm.WindowState == FormWindowState.Minimized)
                        frm.WindowState = FormWindowState.Normal;
                    frm.Activate();
                    return null;
                }
            }

            MasterEditForm result = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            result.Codebook = this;
            result.DataCollection = DataCollection;
            if (editorMode == EditorModes.Edit)
                result.Index = index;
            result.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            return result;
        }
    }
}
