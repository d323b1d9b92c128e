/*
 * Wraps a control in a ToolStripControlHost inside a drop-down so it can pop up below another
 * control and close on outside clicks like a menu. The popup is kept 2 pixels larger than the host
 * each way, and disposing the content disposes the popup too. When Resizable is set, a 12-pixel
 * grip is painted in the bottom-right corner and dragged through the mouse handlers, which share
 * the start point and size captured on mouse down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Drop-down window that shows one control (the content) under another control and closes
    /// when the user clicks outside it.
    /// </summary>
    public class PKPopup : ToolStripDropDown
    {
        private Control content;
        private ToolStripControlHost host;
        private bool resizable;
        private Point resizeStart;
        private Size resizeSize;

        public PKPopup(Control content)
        {
            this.content = content;
            // AutoSize is off so the size set below, not the items' preferred size, decides the
            // popup's bounds.
            AutoSize = false;
            DoubleBuffered = true;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            content.Location = Point.Empty;
            host = new ToolStripControlHost(content);
            host.AutoSize = false;
            host.Padding = Padding.Empty;
            host.Margin = Padding.Empty;
            Size = content.Size + new Size(2, 2);
            host.Size = content.Size;
            Items.Add(host);
            // content is cleared so Content returns null rather than a disposed control.
            content.Disposed += delegate { content = null; Dispose(); };
        }

        public Control Content { get { return content; } }

        /// <summary>
        /// True when the user closed the popup with Escape, i.e. cancelled the edit.
        /// </summary>
        public bool Cancelled { get; private set; }

        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            // Set on every close, so a later close by mouse or code resets it to false.
            Cancelled = e.CloseReason == ToolStripDropDownCloseReason.Keyboard;
            base.OnClosing(e);
        }

        /// <summary>
        /// When set, the content gets the focus as soon as the popup opens.
        /// </summary>
        public bool FocusOnOpen { get; set; }

        /// <summary>
        /// A resizable popup can be enlarged by dragging its bottom-right corner.
        /// </summary>
        public bool Resizable { get { return resizable; } set { resizable = value; } }

        public void Show(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");
            // The point is in the control's own coordinates: (0, Height) puts the popup's top-left
            // at the control's bottom-left corner.
            Show(control, new Point(0, control.Height));
        }

        protected override void OnOpened(EventArgs e)
        {
            if (FocusOnOpen && content != null)
                content.Focus();
            base.OnOpened(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The guard covers size changes before host is assigned; afterwards the host stays one
            // pixel inside each edge.
            if (host != null)
                host.Size = new Size(Width - 2, Height - 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (resizable)
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, Width - 12, Height - 12, 12, 12);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (resizable && e.X > Width - 12 && e.Y > Height - 12)
            {
                resizeStart = Control.MousePosition;
                resizeSize = Size;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizable && Capture && e.Button == MouseButtons.Left)
            {
                Point p = Control.MousePosition;
                // Size follows the on-screen drag from the captured start, at least 20 pixels each
                // way: from 200x100, dragging 30 right and 90 up gives 230x20.
                Size = new Size(Math.Max(20, resizeSize.Width + p.X - resizeStart.X), Math.Max(20, resizeSize.Height + p.Y - resizeStart.Y));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
        }
    }
}
