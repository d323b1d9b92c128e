using System;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Menu control filled from a shop tag that returns a Tree; subclasses must override MenuName,
    /// SetUrl and GetTreeNodeName, since the base versions throw.
    /// </summary>
    public class InshopBaseMenu : Menu, INamingContainer
    {
        //return tree name
        public virtual string MenuName
        {
            get { throw new Exception("Nod defined treeName!"); }
        }

        //Links address set
        public virtual string SetUrl(TreeItem item)
        {
            throw new Exception("Nod defined setUrl!");
        }

        // Define variables containing template objects
        private Container _HeaderContainer = null;

        private ITemplate _Header = null;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(null)]
        public ITemplate Header
        {
            get
            {
                return _Header;
            }
            set
            {
                _Header = value;
            }
        }
        /// <summary>
        /// Reading Controls forces child creation, so the menu items are built on first access to
        /// the collection.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }
        protected override void CreateChildControls()
        {

            // Clearing first keeps a repeated CreateChildControls from adding the header twice.
            Controls.Clear();
            // Menu items are filled before the header template is instantiated; GetMenu throws
            // when the page does not implement IInShopBasePage. The base Menu clears the controls
            // when it creates its own, so the header is added after it.
            GetMenu();
            base.CreateChildControls();
            if (_Header != null)
            {
                _HeaderContainer = new Container();
                _Header.InstantiateIn(_HeaderContainer);
                Controls.Add(_HeaderContainer);
            }
        }

        //get menu tree and put into the menu
        protected void GetMenu()
        {
            if (this.Page.GetType().GetInterface(typeof(IInShopBasePage).FullName) == null)
                throw new Exception("Control must be placed on IInShopBasePage control!");

            object obj = ((IInShopBasePage)this.Page).ShopManager.ProcessTag(
                MenuName, ((IInShopBasePage)this.Page).ShopManager.GetTagParams(this));
            //if return tree => populate nodes
            if (obj is Tree)
            {
                PopulateNodes((Tree)obj);
            }
        }

        //construct the menu
        private void PopulateNodes(Tree tree)
        {
            PopulateNodes((TreeItem)tree, this.Items);
        }

        //recursive fill in the menu
        private void PopulateNodes(TreeItem treeItem, MenuItemCollection menuItems)
        {
            MenuItem newNode;
            TreeItem subTreeItem;
            // The root TreeItem itself gets no menu item; only its descendants are added, each
            // under its parent's ChildItems.
            for (int i = 0; i < treeItem.Count; i++)
            {
                subTreeItem = treeItem.GetSubItem(i);
                newNode = new MenuItem();
                newNode.Text = GetTreeNodeName(subTreeItem);
                // A sub item whose Dataobject is null throws here and stops building the menu.
                newNode.Value = subTreeItem.Dataobject.PrimaryKey.ToString();
                newNode.NavigateUrl = SetUrl(subTreeItem);
                menuItems.Add(newNode);
                PopulateNodes(subTreeItem,newNode.ChildItems);
            }
        }

        //Get treeNode text
        protected virtual string GetTreeNodeName(TreeItem treeItem)
        {
            throw new Exception("Not implemented function GetTreeNodeName!");
        }
    }
}
