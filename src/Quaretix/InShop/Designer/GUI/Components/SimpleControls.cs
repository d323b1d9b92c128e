/*
 * Small Windows Forms controls, each changing one detail of a standard control: placeholder text
 * in a combo box, select-all on entering a numeric box, a checked look and a right-click menu for
 * a split button, flicker-free list painting, a gradient underline under a label, and custom
 * selection colours in a tree. Most property setters call Invalidate so a change is painted at
 * once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class AVComboBox : ComboBox
    {
    }

    public class PKComboBox : ComboBox
    {
    }

    /// <summary>
    /// Combo box that shows EmptyText while nothing is selected.
    /// </summary>
    public class PKNullComboBox : ComboBox
    {
        private string emptyText = string.Empty;
        private Color emptyForeColor = SystemColors.GrayText;
        private Font emptyFont;

        public string EmptyText { get { return emptyText; } set { emptyText = value; Invalidate(); } }
        public Color EmptyForeColor { get { return emptyForeColor; } set { emptyForeColor = value; Invalidate(); } }
        public Font EmptyFont { get { return emptyFont ?? Font; } set { emptyFont = value; Invalidate(); } }

        /// <summary>
        /// Called only when DrawMode is an owner-draw mode. The placeholder is drawn for index -1
        /// and for the edit portion while nothing is selected, in EmptyFont and EmptyForeColor;
        /// other items use the item's text, font and colour.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            bool inEdit = (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit;
            if (e.Index < 0 || (inEdit && SelectedIndex < 0))
                TextRenderer.DrawText(e.Graphics, emptyText, EmptyFont, e.Bounds, emptyForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            else
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // The edit portion is repainted so it switches between the placeholder and the chosen
            // item.
            Invalidate();
        }
    }

    /// <summary>
    /// Numeric edit that can select its whole text when it gets focus.
    /// </summary>
    public class PKNumericUpDown : NumericUpDown
    {
        private bool selectAllOnFocus = true;

        /// <summary>
        /// Adding itself to the container lets the container dispose it together with its form.
        /// </summary>
        public PKNumericUpDown(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public bool SelectAllOnFocus { get { return selectAllOnFocus; } set { selectAllOnFocus = value; } }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Selecting on Enter means typing replaces the old value rather than adding to it.
            if (selectAllOnFocus)
                Select(0, Text.Length);
        }
    }

    /// <summary>
    /// Split button that can be shown pressed (Checked).
    /// </summary>
    public class PKToolStripSplitButton : ToolStripSplitButton
    {
        private bool _checked;

        public bool Checked { get { return _checked; } set { _checked = value; Invalidate(); } }

        /// <summary>
        /// Menu shown when the button is clicked with the right mouse button.
        /// </summary>
        public ContextMenuStrip ContextMenuStrip { get; set; }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // e is in the item's coordinates and Bounds in the owner's, so their sum places the
            // menu at the mouse within the owner.
            if (e.Button == MouseButtons.Right && ContextMenuStrip != null && Owner != null)
                ContextMenuStrip.Show(Owner, new Point(Bounds.X + e.X, Bounds.Y + e.Y));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_checked)
            {
                // Only ButtonBounds gets the frame, not the drop-down arrow; width and height are
                // cut by 1 because DrawRectangle draws one pixel past them.
                Rectangle rc = ButtonBounds;
                using (Pen pen = new Pen(SystemColors.Highlight))
                    e.Graphics.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
            }
        }
    }

    /// <summary>
    /// List box painted through a back buffer, so owner-drawn items do not flicker.
    /// </summary>
    public class DoubleBufferedListBox : ListBox
    {
        public DoubleBufferedListBox()
        {
            // All painting goes to an off-screen buffer in WM_PAINT, with no separate background
            // erase, which is what keeps it from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }

    /// <summary>
    /// Label with a gradient line under its text that fades from GradientStartColor to
    /// GradientEndColor over GradientLength percent of the width.
    /// </summary>
    public class UnderlineLabel : Label
    {
        private Color gradientStartColor = SystemColors.ControlDark;
        private Color gradientEndColor = Color.Transparent;
        private int gradientHeight = 1;
        private int gradientLength = 100;
        private int lineStartLeft;
        private int lineStartTop = 14;

        public Color GradientStartColor { get { return gradientStartColor; } set { gradientStartColor = value; Invalidate(); } }
        public Color GradientEndColor { get { return gradientEndColor; } set { gradientEndColor = value; Invalidate(); } }
        public int GradientHeight { get { return gradientHeight; } set { gradientHeight = value; Invalidate(); } }
        public int GradientLength { get { return gradientLength; } set { gradientLength = value; Invalidate(); } }
        public int LineStartLeft { get { return lineStartLeft; } set { lineStartLeft = value; Invalidate(); } }
        public int LineStartTop { get { return lineStartTop; } set { lineStartTop = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Width is a share of the space after lineStartLeft: with Width 200, LineStartLeft 20
            // and GradientLength 50 the line is 90 pixels long; zero or negative results draw
            // nothing.
            int width = (Width - lineStartLeft) * gradientLength / 100;
            if (width <= 0 || gradientHeight <= 0) return;
            Rectangle rc = new Rectangle(lineStartLeft, lineStartTop, width, gradientHeight);
            // The brush spans one pixel more than the filled rectangle, and angle 0 runs the
            // colours from left to right.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(rc.X, rc.Y, rc.Width + 1, rc.Height + 1), gradientStartColor, gradientEndColor, 0F))
                e.Graphics.FillRectangle(brush, rc);
        }
    }

    /// <summary>
    /// Tree view with its own colours for the selected node (used with OwnerDrawText).
    /// </summary>
    public class AVTreeView : TreeView
    {
        public AVTreeView()
        {
        }

        public AVTreeView(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public Color SelectedColor { get; set; } = SystemColors.Highlight;
        public Color SelectedTextColor { get; set; } = SystemColors.HighlightText;

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Runs only with an owner-draw DrawMode; selected nodes are filled and written by
            // hand, others are left to default drawing.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                using (Brush brush = new SolidBrush(SelectedColor))
                    e.Graphics.FillRectangle(brush, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, e.Bounds, SelectedTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            else
                e.DrawDefault = true;
            base.OnDrawNode(e);
        }
    }
}
