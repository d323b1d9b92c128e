/*
 * Handles the product editor's control events and turns WYSIWYG editor content into XHTML, passing
 * the images to HtmlImageHelper. The list of inserted files is handed to the parser by reference
 * so that removeInsertedFiles can later delete each file listed there. Field edits are copied into
 * ActualItemObject and then reported through DataChanged. eventsDisabled and disableAssemblyEvents
 * keep handlers from writing while the control itself is filling its fields. The external category
 * picker keeps its state in _popup and _backupExternalPath: the select-button click sets both, and
 * popup_Closed clears them. Nested comparers order index lists by a product's component groups or
 * parameters, and the category tree's context menu toggles the main-category link.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Quaretix.InShop.Designer.SQLFS;

using System.Drawing;

using static Quaretix.InShop.BusinessLayer.URLReference;
using Quaretix.InShop.Designer.Modules.Products;
using Quaretix.InShop.Designer.WaitForm;
using Quaretix.InShop.Designer.UrlReferences;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Product Codebook Edit Control
    /// </summary>
    /// <remarks>
    /// 	<para>
    /// 	This user control provides editing of product codebook items.
    /// 	</para>
    /// </remarks>
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Chooses the reference type from the editor instance, then delegates to the two-argument
        /// overload, so callers never pick a type themselves.
        /// </summary>
        private string getXhtmlBody(WYSIWYGEditor editor)
        {
            // Enhanced description images are stored as enhanced description files, those of all
            // other editors as description files (as for categories).
            EnumUrlReferenceType refType = EnumUrlReferenceType.DESCRIPTIONFILES;
            if (editor == this.weEnhancedDescription)
                refType = EnumUrlReferenceType.ENHDESCRIPTIONFILES;
            return getXhtmlBody(editor, refType);
        }

        /// <summary>
        /// When image insertion is off, the editor's body code is returned unchanged and no files
        /// are touched.
        /// </summary>
        private string getXhtmlBody(WYSIWYGEditor editor, EnumUrlReferenceType refType)
        {
            string body = editor.XhtmlBodyCode;

            if (editor.InsertImageEnabled)
            {
                // The parser is built for the current product and the language selected in
                // tbLangAttrs, so the images belong to that language's text.
                HtmlImageHelper parser = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage());

                // _insertedFiles is passed by reference, so the parser can fill or replace the
                // list that removeInsertedFiles later works through.
                string ret = parser.ParseAndSaveImages(refType, body, true, ref this._insertedFiles, false);
                                
                return ret;
            }
            return body;
        }

        /// <summary>
        /// Both previous image collections are passed by reference together with every language of
        /// tbLangAttrs, so the helper can compare and update them across all languages rather than
        /// only the selected one.
        /// </summary>
        private void removeUnusedDescriptionImages()
        {
            HtmlImageHelper parser = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage());
            parser.RemoveUnusedDescriptionImages(ref _prevDescriptionImages, ref _prevEnhDescriptionImages, tbLangAttrs.Languages);
        }

        /// <summary>
        /// Deletes every file recorded in _insertedFiles at once, then clears the list so a
        /// repeated call deletes nothing twice; a null list is skipped.
        /// </summary>
        private void removeInsertedFiles()
        {
            if (_insertedFiles != null)
            {
                foreach (Guid fileID in _insertedFiles)
                {
                    sqlFileSystem.DeleteFileImmediately(fileID);
                }

                _insertedFiles.Clear();
            }
        }
        #region properties

    #endregion
    #region event handlers

        private void dtAddedOn_DropDown(object sender, EventArgs e)
        {
        }

        private void dtNextSupply_DropDown(object sender, EventArgs e)
        {
        }

        private void tvExternal_OnSelected(object sender, EventArgs e)
        {
            // tv.Tag was set in btnSelectGoogleCategory_Click to the text box the tree was opened
            // for, so the chosen path lands in the matching category field.
            ExternalCategorizationTreeView tv = sender as ExternalCategorizationTreeView;
            TextBox tbDest = tv.Tag as TextBox;
            tbDest.Text = tv.SelectedPath;
        }

        private void tvExternal_OnCloseClicked(object sender, EventArgs e)
        {
            // Only hides the popup; the clean-up of _popup and the saved path happens in
            // popup_Closed.
            if (_popup != null)
                _popup.Hide();
        }

        /// <summary>
        /// If the popup was cancelled, the text saved when it opened is put back, undoing any path
        /// written by tvExternal_OnSelected.
        /// </summary>
        private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            PKPopup popup = sender as PKPopup;

            if (popup != null)
            {
                if (popup.Cancelled)
                {
                    ExternalCategorizationTreeView tv = popup.Content as ExternalCategorizationTreeView;
                    TextBox tbDest = tv.Tag as TextBox;
                    tbDest.Text = _backupExternalPath;
                }

            }
            // Reset in every case, so the next popup starts with no stale reference or backup.
            _popup = null;
            _backupExternalPath = null;
        }

        /// <summary>
        /// One handler serves all four select buttons. The sender picks both the target text box
        /// and the service name, and anything unmatched falls back to Googlecz.
        /// </summary>
        private void btnSelectGoogleCategory_Click(object sender, EventArgs e)
        {
            ExternalCategorizationTreeView tv = new ExternalCategorizationTreeView();

            TextBox tbDest = getExternalCategoryTextBox(sender);
            tv.Tag = tbDest;

            string serviceName = "Googlecz";
            if (sender == btnSelectHeurekaCategory)
            {
                serviceName = "Heurekacz";
            }
            else if (sender == btnSelectZboziCZCategory)
            {
                serviceName = "Zbozicz";
            }else if (sender == btnSelectSizeID)
            {
                serviceName = "SizeID";
            }

            tv.ServiceName = serviceName;
            // The current text is saved before the tree can change it, so a cancelled popup can
            // restore it.
            _backupExternalPath = tbDest.Text;
            tv.SelectedPath = tbDest.Text;
            tv.OnClose += tvExternal_OnCloseClicked;
            tv.Width = tbDest.Width;

            PKPopup popup = new PKPopup(tv);
            popup.Resizable = true;
            // Handlers are attached before Show, so no selection or close event is missed.
            popup.Closed += popup_Closed;
            tv.OnSelected += tvExternal_OnSelected;
            popup.Show(tbDest);



            // Stored only after showing, for tvExternal_OnCloseClicked to hide it.
            _popup = popup;
        }
        
        /// <summary>
        /// Unmatched senders return tbGoogleCategory, which agrees with the default Googlecz
        /// service name in btnSelectGoogleCategory_Click.
        /// </summary>
        private System.Windows.Forms.TextBox getExternalCategoryTextBox(object button)
        {
            if (button == btnSelectHeurekaCategory)
                return tbHeurekaCategory;
            else if (button == btnSelectZboziCZCategory)
                return tbZboziCZCategory;
            if (button == btnSelectSizeID)
                return tbSizeID;
            else return tbGoogleCategory;
        }
        

        private void tbGoogleCategory_TextChanged(object sender, EventArgs e)
        {
            // The product field is updated first, then the shared TextBoxTextChanged handling
            // runs.
            ActualItemObject.ExternalCategoryForGoogleCZ = tbGoogleCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbHeurekaCategory_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalCategoryForHeurekaCZ = tbHeurekaCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbZboziCZCategory_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalCategoryForZboziCZ = tbZboziCZCategory.Text;
            TextBoxTextChanged(sender, e);
        }


        /// <summary>
        /// ceFinallyValue reports int.MinValue for an empty value; only then is the discount price
        /// shown again when the user leaves the field.
        /// </summary>
        private void ceFinallyValue_Leave(object sender, EventArgs e)
        {
            //pokud neni ukocovaci cena vyplnena
            if (ceFinallyValue.Value == int.MinValue)
                ShowDiscountPrice();
        }

        private void ceActionDiscount_Leave(object sender, System.EventArgs e)
        {
            // An empty discount becomes 0 on leave, so the field never stays blank.
            if (ceActionDiscount.Value == int.MinValue)
            {
                ceActionDiscount.Value = 0;
            }
        }

        private void ceDiscountValue_Leave(object sender, System.EventArgs e)
        {
            if (ceDiscountValue.Value == int.MinValue)
            {
                ceDiscountValue.Value = 0;
            }
        }

        /// <summary>
        /// A newly generated thumbnail counts as a change to the product.
        /// </summary>
        private void imageListBox_OnThumbnailGenerated(object sender, EventArgs e)
        {
            DataChanged();
        }


        private void btnEditOwnFieldNames_Click(object sender, EventArgs e)
        {
            // Opens another module's customization form by module and method name, passing the
            // identifier of the field set to edit.
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("AboutBox", "ShowCustomizeForm", new object[] { "OwnFields-nproductsigns" });
        }

        private void tbOldUrl_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    // Surrounding whitespace is removed before comparing, so adding only spaces
                    // does not count as a change.
                    string oldUrl = tbOldUrl.Text.Trim();

                    ProductBaseLangAttrs spa = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                    if (spa != null)
                    {
                        // The attribute is written and the change reported only when the value
                        // really differs. Reloading the same URL therefore leaves the product
                        // unchanged.
                        if (spa.OldUrl != oldUrl)
                        {
                            spa.OldUrl = oldUrl;

                            if (!eventsDisabled)
                                DataChanged();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so a failed edit does not break the
                // UI event loop.
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }
        #endregion

        
        /// <summary>
        /// Refills and redraws the flag list so that renamed own-field labels appear; the
        /// own-fields editor is refreshed only if it exists.
        /// </summary>
        internal void OwnFieldsRenamed()
        {
            this.fillLBFlags();
            this.showFlags();
            if (ownfields != null)
                ownfields.UpdateLabels();

        }

        /// <summary>
        /// A double click on the lookup acts like its select button. This one passes the control
        /// itself as sender, while the other two forward the original sender.
        /// </summary>
        private void leManufacturer_DoubleClick(object sender, System.EventArgs e)
        {
            this.btnSelectManufacturer_Click(this, e);
        }

        private void leSupplier_DoubleClick(object sender, EventArgs e)
        {
            this.btnSelectSupplier_Click(sender, e);
        }

        private void leVATRate_DoubleClick(object sender, System.EventArgs e)
        {
            this.btnSelectVATRate_Click(sender, e);
        }

        #region International Sale

        
        private void cbVATChargeMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActualItemObject != null && !eventsDisabled)
            {
                // The combo's SelectedIndex is stored directly as the code, so the order of the
                // items must match the stored values; with no selection, -1 would be stored.
                this.ActualItemObject.VATChargeMode = (short)this.cbVATChargeMode.SelectedIndex;
                DataChanged();
            }
        }

        private void cbInternationalSale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActualItemObject != null && !eventsDisabled)
            {
                this.ActualItemObject.InternationalSale = (short)this.cbInternationalSale.SelectedIndex;
                DataChanged();
            }
        }       
        #endregion


        #region Products in assembly
        /// <summary>
        /// Sorts indexes into ActualProduct.ComponentGroupForProducts by GroupOrdering;
        /// ActualProduct must be set before sorting. For example, groups with orderings 3 and 1 at
        /// indexes 0 and 1 sort as 1, 0.
        /// </summary>
        public class ProductAssembliesComparer : IComparer<int>
        {
            public Product ActualProduct;
            #region IComparer<int> Members

            public int Compare(int x, int y)
            {
                return ActualProduct.ComponentGroupForProducts[x].GroupOrdering.CompareTo(ActualProduct.ComponentGroupForProducts[y].GroupOrdering);
            }

            #endregion
        }

        private void chkUseComponentVATOnAssembly_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // disableAssemblyEvents suppresses writes while the assembly controls are being
                // filled; a null component for the selected index is ignored.
                if (!disableAssemblyEvents)
                {
                    ComponentOfProduct component = GetComponentOfProduct(this.lbProducts.SelectedIndex);
                    if (component != null)
                    {
                        component.UseComponentVATOnAssembly = chkUseComponentVATOnAssembly.Checked;
                        DataChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        private void chkForceAssemblyAsService_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!disableAssemblyEvents)
                {
                    ComponentOfProduct component = GetComponentOfProduct(this.lbProducts.SelectedIndex);
                    if (component != null)
                    {
                        component.ForceAssemblyAsService = chkForceAssemblyAsService.Checked;
                        DataChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        #endregion

        #region Parameters
        /// <summary>
        /// Orders parameter indexes by Ordering and breaks ties with CollectionIndex, so equal
        /// orderings keep a fixed order. For example, orderings 2 and 2 with collection indexes 5
        /// and 3 put the second one first.
        /// </summary>
        public class ProductParameterComparer : IComparer<int>
        {
            public Product ActualProduct;
            #region IComparer<int> Members

            public int Compare(int x, int y)
            {
                int result = ActualProduct.ProductParameters[x].Ordering.CompareTo(ActualProduct.ProductParameters[y].Ordering);
                if (result == 0)
                    result = ActualProduct.ProductParameters[x].CollectionIndex.CompareTo(ActualProduct.ProductParameters[y].CollectionIndex);
                return result;
            }

            #endregion
        }

        /// <summary>
        /// Same rule as ProductParameterComparer, applied to SelectableProps.
        /// </summary>
        public class ProductSelectableParameterComparer : IComparer<int>
        {
            public Product ActualProduct;
            #region IComparer<int> Members

            public int Compare(int x, int y)
            {
                int result = ActualProduct.SelectableProps[x].Ordering.CompareTo(ActualProduct.SelectableProps[y].Ordering);
                if (result == 0)
                    result = ActualProduct.SelectableProps[x].CollectionIndex.CompareTo(ActualProduct.SelectableProps[y].CollectionIndex);
                return result;
            }

            #endregion
        }
        #endregion

        #region Coupling

        /// <summary>
        /// Tells setCouplingDirection whether the current product is the main side or the slave
        /// side of a coupling.
        /// </summary>
        private enum EnumCouplingDirection
        {
            CURRENTISMAIN, CURRENTISSLAVE
        };

        private void vazbyKVýrobkuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            setCouplingDirection(EnumCouplingDirection.CURRENTISMAIN);
        }

        private void tsRelationDirectionSlave_Click(object sender, EventArgs e)
        {
            setCouplingDirection(EnumCouplingDirection.CURRENTISSLAVE);
        }


        #endregion

        private void tbSizeID_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalSizeID = tbSizeID.Text;
            TextBoxTextChanged(sender, e);
        }

        #region Categories

        /// <summary>
        /// Uses the selected node or, failing that, the node stored in the menu's Tag. Opening is
        /// cancelled when there is no node or when the product no longer links to that level. The
        /// check mark mirrors the link's IsMain.
        /// </summary>
        private void ctxTreeMenuItem1_Opening(object sender, CancelEventArgs e)
        {
            System.Windows.Forms.TreeNode selected =
                this.categoryTreeView.SelectedNode ?? (this.ctxTreeMenu.Tag as TreeNode);
            if (selected == null)
            {
                // cancel opening, žádnej node
                e.Cancel = true;
                return;
            }
            var tag = selected.Tag as AVCategoryTreeView.LevelTag;
            Inlevels link = this.ActualItemObject.Inlevels.FindByIDLevel(tag.Level.IDLevel);
            if (link==null)
            {
                e.Cancel = true; // cancel opening, node již není vazbou
                return;
            }
            this.tsSetAsMainCategory.Checked = link.IsMain;
        }

        /// <summary>
        /// Toggles the main flag of the link to the clicked level. A main level is shown bold and
        /// underlined, and a non-main linked level bold only.
        /// </summary>
        private void tsSetAsMainCategory_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.TreeNode selected =
                this.categoryTreeView.SelectedNode ?? (this.ctxTreeMenu.Tag as TreeNode);
            if (selected == null) return;
            var tag = selected.Tag as AVCategoryTreeView.LevelTag;
            Inlevels link = this.ActualItemObject.Inlevels.FindByIDLevel(tag.Level.IDLevel);
            if (link==null) return;

            if (!link.IsMain)
            {
                Level mainlevel = this.ActualItemObject.GetMainLevel();
                // When the clicked level becomes main, the node of the previous main level loses
                // its underline, keeping bold. Its font is built from the selected node's font.
                if (mainlevel != null && mainlevel.IDLevel!=tag.Level.IDLevel)
                {
                    // změnit fontastuzkuprv
                    TreeNode node = this.categoryTreeView.GetLevelNode(mainlevel.IDLevel);
                    if (node!=null)
                    {
                        node.NodeFont = new Font(selected.NodeFont, FontStyle.Bold);
                    }
                }
            }
            link.IsMain = !link.IsMain;
            if (link.IsMain)
                selected.NodeFont = new Font(selected.NodeFont, FontStyle.Bold | FontStyle.Underline);
            else selected.NodeFont = new Font(selected.NodeFont, FontStyle.Bold);
            // Reported as a change in both directions, whether the level becomes main or stops
            // being main.
            DataChanged();
        }
        #endregion
    }
}
