/*
 * Shows a modal message box built in code: an optional icon, a read-only rich text box filled from
 * a small subset of HTML, an optional check box and a row of buttons picked from a
 * MessageBoxButtons value. Each public Show overload constructs a dialog and hands it to show.
 * show localises the dialog when a language manager is given, shows it over the active form and
 * disposes it. The constructor calls setHtml, which also sets the form's height from the measured
 * text.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  /// <summary>
  /// Message box whose text may hold simple HTML (line breaks, paragraphs, bold); it can offer a
  /// "do not ask again" check box.
  /// </summary>
  public class StandardHTMLDialog : Form
  {
    private PictureBox picIcon;
    private RichTextBox rtbMessage;
    private FlowLayoutPanel pnlButtons;
    private CheckBox chkDontAsk;

    /// <summary>
    /// With an icon the text starts at x 56, beside the 32-pixel picture; otherwise it starts at x
    /// 12. The text box is therefore 372 or 416 pixels wide in the 440-pixel client area.
    /// </summary>
    private StandardHTMLDialog(string caption, string htmlText, MessageBoxButtons buttons, Image icon, bool showDontAsk)
    {
      Text = caption;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(440, 170);

      picIcon = new PictureBox();
      picIcon.Location = new Point(12, 12);
      picIcon.Size = new Size(32, 32);
      picIcon.SizeMode = PictureBoxSizeMode.Zoom;
      picIcon.Image = icon;

      rtbMessage = new RichTextBox();
      rtbMessage.ReadOnly = true;
      rtbMessage.BorderStyle = BorderStyle.None;
      rtbMessage.BackColor = BackColor;
      rtbMessage.TabStop = false;
      rtbMessage.Location = new Point(icon != null ? 56 : 12, 12);
      rtbMessage.Size = new Size(ClientSize.Width - rtbMessage.Left - 12, 100);
      rtbMessage.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
      // setHtml must follow the sizing above, since it measures the text against this width and
      // sets the form's height from the result.
      setHtml(htmlText);

      chkDontAsk = new CheckBox();
      chkDontAsk.Text = "Příště se neptat";
      chkDontAsk.AutoSize = true;
      chkDontAsk.Location = new Point(12, 124);
      chkDontAsk.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
      // The box is created even when hidden. The last Show overload reads its Checked value either
      // way.
      chkDontAsk.Visible = showDontAsk;

      pnlButtons = new FlowLayoutPanel();
      pnlButtons.FlowDirection = FlowDirection.LeftToRight;
      pnlButtons.Dock = DockStyle.Bottom;
      pnlButtons.Height = 36;
      pnlButtons.Padding = new Padding(6);
      addButtons(buttons);

      Controls.Add(rtbMessage);
      Controls.Add(picIcon);
      Controls.Add(chkDontAsk);
      Controls.Add(pnlButtons);
    }

    private void setHtml(string html)
    {
      // A null message becomes empty text. Line breaks and closing p, div, li and heading tags
      // turn into newlines before any other tag is removed.
      string text = html ?? string.Empty;
      text = Regex.Replace(text, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
      text = Regex.Replace(text, @"<\s*/\s*(p|div|li|h\d)\s*>", "\n", RegexOptions.IgnoreCase);
      rtbMessage.Clear();
      // Bold runs (<b>, <strong>) keep their weight; other tags are dropped.
      string[] parts = Regex.Split(text, @"(<\s*/?\s*(?:b|strong)\s*>)", RegexOptions.IgnoreCase);
      // Bold is one flag, not a depth, so any closing b or strong tag ends it. Split keeps the
      // captured tags as their own parts: "Save <b>now</b>!" gives "Save ", "<b>", "now", "</b>",
      // "!", and only "now" is set bold.
      bool bold = false;
      foreach (string part in parts)
      {
        if (Regex.IsMatch(part, @"^<\s*(b|strong)\s*>$", RegexOptions.IgnoreCase)) { bold = true; continue; }
        if (Regex.IsMatch(part, @"^<\s*/\s*(b|strong)\s*>$", RegexOptions.IgnoreCase)) { bold = false; continue; }
        // Remaining tags such as <i> or <span> are stripped, and entities such as &amp; are
        // decoded to their characters.
        string plain = System.Net.WebUtility.HtmlDecode(Regex.Replace(part, "<[^>]*>", string.Empty));
        // Moving the selection to the end and setting its font before appending makes the appended
        // run take that font, so each run keeps its own weight.
        rtbMessage.SelectionStart = rtbMessage.TextLength;
        rtbMessage.SelectionFont = new Font(Font, bold ? FontStyle.Bold : FontStyle.Regular);
        rtbMessage.AppendText(plain);
      }
      // The wrapped text height plus 10 is held between 40 and 400, and 70 more is left for the
      // check box and buttons. A measured 50 gives 60 and a client height of 130; short text stays
      // at the minimum of 40, a client height of 110.
      int height = Math.Max(40, Math.Min(400, TextRenderer.MeasureText(rtbMessage.Text, Font, new Size(rtbMessage.Width, 0), TextFormatFlags.WordBreak).Height + 10));
      ClientSize = new Size(ClientSize.Width, height + 70);
    }

    private void addButtons(MessageBoxButtons buttons)
    {
      // Buttons appear left to right in the order they are added. Any MessageBoxButtons value not
      // listed adds no button.
      switch (buttons)
      {
        case MessageBoxButtons.OK: addButton("OK", DialogResult.OK); break;
        case MessageBoxButtons.OKCancel: addButton("Storno", DialogResult.Cancel); addButton("OK", DialogResult.OK); break;
        case MessageBoxButtons.YesNo: addButton("Ne", DialogResult.No); addButton("Ano", DialogResult.Yes); break;
        case MessageBoxButtons.YesNoCancel: addButton("Storno", DialogResult.Cancel); addButton("Ne", DialogResult.No); addButton("Ano", DialogResult.Yes); break;
        case MessageBoxButtons.RetryCancel: addButton("Storno", DialogResult.Cancel); addButton("Opakovat", DialogResult.Retry); break;
        case MessageBoxButtons.AbortRetryIgnore: addButton("Ignorovat", DialogResult.Ignore); addButton("Opakovat", DialogResult.Retry); addButton("Přerušit", DialogResult.Abort); break;
      }
    }

    /// <summary>
    /// CancelButton goes to a Cancel or No button, or to the first button added. AcceptButton goes
    /// to each button, so the last one added keeps it. YesNoCancel therefore cancels to No and
    /// accepts Yes, AbortRetryIgnore cancels to Ignore and accepts Abort, and a lone OK is both.
    /// </summary>
    private void addButton(string text, DialogResult result)
    {
      Button button = new Button();
      button.Text = text;
      button.DialogResult = result;
      pnlButtons.Controls.Add(button);
      if (result == DialogResult.Cancel || result == DialogResult.No || pnlButtons.Controls.Count == 1)
        CancelButton = button;
      AcceptButton = button;
    }

    /// <summary>
    /// Hand and Stop share the Error value, Exclamation shares Warning and Asterisk shares
    /// Information. Any other value gives no picture, which moves the text to the left margin.
    /// </summary>
    private static Image iconImage(MessageBoxIcon icon)
    {
      switch (icon)
      {
        case MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
        case MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
        case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
        case MessageBoxIcon.Information: return SystemIcons.Information.ToBitmap();
        default: return null;
      }
    }

    /// <summary>
    /// Localises the form through the language manager, when one is given.
    /// </summary>
    private static DialogResult show(StandardHTMLDialog dialog, LanguageManager languageManager)
    {
      // The using block disposes the dialog once ShowDialog returns, so callers must read control
      // state through references taken beforehand.
      using (dialog)
      {
        if (languageManager != null)
          languageManager.LocalizeControl(dialog);
        return dialog.ShowDialog(Form.ActiveForm);
      }
    }

    public static DialogResult Show(string caption, string text, MessageBoxButtons buttons)
    {
      return Show(caption, text, buttons, MessageBoxIcon.None);
    }

    public static DialogResult Show(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return Show(caption, text, buttons, icon, null);
    }

    public static DialogResult Show(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon, LanguageManager languageManager)
    {
      return show(new StandardHTMLDialog(caption, text, buttons, iconImage(icon), false), languageManager);
    }

    /// <summary>
    /// The first image of the list is the dialog's icon.
    /// </summary>
    public static DialogResult Show(string caption, string text, MessageBoxButtons buttons, ImageList icons, LanguageManager languageManager)
    {
      Image icon = icons != null && icons.Images.Count > 0 ? icons.Images[0] : null;
      return show(new StandardHTMLDialog(caption, text, buttons, icon, false), languageManager);
    }

    /// <summary>
    /// dontAsk returns the state of the "do not ask again" box, which is shown when showDontAsk is
    /// set.
    /// </summary>
    public static DialogResult Show(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon, LanguageManager languageManager, bool showDontAsk, out bool dontAsk)
    {
      StandardHTMLDialog dialog = new StandardHTMLDialog(caption, text, buttons, iconImage(icon), showDontAsk);
      // The check box is captured before show disposes the dialog. Its state is returned whichever
      // button closed the dialog, and it stays false while the box is hidden.
      CheckBox check = dialog.chkDontAsk;
      DialogResult result = show(dialog, languageManager);
      dontAsk = check.Checked;
      return result;
    }
  }
}
