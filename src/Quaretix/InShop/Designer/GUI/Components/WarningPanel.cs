/*
 * Holds a list of messages and shows the one at selectedIndex, with an icon for its kind, its
 * text, an optional action button, a close button and, when there are several, previous/next
 * arrows with an 'n/m' counter. Each Add method goes through add, which appends the message
 * (clearing the list first under the DefaultCloseOthers style), selects it, plays a sound and lays
 * out the controls again. updateGUI places every child from right to left after each change or
 * resize, and OnPaintBackground draws the gradient and frame. A one-second timer removes expired
 * temporary messages and, with AutoChange, rotates through the list. The action button reports the
 * selected message's Key and WarningCode through OnActionButtonClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Raised when the action button of a message is pressed; Key is the key the message was added
    /// with.
    /// </summary>
    public class WarningButtonEventArgs : EventArgs
    {
        public WarningButtonEventArgs(string key, string warningCode)
        {
            Key = key;
            WarningCode = warningCode;
        }

        public string Key { get; private set; }
        public string WarningCode { get; private set; }
    }

    /// <summary>
    /// Bar that lists info, OK and warning messages one at a time, each with an optional action
    /// button; arrows and a counter move between them.
    /// </summary>
    public class WarningPanel : Panel
    {
        /// <summary>
        /// Kind chooses the icon and the system sound; OK shows the information icon and plays no
        /// sound.
        /// </summary>
        private enum MessageKind { Info, OK, Warning, StrongWarning }

        private class Message
        {
            public MessageKind Kind;
            public string Text, ActionText, Key, WarningCode;
            /// <summary>
            /// MaxValue means the message never expires; only AddTempInfo sets a real time.
            /// </summary>
            public DateTime Expires = DateTime.MaxValue;
        }

        private readonly List<Message> messages = new List<Message>();
        /// <summary>
        /// -1 means no selection; add, close, expiry and ClearAll reset it after changing the list.
        /// </summary>
        private int selectedIndex = -1;
        private PictureBox picIcon;
        private Label lblText;
        private Button btnAction, btnClose, btnPrev, btnNext;
        private Label lblCounter;
        private Timer timer;
        private IconSize iconSize = IconSize.R32;
        private ArrowsLayout arrowsLayout = ArrowsLayout.Both;
        private int topMargin = 7;

        public event EventHandler<WarningButtonEventArgs> OnActionButtonClick;

        public WarningPanel()
        {
            // ResizeRedraw repaints the full-area gradient on every size change, and double
            // buffering keeps that repaint from flickering.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            picIcon = new PictureBox();
            picIcon.SizeMode = PictureBoxSizeMode.Zoom;
            picIcon.BackColor = Color.Transparent;
            lblText = new Label();
            lblText.BackColor = Color.Transparent;
            lblText.AutoEllipsis = true;
            btnAction = new Button();
            btnAction.AutoSize = true;
            btnAction.Click += new EventHandler(btnAction_Click);
            btnClose = new Button();
            btnClose.Text = "x";
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Size = new Size(18, 18);
            btnClose.Click += new EventHandler(btnClose_Click);
            btnPrev = new Button();
            btnPrev.Text = "<";
            btnPrev.Size = new Size(18, 18);
            // The arrows stop at the ends rather than wrapping; only the AutoChange timer wraps
            // around.
            btnPrev.Click += delegate { if (selectedIndex > 0) SelectedIndex = selectedIndex - 1; };
            btnNext = new Button();
            btnNext.Text = ">";
            btnNext.Size = new Size(18, 18);
            btnNext.Click += delegate { if (selectedIndex < messages.Count - 1) SelectedIndex = selectedIndex + 1; };
            lblCounter = new Label();
            lblCounter.AutoSize = true;
            lblCounter.BackColor = Color.Transparent;
            Controls.AddRange(new Control[] { picIcon, lblText, btnAction, btnClose, btnPrev, btnNext, lblCounter });
            // The timer runs from construction even when nothing can expire and AutoChange is off.
            timer = new Timer();
            timer.Interval = 1000;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            // Lays out the empty state once, so the panel starts with no icon and the buttons
            // hidden.
            updateGUI();
        }

        /// <summary>
        /// The initialisers give the defaults: a gradient from Info colour to white with a silver
        /// frame.
        /// </summary>
        public Color BackgroundColorStart { get; set; } = SystemColors.Info;
        public Color BackgroundColorEnd { get; set; } = Color.White;
        public Color FrameColor { get; set; } = Color.Silver;
        public Color TextColor { get { return lblText.ForeColor; } set { lblText.ForeColor = value; } }
        /// <summary>
        /// Setting derives the label font from the panel's Font with the given style, not from the
        /// label's current font.
        /// </summary>
        public FontStyle TextStyle { get { return lblText.Font.Style; } set { lblText.Font = new Font(Font, value); } }
        public Color H1Color { get; set; } = Color.Black;
        public float H1Size { get; set; } = 14F;
        public bool CanClose { get; set; } = true;
        /// <summary>
        /// When set, the last remaining message can be closed too.
        /// </summary>
        public bool CloseLastEnabled { get; set; } = true;
        public bool CounterVisible { get; set; } = true;
        /// <summary>
        /// The panel hides itself while it holds no message.
        /// </summary>
        public bool AutoHide { get; set; }
        /// <summary>
        /// When set, the messages take turns every Period seconds.
        /// </summary>
        public bool AutoChange { get; set; }
        /// <summary>
        /// Counted in one-second timer ticks; values below 1 act as 1.
        /// </summary>
        public int Period { get; set; } = 10;
        public Control Owner { get; set; }
        /// <summary>
        /// With DefaultCloseOthers each add clears the earlier messages, so at most one is held.
        /// </summary>
        public WarningPanelStyle Style { get; set; }
        /// <summary>
        /// playSound checks this switch first; StrongWarning needs only this flag, while Info and
        /// Warning also need their own flag.
        /// </summary>
        public bool SoundsEnabled { get; set; }
        public bool SoundForInfoEnabled { get; set; }
        public bool SoundForLightWarningEnabled { get; set; }
        public bool SoundForAnnouncementEnabled { get; set; }
        public bool SoundForOfferEnabled { get; set; }
        /// <summary>
        /// The setters of these three properties redo the layout at once.
        /// </summary>
        public int TopMargin { get { return topMargin; } set { topMargin = value; updateGUI(); } }
        public IconSize IconSize { get { return iconSize; } set { iconSize = value; updateGUI(); } }
        public ArrowsLayout ArrowsLayout { get { return arrowsLayout; } set { arrowsLayout = value; updateGUI(); } }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Clamped only at the top, so 5 with three messages gives 2; values below that are
            // stored unchanged.
            set { selectedIndex = Math.Min(value, messages.Count - 1); updateGUI(); }
        }

        public void AddInfo(string text) { add(MessageKind.Info, text, null, null, null); }
        public void AddInfo(string text, string actionText, string key, string warningCode) { add(MessageKind.Info, text, actionText, key, warningCode); }
        public void AddOKInfo(string text) { add(MessageKind.OK, text, null, null, null); }
        public void AddWarning(string text) { add(MessageKind.Warning, text, null, null, null); }
        public void AddWarning(string text, string actionText, string key, string warningCode) { add(MessageKind.Warning, text, actionText, key, warningCode); }
        public void AddStrongWarning(string text) { add(MessageKind.StrongWarning, text, null, null, null); }
        public void AddStrongWarning(string text, string actionText, string key, string warningCode) { add(MessageKind.StrongWarning, text, actionText, key, warningCode); }

        /// <summary>
        /// Info that removes itself after the given time.
        /// </summary>
        public void AddTempInfo(string text, string actionText, string key, string warningCode, TimeSpan duration)
        {
            // Expires is set on the message returned by add; the timer removes it at the first
            // tick at or after that time.
            add(MessageKind.Info, text, actionText, key, warningCode).Expires = DateTime.Now + duration;
        }

        public void ClearAll()
        {
            messages.Clear();
            selectedIndex = -1;
            updateGUI();
        }

        /// <summary>
        /// Removes the messages added with the given warning code.
        /// </summary>
        public void ClearAll(string warningCode)
        {
            // A null code matches messages added without one, such as those from the one-argument
            // Add methods.
            messages.RemoveAll(m => m.WarningCode == warningCode);
            // Selection moves to the last remaining message, or -1 when none are left, not to the
            // one nearest the old selection.
            selectedIndex = messages.Count - 1;
            updateGUI();
        }

        private Message add(MessageKind kind, string text, string actionText, string key, string warningCode)
        {
            // Clearing before adding leaves the new message alone at index 0.
            if (Style == WarningPanelStyle.DefaultCloseOthers)
                messages.Clear();
            Message m = new Message();
            m.Kind = kind;
            m.Text = text;
            m.ActionText = actionText;
            m.Key = key;
            m.WarningCode = warningCode;
            messages.Add(m);
            // The newest message becomes the selection, so each add shows it even while another
            // one was being read.
            selectedIndex = messages.Count - 1;
            playSound(kind);
            updateGUI();
            return m;
        }

        private void playSound(MessageKind kind)
        {
            if (!SoundsEnabled) return;
            if (kind == MessageKind.Info && SoundForInfoEnabled) SystemSounds.Asterisk.Play();
            else if (kind == MessageKind.Warning && SoundForLightWarningEnabled) SystemSounds.Exclamation.Play();
            else if (kind == MessageKind.StrongWarning) SystemSounds.Hand.Play();
        }

        private int iconPixels()
        {
            switch (iconSize)
            {
                case IconSize.R16: return 16;
                case IconSize.R48: return 48;
                default: return 32;
            }
        }

        private void updateGUI()
        {
            // Returns early while the child controls have not been created yet.
            if (lblText == null) return;
            // An out-of-range index shows nothing instead of throwing.
            Message m = selectedIndex >= 0 && selectedIndex < messages.Count ? messages[selectedIndex] : null;
            if (AutoHide)
                Visible = messages.Count > 0;
            // The icon takes the chosen size but shrinks to fit the height, never below 16: R48
            // with height 40 and topMargin 7 gives min(48, max(16, 31)) = 31.
            int size = Math.Min(iconPixels(), Math.Max(16, Height - topMargin - 2));
            picIcon.Bounds = new Rectangle(Padding.Left + 4, topMargin, size, size);
            if (m != null)
            {
                Icon icon = m.Kind == MessageKind.StrongWarning ? SystemIcons.Error : m.Kind == MessageKind.Warning ? SystemIcons.Warning : SystemIcons.Information;
                picIcon.Image = icon.ToBitmap();
            }
            else
                picIcon.Image = null;
            // Arrows and counter appear only with two or more messages and ArrowsLayout not None;
            // all other ArrowsLayout values are treated alike here.
            bool arrows = messages.Count > 1 && arrowsLayout != ArrowsLayout.None;
            // right is the running right edge: each visible control is placed to its left, and
            // right then moves 4 pixels past that control's left side.
            int right = Width - Padding.Right - 4;
            // With CloseLastEnabled off, the close button hides when only one message is left.
            btnClose.Visible = CanClose && m != null && (CloseLastEnabled || messages.Count > 1);
            if (btnClose.Visible) { btnClose.Location = new Point(right - btnClose.Width, topMargin); right = btnClose.Left - 4; }
            btnNext.Visible = btnPrev.Visible = arrows;
            lblCounter.Visible = arrows && CounterVisible;
            if (arrows)
            {
                lblCounter.Text = (selectedIndex + 1) + "/" + messages.Count;
                btnNext.Location = new Point(right - btnNext.Width, topMargin);
                lblCounter.Location = new Point(btnNext.Left - lblCounter.Width - 2, topMargin + 2);
                // Prev goes left of the counter, or directly left of Next when the counter is
                // hidden.
                btnPrev.Location = new Point((lblCounter.Visible ? lblCounter.Left : btnNext.Left) - btnPrev.Width - 2, topMargin);
                right = btnPrev.Left - 4;
            }
            btnAction.Visible = m != null && !string.IsNullOrEmpty(m.ActionText);
            if (btnAction.Visible) { btnAction.Text = m.ActionText; btnAction.Location = new Point(right - btnAction.Width, topMargin); right = btnAction.Left - 4; }
            lblText.Text = m != null ? m.Text : string.Empty;
            // The text takes the space left between the icon and the leftmost button, at least 0
            // wide and 16 high.
            lblText.Bounds = new Rectangle(picIcon.Right + 6, topMargin, Math.Max(0, right - picIcon.Right - 6), Math.Max(16, Height - topMargin - Padding.Bottom));
            // Invalidate repaints the gradient behind the transparent children.
            Invalidate();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            updateGUI();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            // Painting is skipped for an empty area, because LinearGradientBrush rejects a
            // zero-sized rectangle.
            if (rc.Width <= 0 || rc.Height <= 0) return;
            using (LinearGradientBrush brush = new LinearGradientBrush(rc, BackgroundColorStart, BackgroundColorEnd, 90F))
                e.Graphics.FillRectangle(brush, rc);
            using (Pen pen = new Pen(FrameColor))
                e.Graphics.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
        }

        private void btnAction_Click(object sender, EventArgs e)
        {
            // Ignores a click when no message is selected.
            if (selectedIndex < 0 || selectedIndex >= messages.Count) return;
            Message m = messages[selectedIndex];
            if (OnActionButtonClick != null)
                OnActionButtonClick(this, new WarningButtonEventArgs(m.Key, m.WarningCode));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (selectedIndex < 0 || selectedIndex >= messages.Count) return;
            messages.RemoveAt(selectedIndex);
            // The index stays the same, so the selection moves to the following message, to the
            // new last one when the last was removed, or to -1 when the list is empty.
            selectedIndex = Math.Min(selectedIndex, messages.Count - 1);
            // The panel hides when emptied whether or not AutoHide is set.
            if (messages.Count == 0)
                Visible = false;
            updateGUI();
        }

        /// <summary>
        /// Seconds counted since the last AutoChange step.
        /// </summary>
        private int ticks;

        private void timer_Tick(object sender, EventArgs e)
        {
            // Expired messages are removed first, so a rotation never lands on one.
            int removed = messages.RemoveAll(m => m.Expires <= DateTime.Now);
            if (removed > 0)
            {
                selectedIndex = Math.Min(selectedIndex, messages.Count - 1);
                updateGUI();
            }
            // ticks only counts while rotation is possible; with Period 10 and three messages, the
            // selection goes 0, 1, 2, 0 every ten seconds.
            if (AutoChange && messages.Count > 1 && ++ticks >= Math.Max(1, Period))
            {
                ticks = 0;
                // The modulo wraps from the last message back to the first.
                SelectedIndex = (selectedIndex + 1) % messages.Count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not a child control, so it is disposed here together with the panel.
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
