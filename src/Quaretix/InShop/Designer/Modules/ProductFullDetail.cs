/*
 * Shows one product's details in a Windows Forms user control. It fills a category list from the
 * product's level assignments, loads the product's thumbnail and picture from the SQL file store,
 * and owner-draws each category as a trimmed path with an icon and colour chosen by its state. The
 * category list keeps a List<bool> in its Tag, one flag per item at the same index, which the draw
 * handler reads, so items and flags must always be added together. Button clicks and group box
 * double-clicks go to shared resize methods, and each handler logs any exception instead of
 * letting it leave the event. Hovering a parameter group shows up/down buttons, and timer1 hides
 * them again once the mouse is outside each movable panel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Button = System.Windows.Forms.Button;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductFullDetail : UserControl
    {
        public ISObjectBase aukroProvider;

        #region Methods

        /// <summary>
        /// Rebuilds lbCategories from product.Inlevels in their stored order. Non-root levels are
        /// appended as they are met. Root-type levels are held back, and only the last one found is
        /// appended at the end, with IsMain taken from that same inlevel. Entries whose resolved
        /// name is null or empty are dropped, both from the list and from the Tag flags.
        /// </summary>
        private void ShowCategories()
        {
            lbCategories.BeginUpdate();
            try
            {
                lbCategories.Items.Clear();

                // set product category features
                lbCategories.Tag = new List<bool>();

                // Overwritten on every root level, so with roots A (main) then B (not main), B is
                // the one appended and it is shown as not main.
                bool isMainCategory = false;
                Level type4Inlevel = null;

                for (int i = 0; i <= product.Inlevels.Count - 1; i++)
                {
                    Inlevels inlevel = product.Inlevels[i];
                    if (inlevel.Level.Type == (short)EnumLevelType.ROOT)
                    {
                        // hide Type 4
                        type4Inlevel = inlevel.Level; // save only last Type 4
                        isMainCategory = inlevel.IsMain;
                    }
                    else
                    {
                        // getProductCategory builds a new object on each call, so setting IsMain
                        // here changes only the list item and not the Level.
                        ProductCategory category = this.getProductCategory(inlevel.Level);
                        category.IsMain = inlevel.IsMain; // priradit spravne

                        // The flag added to the Tag must stay at the same index as its item,
                        // because lbCategories_DrawItem looks it up by e.Index.
                        if (!String.IsNullOrEmpty(category.Name))
                        {
                            lbCategories.Items.Add(category);

                            // pridat do tagu E/D nastaveni
                            (lbCategories.Tag as List<bool>).Add(category.State);
                        }
                    }
                }

                if (type4Inlevel != null)
                {
                    ProductCategory category = this.getProductCategory(type4Inlevel);
                    category.IsMain = isMainCategory; // priradit spravne
                    if (!String.IsNullOrEmpty(category.Name))
                    {
                        lbCategories.Items.Add(category);

                        // pridat do tagu E/D nastaveni
                        (lbCategories.Tag as List<bool>).Add(category.State);
                    }
                }

                // GroupBox.Text
                if (lbCategories.Items.Count > 0)
                    gpCategories.Text = String.Format(this.getText("gpCategories.Count"), lbCategories.Items.Count);
                else
                    gpCategories.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(691); // &Kategorie
            }
            finally
            {
                // In finally so the list always leaves update mode and repaints, even when
                // building the items throws.
                lbCategories.EndUpdate();
            }
        }

        /// <summary>
        /// Takes the name from SelectedLevelLangAttrs and sets State true. If that is null, it
        /// falls back to the default language's attributes with State false, so the item is drawn
        /// with icon 1 and grey text. If neither exists, Name stays null and State true, and
        /// ShowCategories then skips the item.
        /// </summary>
        private ProductCategory getProductCategory(Level Level)
        {
            ProductCategory category = new ProductCategory();
            string name = null;
            Boolean state = true;
            if (Level.SelectedLevelLangAttrs != null)
                name = Level.SelectedLevelLangAttrs.Name;
            else
            {
                LevelLangAttrs attrs = Level.GetLevelLangAttrs(infrastructure.DefaultLanguage.IDLanguage);
                if (attrs != null)
                {
                    name = attrs.Name;
                    state = false;
                }
            }

            category.Name = name;
            category.State = state;
            // Builds the parent chain by recursion through getProductCategoryParents. For leaf,
            // then mid, then a root level, leaf.Parent is mid and mid.Parent is null.
            category.Parent = this.getProductCategoryParents(Level);
            return category;
        }

        private ProductCategory getProductCategoryParents(Level level)
        {
            // Stops the chain at a missing parent or at a root-type parent, so root levels never
            // appear as a parent in a path.
            if (level.ParentLevel == null || level.ParentLevel.Type == (short)EnumLevelType.ROOT)
                return null;
            else
            {
                return this.getProductCategory(level.ParentLevel);
            }
        }

        /// <summary>
        /// Opens the clicked file in a new asynchronous image viewer, using this control's
        /// infrastructure.
        /// </summary>
        private void imageListBox_MouseImageClick(object sender, SQLFile sqlFile, short imgType)
        {
            ImageViewer.AsyncImageViewer viewer = new Quaretix.InShop.Designer.ImageViewer.AsyncImageViewer();
            viewer.ShowImage(sqlFile, infrastructure);
        }

        /// <summary>
        /// Does work only when the product has a thumbnail ID or a picture ID different from
        /// string.Empty. Otherwise it just hides the picture panel. It reloads the product's files
        /// and shows a single item that pairs the thumbnail with the picture.
        /// </summary>
        private void ShowImagesInListBox()
        {
            if (product.IDThumbnail != string.Empty || product.IDPicture != string.Empty)
            {
                // Cleared first so that GetFileByID below searches only the files loaded for this
                // product.
                sqlFileSystem.Clear();
                sqlFileSystem.LoadFilesFromLevel(SQLLevels.Product, product.IDProduct);
                imageListBox.BeginUpdate();
                try
                {
                    imageListBox.Items.Clear();
                    if (product.IDThumbnail != string.Empty || product.IDPicture != string.Empty)
                    {
                        SQLFile sqlThumbnail = null;
                        SQLFile sqlPicture = null;
                        if (product.IDThumbnail != string.Empty)
                        {
                            sqlThumbnail = sqlFileSystem.GetFileByID(product.IDThumbnail);
                        }
                        if (product.IDPicture != string.Empty)
                        {
                            sqlPicture = sqlFileSystem.GetFileByID(product.IDPicture);
                        }
                        // A file that is not found is replaced by an empty SQLFile with
                        // DataAssigned false, so the list item always gets two non-null files.
                        if (sqlThumbnail == null)
                        {
                            sqlThumbnail = new SQLFile();
                            sqlThumbnail.DataAssigned = false;
                        }
                        if (sqlPicture == null)
                        {
                            sqlPicture = new SQLFile();
                            sqlPicture.DataAssigned = false;
                        }
                        ImageListBoxItem currentItem = new ImageListBoxItem(sqlThumbnail, sqlPicture);
                        imageListBox.Items.Add(currentItem);
                        pnlPicture.Visible = true;
                    }
                }
                finally
                {
                    imageListBox.EndUpdate();
                }
            }
            else
                pnlPicture.Visible = false;
        }

        #endregion
        #region EventHandlers

        /// <summary>
        /// This handler and the others in this region wrap their work in try/catch and pass any
        /// exception to ProtocolSender, so a failure in layout or refresh code is logged rather
        /// than thrown out of the event.
        /// </summary>
        private void btnResizePicture_Click(object sender, EventArgs e)
        {
            try
            {
                this.ResizePicture();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeDescriptions_Click(object sender, EventArgs e)
        {
            try
            {
                this.ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void btnResizePrices_Click(object sender, EventArgs e)
        {
            try
            {
                this.ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeProperties_Click(object sender, EventArgs e)
        {
            try
            {
                this.ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeFirstLine_Click(object sender, EventArgs e)
        {
            try
            {
                this.ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Double-clicks share resize targets with the buttons: pictures go to ResizePicture,
        /// either description box goes to ResizeDescriptions, constraints and prices go to
        /// ResizePrices, postage and properties go to ResizeProperties, and categories and
        /// parameters go to ResizeFirstLine.
        /// </summary>
        private void gpPictures_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizePicture();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpEnhancedDescription_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpDescription_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpProductsConstraints_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpPostage_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpCategories_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpParameters_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpProperties_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void gpPrices_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void pnlClientArea_Resize(object sender, EventArgs e)
        {
            try
            {
                // Gives all four containers half of the client width, using integer division, so a
                // width of 801 gives each one 400.
                pnlDescription.Width = pnlPricesContainer.Width = pnlPropertiesContainer.Width = pnlParamsContainer.Width = pnlClientArea.Width / 2;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void tsPriceLists_Resize(object sender, EventArgs e)
        {
            try
            {
                // The currency combo fills the toolstrip minus the label and a 10 px margin, so a
                // toolstrip of 300 with a label of 60 gives a combo of 230.
                cbCurrencies.Width = tsPriceLists.Width - lblCurrency.Width - 10;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

        }

        private void cbCurrencies_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Re-renders the price list for the newly selected currency.
                this.ShowPrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void tsRelations_Resize(object sender, EventArgs e)
        {
            try
            {
                // Same sizing rule as the currency combo: toolstrip width minus the label width
                // minus 10.
                cbRelations.Width = tsRelations.Width - lblRelations.Width - 10;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void cbRelations_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.ShowProductRelations();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Draws the icon at the left edge, using image 0 for a true Tag flag and image 1 for
        /// false. The text starts 17 px to the right of the icon, in ControlText for true or
        /// GrayText for false. For ProductCategory items, the text is a path from GetPath fitted to
        /// the remaining width.
        /// </summary>
        private void lbCategories_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();

                object category = lbCategories.Items[e.Index];
                // isMainCategory
                Boolean isMainCategory = false;
                if (category is ProductCategory)
                {
                    ProductCategory cat = category as ProductCategory;
                    if (cat.IsMain)
                        isMainCategory = true;
                }

                e.Graphics.DrawImage(ilImages.Images[(lbCategories.Tag as List<bool>)[e.Index] ? 0 : 1], e.Bounds.X, e.Bounds.Y);

                using (SolidBrush brush = new SolidBrush((lbCategories.Tag as List<bool>)[e.Index] ? SystemColors.ControlText : SystemColors.GrayText))
                {
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.EllipsisCharacter;

                        // 17 px is reserved for the icon, so an item 200 px wide leaves 183 px for
                        // text.
                        int textWidth = e.Bounds.Width - 17;

                        string categoryName = category.ToString();
                        string naturName = String.Empty;

                        if (category is ProductCategory)
                        {
                            ProductCategory cat = category as ProductCategory;
                            // The last argument is true for non-main categories and false for main
                            // ones, and only main categories get the extra bold pass below.
                            categoryName = cat.GetPath(e.Graphics, lbCategories.Font, textWidth, !isMainCategory);
                            naturName = cat.Name;

                        }

                        e.Graphics.DrawString(categoryName, lbCategories.Font, brush, new RectangleF(e.Bounds.X + 17, e.Bounds.Y + 1, textWidth, e.Bounds.Height), format);

                        // For a main category, the category's own name is drawn again in bold
                        // underline, starting right after the measured width of the path text.
                        if (isMainCategory)
                        {
                            // underline new chars
                            SizeF sz = e.Graphics.MeasureString(categoryName, lbCategories.Font);
                            // MeasureString is called without a width limit, so x is the full
                            // width of the path string, and the bold text is placed at Bounds.X +
                            // 17.5 + x.
                            float x = sz.Width;
                            using (Font bold = new System.Drawing.Font(lbCategories.Font, FontStyle.Bold | FontStyle.Underline))
                            {
                                e.Graphics.DrawString(naturName, bold, brush, new RectangleF(e.Bounds.X + 17 + 0.5f + x, e.Bounds.Y + 1, textWidth - x, e.Bounds.Height), format);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void panel_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                if (sender is Panel)
                {
                    Panel panel = sender as Panel;
                    // Gives the panel under the mouse the input focus as soon as the mouse enters
                    // it.
                    panel.Focus();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void picEditPictures_Click(object sender, EventArgs e)
        {
            try
            {
                // The edit event is raised only when a product is loaded and a handler is
                // attached. The original sender and event args are passed on unchanged.
                if (product != null)
                {
                    if (editProductProperty != null)
                    {
                        editProductProperty(sender, e);
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Swaps in the hover variant of the edit icon; MouseLeave below restores the normal one.
        /// </summary>
        private void PicEdit_MouseEnter(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                PictureBox pic = sender as PictureBox;
                pic.Image = Properties.Resources.editovat_detail_10;
            }
        }

        private void PicEdit_MouseLeave(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                PictureBox pic = sender as PictureBox;
                pic.Image = Properties.Resources.editovat_detail_11;
            }
        }

        private void lbCategories_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the point is over no item. In that case the stored
            // index changes but the tooltip text is left as it was.
            int itemIndex = lbCategories.IndexFromPoint(e.Location);

            // Acting only when the hovered index changes keeps the tooltip from being reset on
            // every mouse move inside the same item.
            if (_lbCategoriesHoveredIndex != itemIndex)
            {
                _lbCategoriesHoveredIndex = itemIndex;
                if (_lbCategoriesHoveredIndex > -1)
                {
                    // The tooltip is deactivated, given the new FullPath text, and then activated
                    // again, so the text switches to the newly hovered category.
                    toolTip.Active = false;
                    ProductCategory category = lbCategories.Items[_lbCategoriesHoveredIndex] as ProductCategory;
                    if (category != null)
                    {
                        this.toolTip.SetToolTip(lbCategories, category.FullPath);
                        toolTip.Active = true;
                    }
                }
            }
        }

        private void lbCategories_SizeChanged(object sender, EventArgs e)
        {
            // Items are drawn trimmed to the current width, so every item has to be repainted when
            // the size changes.
            lbCategories.Refresh();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Toggles the first line between expanded and collapsed, then saves the layout through
        /// saveProperties.
        /// </summary>
        private void btnMoreParameters_Click(object sender, EventArgs e)
        {
            Boolean full = this.getIsFirstLineFull();

            this.setFirstLineFull(!full);

            this.saveProperties();
        }

        private Boolean getIsFirstLineFull()
        {
            // Counts as expanded when the panel reaches below the bottom edge of leChanedOn,
            // meaning that row is visible.
            return pnlFirstLine.Height > leChanedOn.Bottom;
        }

        /// <summary>
        /// Expanded height ends 6 px below leChanedOn, and collapsed height ends 2 px below leType,
        /// both plus the bottom padding. The toggle button is centred on the last visible row: a
        /// row with top 40 and height 20, and a button 12 high, puts the button at 40 - (12 - 20) /
        /// 2 = 44. Keywords are shown only when expanded.
        /// </summary>
        private void setFirstLineFull(Boolean full)
        {
            if (full)
            {
                pnlFirstLine.Height = leChanedOn.Bottom + 6 + pnlFirstLine.Padding.Bottom;
                btnMoreParameters.BackgroundImage = Properties.Resources.arrow_up_8x8;
                btnMoreParameters.Top = leChanedOn.Top - (btnMoreParameters.Height - leChanedOn.Height) / 2;
            }
            else
            {
                pnlFirstLine.Height = leType.Bottom + 2 + pnlFirstLine.Padding.Bottom;
                btnMoreParameters.BackgroundImage = Properties.Resources.arrow_down_8x8;
                btnMoreParameters.Top = leType.Top - (btnMoreParameters.Height - leType.Height) / 2;
                full = false;
            }
            gpKeywords.Visible = full;
            tbKeywords.Visible = full;
        }

        private void gpParameters_MouseHover(object sender, EventArgs e)
        {
            this.showUpDownButtons(sender as Control);
        }

        /// <summary>
        /// Resolves the movable panel that belongs to the hovered control, and does nothing if
        /// there is none. It hides the buttons of every other group panel, shows this panel's
        /// up/down buttons, and restarts timer1 so the hide check starts again from this moment.
        /// </summary>
        private void showUpDownButtons(Control control)
        {
            Control client = this.getClientMovablePanel(control);

            if (client == null)
                return;

            foreach (Control c in _gpPanels)
            {
                if (c != control)
                    hideUpDownButtons(c);
            }

            Button btnUp = this.getUpButton(client);
            Button btnDown = this.getDownButton(client);

            if (btnUp != null)
                btnUp.Visible = true;

            if (btnDown != null)
                btnDown.Visible = true;

            timer1.Stop();
            timer1.Start();
        }

        /// <summary>
        /// Stops timer1 only when the up button was actually visible. Ticks that hide panels whose
        /// buttons are already hidden therefore leave the timer running.
        /// </summary>
        private void hideUpDownButtons(Control control)
        {
            Button btnUp = this.getUpButton(control);
            Button btnDown = this.getDownButton(control);

            Boolean show = false;
            if (btnUp != null)
            {
                show = btnUp.Visible;
                btnUp.Visible = false;
            }

            if (btnDown != null)
                btnDown.Visible = false;

            if (show)
                timer1.Stop();
        }

        /// <summary>
        /// On each tick, the cursor is converted to each movable panel's client coordinates. Any
        /// panel whose DisplayRectangle does not contain it gets its buttons hidden, which also
        /// stops the timer if those buttons were visible.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            foreach (Control c in _movablePanels)
            {
                Boolean show = true;
                Point p = c.PointToClient(Control.MousePosition);

                show = c.DisplayRectangle.Contains(p);

                if (!show)
                    hideUpDownButtons(c);
            }
        }
        #endregion

        /// <summary>
        /// Applies the file system's pending changes whenever the image list box reports that a
        /// thumbnail has been generated.
        /// </summary>
        private void imageListBox_OnThumbnailGenerated(object sender, EventArgs e)
        {
            sqlFileSystem.ApplyChanges();
        }

        /// <summary>
        /// Called from elsewhere in the assembly after own fields have been renamed; it redraws the
        /// flags so they show the new names.
        /// </summary>
        internal void OwnFieldsRenamed()
        {
            this.ShowFlags();
        }
    }
}
