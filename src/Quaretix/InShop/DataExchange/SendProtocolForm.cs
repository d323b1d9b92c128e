/*
 * A fixed-size modal dialog that collects a reply e-mail, a subject and a multi-line note, and
 * exposes them through read-only properties. It lays out the label/box rows in its constructor and
 * closes through buttons that carry their own DialogResult. The properties return the typed text
 * however the dialog was closed, so the caller must check the result of ShowDialog itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Asks for the e-mail for the answer, the subject and a note of a protocol sent to the hotline.
    /// </summary>
    public class SendProtocolForm : Form
    {
        /// <summary>
        /// The boxes are created with the form, positioned in the constructor, and read live by the
        /// properties, so no separate copy of the values is kept.
        /// </summary>
        private TextBox _email = new TextBox();
        private TextBox _subject = new TextBox();
        private TextBox _note = new TextBox();

        public SendProtocolForm()
        {
            Text = "Odeslat protokol";
            ClientSize = new Size(400, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            int top = 10;
            // Each entry pairs a caption with its box. Rows start at 10 and step by 30 pixels, so
            // boxes sit at 10, 40 and 70 and their labels 3 pixels lower, all boxes 295 wide from
            // x 95.
            foreach (object[] field in new object[][] { new object[] { "E-mail:", _email }, new object[] { "Předmět:", _subject }, new object[] { "Poznámka:", _note } })
            {
                Label label = new Label();
                label.Text = (string)field[0];
                label.SetBounds(10, top + 3, 80, 20);
                TextBox box = (TextBox)field[1];
                box.SetBounds(95, top, 295, 20);
                Controls.Add(label);
                Controls.Add(box);
                top += 30;
            }
            // The note becomes multi-line only after the loop. Its 120-pixel height then runs from
            // 70 to 190, which clears the buttons at 225.
            _note.Multiline = true;
            _note.Height = 120;
            Button ok = new Button();
            ok.Text = "OK";
            // A button's DialogResult closes a modal dialog with that result, so neither button
            // needs a click handler.
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(230, 225, 75, 25);
            Button cancel = new Button();
            cancel.Text = "Storno";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(315, 225, 75, 25);
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter triggers OK and Esc triggers Storno anywhere in the dialog.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Email
        {
            get { return _email.Text; }
        }

        public string Subject
        {
            get { return _subject.Text; }
        }

        public string Note
        {
            get { return _note.Text; }
        }
    }
}
