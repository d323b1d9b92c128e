using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A codebook listing one business collection whose items are edited in a CodebookItemEdit.
    /// </summary>
    public abstract class SimpleCodebook : BaseCodebook
    {
        /// <summary>
        /// The items the codebook lists, read anew each time.
        /// </summary>
        protected abstract BasicCollection GetCollection();

        /// <summary>
        /// A new, not yet saved item.
        /// </summary>
        protected abstract BaseBusinessObject CreateItem();

        /// <summary>
        /// The caption used when the language tables have none.
        /// </summary>
        protected abstract string DefaultCaption { get; }

        public override string ModalWindowCaption
        {
            get { return getText("HeaderText", DefaultCaption); }
        }

        public override void PrepareGUI()
        {
            base.PrepareGUI();
            this.HeaderText = getText("HeaderText", DefaultCaption);
            InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(GetCollection());
        }

        /// <summary>
        /// The editor control of one item.
        /// </summary>
        protected virtual UserControl CreateEditControl()
        {
            return new CodebookItemEdit(Infrastructure, CreateItem);
        }

        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.Edit)
            {
                // An editor already open for the record is brought to the front instead.
                MasterEditForm opened = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (opened != null)
                {
                    if (opened.WindowState == FormWindowState.Minimized)
                        opened.WindowState = FormWindowState.Normal;
                    opened.Activate();
                    return null;
                }
            }

            MasterEditForm result = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            result.Codebook = this;
            result.DataCollection = DataCollection;
            if (editorMode == EditorModes.Edit)
                result.Index = index;
            result.ClientUserControl = CreateEditControl();
            result.HeaderText = ModalWindowCaption;
            return result;
        }
    }
}
