using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Quaretix.InShop.Designer.GUI.Components
{
  public class PKToolStripComboBox : ToolStripComboBox
  {
    private ContextMenuStrip _contextMenuStrip;
    public ContextMenuStrip ContextMenuStrip
    {
      get { return _contextMenuStrip; }
      set { _contextMenuStrip = value; }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The base call is skipped, so the MouseDown event never fires. A right click shows the menu
      // at the pointer, and this needs the hosted control.
      if (e.Button == MouseButtons.Right)
      {
        if (_contextMenuStrip != null)
          _contextMenuStrip.Show(Control.PointToScreen(e.Location));
      }
    }

    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);
    }
  }
}
