/*
 * Hosts an orders screen inside a designer shell and keeps a single ModuleControl in the shared
 * InstanceInfo holder. InitInfrastructure must run first, because CreateTreeItems reads the
 * infrastructure and module instance it stores. CreatingInstance builds the control lazily. Show
 * then docks it and loads its settings. DisposingInstance saves settings, disposes the control and
 * clears the slot, so a later CreatingInstance builds a fresh control.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Orders.Properties;

namespace Quaretix.InShop.Designer.Modules.Orders
{
  public class Orders : IDashBoardWidgetProvider, IDesignerModuleEx2, IDesignerModule
  {
    
    public enum DynamicParametersEnum 
    {
      EAN,
      ProductNo,
      UserField1,
      UserField2,
      UserField3
    }

    #region IDevelopModule interface implementation
    public Guid ModuleUniqueID
    {
      // A new Guid is parsed from the same literal on every read, so the value never changes and
      // can serve as a stable module identity.
      get { return new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"); }
    }

    public string ModuleName
    {
      // Comes from the runtime type, so a subclass would report its own class name.
      get { return this.GetType().Name; }
    }

    public DesignerModuleInstanceType InstanceType
    {
      get
      {
        return DesignerModuleInstanceType.InMainPanel;
      }
    }

    public DesignerModuleLayoutType LayoutType
    {
      get
      {
        return DesignerModuleLayoutType.Default;
      }
    }

    public System.Windows.Forms.UserControl ClientInstance
    {
      get { return InstanceInfo.Instance == null ? null : InstanceInfo.Instance; }
    }

    public bool CanDispose
    {
      get { return true; }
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
      // Needs InitInfrastructure to have run already, or Infrastructure and ModuleInstance are
      // unset here.
      string tip = InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersModule.AgendTreeItem1.ToolTip");
      
      // The node is keyed by the stored module instance's ID, not necessarily this object's. Its
      // label comes from numeric string 1301 and its tooltip from the key above.
      treeItems.Items.Add(new TreeItemInfo(
        InstanceInfo.ModuleInstance.ModuleUniqueID, InstanceInfo.OrdersTreeItemID, -1, 200,
        InstanceInfo.Infrastructure.LanguageManager.GetString(1301), tip, Resources.status_red));
    }

    public void CreateToolBars(ToolBars toolBars)
    {
    }
    

    public bool CreatingInstance()
    {
      // Same as asking for a full instance with its data loaded.
      return CreatingInstance(true);
    }

    public bool Show(System.Windows.Forms.ScrollableControl clientArea)
    {
      // Returns false when no control exists yet, so CreatingInstance must come first.
      if (InstanceInfo.Instance != null)
      {
        InstanceInfo.Instance.Dock = DockStyle.Fill;
        InstanceInfo.Instance.LoadSettings();
        return true;
      }
      else
        return false;
      
    }

    public bool DisposingInstance()
    {
      if (InstanceInfo.Instance != null)
      {
        // The slot is cleared inside the lock, so later calls see null and do nothing. The method
        // reports true either way.
        lock (InstanceInfo.Instance)
        {
          InstanceInfo.Instance.SaveSettings();
          InstanceInfo.Instance.Dispose();
          InstanceInfo.Instance = null;
        }
      }

      return true;
    }

    #endregion
    #region IInterModule interface implementation

    public object InvokeMethod(string methodName, params object[] parameters)
    {
      // A fresh invoker is built for each call, so no state carries between calls.
      MethodInvoker invoker = new MethodInvoker();

      return invoker.InvokeMethod(methodName, parameters);
    }

    #endregion

    #region IDesignerModuleEx2 Members

    public List<ToolStripButton> CreateUnDockedButtons()
    {
      return null;
    }
    private EventHandler<DesignerModuleEventArgs> unDockedButtonsChanged;
    public event EventHandler<DesignerModuleEventArgs> UnDockedButtonsChanged
    {
      add { unDockedButtonsChanged += value; }
      remove { unDockedButtonsChanged -= value; }
    }

    public string[] GetKeywords()
    {
      return new[] { "objednávky", "objednané zboží", "tisk objednávek", "export objednávek" };
    }

    public IDashBoardWidget[] CreateWidgets()
    {
      return new IDashBoardWidget[] { };
    }

    #endregion
    #region IDevelopModuleEx3 Members

    /// <summary>
    /// Umožňuje vytvořit instanci modulu bez dat (např. v branch režimu data nejsou potřeba, mohly by být jen kontrolována)
    /// </summary>
    /// <param name="dataNeeded"></param>
    /// <returns></returns>
    public bool CreatingInstance(bool dataNeeded)
    {
      // An existing control is kept as is, so calling again with a different dataNeeded does not
      // rebuild it.
      if (InstanceInfo.Instance == null)
        InstanceInfo.Instance = new ModuleControl(dataNeeded);       // full instance

      return true;
    }
    public void EnsureData()
    {
      // Does nothing if no control has been created.
      if (InstanceInfo.Instance != null)
        InstanceInfo.Instance.EnsureData();
    }
    #endregion
  }
}
