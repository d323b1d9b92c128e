/*
 * Builds a gradient hint panel from three child controls: a read-only rich text box filling the
 * panel, a flat close button in the top-right corner and a "?" link in the bottom-right corner.
 * Clicks on the link and on links inside the text are raised again as the panel's own events, with
 * the panel as sender. The Text setter writes into the rich text box and, with AutoHide on, also
 * sets visibility, while the close button hides the panel. OnVisibleChanged keeps the optional
 * show button in ShowButtonContainer visible just while the panel is hidden, so closing and
 * reopening need no further wiring by the caller.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Closable hint panel: its text (links clickable), a help link shown while a help topic is
    /// set, and a close button. Once closed, a small button placed in ShowButtonContainer shows it
    /// again.
    /// </summary>
    public class InfoPanel : AVGradientPanel
    {
        private RichTextBox rtbText;
        private LinkLabel lnkHelp;
        private Button btnClose;
        private Button btnShow;
        private Control showButtonContainer;
        private string helpTopic;
        private bool autoHide;

        public event EventHandler CloseClicked;
        public event EventHandler LinkClicked;
        public event EventHandler<LinkClickedEventArgs> TextLinkClicked;

        public InfoPanel()
        {
            ColorGradientStart = SystemColors.Info;
            ColorGradientEnd = SystemColors.Window;
            DrawBottomLine = true;
            // The right padding of 24 keeps the docked text clear of the close button and help
            // link, which sit over the panel's right edge.
            Padding = new Padding(8, 4, 24, 4);

            btnClose = new Button();
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Text = "x";
            btnClose.Size = new Size(18, 18);
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // Placed from the panel's width at this point; the Top|Right anchor then keeps its
            // distance from the right edge when the panel is resized.
            btnClose.Location = new Point(Width - 20, 2);
            btnClose.Click += new EventHandler(btnClose_Click);

            lnkHelp = new LinkLabel();
            lnkHelp.Text = "?";
            lnkHelp.AutoSize = true;
            lnkHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Hidden until HelpTopic gets a non-empty value; the Bottom|Right anchor keeps it in
            // the lower right corner.
            lnkHelp.Location = new Point(Width - 18, Height - 18);
            lnkHelp.Visible = false;
            lnkHelp.BackColor = Color.Transparent;
            // Raised again as LinkClicked, so handlers get the panel as sender and need not know
            // the inner LinkLabel.
            lnkHelp.LinkClicked += delegate { if (LinkClicked != null) LinkClicked(this, EventArgs.Empty); };

            rtbText = new RichTextBox();
            rtbText.ReadOnly = true;
            rtbText.BorderStyle = BorderStyle.None;
            rtbText.BackColor = SystemColors.Info;
            rtbText.ScrollBars = RichTextBoxScrollBars.Vertical;
            rtbText.DetectUrls = true;
            rtbText.TabStop = false;
            rtbText.Dock = DockStyle.Fill;
            // The original LinkClickedEventArgs is passed on, so handlers read the clicked link
            // from e.LinkText.
            rtbText.LinkClicked += delegate(object sender, LinkClickedEventArgs e) { if (TextLinkClicked != null) TextLinkClicked(this, e); };

            Controls.Add(rtbText);
            Controls.Add(btnClose);
            Controls.Add(lnkHelp);
            // The text box is docked Fill and added first; bringing the buttons to the front draws
            // them over the text instead of under it.
            btnClose.BringToFront();
            lnkHelp.BringToFront();
        }

        public override string Text
        {
            // A virtual Text override can be reached while the base class is still being
            // constructed, before rtbText exists; until then the base property is used.
            get { return rtbText != null ? rtbText.Text : base.Text; }
            set
            {
                if (rtbText == null) { base.Text = value; return; }
                rtbText.Text = value;
                // With AutoHide on, a null or empty text hides the panel and any other text shows
                // it; with it off, visibility is left alone.
                if (autoHide)
                    Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Hides the panel while its text is empty.
        /// </summary>
        public bool AutoHide { get { return autoHide; } set { autoHide = value; } }

        public string HelpTopic
        {
            get { return helpTopic; }
            // A non-empty topic shows the "?" link and null or empty hides it; the topic is only
            // stored here and is not opened by this class.
            set { helpTopic = value; lnkHelp.Visible = !string.IsNullOrEmpty(value); }
        }

        /// <summary>
        /// Space kept under the text.
        /// </summary>
        public float DefaultParagraphBottomMargin
        {
            get { return Padding.Bottom; }
            // Padding is a struct, so a whole new value is assigned; the cast truncates, e.g. 6.8
            // gives a bottom padding of 6.
            set { Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, (int)value); }
        }

        public Control Owner { get; set; }
        public ResourceManager ResourceManager { get; set; }

        public LanguageManager LanguageManager { get; set; }

        /// <summary>
        /// Container that gets the button which shows the panel again after it was closed.
        /// </summary>
        public Control ShowButtonContainer
        {
            get { return showButtonContainer; }
            set
            {
                // There is a single show button, so it is taken out of the old container before
                // going into the new one; null just removes it.
                if (btnShow != null && showButtonContainer != null)
                    showButtonContainer.Controls.Remove(btnShow);
                showButtonContainer = value;
                if (value == null) return;
                // Created once, on first use, and reused for any later container.
                if (btnShow == null)
                {
                    btnShow = new Button();
                    btnShow.Text = "i";
                    btnShow.FlatStyle = FlatStyle.Flat;
                    btnShow.Size = new Size(18, 18);
                    btnShow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    // The click only shows the panel; OnVisibleChanged then hides this button
                    // again.
                    btnShow.Click += delegate { Visible = true; };
                }
                // Put 2 pixels from the container's top-right corner: a container 300 wide places
                // it at x = 300 - 18 - 2 = 280.
                btnShow.Location = new Point(value.Width - btnShow.Width - 2, 2);
                btnShow.Visible = !Visible;
                value.Controls.Add(btnShow);
                btnShow.BringToFront();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Keeps the show button the opposite of the panel, whether the panel was hidden by the
            // close button, by AutoHide or by other code.
            if (btnShow != null)
                btnShow.Visible = !Visible;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The panel is hidden before CloseClicked is raised, so handlers already see Visible
            // as false.
            Visible = false;
            if (CloseClicked != null)
                CloseClicked(this, EventArgs.Empty);
        }
    }
}
