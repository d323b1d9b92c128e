/*
 * A rich text box that adds extended style bit 0x20 to its window parameters, skips background
 * painting and turns off scroll bars in its constructor. Its component container is disposed when
 * present.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;


namespace Quaretix.InShop.Designer.GUI.Components
{
  public class MKTransparentRichTextBox : RichTextBox
  {
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x20;

        return cp;
      }
    }

    /// <summary>
    /// Left empty, so no background is filled behind the text.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    private System.ComponentModel.IContainer components = null;

    public MKTransparentRichTextBox()
    {
      ScrollBars = RichTextBoxScrollBars.None;
    }
  }
}
