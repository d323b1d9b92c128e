/*
 * Hooks an EET settings area into the designer host. It adds two localized navigation tree
 * entries, creates and disposes one CZEETControl kept in InstanceInfo, and gives order editors an
 * extra tab only when at least one active EET provider exists. InitInfrastructure must run before
 * tree items, text lookups or the provider check, and CreatingInstance must run before Show.
 * Whether EET is enabled is cached until DataChanged clears it.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public class EETSettingsModule : IDesignerModule, IIntegratedModule
    {
        public Guid ModuleUniqueID
        {
            get
            {
                return new Guid("{304639A5-76D9-4BC3-B1F4-B8EA25332D0A}");
            }
        }

        public string ModuleName
        {
            get
            {
                // Uses the runtime type, so a derived module would report its own class name.
                return base.GetType().Name;
            }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get
            {
                return DesignerModuleInstanceType.SingleTop;
            }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get
            {
                return DesignerModuleLayoutType.Normal;
            }
        }

        public UserControl ClientInstance
        {
            get
            {
                // Null before CreatingInstance and again after DisposingInstance.
                if (InstanceInfo.Instance == null) return null;
                return InstanceInfo.Instance;
            }
        }

        public bool CanDispose
        {
            get
            {
                return true;
            }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            string toolTip = this.getText("AgendTreeItem.CZEET.ToolTip");
            string pKeywords = this.getText("AgendTreeItem.CZEET.Keywords");
            // getText gives string.Empty when no language is selected; this check also covers
            // GetString returning null. Splitting gives "a;b" as two keywords, while an empty
            // string gives one empty keyword.
            if (pKeywords == null)
            {
                pKeywords = string.Empty;
            }
            string[] keywords = pKeywords.Split(new char[]
            {
                ';'
            });
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 7700001, 2000, 50050, this.getText("AgendTreeItem.CZEET.Name"), toolTip, keywords, (Image)null));
            toolTip = this.getText("AgendTreeItem.EETTransfers.ToolTip");
            pKeywords = this.getText("AgendTreeItem.EETTransfers.Keywords");
            if (pKeywords == null)
            {
                pKeywords = string.Empty;
            }
            keywords = pKeywords.Split(new char[]
            {
                ';'
            });
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 7700002, 700100, 50060, this.getText("AgendTreeItem.EETTransfers.Name"), toolTip, keywords, (Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            if (InstanceInfo.Instance == null)
            {
                // Reuses an existing control, so repeated calls keep a single shared instance.
                InstanceInfo.Instance = new CZEETControl();
            }
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Instance is dereferenced directly, so CreatingInstance must have run first.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.Dispose();
            }
            // Clearing the reference lets the next CreatingInstance build a new control.
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made for each call, so no state carries over between invocations.
            MethodInvoker methodInvoker = new MethodInvoker();
            return methodInvoker.InvokeMethod(methodName, parameters);
        }

        private string getText(string key)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null && InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage != null)
            {
                // Keys are prefixed with "EETSettingsModule.", so "AgendTreeItem.CZEET.Name" is
                // looked up as "EETSettingsModule.AgendTreeItem.CZEET.Name".
                return InstanceInfo.Infrastructure.LanguageManager.GetString("EETSettingsModule." + key);
            }
            return string.Empty;
        }

        private bool getIsEETEnabled()
        {
            // Queries providers with ActiveOnly set and treats any count above zero as enabled.
            return ((Quaretix.InShop.Modules.InShopCollection)new Quaretix.InShop.BusinessLayer.EetProviderCollection(InstanceInfo.Infrastructure.BusinessCore, "ActiveEETs")
            {
                ActiveOnly = true
            }).Count > 0;
        }

        public bool IsEETEnabled
        {
            get
            {
                // The business query runs only on first access after construction or after
                // DataChanged, and the cached result is returned afterwards.
                if (!this._IsEETEnabled.HasValue)
                {
                    this._IsEETEnabled = new bool?(this.getIsEETEnabled());
                }
                return this._IsEETEnabled.Value;
            }
        }

        public IIntegrableEditControl getItemEditorTab(Type ItemType, string context)
        {
            // An exact type match, so subtypes of Order get no tab.
            if (ItemType == typeof(Quaretix.InShop.BusinessLayer.Order))
            {
                if (this.IsEETEnabled) return new EETOrderTab();
                return null;
            }
            return null;
        }

        internal void DataChanged()
        {
            // Resetting to null makes the next IsEETEnabled read query the providers again.
            this._IsEETEnabled = null;
        }

        private bool? _IsEETEnabled = null;
    }
}
