/*
 * Shows VAT rates as a codebook. PrepareData loads the rates from the business core into a sorted
 * collection, PrepareGUI sets the header, a right-side info panel and a row image, and the grid
 * callbacks pad and decorate the name column. Add and edit call GetMasterEditFormForEdit, then
 * PrepareMasterEditForm, then SetPositionOfMasterEditForm, then Show. GetMasterEditFormForEdit
 * either brings an already open window for the record forward or builds a MasterEditForm that
 * hosts a new VATRatesCodebookEdit. Edit-window position and size are stored in SQL config under
 * per-machine, per-user keys and written back by the LocationChanged and SizeChanged handlers
 * unless the shared eventsEnabled flag is off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks.Properties;
using System.Drawing;
using System.Linq;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Grid rows are addressed by their index into DataCollection, so the right item is reached
    /// only while grid row order matches collection order.
    /// </summary>
    public class VATRatesCodebook : BaseCodebook
    {

        #region static promenne
        //klic pro levou pozici formulare
        private const string LEFT_COMPUTER_USER_KEY = "Left_{0}_{1}";
        //klic pro horni pozici formulare
        private const string TOP_COMPUTER_USER_KEY = "Top_{0}_{1}";
        //klic pro sirku formulare
        private const string WIDTH_COMPUTER_USER_KEY = "Width_{0}_{1}";
        //klic pro vysku formulare
        private const string HEIGHT_COMPUTER_USER_KEY = "Height_{0}_{1}";
        #endregion


        /// <summary>
        /// Typ ClientControlu
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(VATRatesCodebookEdit);

        /// <summary>
        /// povoleni/zakaz eventu
        /// </summary>
        private bool eventsEnabled = true;




        /// <summary>
        /// Nadpis modalniho formulare
        /// </summary>
        public override string ModalWindowCaption
        {
            get
            {
                // Without Infrastructure there is no language manager, so the caption falls back
                // to an empty string instead of throwing.
                if (Infrastructure != null)
                    return Infrastructure.LanguageManager.GetString(LNG.VATRATESEDIT_CAPTION);

                return string.Empty;
            }
        }


        /// <summary>
        /// Editace zadaného itemu
        /// </summary>
        /// <param name="editorMode">režim - prohlížení, nový, editace</param>
        /// <param name="index">index v DataSource</param>
        /// <returns>MasterEditForm, že se bude editovat. Jinak null</returns>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            MasterEditForm frm;
            // Only Edit mode looks for an existing window; Add and every other mode always build a
            // new form.
            if (editorMode == EditorModes.Edit)
            {
                // An open window is looked up by the primary key of the item at index, so opening
                // the same record twice reuses the first window.
                frm = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (frm != null)
                {
                    if (frm.WindowState == FormWindowState.Minimized)
                        frm.WindowState = FormWindowState.Normal;
                    frm.Activate();

                    // Null tells callers such as ProcessEditOneItem to stop, because the existing
                    // window has only been restored and brought to the front.
                    return null;
                }
            }

            //vytvoreni noveho formulare
            MasterEditForm result = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            result.Codebook = this;
            result.DataCollection = DataCollection;

            // In Add mode Index stays unset, so the 0 that AddItem passes is ignored; the other
            // modes point the form at the given row.
            if (editorMode != EditorModes.Add)
                result.Index = index;

            // Each form gets its own new editor control created from CLIENT_USER_CONTROL_TYPE, so
            // no editor instance is shared between windows.
            result.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);

            return result;

        }

        /// <summary>
        /// Set sync struct by module type
        /// </summary>
        protected override void SetSyncStructure()
        {
            // Base defaults are set first and then overridden, so every field assigned below wins
            // over what the base class put there.
            base.SetSyncStructure();
            syncStructure.SyncType = "SETTINGS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = false;
            syncStructure.UploadChanges = true;
            syncStructure.UploadAll = true;
        }


        /// <summary>
        /// Pripraveni GUI pro zobrazeni
        /// </summary>
        public override void PrepareGUI()
        {
            // Base setup runs first so that the header, panel position and image set below
            // override or extend it.
            base.PrepareGUI();

            this.HeaderText = Infrastructure.LanguageManager.GetString(LNG.VATRATES_CAPTION);
            InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
            // The image is appended after base setup; PaintCellBitmap asks for image index 0,
            // which is this image only if base setup left ImageList empty.
            this.ImageList.Images.Add(Resources.kostka);
        }


        /// <summary>
        /// Priprava Dat
        /// </summary>
        public override void PrepareData()
        {
            // Each call replaces DataCollection with a fresh sorted collection built from the
            // rates the business core returns.
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetVatRates());
        }



        /// <summary>
        /// Pridani VAT sazby
        /// </summary>
        public override void AddItem()
        {
            try
            {
                // With eventsEnabled off, the handlers don't write the position and size the new
                // form takes while it is shown; because the flag is shared, moves of other open
                // edit forms are not saved during this time either.
                eventsEnabled = false;
                // Add mode never finds an existing window, so frm here is always a new form.
                MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.Add, 0);
                if (frm == null)
                    return;

                PrepareMasterEditForm(frm);
                SetPositionOfMasterEditForm(ref frm);

                //zobrazeni
                frm.Show(this.ParentForm);

                // The flag is turned back on only after Show returns, so saving starts with the
                // user's later moves and resizes.
                eventsEnabled = true;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// Edit VAT sazby
        /// </summary>
        public override void EditItem()
        {
            try
            {
                // Fill list of indexes - call EditOneItem for each one (can be more DataRows selected)
                List<int> itemsToEdit = new List<int>();
                // All indexes are gathered before any form opens; their order follows the grid's
                // SelectedRows collection.
                foreach (DataGridViewRow row in DataGrid.SelectedRows)
                    itemsToEdit.Add(row.Index);

                // ProcessEditOneItem catches and logs its own errors, so one failing row doesn't
                // stop the remaining rows from opening.
                for (int i = 0; i < itemsToEdit.Count; i++)
                    ProcessEditOneItem(itemsToEdit[i], (i * 20), (i * 20));
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// smazani
        /// </summary>
        public override void DeleteItem()
        {
            try
            {
                // With nothing selected the method does nothing, not even the module refreshes.
                if (DataGrid != null && DataGrid.SelectedRows != null && DataGrid.SelectedRows.Count > 0)
                {
                    bool valid = true;
                    // Rows whose item isn't a VATRate are not checked for use.
                    foreach (DataGridViewRow row in DataGrid.SelectedRows)
                    {
                        if (DataCollection[row.Index] is VATRate)
                        {
                            VATRate vr = DataCollection[row.Index] as VATRate;
                            // Only the first rate found in use raises a question; the break after
                            // it means at most one dialog appears for the whole selection.
                            if (vr.IsUsed())
                            {
                                DialogResult result = StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(LNG.VATRATES_CAPTION),
                                    Infrastructure.LanguageManager.GetString(LNG.NEWPRICELIST_DIVIDESHET_UPDATESHETAMOUNT),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                // Any answer other than Yes cancels the delete for every selected
                                // row, not only for the rate in use.
                                if (result != DialogResult.Yes)
                                    valid = false;

                                break;
                            }
                        }
                    }

                    if (valid)
                    {
                        // Deletion itself is left to the base class; the refresh calls below run
                        // whenever it returns without throwing.
                        base.DeleteItem();

                        // Each of the four modules identified by these GUIDs is asked by method
                        // name to run Refresh after the delete.
                        Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9"),
                            "Refresh");
                        Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("7B5C485D-35E2-437b-96D9-74874800D58E"),
                            "Refresh");
                        Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("2691A3A4-0AF7-462b-9BC8-71919F7EB9AF"),
                            "Refresh");
                        Infrastructure.ModuleManager.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("1D518F87-CD77-405d-97EE-C0621487B75A"),
                            "Refresh");
                    }

                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }




        #region Private
        /// <summary>
        /// Editace zvoleneho DataRow
        /// </summary>
        /// <param name="index">index dataitemu v datasource pro jednotlive radky (parent.dataview a child.dataview)</param>
        /// <param name="xoffset">offset x</param>
        /// <param name="yoffset">offset y</param>
        private void ProcessEditOneItem(int index, int xoffset, int yoffset)
        {
            try
            {
                //ziskani zakladniho formulare
                MasterEditForm frm = GetMasterEditFormForEdit(EditorModes.Edit, index);
                // Null means a window for this record was already open and has been brought
                // forward, so nothing new is shown.
                if (frm == null)
                    return;

                //priprava dat
                PrepareMasterEditForm(frm);
                
                //Set position of EditForm
                frm.TopLevel = true;
                // Unlike AddItem, this path leaves eventsEnabled on, so any position or size
                // change the form reports while it is being shown is saved.
                SetPositionOfMasterEditForm(ref frm);

                //zobrazeni
                frm.Show(this.ParentForm);
            }
            catch (Exception ex)
            {
                // The row index is added to the log so that the failing row can be traced.
                ProtocolSender.Instance.LogException(ex, Infrastructure, "index: " + index + ", xoffset: " + xoffset + ", yoffset:" + yoffset);
            }
        }

        /// <summary>
        /// Set location of EditForm
        /// </summary>
        /// <param name="frm">frm</param>
        private void SetPositionOfMasterEditForm(ref MasterEditForm frm)
        {
            try
            {
                //Left and Top position
                string sConfigName = String.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                // Keys combine machine and user name: for example, machine PC1 and user user1 give
                // Left_PC1_user1, so each login on each workstation keeps its own window
                // placement.
                string sLeftKeyName = String.Format(LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                string sTopKeyName = String.Format(TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                // The stored location is used only when both Left and Top exist; if either is
                // missing, the form is centred on its parent.
                if (Infrastructure.SQLConfig.ValueExists(sConfigName, sLeftKeyName) &&
                    Infrastructure.SQLConfig.ValueExists(sConfigName, sTopKeyName))
                {
                    int posX = Infrastructure.SQLConfig.ReadInteger(sConfigName, sLeftKeyName);
                    int posY = Infrastructure.SQLConfig.ReadInteger(sConfigName, sTopKeyName);
                    // Manual start position is needed because otherwise Windows Forms ignores the
                    // assigned Location when the form is shown.
                    frm.StartPosition = FormStartPosition.Manual;
                    frm.Location = new Point(posX, posY);
                }
                else
                {
                    frm.StartPosition = FormStartPosition.CenterParent;
                }

                //With end Height position
                string sWidthKeyName = String.Format(WIDTH_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                string sHeightKeyName = String.Format(HEIGHT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                // The stored size is used only when both width and height exist; otherwise the
                // form keeps its designed size.
                if (Infrastructure.SQLConfig.ValueExists(sConfigName, sWidthKeyName) &&
                    Infrastructure.SQLConfig.ValueExists(sConfigName, sHeightKeyName))
                {
                    int width = Infrastructure.SQLConfig.ReadInteger(sConfigName, sWidthKeyName);
                    int height = Infrastructure.SQLConfig.ReadInteger(sConfigName, sHeightKeyName);
                    frm.Size = new System.Drawing.Size(width, height);
                }

                // The handlers are attached after Location and Size are set, so restoring stored
                // values doesn't write them straight back; if reading config throws, these lines
                // are skipped and that form's later changes are never saved.
                frm.SizeChanged += new EventHandler(frm_SizeChanged);
                frm.LocationChanged += new EventHandler(frm_LocationChanged);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }


        /// <summary>
        /// Metoda zajistujici obrazek ve sloupci nazvu
        /// </summary>
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                base.PaintCellBitmap(sender, e);
                // The column is matched by its definition name, so the image goes only into cells
                // of the name column.
                if (DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name == "name")
                    e.ImageIndex = 0;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// ValueNeeded - vlozi data do gridu
        /// </summary>
        /// <param name="sender">_</param>
        /// <param name="e">_</param>
        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                base.CellValueNeeded(sender, e);
                // Seven leading spaces move the name text right, so it starts after the image that
                // PaintCellBitmap places in the same column.
                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "name")
                    e.Value = "       " + e.Value;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// InicializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // VATRatesCodebook
            // 
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "VATRatesCodebook";
            this.ResumeLayout(false);

        }


        #region events

        /// <summary>
        /// LocationChanged - ulozi pozici formulare
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void frm_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // When AddItem has turned the flag off, moves are ignored for every open edit
                // form, not only the new one.
                if (eventsEnabled)
                {
                    string sConfigName = String.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                    string sLeftKeyName = String.Format(LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                    string sTopKeyName = String.Format(TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);

                    // Left and Top are written as a pair and committed with ApplyChanges on every
                    // LocationChanged event, so dragging a window stores each intermediate
                    // position it passes through.
                    Infrastructure.SQLConfig.WriteValue(sConfigName, sLeftKeyName, ((Form)sender).Left);
                    Infrastructure.SQLConfig.WriteValue(sConfigName, sTopKeyName, ((Form)sender).Top);
                    Infrastructure.SQLConfig.ApplyChanges();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// SizeChanged - ulozi velikost formulare
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void frm_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Width and height are written together, so the restore check in
                // SetPositionOfMasterEditForm finds both keys it requires.
                if (eventsEnabled)
                {
                    string sConfigName = String.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                    string sWidthKeyName = String.Format(WIDTH_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);
                    string sHeightKeyName = String.Format(HEIGHT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);

                    Infrastructure.SQLConfig.WriteValue(sConfigName, sWidthKeyName, ((Form)sender).Width);
                    Infrastructure.SQLConfig.WriteValue(sConfigName, sHeightKeyName, ((Form)sender).Height);
                    Infrastructure.SQLConfig.ApplyChanges();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion




        #endregion
    }
}
