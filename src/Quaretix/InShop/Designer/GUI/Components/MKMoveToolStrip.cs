using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool strip button moving the selected item of its list box one place up or down;
    /// SortChanged tells that the order was changed.
    /// </summary>
    public class MKMoveToolStrip : ToolStripButton
    {
        private ListBox listBox;
        private bool moveUp;

        public event EventHandler SortChanged;

        public MKMoveToolStrip(ListBox listBox, bool moveUp)
        {
            this.listBox = listBox;
            this.moveUp = moveUp;
            Text = moveUp ? "\u25B2" : "\u25BC";
        }

        public ListBox ListBox
        {
            get { return listBox; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            int index = listBox.SelectedIndex;
            int newIndex = moveUp ? index - 1 : index + 1;
            if (index < 0 || newIndex < 0 || newIndex >= listBox.Items.Count)
                return;
            object item = listBox.Items[index];
            listBox.Items.RemoveAt(index);
            listBox.Items.Insert(newIndex, item);
            listBox.SelectedIndex = newIndex;
            if (SortChanged != null)
                SortChanged(this, EventArgs.Empty);
        }
    }
}
