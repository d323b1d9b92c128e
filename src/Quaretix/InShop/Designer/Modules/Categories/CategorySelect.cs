/*
 * Shows the category tree in a modal dialog, preselects the given category when its node is found,
 * and returns the chosen Level, or null when the dialog ends other than with OK. It reads
 * InstanceInfo.Infrastructure, so the Categories module must have been initialized first.
 */
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Categories
{
    /// <summary>
    /// A dialog with the category tree; a double click or OK takes the selected category.
    /// </summary>
    public class CategorySelect : ICategorySelector
    {
        public Level ShowDialog(IWin32Window owner, Level selectedLevel, string caption)
        {
            using (MasterModalDialog dialog = new MasterModalDialog(InstanceInfo.Infrastructure))
            {
                AVCategoryTreeView tree = new AVCategoryTreeView();
                // The tree here only selects; moving categories by dragging is turned off.
                tree.AcceptDragDropOperations = false;
                tree.Dock = DockStyle.Fill;
                dialog.ClientArea.Controls.Add(tree);
                if (caption != null)
                    dialog.Text = caption;
                if (selectedLevel != null)
                {
                    TreeNode node = tree.GetLevelNode(selectedLevel.IDLevel);
                    // If the category has no node in the tree, the tree keeps its default
                    // selection.
                    if (node != null)
                        tree.SelectedNode = node;
                }
                // Setting DialogResult on a modal form closes it, so a double click acts like OK.
                tree.NodeMouseDoubleClick += delegate { dialog.DialogResult = DialogResult.OK; };
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return null;
                // The selection is read inside the using block, before the dialog and its tree are
                // disposed.
                return tree.GetSelectedLevel();
            }
        }
    }
}
