/*
 * Provides the event handlers of the global settings page for default country, price margins,
 * rounding previews, amount prices, the order-number builder and the order-state grid. The
 * order-number builder keeps its element list in orderNumberConstuctor.Elements, mirrors it into
 * the owner-drawn list box lbOrderNumber through ShowElements, and edits the selected element
 * through one shared settings control per element type. Edits made in those controls flow back
 * into the element in frm_DataChanged, which rebuilds the coloured preview. Most handlers check
 * enableEvents before setting dataChanged or raising ReportDataChangedHandler, so loading values
 * in code is not reported as a user edit. The order-state grid combines built-in EnumOrderState
 * values with mappings loaded once into _orderStates.
 */
using System;
using Quaretix.InShop.Designer.Modules.SMSSenderModule;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        private void bDefaultCountry_Click(object sender, EventArgs e)
        {
            // The codebook dialog is opened with multi-selection off; the selection is applied
            // only when exactly one item comes back, so cancelling or an empty result leaves the
            // current country unchanged.
            List<BaseBusinessObject> lc = CodebookHelper.ShowCodebookForSelection(false, new CountriesCodebook(), InstanceInfo.Infrastructure, InstanceInfo.Invoker);
            if (lc.Count == 1)
            {
                this.selectedCountry = (Country)lc[0];
                this.tbDefaultCountry.Clear();
                // Name is shown only when language attributes are present; otherwise TextID is
                // shown.
                if (selectedCountry.SelectedLangAttrs != null)
                    this.tbDefaultCountry.Text = this.selectedCountry.Name;
                else
                    this.tbDefaultCountry.Text = this.selectedCountry.TextID;
                // The Text change above raises ReportDataChangedHandler through tbDefaultCountry_TextChanged.
                // This flag records the change for saving.
                dataChanged = true;
            }
        }

        private void cbUsingBuyingPrice_CheckedChanged(object sender, EventArgs e)
        {
            // While enableEvents is false (values being loaded in code), the margin editor's
            // Enabled state is not synchronized here, so the loading code has to set it itself.
            if (enableEvents)
            {
                dataChanged = true;
                // The margin editor can be used only while buying-price use is checked.
                this.leBuingPriceMargin.Enabled = this.cbUsingBuyingPrice.Checked;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }

        }

        private void cbUsingRecommendedPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                // Same pattern as cbUsingBuyingPrice_CheckedChanged: the recommended-price margin
                // is editable only while its checkbox is checked.
                this.leRecommendedPriceMargin.Enabled = this.cbUsingRecommendedPrice.Checked;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void cbCheckPriceVersusBuying_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                // The minimum buying-price margin is editable only while the check against buying
                // price is on.
                this.leMinBuyingPriceMargin.Enabled = this.cbCheckPriceVersusBuying.Checked;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void ChangePriceRoundingPreview(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                // The preview always rounds the fixed sample 123.43 with the chosen rounding type
                // index and mask item. While enableEvents is false, neither the preview text nor
                // dataChanged is updated.
                lPriceRoundingPreview.Text = GetRoundingPreview(123.43, this.cmbPriceRoundingType.SelectedIndex, this.cmbPriceRoundingMask.SelectedItem);
                if (enableEvents && ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void ChangeOrderRoundingPreview(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                // Same as ChangePriceRoundingPreview but for order rounding, again using the
                // sample value 123.43.
                lOrderRoundingPreview.Text = GetRoundingPreview(123.43, this.cmbOrderRoundingType.SelectedIndex, this.cmbOrderRoundingMask.SelectedItem);
                if (enableEvents && ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        /// <summary>
        /// Показать элементы номера заказа
        /// </summary>
        /// <param name="selectedIndex"></param>
        private void ShowElements(int selectedIndex)
        {
            // The list is rebuilt from orderNumberConstuctor.Elements inside
            // BeginUpdate/EndUpdate, so it redraws once instead of after each Add. The item
            // objects are the elements themselves, so list index i always matches Elements[i].
            this.lbOrderNumber.BeginUpdate();
            try
            {
                this.lbOrderNumber.Items.Clear();
                for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
                    this.lbOrderNumber.Items.Add(orderNumberConstuctor.Elements[i]);
                // Passing -1 leaves the list with no selection, which in turn hides all settings
                // controls in ShowSettingsControl.
                if (selectedIndex > -1)
                    this.lbOrderNumber.SelectedIndex = selectedIndex;
            }
            finally
            {
                this.lbOrderNumber.EndUpdate();
            }
            // The preview, settings panel and button states are refreshed only after the selection
            // is set, because ShowSettingsControl and UpdateButtonStates read the new
            // SelectedIndex.
            ShowOrderNumberPreview();
            ShowSettingsControl();
            UpdateButtonStates();
        }
        /// <summary>
        /// Обновляет состояние кнопок
        /// </summary>
        private void UpdateButtonStates()
        {
            // Delete is enabled only when there is a selected item.
            this.btnDelete.Enabled = (this.lbOrderNumber.Items.Count > 0 && this.lbOrderNumber.SelectedIndex > -1);
            //Разрешение добавления только один раз 
            BitArray ba = new BitArray(new bool[] { true, true });
            // Bit 0 stands for the customer-number button and bit 1 for the order-number button;
            // both start enabled and are cleared as soon as the list already holds such an
            // element, so each of these two types can be added at most once. User text and date
            // elements can be added any number of times.
            for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
            {
                switch (orderNumberConstuctor.Elements[i].ElementType)
                {
                    case OrderNumberElementType.OrderNumberCustomerNumber:
                        ba.Set(0, false);
                        break;
                    case OrderNumberElementType.OrderNumberOrderNumber:
                        ba.Set(1, false);
                        break;
                }
            }
            this.btnCustomerNumber.Enabled = ba.Get(0);
            this.btnOrderNumber.Enabled = ba.Get(1);
        }
        /// <summary>
        /// Отрисовка элементов (элементов заказа)
        /// <remarks>
        /// Необходимо, так как мы отрисовываем свои элементы в виде списка
        /// </remarks>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbOrderNumber_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 is passed when the list has no items to paint; nothing is drawn then.
            if (e.Index == -1) return;

            // The cursor's screen position is converted to list coordinates to find the hovered
            // item, which is drawn with a solid fill. DragOver invalidates item rectangles as the
            // cursor moves so this hover state is repainted.
            int iMouseOverIndex = this.lbOrderNumber.IndexFromPoint(this.lbOrderNumber.PointToClient(Cursor.Position)); //индекс под курсором мыши

            // Each item is inset by 2 pixels on every side, leaving a gap between neighbouring
            // items.
            Rectangle rect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Width - 4, e.Bounds.Height - 4);

            // Tag must hold a Color; AddElementToOrderElements assigns it when the element is
            // added, and the same colour marks the element's part of the preview.
            Color colorMain = (Color)((IOrderNumberElement)(this.lbOrderNumber.Items[e.Index])).Tag;
            Color colorText = SystemColors.ControlText;

            //Выделение
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                colorMain = SystemColors.Highlight;
                colorText = SystemColors.HighlightText;
                // Selected items use the system highlight colours. Hovered items are filled solid
                // with the element colour. Other items get a vertical gradient (angle 90) from the
                // window colour to a very light tint of the element colour.
                e.Graphics.FillRectangle(new SolidBrush(colorMain), rect);
            }
            //Под курсором
            else if (e.Index == iMouseOverIndex)
                e.Graphics.FillRectangle(new SolidBrush(colorMain), rect);
            else
                e.Graphics.FillRectangle(new LinearGradientBrush(rect, SystemColors.Window, ControlPaint.LightLight(colorMain), 90), rect);

            // The border is a darker shade of whichever main colour was chosen above, so a
            // selected item gets a dark highlight border.
            e.Graphics.DrawRectangle(new Pen(ControlPaint.Dark(colorMain)), rect);

            //Ручка перетаскивания
            e.Graphics.DrawImage(ilImages.Images[0], e.Bounds.X + 6, e.Bounds.Y + ((e.Bounds.Height - ilImages.ImageSize.Height) / 2), ilImages.ImageSize.Width, ilImages.ImageSize.Height);

            //Рисуем текст элемента
            StringFormat sf = new StringFormat();
            try
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;

                // The text starts 10 pixels plus the handle image width from the left so it
                // doesn't overlap the drag handle drawn 6 pixels from the left. User text and date
                // captions are two lines (see GetElementText) and are centred vertically.
                e.Graphics.DrawString(GetElementText(orderNumberConstuctor.Elements[e.Index]), this.Font, new SolidBrush(colorText), new RectangleF(e.Bounds.X + 10 + ilImages.ImageSize.Width, e.Bounds.Y + 4, e.Bounds.Width - ilImages.ImageSize.Width - 10, e.Bounds.Height - 4), sf);
            }
            finally
            {
                // The StringFormat is disposed in finally even if DrawString throws.
                if (sf != null) ((IDisposable)(sf)).Dispose();
            }
        }

        private void lbOrderNumber_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse move with the left button held starts a drag. draggedIndex is what
            // DragDrop reads to know which element moves; the X coordinate passed as drag data is
            // not read by the handlers shown here.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // IndexFromPoint returns -1 when the press is below the last item; DragDrop then
                // ignores the drop.
                draggedIndex = this.lbOrderNumber.IndexFromPoint(new Point(e.X, e.Y));

                this.lbOrderNumber.DoDragDrop(e.X, DragDropEffects.Move);
            }
        }

        private void lbOrderNumber_DragOver(object sender, DragEventArgs e)
        {
            // DragEventArgs carries screen coordinates, so they are converted to client
            // coordinates before hit-testing.
            int index = this.lbOrderNumber.IndexFromPoint(this.lbOrderNumber.PointToClient(new Point(e.X, e.Y)));
            // Dropping onto the selected item is shown as not allowed. After a press the dragged
            // item is normally also the selected one, so this usually means dropping in place.
            if (index == this.lbOrderNumber.SelectedIndex)
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.Move;

            //нужно ли перерисовывать
            if (index != lastIndex)
            {
                if (index > -1)
                    this.lbOrderNumber.Invalidate(this.lbOrderNumber.GetItemRectangle(index), false);
                if (lastIndex > -1)
                    this.lbOrderNumber.Invalidate(this.lbOrderNumber.GetItemRectangle(lastIndex), false);

                lastIndex = index;
            }
        }

        private void lbOrderNumber_DragDrop(object sender, DragEventArgs e)
        {
            int droppedIndex = this.lbOrderNumber.IndexFromPoint(this.lbOrderNumber.PointToClient(new Point(e.X, e.Y)));
            // The element is removed and reinserted at the drop index. Example with A,B,C:
            // dragging 0 onto 2 gives B,C,A after RemoveAt(0) and Insert(2); dragging 2 onto 0
            // gives C,A,B. The element's Tag colour moves with it.
            if (droppedIndex >= 0 && draggedIndex >= 0 && droppedIndex != draggedIndex)
            {
                IOrderNumberElement item = orderNumberConstuctor.Elements[draggedIndex];
                orderNumberConstuctor.Elements.RemoveAt(draggedIndex);
                orderNumberConstuctor.Elements.Insert(droppedIndex, item);
            }
            // lastIndex is reset so the next drag starts with no remembered hover item.
            lastIndex = -1;
            // The list is rebuilt even when nothing moved; a drop outside any item passes -1 and
            // clears the selection.
            ShowElements(droppedIndex);
        }
        /// <summary>
        /// Добавить элемент номера заказа
        /// </summary>
        /// <param name="element"></param>
        private void AddElementToOrderElements(IOrderNumberElement element)
        {
            orderNumberConstuctor.Elements.Add(element);
            // The colour depends on the position at the time of adding and stays with the element
            // afterwards, even if it is later moved or others are deleted.
            element.Tag = GetElementColor(orderNumberConstuctor.Elements.Count - 1); //Запомним цвет
            // The new element is selected, so its settings control opens at once.
            ShowElements(orderNumberConstuctor.Elements.Count - 1);
        }
        /// <summary>
        /// Добавить текст заданный пользователем
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUserText_Click(object sender, EventArgs e)
        {
            // Each click adds a new user-text element; duplicates of this type are allowed.
            OrderNumberUserText onuu = new OrderNumberUserText();
            AddElementToOrderElements(onuu);
        }
        /// <summary>
        /// Добавить текст с датой
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDateTime_Click(object sender, EventArgs e)
        {
            // Date elements can also be added several times.
            OrderNumberDateTime onudt = new OrderNumberDateTime();
            AddElementToOrderElements(onudt);
        }
        /// <summary>
        /// Добавить номер клиента
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCustomerNumber_Click(object sender, EventArgs e)
        {
            // UpdateButtonStates disables this button once a customer-number element exists, so
            // only one can be added through it.
            OrderNumberCustomerNumber onucn = new OrderNumberCustomerNumber();
            AddElementToOrderElements(onucn);
        }
        /// <summary>
        /// Добавить номер заказа
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOrderNumber_Click(object sender, EventArgs e)
        {
            // Like the customer-number button, this is disabled once an order-number element
            // exists.
            OrderNumberOrderNumber onucn = new OrderNumberOrderNumber();
            AddElementToOrderElements(onucn);
        }
        /// <summary>
        /// Vraci titulek elementu
        /// </summary>
        /// <param name="element">element numeru</param>
        /// <returns>popisa elementu</returns>
        private string GetElementText(IOrderNumberElement element)
        {
            // Captions come from the language manager by numeric text id. User text and date
            // elements add a second line with their current formatted value in quotes; customer
            // and order number elements show only the caption. Unknown types give an empty
            // caption.
            switch (element.ElementType)
            {
                case OrderNumberElementType.OrderNumberUserText:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1934) + "\r\n'" + ((OrderNumberUserText)element).Format() + "'";
                case OrderNumberElementType.OrderNumberDateTime:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1935) + "\r\n'" + ((OrderNumberDateTime)element).Format() + "'";
                case OrderNumberElementType.OrderNumberCustomerNumber:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1936);
                case OrderNumberElementType.OrderNumberOrderNumber:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1937);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// преопределенные цвета для каждой позиции элемента
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Color GetElementColor(int index)
        {
            // Only indices above 9 are wrapped, and by 9 rather than 10: 0–8 map to the listed
            // colours, 9 gives LightSeaGreen, 10 gives 10 % 9 = 1 (Linen), 18 gives 0 (MistyRose).
            // Negative indices fall to the default.
            if (index > 9) index = index % 9;
            switch (index)
            {
                case 0: return Color.MistyRose;
                case 1: return Color.Linen;
                case 2: return Color.LemonChiffon;
                case 3: return Color.Wheat;
                case 4: return Color.LightGreen;
                case 5: return Color.LightYellow;
                case 6: return Color.LightSkyBlue;
                case 7: return Color.LightCoral;
                case 8: return Color.LightPink;
                default: return Color.LightSeaGreen;
            }
        }
        /// <summary>
        /// Составить пример номера заказа из элементов
        /// </summary>
        private void ShowOrderNumberPreview()
        {
            try
            {
                // Each element formats its own part and the parts are concatenated without
                // separators.
                List<string> parts = new List<string>();
                //Получим части
                for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
                    parts.Add(orderNumberConstuctor.Elements[i].Format());

                //Соберем и выведем результат
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i <= parts.Count - 1; i++)
                    sb.Append(parts[i]);
                // Setting Text raises tbPreview_TextChanged, which reports a change when
                // enableEvents is true.
                this.tbPreview.Text = sb.ToString();

                //Раскрасим вывод
                int index = 0;
                // Each non-empty part's range gets its element's Tag colour as background.
                // Example: parts "AB", "" and "123" give "AB123"; the first colours positions 0–1,
                // the empty one is skipped without moving the offset, and the third colours
                // positions 2–4.
                for (int i = 0; i <= parts.Count - 1; i++)
                {
                    if (parts[i] != null && parts[i].Length > 0)
                    {
                        this.tbPreview.SelectionStart = index;
                        this.tbPreview.SelectionLength = parts[i].Length;
                        this.tbPreview.SelectionBackColor = (Color)(orderNumberConstuctor.Elements[i].Tag);
                        index = index + parts[i].Length;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or colouring the preview is logged and not rethrown,
                // so the settings page stays usable.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void lbOrderNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the delete button, the settings panel and change reporting are updated here;
            // the preview and the add buttons are refreshed in ShowElements.
            this.btnDelete.Enabled = (this.lbOrderNumber.Items.Count > 0 && this.lbOrderNumber.SelectedIndex > -1);
            ShowSettingsControl();

            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Nothing is deleted without a selection.
            if (this.lbOrderNumber.SelectedItem == null) return;
            orderNumberConstuctor.Elements.RemoveAt(this.lbOrderNumber.SelectedIndex);
            // After deleting, the first element is selected, or nothing if the list is now empty.
            ShowElements(orderNumberConstuctor.Elements.Count == 0 ? -1 : 0);
        }

        private void ShowSettingsControl()
        {
            // All settings controls are hidden first, so with no selection the panel ends up
            // empty.
            for (int i = 0; i <= this.pnlSettingsInnerPanel.Controls.Count - 1; i++)
                this.pnlSettingsInnerPanel.Controls[i].Visible = false;
            if (this.lbOrderNumber.SelectedItem == null) return;

            // The table is created lazily and maps element type to a single settings control.
            // Elements of the same type share that control, and it is refilled from whichever
            // element is selected.
            if (orderNumberSettingsControls == null)
                orderNumberSettingsControls = new Hashtable();

            IOrderNumberElement element = orderNumberConstuctor.Elements[this.lbOrderNumber.SelectedIndex];
            // A control is created only the first time its type is selected. It is docked into the
            // panel, kept hidden until filled, and wired to frm_DataChanged once. Because the
            // table key is checked first, no type gets a second control or a second handler.
            if (!orderNumberSettingsControls.ContainsKey(element.ElementType))
            {
                //Создаем нужный элемент
                switch (element.ElementType)
                {
                    case OrderNumberElementType.OrderNumberUserText:
                        OrderNumberUserTextSettings ontustFromEnum = new OrderNumberUserTextSettings();
                        ontustFromEnum.Infrastructure = InstanceInfo.Infrastructure;
                        ontustFromEnum.Dock = DockStyle.Fill;
                        this.pnlSettingsInnerPanel.Controls.Add(ontustFromEnum);
                        ontustFromEnum.Visible = false;
                        ontustFromEnum.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                        orderNumberSettingsControls.Add(element.ElementType, ontustFromEnum);
                        break;
                    case OrderNumberElementType.OrderNumberDateTime:
                        OrderNumberDateTimeSettings ondtsFromEnum = new OrderNumberDateTimeSettings();
                        ondtsFromEnum.Infrastructure = InstanceInfo.Infrastructure;
                        ondtsFromEnum.Dock = DockStyle.Fill;
                        this.pnlSettingsInnerPanel.Controls.Add(ondtsFromEnum);
                        ondtsFromEnum.Visible = false;
                        ondtsFromEnum.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                        orderNumberSettingsControls.Add(element.ElementType, ondtsFromEnum);
                        break;
                    case OrderNumberElementType.OrderNumberCustomerNumber:
                        OrderNumberCustomerNumberSettings oncnsFromEnum = new OrderNumberCustomerNumberSettings();
                        oncnsFromEnum.Infrastructure = InstanceInfo.Infrastructure;
                        oncnsFromEnum.Dock = DockStyle.Fill;
                        this.pnlSettingsInnerPanel.Controls.Add(oncnsFromEnum);
                        oncnsFromEnum.Visible = false;
                        oncnsFromEnum.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                        orderNumberSettingsControls.Add(element.ElementType, oncnsFromEnum);
                        break;
                    case OrderNumberElementType.OrderNumberOrderNumber:
                        OrderNumberOrderNumberSettings onnsFromEnum = new OrderNumberOrderNumberSettings();
                        onnsFromEnum.Infrastructure = InstanceInfo.Infrastructure;
                        onnsFromEnum.Dock = DockStyle.Fill;
                        this.pnlSettingsInnerPanel.Controls.Add(onnsFromEnum);
                        onnsFromEnum.Visible = false;
                        onnsFromEnum.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                        orderNumberSettingsControls.Add(element.ElementType, onnsFromEnum);
                        break;
                }
            }
            // For an element type without a case above, the lookup gives null and the panel stays
            // empty.
            OrderNumberBaseSettings onbs = (OrderNumberBaseSettings)orderNumberSettingsControls[element.ElementType];
            //Покажем требуемый элемент
            if (onbs == null) return;
            // Events stay off while the settings control is filled from the element. Otherwise
            // frm_DataChanged and ReportDataChangedHandler would treat loaded values as user edits.
            enableEvents = false;
            switch (element.ElementType)
            {
                case OrderNumberElementType.OrderNumberUserText:
                    ((OrderNumberUserTextSettings)(onbs)).UserText = ((OrderNumberUserText)element).Text;
                    break;
                case OrderNumberElementType.OrderNumberDateTime:
                    ((OrderNumberDateTimeSettings)(onbs)).DateFormat = ((OrderNumberDateTime)element).DateFormat;
                    break;
                case OrderNumberElementType.OrderNumberCustomerNumber:
                    ((OrderNumberCustomerNumberSettings)(onbs)).Format = ((OrderNumberCustomerNumber)element).ValueFormat;
                    break;
                case OrderNumberElementType.OrderNumberOrderNumber:
                    // DisabledEvents on the control is also set while the order-number settings
                    // are loaded, and is reset in finally even if an assignment throws.
                    onbs.DisabledEvents = true;
                    try
                    {
                        ((OrderNumberOrderNumberSettings)(onbs)).Format = ((OrderNumberOrderNumber)element).ValueFormat;
                        ((OrderNumberOrderNumberSettings)(onbs)).OrderNumberType = ((OrderNumberOrderNumber)element).OrderNumberType;
                        ((OrderNumberOrderNumberSettings)(onbs)).NumericArrayType = ((OrderNumberOrderNumber)element).NumericArrayType;
                        ((OrderNumberOrderNumberSettings)(onbs)).OwnDateDay = ((OrderNumberOrderNumber)element).OwnDateDay;
                        ((OrderNumberOrderNumberSettings)(onbs)).OwnDateMonth = ((OrderNumberOrderNumber)element).OwnDateMonth;
                        // The numeric-array choice is disabled for the two UserOrOwnDate
                        // order-number types and enabled for all other types; frm_DataChanged
                        // applies the same rule after edits.
                        if (((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.UserOrOwnDateGlobalNumber || ((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.UserOrOwnDateMonthNumber)
                        {
                            ((OrderNumberOrderNumberSettings)(onbs)).NumericArrayTypeEnabled = false;
                        }
                        else
                        {
                            ((OrderNumberOrderNumberSettings)(onbs)).NumericArrayTypeEnabled = true;
                        }
                    }
                    finally { onbs.DisabledEvents = false; }
                    break;
            }
            // Events are switched back on only after the control is filled and shown.
            onbs.Visible = true;
            enableEvents = true;
        }

        // Событие возникает если изменились данные 
        private void frm_DataChanged(Object sender)
        {
            // The selected list index identifies the edited element, because ShowSettingsControl
            // filled the shared control from that same element.
            IOrderNumberElement element = orderNumberConstuctor.Elements[this.lbOrderNumber.SelectedIndex];
            OrderNumberBaseSettings onbs = (OrderNumberBaseSettings)orderNumberSettingsControls[element.ElementType];
            if (onbs != null)
            {
                // Each case copies the control's values back into the element, the reverse of the
                // loading in ShowSettingsControl.
                switch (element.ElementType)
                {
                    case OrderNumberElementType.OrderNumberUserText:
                        ((OrderNumberUserText)element).Text = ((OrderNumberUserTextSettings)onbs).UserText;
                        break;
                    case OrderNumberElementType.OrderNumberDateTime:
                        ((OrderNumberDateTime)element).DateFormat = ((OrderNumberDateTimeSettings)onbs).DateFormat;
                        break;
                    case OrderNumberElementType.OrderNumberCustomerNumber:
                        ((OrderNumberCustomerNumber)element).ValueFormat = ((OrderNumberCustomerNumberSettings)onbs).Format;
                        break;
                    case OrderNumberElementType.OrderNumberOrderNumber:
                        ((OrderNumberOrderNumber)element).ValueFormat = ((OrderNumberOrderNumberSettings)onbs).Format;
                        ((OrderNumberOrderNumber)element).OrderNumberType = ((OrderNumberOrderNumberSettings)onbs).OrderNumberType;
                        ((OrderNumberOrderNumber)element).NumericArrayType = ((OrderNumberOrderNumberSettings)onbs).NumericArrayType;
                        ((OrderNumberOrderNumber)element).OwnDateDay = ((OrderNumberOrderNumberSettings)onbs).OwnDateDay;
                        ((OrderNumberOrderNumber)element).OwnDateMonth = ((OrderNumberOrderNumberSettings)onbs).OwnDateMonth;

                        // The numeric-array choice is updated right away, so switching the
                        // order-number type in the control enables or disables it without
                        // reselecting the element.
                        if (((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.UserOrOwnDateGlobalNumber || ((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.UserOrOwnDateMonthNumber)
                        {
                            ((OrderNumberOrderNumberSettings)onbs).NumericArrayTypeEnabled = false;
                        }
                        else
                        {
                            ((OrderNumberOrderNumberSettings)onbs).NumericArrayTypeEnabled = true;
                        }
                        break;
                }
            }
            // The preview is rebuilt and the selected list item repainted so its caption shows the
            // new formatted value; with no selection the whole list is repainted.
            ShowOrderNumberPreview();
            if (this.lbOrderNumber.SelectedItem != null)
                this.lbOrderNumber.Invalidate(this.lbOrderNumber.GetItemRectangle(this.lbOrderNumber.SelectedIndex));
            else
                this.lbOrderNumber.Invalidate();
        }

        private void GloSeSettings_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+S saves through the ISettingsInterface implementation and then raises
                // SaveTextEvent.
                if (e.Control && e.KeyCode == Keys.S)
                {
                    ((ISettingsInterface)this).SaveSettings();
                    if (this.SaveTextEvent != null)
                        SaveTextEvent(sender);
                }
            }
            catch (Exception ex)
            {
                // If saving throws, the exception is logged and SaveTextEvent is not raised.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void tbDefaultCountry_TextChanged(object sender, EventArgs e)
        {
            // This and the handlers below only notify listeners; unlike the price and amount
            // handlers they do not set dataChanged.
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbIndividualPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbPriceGroup_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }



        private void cbDiscountWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void cbSpDiscountWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void tbPreview_TextChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbPreOrderNotInStore_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbPreOrderPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbPaymentFreeByDelivery_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && ReportDataChangedHandler != null)
                ReportDataChangedHandler(sender);
        }

        private void chbAmountPricesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The dependent amount controls and their labels follow the checkbox even while
            // enableEvents is false, so they also end up in the right state when values are loaded
            // in code.
            this.cbAmountLimit.Enabled = chbAmountPricesEnabled.Checked;
            this.cbAplyDiscountOnAmountPrices.Enabled = chbAmountPricesEnabled.Checked;
            this.lAmountLimit.Enabled = chbAmountPricesEnabled.Checked;
            this.lAplyDiscountOnAmountPrices.Enabled = chbAmountPricesEnabled.Checked;

            if (enableEvents)
            {
                dataChanged = true;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void cbAplyDiscountOnAmountPrices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both amount-price combo boxes mark the data as changed and notify only when
            // enableEvents is true.
            if (enableEvents)
            {
                dataChanged = true;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void cbAmountLimit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                if (ReportDataChangedHandler != null)
                    ReportDataChangedHandler(sender);
            }
        }

        private void showOrderStates()
        {
            // State 1 is the row selected by default.
            showOrderStates(1);
        }

        private void showOrderStates(short selectState)
        {
            // The layout module and the state mappings are created on first use; the mappings are
            // loaded only once per control, so later calls reuse the loaded list.
            if (this.layoutModule == null)
                this.layoutModule = new InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject,
                    InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);

            if (this._orderStates == null)
            {
                _orderStates = new OrderStateMappings(InstanceInfo.Infrastructure.BusinessCore);
                _orderStates.Load(true);
            }

            List<OrderStateInfo> orderStates = fillOrderStateList();

            #region rows operation

            // The grid is rebuilt from scratch on each call. The row whose state equals
            // selectState becomes current; if none matches, the current cell is not set.
            dgOrderStates.Rows.Clear();

            for (int i = 0; i < orderStates.Count; i++)
            {
                int index = dgOrderStates.Rows.Add();
                DataGridViewRow row = dgOrderStates.Rows[index];
                showOrderState(orderStates[i], row);
                if (orderStates[i].state == selectState)
                {
                    dgOrderStates.CurrentCell = row.Cells[0];
                }
            }
            #endregion
        }

        private List<OrderStateInfo> fillOrderStateList()
        {
            List<OrderStateInfo> result = new List<OrderStateInfo>();

            #region common states

            // Every EnumOrderState value is listed first, then one entry per loaded mapping.
            // Nothing removes duplicates, so a mapping whose State equals an enum value adds a
            // second entry.
            EnumOrderState[] vals = (EnumOrderState[])Enum.GetValues(typeof(EnumOrderState));
            for (int i = 0; i < vals.Length; i++)
            {
                short state = (short)vals[i];
                OrderStateInfo info = createOrderStateInfo(state);

                result.Add(info);
            }

            #endregion

            #region own states

            for (int i = 0; i < _orderStates.Count; i++)
            {
                OrderStateMapping mapping = _orderStates[i];
                short state = mapping.State;

                OrderStateInfo info = createOrderStateInfo(state);

                result.Add(info);
            }

            #endregion

            #region sort state info list

            // The combined list is ordered by the comparer from the SMS sender module before
            // display.
            result.Sort(new SMSSenderModule.ModuleControl.OrderStateComparer());

            #endregion

            return result;
        }

        private OrderStateInfo createOrderStateInfo(short state)
        {
            // Requires _orderStates and layoutModule to exist, which showOrderStates ensures.
            OrderStateInfo result = new OrderStateInfo();

            result.state = state;

            // A state from 1 up to the last EnumOrderState value counts as built-in; zero,
            // negative and larger values are treated as own states whose built-in behaviour comes
            // from the mapped inner state.
            if (state > 0 && state <= (short)System.Linq.Enumerable.Last(System.Linq.Enumerable.Cast<EnumOrderState>(Enum.GetValues(typeof(EnumOrderState))))) //builtin states
            {
                result.IsBuiltIn = true;
                result.builtInState = (EnumOrderState)state;
            }
            else //own states
            {
                result.IsBuiltIn = false;
                short communicationState = _orderStates.GetInnerState(state);
                result.builtInState = (EnumOrderState)communicationState;
            }
            result.CustomName = _orderStates.GetStateName(state);
            result.DefaultName = getDefaultStateName(state);
            result.SendMailInfo = getSendMailInfo(state);


            // The shop text and the mail text are looked up in the layout module under identifiers
            // derived from the state number.
            string textStateIdentifier = OrderStateInfo.getOrderStateTextIdentifier(state);
            result.TextInShop = layoutModule.GetUserText(textStateIdentifier);

            textStateIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(state);
            result.TextInMail = layoutModule.GetUserText(textStateIdentifier);

            return result;
        }

        private void showOrderState(short state, DataGridViewRow row)
        {
            // Builds the state info from scratch and then fills the row like the overload below.
            OrderStateInfo info = createOrderStateInfo(state);

            showOrderState(info, row);
        }

        private void showOrderState(OrderStateInfo info, DataGridViewRow row)
        {
            // The row's Tag keeps the full state info for later use; column 0 shows the custom
            // name when set, otherwise the default name, and column 1 shows the mail information.
            row.Tag = info;

            if (!string.IsNullOrEmpty(info.CustomName))
                row.Cells[0].Value = info.CustomName;
            else
                row.Cells[0].Value = info.DefaultName;

            row.Cells[1].Value = info.SendMailInfo;
        }

        private void acceptOrderStates()
        {
        }

        private bool isBuiltInState(short state)
        {
            // Uses the same range test as createOrderStateInfo: 1 up to the last EnumOrderState
            // value.
            short lastState = (short)System.Linq.Enumerable.Last(System.Linq.Enumerable.Cast<EnumOrderState>(Enum.GetValues(typeof(EnumOrderState))));

            return (state > 0 && state <= lastState);
        }

        private string getDefaultStateName(short state)
        {
            string result = string.Empty;
            string langDefValue = string.Empty;

            short lastState = (short)System.Linq.Enumerable.Last(System.Linq.Enumerable.Cast<EnumOrderState>(Enum.GetValues(typeof(EnumOrderState))));

            // For a built-in state the enum name forms the key "OrderState.<name>", and
            // GetKnownOrderStatusText is kept as a fallback.
            if (state > 0 && state <= lastState)
            {
                EnumOrderState builtIn = (EnumOrderState)state;

                result += builtIn.ToString();

                langDefValue = GetKnownOrderStatusText(builtIn);
            }
            else
            {
                // An own state is named after its inner state when it has one (GetInnerState not
                // -1). For example, if own state 101 maps to inner state 3, the name of state 3 is
                // returned through the recursive call.
                short communicationState = _orderStates.GetInnerState(state);

                if (communicationState != -1)
                    return getDefaultStateName(communicationState);

                // An own state without an inner state is looked up under "OrderState.UNKNOWN".
                result += "UNKNOWN";
            }
            // Fallback order: language text for the key, then the known status text (built-in
            // states only), then the raw enum name or "UNKNOWN".
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("OrderState." + result);
            if (string.IsNullOrEmpty(text))
            {
                text = langDefValue;
            }
            if (string.IsNullOrEmpty(text)) text = result;
            return text;
        }
    }
}
