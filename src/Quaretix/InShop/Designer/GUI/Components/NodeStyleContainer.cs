/*
 * Holds a tree node together with a fore color, back color and font recorded for it.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class NodeStyleContainer
    {
        public TreeNode Node;
        public Color ForeColor;
        public Color BackColor;
        public Font Font;
    }
}
