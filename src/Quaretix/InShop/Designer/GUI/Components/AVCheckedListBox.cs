/*
 * A checked list box whose check behaviour can be narrowed: only clicks on the 16-pixel check box
 * area, only double clicks, or no user clicks at all. WndProc marks the time the list box spends
 * handling left-button messages. While any rule is set, OnItemCheck undoes every check change
 * raised in that window unless toggle started it. Highlighted items get a gradient and bold text
 * painted over the normal or custom drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Checked list box whose items can be checked by double click or on the check box only, with
    /// one highlighted item and an owner-draw hook.
    /// </summary>
    public class AVCheckedListBox : CheckedListBox
    {
        public delegate void OnCustomDrawItem(object sender, DrawItemEventArgs e);
        public event OnCustomDrawItem CustomDrawItem;

        /// <summary>
        /// -1 means no single item is highlighted.
        /// </summary>
        private int highlightedItem = -1;
        private List<int> highlightedItems = new List<int>();

        public bool CheckOnDoubleClick { get; set; }
        public bool CheckOnCheckBoxOnly { get; set; }
        /// <summary>
        /// While set, clicks of the user do not change the check state.
        /// </summary>
        public bool SetCheckOnClickDisabled { get; set; }
        /// <summary>
        /// Semi-transparent red: alpha 70 at the left edge fading to alpha 10 at the right, because
        /// the brush angle is 0.
        /// </summary>
        public Color HightlightStartColor { get; set; } = Color.FromArgb(70, 255, 0, 0);
        public Color HightlightEndColor { get; set; } = Color.FromArgb(10, 255, 0, 0);
        public FontStyle HightlightFontStyle { get; set; } = FontStyle.Bold;
        public ColorElement HighlightType { get; set; }

        public int HighlightedItem
        {
            get { return highlightedItem; }
            set { highlightedItem = value; Invalidate(); }
        }

        /// <summary>
        /// Indexes of further items drawn highlighted.
        /// </summary>
        public List<int> HighlightedItems
        {
            get { return highlightedItems; }
        }

        /// <summary>
        /// Lets a CustomDrawItem handler fall back to the list box's default drawing for an item.
        /// </summary>
        public void StandardDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (CustomDrawItem != null)
                CustomDrawItem(this, e);
            else
                base.OnDrawItem(e);
            // A highlight is painted over whatever was drawn for the item. The zero-width check is
            // there because a gradient brush cannot be built on an empty rectangle.
            if (e.Index >= 0 && (e.Index == highlightedItem || highlightedItems.Contains(e.Index)) && e.Bounds.Width > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, HightlightStartColor, HightlightEndColor, 0F))
                    e.Graphics.FillRectangle(brush, e.Bounds);
                using (Font font = new Font(Font, HightlightFontStyle))
                    TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), font, new Rectangle(e.Bounds.X + 16, e.Bounds.Y, e.Bounds.Width - 16, e.Bounds.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        private bool inMouseMessage;
        private bool ownCheck;

        /// <summary>
        /// While one of the check rules is set, a click checks items only through this control's
        /// own handling, not the list box's.
        /// </summary>
        private bool ownClickHandling
        {
            get { return CheckOnCheckBoxOnly || CheckOnDoubleClick || SetCheckOnClickDisabled; }
        }

        private bool inCheckBox(int index, Point location)
        {
            // Any point less than 16 pixels from the item's left edge counts as a hit on the check
            // box.
            return location.X - GetItemRectangle(index).X < 16;
        }

        private void toggle(int index)
        {
            // ownCheck lets OnItemCheck accept this change even though it happens inside a mouse
            // message. The finally block resets it even if an ItemCheck handler throws.
            ownCheck = true;
            try
            {
                SetItemChecked(index, !GetItemChecked(index));
            }
            finally
            {
                ownCheck = false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int index = IndexFromPoint(e.Location);
            // Toggles on mouse-down with the left button only, and only when the press lands
            // inside the check box area.
            if (CheckOnCheckBoxOnly && !SetCheckOnClickDisabled && index >= 0 && e.Button == MouseButtons.Left && inCheckBox(index, e.Location))
                toggle(index);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = IndexFromPoint(e.Location);
            // When CheckOnCheckBoxOnly is also set, a double click in the check box area is left
            // to the mouse-down rule, so it is not toggled a second time here.
            if (CheckOnDoubleClick && !SetCheckOnClickDisabled && index >= 0 && !(CheckOnCheckBoxOnly && inCheckBox(index, e.Location)))
                toggle(index);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // Changes the list box makes by itself while handling a click are undone.
            if (!ownCheck && ownClickHandling && inMouseMessage)
                ice.NewValue = ice.CurrentValue;
            base.OnItemCheck(ice);
        }

        /// <summary>
        /// inMouseMessage is true only while the base class handles left-button down, up and
        /// double-click messages. The finally block clears it even if that handling throws.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_LBUTTONDBLCLK = 0x203;
            if (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_LBUTTONUP && m.Msg != WM_LBUTTONDBLCLK)
            {
                base.WndProc(ref m);
                return;
            }
            inMouseMessage = true;
            try
            {
                base.WndProc(ref m);
            }
            finally
            {
                inMouseMessage = false;
            }
        }
    }
}
