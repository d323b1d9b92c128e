/*
 * Plugs a gifts page into the designer as a static module whose main tree entry it registers. The
 * designer hands its services to InitInfrastructure, which stores them in the shared static
 * InstanceInfo holder; CreateTreeItems, CreatingInstance, Show and DisposingInstance then work
 * only through that holder. The single ModuleControl is built lazily in CreatingInstance, loads
 * its settings in Show and saves them before being disposed. Calls by name from other modules go
 * through a new MethodInvoker, which reaches the same control via InstanceInfo.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.Designer.GUI.Components;

using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    public class GiftsModule : IDesignerModule
    {

        #region Properties

        ///<inheritdoc/>
        public Guid ModuleUniqueID
        {
            get
            {
                // A new Guid is parsed on each read, but it always has the same value, so the
                // module keeps one identity.
                return new Guid("{96338D3B-B40C-4FDA-8E9A-AABD62F45036}");
            }
        }

        ///<inheritdoc/>
        public string ModuleName { get { return "GiftsModule"; } }

        ///<inheritdoc/>
        public DesignerModuleInstanceType InstanceType
        {
            get
            {
                return DesignerModuleInstanceType.Static;
            }
        }

        ///<inheritdoc/>
        public DesignerModuleLayoutType LayoutType
        {
            get
            {
                return DesignerModuleLayoutType.MainTreeItem;
            }
        }

        ///<inheritdoc/>
        public UserControl ClientInstance
        {
            get
            {
                // This is null until CreatingInstance runs and again after DisposingInstance.
                return InstanceInfo.Instance;
            }
        }

        ///<inheritdoc/>
        public bool CanDispose
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        ///<inheritdoc/>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // These must be set before CreateTreeItems or GetSQLConfigModuleSectionName run,
            // because both read Infrastructure or ModuleInstance without a null check.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        ///<inheritdoc/>
        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        ///<inheritdoc/>
        public void CreateTreeItems(TreeItems treeItems)
        {
            string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("GiftsModule.AgendTreeItem.Main.ToolTip");
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString("GiftsModule.AgendTreeItem.Main.Title");
            
            string keywords = InstanceInfo.Infrastructure.LanguageManager.GetString("GiftsModule.AgendTreeItem.Main.Keywords");
            // This stays null when the localized keyword string is missing or empty, so the tree
            // items get no keywords rather than one empty keyword.
            string[] keywordsList = null;
            // The split is on commas only and nothing is trimmed, so "gift, present" yields "gift"
            // and " present" with its leading space.
            if (!string.IsNullOrEmpty(keywords))
                keywordsList = keywords.Split(new char[] { ',' });

            // Two tree items are added for this module with the same title, tooltip, keywords and
            // icon; they differ only in the second, third and fourth numeric arguments.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                                                 710000100,
                                                 600000300,
                                                 400,
                                                 title,
                                                 toolTip,
                                                 keywordsList,
                                                 Quaretix.InShop.Designer.Modules.Gifts.Properties.Resources.gift,
                                                 "4.7.12",
                                                 string.Empty, // flags
                                                 string.Empty)); // permission category

            // pokládané ke kup
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                                                 710000101,
                                                 100001,
                                                 3900,
                                                 title,
                                                 toolTip,
                                                 keywordsList,
                                                 Quaretix.InShop.Designer.Modules.Gifts.Properties.Resources.gift,
                                                 "4.7.12",
                                                 string.Empty, // flags
                                                 string.Empty)); // permission category
        }

        ///<inheritdoc/>
        public void CreateToolBars(ToolBars toolBars)
        {
        }

        ///<inheritdoc/>
        public bool CreatingInstance()
        {
            // An existing control is reused, so repeated calls never create a second one.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();

            return true;
        }

        ///<inheritdoc/>
        public bool Show(ScrollableControl clientArea)
        {
            // CreatingInstance must have run first; with a null Instance this line throws.
            InstanceInfo.Instance.Dock = DockStyle.Fill;

            InstanceInfo.Instance.LoadSettings();

            return true;
        }

        ///<inheritdoc/>
        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Saving, disposing and clearing happen inside one lock on the control.
                lock (InstanceInfo.Instance)
                {
                    // Settings are saved before Dispose, while the control still exists.
                    InstanceInfo.Instance.SaveSettings(false);

                    InstanceInfo.Instance.Dispose();
                    // Clearing the field makes the next CreatingInstance build a fresh control.
                    InstanceInfo.Instance = null;
                }
            }

            return true;
        }

        ///<inheritdoc/>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A fresh invoker is created for each call; it holds no state of its own and reaches
            // the control through InstanceInfo.
            MethodInvoker methInvoker = new MethodInvoker();
            return methInvoker.InvokeMethod(methodName, parameters);
        }

        #endregion
    }
}
