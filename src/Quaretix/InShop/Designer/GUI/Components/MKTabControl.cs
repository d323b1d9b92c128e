/*
 * A tab control that, outside design mode, paints its parent's background and content in place of
 * its own background, so the tabs appear over whatever lies behind them. A component container is
 * created in the constructor and disposed with the control.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Quaretix.InShop.Designer.GUI.Components
{
  public class MKTabControl : TabControl
  {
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

    public MKTabControl()
    {
      InitializeComponent();
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      if (DesignMode)
        base.OnPaintBackground(pevent);
      else
      {
        InvokePaintBackground(this.Parent, pevent);
        InvokePaint(this.Parent, pevent);
      }
    }
    
  }
}
