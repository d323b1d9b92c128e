using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Catalogue of the delivery methods; each is edited in a DeliveryMethodsCodebookEdit.
    /// </summary>
    public class DeliveryMethodsCodebook : BaseCodebook
    {
        private Type CLIENT_USER_CONTROL_TYPE = typeof(DeliveryMethodsCodebookEdit);

        public DeliveryMethodsCodebook()
        {
            MenuMoveUpDownRecordVisible = true;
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

            MasterEditForm f = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            f.Codebook = this;
            f.DataCollection = this.DataCollection;
            if (editorMode != EditorModes.Insert)
                f.Index = index;
            f.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            return f;
        }

        protected override void SetSyncStructure()
        {
            base.SetSyncStructure();
            syncStructure.SyncType = "SETTINGS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = false;
            syncStructure.UploadChanges = true;
            syncStructure.UploadAll = true;
        }

        public override void PrepareGUI()
        {
            try
            {
                base.PrepareGUI();
                this.HeaderText = getText("HeaderText", "Delivery methods");
                this.InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
                ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka);
                ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka_red);
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        public override void PrepareData()
        {
            try
            {
                DataGrid.Rows.Clear();
                BasicCollection deliveries = Infrastructure.BusinessCore.GetDeliveryMethods(false);
                deliveries.DynamicSql.ForCurrentLang = true;
                this.DataCollection = new SortedCollection(deliveries);
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        public override string ModalWindowCaption
        {
            get
            {
                if (Infrastructure != null)
                    return getText("ModalWindowCaption", "Delivery method");
                return string.Empty;
            }
        }

        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                base.PaintCellBitmap(sender, e);
                // The first column shows the enabled image (0) or the disabled one (1); a disabled
                // method's row is pink.
                DeliveryMethod item = (DeliveryMethod)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);
                if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
                    e.ImageIndex = item.UsageEnabled ? 0 : 1;
                if (!item.UsageEnabled)
                    e.GridViewCellPaintingEventArgs.CellStyle.BackColor = Color.FromArgb(255, 220, 220);
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                base.CellValueNeeded(sender, e);
                // The leading spaces leave room for the status image painted in the first column.
                if (e.ColumnIndex == 0)
                    e.Value = "       " + e.Value;
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }
    }
}
