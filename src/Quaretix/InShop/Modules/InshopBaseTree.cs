/*
 * Builds a TreeView's nodes at render time from a Tree returned by the shop manager. Every public
 * property of the control that has a non-null value is passed under its name to ProcessTag, with
 * TreeName as the tag name. A Tree result becomes one expanded root node, with all items beneath
 * it added recursively. Subclasses supply TreeName and GetTreeNodeName, whose base versions throw.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;
using System.Reflection;

namespace Quaretix.InShop.Modules
{
    public class InshopBaseTree : TreeView
    {
        //return tree name
        public virtual string TreeName
        {
            get { throw new Exception("Not defined treeName!"); }
        }

        /// <summary>
        /// Any exception is swallowed, including a page without IInShopBasePage or a base getter
        /// that throws, so a failure here does not stop the page from rendering.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            try
            {
                GetTree();
                base.Render(output);
            }
            catch { }
        }

        //get tree and put into the tree view
        protected void GetTree()
        {
            if (this.Page.GetType().GetInterface(typeof(IInShopBasePage).FullName) == null)
                throw new Exception("Control must be placed on IInShopBasePage control!");

            InShopModuleParametersTable params1 = null;
            object property;
            //collect all public properties that have a value
            PropertyInfo[] pril = this.GetType().GetProperties();
            foreach (PropertyInfo pi in pril)
            {
                property = pi.GetValue(this, null);
                if (property != null)
                {
                    if (params1 == null) params1 = new InShopModuleParametersTable();
                    params1.Add(pi.Name, property);
                }
            }


            object obj = ((IInShopBasePage)this.Page).ShopManager.ProcessTag(
                TreeName, params1);
            //if return tree => populate nodes
            if (obj is Tree)
            {
                PopulateNodes((Tree)obj);
            }
        }

        //construct TreeView
        private void PopulateNodes(Tree tree)
        {
            // The Tree object itself becomes the single expanded root node, and its items are
            // added beneath it.
            TreeNode newNode = CreateNode();
            newNode.Text = GetTreeNodeName(tree);
            newNode.Value = tree.Dataobject.PrimaryKey.ToString();
            newNode.Expanded = true;
            Nodes.Add(newNode);
            PopulateNodes(tree, newNode.ChildNodes);
        }

        //recursive fill in the TreeView
        private void PopulateNodes(TreeItem treeItem, TreeNodeCollection treeNodes)
        {
            TreeNode newNode;
            TreeItem subTreeItem;
            // Walks direct children by index and recurses into each, so recursion depth matches
            // the tree depth; each node's Value is its data object's primary key as text.
            for (int i = 0; i < treeItem.Count; i++)
            {
                subTreeItem = treeItem.GetSubItem(i);
                newNode = CreateNode();
                newNode.Text = GetTreeNodeName(subTreeItem);
                newNode.Value = subTreeItem.Dataobject.PrimaryKey.ToString();
                newNode.Expanded = true;
                treeNodes.Add(newNode);
                PopulateNodes(subTreeItem,newNode.ChildNodes);
            }
        }

        //Get treeNode text
        protected virtual string GetTreeNodeName(TreeItem treeItem)
        {
            throw new Exception("Not implemented function GetTreeNodeName!");
        }
    }
}
