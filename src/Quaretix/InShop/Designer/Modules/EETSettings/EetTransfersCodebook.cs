/*
 * Shows EET transfer records in a read-only grid, either the records of one order or all records
 * newest first. PrepareData wraps the collection from GetRecords in a sorted collection and loads
 * the grid columns once. CellValueNeeded then turns raw values into display text and translated
 * state, type and reason labels. PaintCellBitmap draws a status icon whose index comes from
 * getStatusImageIndex, and those indexes depend on the order in which PrepareGUI fills imageList.
 * The derived EetAllTransfersCodebook switches to ALL mode and adds a detail panel that
 * GridSelectionChanged fills with the selected record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// Provides codebook class for EetTransferRecords grid list.
    /// </summary>
    public class EetTransfersCodebook : BaseCodebook, IPrint
    {
        /// <summary>
        /// Codebook mode switcher
        /// </summary>
        public enum CodebookTypeEnum
        {
            /// <summary>
            /// Shows only transfers for actual Order. Order property MUST BE also set.
            /// </summary>
            FORORDER,
            /// <summary>
            /// Shows all transfers for time interval defined by Constraint.
            /// </summary>
            ALL
        }

        #region Fields & Properties
        /// <summary>
        /// Stays null until assigned; while it is null in FORORDER mode, GetRecords returns null
        /// and PrepareData clears DataCollection.
        /// </summary>
        private Order _Order = null;
        /// <summary>
        /// Order (required for <code>CodebookTypeEnum.FORORDER</code> mode)
        /// </summary>
        public Order Order
        {
            set
            {
                // Stored before the reload call, so anything that reads _Order during the reload
                // sees the new order.
                _Order = value;
                DoPrepareData(true); //sync data.
            }

            get { return _Order; }
        }

        /// <summary>
        /// Defaults to FORORDER, so a plain EetTransfersCodebook shows nothing until Order is set.
        /// </summary>
        private CodebookTypeEnum _TransfersType = CodebookTypeEnum.FORORDER;
        /// <summary>
        /// Codebook mode switcher
        /// </summary>
        public CodebookTypeEnum TransfersType
        {
            set
            {
                // Unlike the Order setter, this one only changes the header text and does not
                // reload data, so it must be set before data is prepared.
                _TransfersType = value;
                if (value == CodebookTypeEnum.ALL)
                    HeaderText = getText("Header.All", "Seznam EET účtenek");
                else
                    HeaderText = getText("Header.ForOrder", "EET účtenky");

            }
            get { return _TransfersType; }
        }

        /// <summary>
        /// Stays null in this class; only EetAllTransfersCodebook creates one, and
        /// GridSelectionChanged does nothing while it is null.
        /// </summary>
        protected TransferDetailControl _detailControl = null;

        /// <summary>
        /// Filled by PrepareGUI; the position of each image is the index that getStatusImageIndex
        /// returns.
        /// </summary>
        ImageList imageList;
        #endregion Fields & Properties

        /// <summary>
        /// Sync, toolbar and context menu are switched off and the grid is read-only;
        /// EetAllTransfersCodebook turns the toolbar back on after this runs.
        /// </summary>
        public EetTransfersCodebook()
        {
            syncStructure.SyncEnabled = false;
            ToolStrip.Visible = false;
            ContextMenu = null;

            imageList = new ImageList();
            ReadOnly = true;
        }

        /// <summary>
        /// Provides records collection.
        /// </summary>
        /// <returns>EetTransferRecordCollection instance or null</returns>
        private EetTransferRecordCollection GetRecords()
        {
            EetTransferRecordCollection Records = null;

            // The inner else pairs with the _Order check, so FORORDER without an order returns
            // null, while the outer else handles ALL mode.
            if (_TransfersType == CodebookTypeEnum.FORORDER)
                if (_Order != null)
                    Records = new EetTransferRecordCollectionForOrder(InstanceInfo.Infrastructure.BusinessCore, "OrderTransferRecords", _Order);
                else
                    return null;
            else
            {
                Records = new EetTransferRecordCollection(InstanceInfo.Infrastructure.BusinessCore, "AllTransferRecords");
                // Sorts on the same TransferDate constraint that DateConstraintName names for the
                // filter, descending so the newest transfers come first.
                BusinessLayer.DynSql.Ordering order = new BusinessLayer.DynSql.Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("TransferDate"));
                order.IsDesc = true;
                Records.DynamicSql.Ordering.Add(order);
            }
            return Records;
        }
            
        /// <summary>
        /// Gets name of constraint which should be applied as default FilterToolbar constraint.
        /// </summary>
        protected override string DateConstraintName
        {
            get
            {
                // Same constraint name that GetRecords uses for ordering in ALL mode.
                return "TransferDate";
            }
        }
    

        /// <summary>
        /// Prepares data in first phase of preparation.
        /// </summary>
        public override void PrepareData()
        {
            EetTransferRecordCollection Records = GetRecords();
            if (Records != null)
            {
                DataCollection = new SortedCollection(Records);
                // Columns are loaded and their headers localized only while the grid has at most
                // one column, so repeated PrepareData calls, such as each Order change, keep the
                // existing structure.
                if (DataGrid.Columns.Count <= 1)
                {
                    DataGrid.LoadStructureFromGridDefinition(Records);
                    InstanceInfo.Infrastructure.GlobalUtils.SetGridColumnHeaders(InstanceInfo.Infrastructure.LanguageManager, DataGrid);
                }
            }
            else
                DataCollection = null;
        }

        /// <summary>
        /// Overrides base method <code>SupportAdd</code>.
        /// </summary>
        public override bool SupportAdd()
        {
            // Add, edit and delete are all refused, which matches ReadOnly being set in the
            // constructor.
            return false;
        }
        /// <summary>
        /// Overrides base method <code>SupportEdit</code>.
        /// </summary>
        public override bool SupportEdit()
        {
            return false;
        }
        /// <summary>
        /// Overrides base method <code>SupportDelete</code>.
        /// </summary>
        public override bool SupportDelete()
        {
            return false;
        }

        /// <summary>
        /// Overrides base-class implementation for cell formatting
        /// </summary>
        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The base result is computed first and then replaced by the formatted value below.
            base.CellValueNeeded(sender, e);

            IInShopItem item = GetItemFromCollection(e.RowIndex);
            // The raw value is read through the column's PropertyFullName, not through the column
            // name used further down.
            object value = item.GetValue(DataGrid.GridDefinition.Columns[e.ColumnIndex].PropertyFullName);
            // Null and DateTime.MinValue show as a dash, booleans become localized Yes/No, and
            // int.MinValue shows as empty for both int and double (a double of -2147483648.0
            // matches); all other values pass through unchanged.
            if (value == null)
                e.Value = "—";
            else
                if (value is DateTime)
                {
                    DateTime dt = (DateTime)value;
                    if (dt == DateTime.MinValue)
                        e.Value = "—";
                    else
                        e.Value = dt;
                }
                else
                    if (value is Boolean)
                    {
                        bool b = (bool)value;
                        if (b)
                            e.Value = Infrastructure.LanguageManager.GetString("Yes");
                        else
                            e.Value = Infrastructure.LanguageManager.GetString("No");
                    }
                    else
                        if (value is double)
                            {
                                double v = (double)value;
                                if (v == int.MinValue)
                                    e.Value = "";
                                else
                                    e.Value = value;
                            }
                        else
                            if (value is int)
                                {
                                    int v = (int)value;
                                    if (v == int.MinValue)
                                        e.Value = "";
                                    else
                                        e.Value = value;
                                }
                            else
                                e.Value = value;

            //  --- предварительное получение полей
            String propName = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower();

            //  --- получение текста состояния
            if (propName == "state")
            {
                // The cell text becomes part of a lookup key, with the raw text as the default: a
                // value whose text is Sent looks up TransferState.Sent. A null value has already
                // become a dash here.
                string state = e.Value.ToString();
                string stateText = getText("TransferState." + state, state);
                e.Value = stateText;
            }
            else if (propName == "statedesc")
            {
                // The description column ignores its own cell value and keys its text on the
                // record's State property.
                string state = item.GetValue("State").ToString();
                string stateText = getText("TransferStateDesc." + state, state);
                e.Value = stateText;
            }
            else if (propName == "transfertype")
            {
                if (e.Value != null)
                {
                    string transferType = e.Value.ToString();
                    string transferTypeText = getText("TransferType." + transferType, transferType);
                    e.Value = transferTypeText;
                }
            }
            else if (propName == "reason")
            {
                if (e.Value != null)
                {
                    string transferReasonStr = e.Value.ToString();
                    // A short that matches a defined EnumEetTransferReason member is keyed by the
                    // member name; any other value keeps its plain text, so an undefined 3 looks
                    // up TransferReason.3.
                    if (e.Value is short)
                    {
                        short transferReason = (short)e.Value;
                        if (Enum.IsDefined(typeof(EnumEetTransferReason), Convert.ToInt32(transferReason)))
                        {
                            EnumEetTransferReason transferReasonEnum = (EnumEetTransferReason)Convert.ToInt32(transferReason);
                            transferReasonStr = transferReasonEnum.ToString();
                        }
                    }
                    string transferReasonText = getText("TransferReason." + transferReasonStr, transferReasonStr);
                    e.Value = transferReasonText;
                }
            }
            else if (propName == "remark")
            {
                if (e.Value != null)
                {
                    string remark = e.Value.ToString();
                    // Only one leading comma is removed before trimming, so ", note " becomes
                    // "note".
                    if (remark.StartsWith(","))
                        remark = remark.Substring(1);
                    remark = remark.Trim();
                    e.Value = remark;
                }
            }

            // The first displayed column gets seven leading spaces, which leaves room for the
            // status icon that PaintCellBitmap draws at x offset 2.
            if (DataGrid.GridDefinition.Columns[e.ColumnIndex].DisplayIndex == 0)
                e.Value = "       " + e.Value;
        }


        /// <summary>
        /// Changes toolbox mode after change in selection.
        /// </summary>		
        public override void GridSelectionChanged()
        {
            base.GridSelectionChanged();

            // Only the first selected row feeds the detail panel; with no selection the panel is
            // shown with null.
            if (_detailControl != null)
            {
                if (DataGrid.SelectedRows.Count > 0)
                {
                    _detailControl.Show((EetTransferRecord)GetItemFromCollection(DataGrid.SelectedRows[0].Index));
                }
                else
                    _detailControl.Show(null);
            }
        }

        public override void PrepareGUI()
        {
            base.PrepareGUI();

            // loading images to bitmap codebook image list
            if (imageList == null)
                imageList = new ImageList();
            else
                imageList.Images.Clear();

            // The list is created or cleared first, so repeated PrepareGUI calls do not append
            // duplicates and shift the indexes. These 15 images take indexes 0 (status_blue)
            // through 14 (status_dark_red) in this order.
            imageList.Images.Add(Resources.status_blue);
            imageList.Images.Add(Resources.status_dark_blue);
            imageList.Images.Add(Resources.status_gray);
            imageList.Images.Add(Resources.status_green);
            imageList.Images.Add(Resources.status_orange);
            imageList.Images.Add(Resources.status_pink);
            imageList.Images.Add(Resources.status_red);
            imageList.Images.Add(Resources.status_violet);
            imageList.Images.Add(Resources.status_yellow);
            imageList.Images.Add(Resources.status_light_green);
            imageList.Images.Add(Resources.status_green_hand);
            imageList.Images.Add(Resources.status_green_warning);
            imageList.Images.Add(Resources.status_green_red1);
            imageList.Images.Add(Resources.status_green_red3);
            imageList.Images.Add(Resources.status_dark_red);
            // The record menu is hidden, in keeping with the codebook offering no record actions.
            if(RecordMenu != null)
                RecordMenu.Visible = false;
        }

        private void printMenuItem_Click(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Overridden with an empty body, so the base context menu update is skipped; the
        /// constructor already sets ContextMenu to null.
        /// </summary>
        protected override void UpdateContextMenu()
        {
        }

        /// <summary>
        /// Returns an imageList index. Sent gives 9 (status_light_green) when postponed and 3
        /// (status_green) otherwise; the four waiting variants share 6 (status_red); Security and
        /// any unlisted state give 7 (status_violet).
        /// </summary>
        private int getStatusImageIndex(EetTransferRecordState state, bool isPostponed)
        {
            switch (state)
            {
                case EetTransferRecordState.Stored:
                    return 8;
                case EetTransferRecordState.WaitingForSending:
                    return 2;
                case EetTransferRecordState.Sent:
                    if (isPostponed)
                        return 9;
                    else
                        return 3;
                case EetTransferRecordState.SendingFailed:
                    return 14;
                case EetTransferRecordState.WaitingForSendingAtFirstPosibleTime:
                case EetTransferRecordState.WaitingForSendingBeforeLastPossibleTime:
                case EetTransferRecordState.WaitingForSendingAfterCancelled:
                case EetTransferRecordState.WaitingForSendingBeforCancel:
                    return 6;
                case EetTransferRecordState.Security:
                    return 7;
                case EetTransferRecordState.Processing:
                    return 0;
                case EetTransferRecordState.Processed:
                    return 1;
                default:
                    return 7;
            }
        }

        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);
            string name = DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name;
            int index = DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].DisplayIndex;
            // The icon goes in the first displayed column, or in column index 0 if its display
            // position differs.
            if ((index) == 0 || (e.GridViewCellPaintingEventArgs.ColumnIndex == 0))
            {
                EetTransferRecord item = (EetTransferRecord)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);
                // A missing record leaves the cell without an icon instead of failing on the cast
                // result.
                if (item == null)
                    return;
                e.ImageList = imageList;
                e.ImageIndex = getStatusImageIndex(item.State, item.IsPostponed);
                // These offsets place the icon inside the space left by the padding in
                // CellValueNeeded.
                e.ImageXPos = 2;
                e.ImageYPos = 3;
            }
        }

        #region Printing Implementation
        #region IPrintable Members

        /// <summary>
        /// Indicates whether codebook supports printing.
        /// </summary>
        public bool SupportPrinting
        {
            // Printing is reported as supported regardless of mode or selection.
            get { return true; }
        }

        /// <summary>
        /// Provides list of templates which should be displayed in Print menu as available print templates
        /// for this codebook.
        /// </summary>
        /// <returns>List of available print templates.</returns>
        public List<PrinterTemplate> GetPrintTemplates()
        {
            List<PrinterTemplate> printTemplates = new List<PrinterTemplate>();

            // Three templates are offered, each with its own identifier and localized title. They
            // share the same fourth and fifth localized strings and pass null as the third
            // argument.
            printTemplates.Add(new PrinterTemplate(
                "EetTransfersForCustomer",
                InstanceInfo.Infrastructure.LanguageManager.GetString(4747),
                null,
                InstanceInfo.Infrastructure.LanguageManager.GetString(4746),
                InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));

            printTemplates.Add(new PrinterTemplate(
               "EetTransfersSimple",
               InstanceInfo.Infrastructure.LanguageManager.GetString(4744),
               null,
               InstanceInfo.Infrastructure.LanguageManager.GetString(4746),
               InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));

            printTemplates.Add(new PrinterTemplate(
               "EetTransfersDetail",
               InstanceInfo.Infrastructure.LanguageManager.GetString(4745),
               null,
               InstanceInfo.Infrastructure.LanguageManager.GetString(4746),
               InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));

            return printTemplates;
        }
        /// <summary>
        /// Provides type of collection which is used to generate printed output.
        /// </summary>
        public Type PrintCollectionType
        {
            get
            {
                // Reports the base collection type in both modes, although FORORDER mode loads
                // EetTransferRecordCollectionForOrder.
                return typeof(EetTransferRecordCollection);
            }
        }

        public UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate)
        {
            // No template has a settings control, so null is returned for every selection.
            return null;
        }

        #endregion
        #endregion Printing Implementation
    }

    /// <summary>
    /// Codebook showing all transfers with a detail panel.
    /// </summary>
    public class EetAllTransfersCodebook : EetTransfersCodebook
    {
        /// <summary>
        /// Runs after the base constructor, so it re-enables the toolbar that the base hid and adds
        /// the date filter and detail area. Setting TransfersType to ALL also sets the list header.
        /// </summary>
        public EetAllTransfersCodebook()
        {
            syncStructure.SyncEnabled = false;
            syncStructure.SyncType = "ORDERS";
            ExportFileName = "EETTRANSFERRECORD";
            TransfersType = CodebookTypeEnum.ALL;
            GridID = 1111123;
            ToolStrip.Visible = true;
            FilterToolbarControl.DateToolbarVisible = true;
            ShowDetailClientArea = true;
            // Creating the detail control here is what lets GridSelectionChanged show the selected
            // transfer; it fills the detail area.
            _detailControl = new TransferDetailControl();
            DetailClientArea.Controls.Add(_detailControl);
            _detailControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Calls the base first and then overrides its choices: type ORDERS, sync disabled, and
        /// only DownloadChanges left on, while uploads and full downloads are off.
        /// </summary>
        protected override void SetSyncStructure()
        {
            base.SetSyncStructure();
            syncStructure.SyncType = "ORDERS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = false;
            syncStructure.DownloadChanges = true;
            syncStructure.UploadChanges = false;
            syncStructure.UploadAll = false;
        }
    }
}
