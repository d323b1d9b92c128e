using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Calls between modules: by module ID or by module name (the module class name), "core" for
    /// the module manager itself. With createInstance false a module without an instance is not
    /// called.
    /// </summary>
    public class InterModuleMethodInvoker
    {
        private ModuleManager moduleManager;

        public InterModuleMethodInvoker(ModuleManager moduleManager)
        {
            this.moduleManager = moduleManager;
        }

        public object InvokeModuleMethod(Guid moduleID, string methodName, params object[] parameters)
        {
            return moduleManager.InvokeModuleMethod(moduleID, true, methodName, parameters);
        }

        public object InvokeModuleMethod(Guid moduleID, bool createInstance, string methodName, params object[] parameters)
        {
            return moduleManager.InvokeModuleMethod(moduleID, createInstance, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, string methodName, params object[] parameters)
        {
            return moduleManager.InvokeModuleMethod(moduleName, true, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, bool createInstance, string methodName, params object[] parameters)
        {
            return moduleManager.InvokeModuleMethod(moduleName, createInstance, methodName, parameters);
        }

        /// <summary>
        /// Opens the section a link names; the content panel resolves it.
        /// </summary>
        public void FollowLink(string link)
        {
            InvokeModuleMethod("ContentPanel", "FollowLink", new object[] { link });
        }
    }

    /// <summary>
    /// Finds the IDesignerModule classes in the modules folder and drives them: InitInfrastructure,
    /// the Create*Items methods, and on activation CreatingInstance and Show in the client area.
    /// </summary>
    public class ModuleManager
    {
        private const string CORE_MODULE = "core";
        private const string BROADCAST_MODULE = "__$$ModuleBroadcast$_";
        /// <summary>
        /// The navigator (the agenda tree with favourites, search and history), by the name the
        /// modules call it with.
        /// </summary>
        private const string NAVIGATOR_MODULE = "ContentPanel";

        /// <summary>
        /// The groups the modules hang their tree items under (ItemID, ParentItemID, Rank): codebooks,
        /// order extras, shop layout, connectors, settings. A group has no module, so choosing it
        /// activates nothing.
        /// </summary>
        private static readonly int[,] treeGroups = new int[,]
        {
            { 10002, -1, 300 }, { 600000300, -1, 400 }, { 100001, -1, 500 }, { 100501, -1, 600 }, { 2000, -1, 700 }
        };

        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker interModuleMethodInvoker;
        private ScrollableControl clientArea;
        private List<ModuleInfo> modules = new List<ModuleInfo>();
        private MenuItems menuItems = new MenuItems();
        private TreeItems treeItems = new TreeItems();
        private ToolBars toolBars = new ToolBars();
        private ModuleInfo activeModule;
        private CoreMethodInvoker coreInvoker;
        private bool rebuildingTree;

        public event Action<MenuItemInfo> MenuItemAdded;

        public ModuleManager(DesignerInfrastructure infrastructure, ScrollableControl clientArea)
        {
            this.infrastructure = infrastructure;
            this.clientArea = clientArea;
            interModuleMethodInvoker = new InterModuleMethodInvoker(this);
            coreInvoker = new CoreMethodInvoker(this);
            infrastructure.ModuleManager = this;
            Quaretix.InShop.Designer.InstanceInfo.Infrastructure = infrastructure;
            Quaretix.InShop.Designer.InstanceInfo.Invoker = interModuleMethodInvoker;
        }

        public InterModuleMethodInvoker InterModuleMethodInvoker { get { return interModuleMethodInvoker; } }
        public MenuItems MenuItems { get { return menuItems; } }
        public TreeItems TreeItems { get { return treeItems; } }
        public ToolBars ToolBars { get { return toolBars; } }

        /// <summary>
        /// Creates one instance of every public IDesignerModule class in the folder's assemblies and
        /// lets it add its menu, tree and toolbar items.
        /// </summary>
        public void LoadModules(string folder)
        {
            List<Assembly> assemblies = new List<Assembly>();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                try
                {
                    assemblies.Add(Assembly.LoadFrom(file));
                }
                catch (BadImageFormatException)
                {
                }
            }
            loadModules(assemblies);
        }

        /// <summary>
        /// The same for the assemblies already loaded into the application (the product library
        /// holds the modules).
        /// </summary>
        public void LoadModules()
        {
            List<Assembly> assemblies = new List<Assembly>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (!assembly.IsDynamic && !assembly.GlobalAssemblyCache)
                    assemblies.Add(assembly);
            loadModules(assemblies);
        }

        /// <summary>
        /// A module that fails to start is logged and left out; the others load.
        /// </summary>
        private void loadModules(List<Assembly> assemblies)
        {
            List<ModuleInfo> loaded = new List<ModuleInfo>();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetExportedTypes();
                }
                catch (Exception exc)
                {
                    writeError(assembly.FullName, exc);
                    continue;
                }
                foreach (Type type in types)
                {
                    if (!type.IsClass || type.IsAbstract || !typeof(IDesignerModule).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    try
                    {
                        IDesignerModule module = (IDesignerModule)Activator.CreateInstance(type);
                        if (GetModuleInfo(module.ModuleUniqueID) != null)
                            continue;
                        ModuleInfo info = new ModuleInfo(module, assembly.Location);
                        info.AssemblyInstance = assembly;
                        if (info.Module is IDesignerModuleEx2)
                            info.Keywords = ((IDesignerModuleEx2)info.Module).GetKeywords();
                        loaded.Add(info);
                    }
                    catch (Exception exc)
                    {
                        writeError(type.FullName, exc);
                    }
                }
            }
            foreach (ModuleInfo info in loaded.ToArray())
            {
                try
                {
                    info.Module.InitInfrastructure(infrastructure, info.Module, interModuleMethodInvoker);
                    modules.Add(info);
                }
                catch (Exception exc)
                {
                    writeError(info.Module.GetType().FullName, exc);
                    loaded.Remove(info);
                }
            }
            if (treeItems.Items.Count == 0)
                createTreeGroups();
            foreach (ModuleInfo info in loaded)
            {
                try
                {
                    info.Module.CreateMenuItems(menuItems);
                    if (!isNavigator(info))
                        info.Module.CreateTreeItems(treeItems);
                    info.Module.CreateToolBars(toolBars);
                }
                catch (Exception exc)
                {
                    writeError(info.Module.ModuleName, exc);
                }
            }
            createNavigatorTreeItems(loaded);
        }

        private void writeError(string source, Exception exc)
        {
            infrastructure.WriteError("ModuleManager: " + source + ": " + exc);
        }

        /// <summary>
        /// An error an agenda raises, on opening it or in one of its window events: shown in the
        /// host's error dialog and written to the error log; the window stays.
        /// </summary>
        public static void ShowError(DesignerInfrastructure infrastructure, string title, Exception exc)
        {
            ProtocolSender.Instance.LogException(exc, infrastructure, title);
            StandardHTMLDialog.Show(title, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
        }

        private static bool isNavigator(ModuleInfo info)
        {
            return String.Equals(info.Module.ModuleName, NAVIGATOR_MODULE, StringComparison.OrdinalIgnoreCase);
        }

        private void createTreeGroups()
        {
            for (int i = 0; i < treeGroups.GetLength(0); i++)
            {
                int itemID = treeGroups[i, 0];
                string text = infrastructure.LanguageManager.GetString("ModuleManager.TreeGroup." + itemID);
                treeItems.Items.Add(new TreeItemInfo(Guid.Empty, itemID, treeGroups[i, 1], treeGroups[i, 2], text, text, null));
            }
        }

        /// <summary>
        /// The navigator builds its tree from the items of all the others, so it is asked last.
        /// </summary>
        private void createNavigatorTreeItems(List<ModuleInfo> infos)
        {
            askModules(infos, isNavigator, delegate(IDesignerModule module) { module.CreateTreeItems(treeItems); });
        }

        /// <summary>
        /// Asks each of the chosen modules in turn; one that fails is logged and the others are asked.
        /// </summary>
        private void askModules(List<ModuleInfo> infos, Predicate<ModuleInfo> chosen, Action<IDesignerModule> ask)
        {
            foreach (ModuleInfo info in infos)
            {
                if (!chosen(info))
                    continue;
                try
                {
                    ask(info.Module);
                }
                catch (Exception exc)
                {
                    writeError(info.Module.ModuleName, exc);
                }
            }
        }

        /// <summary>
        /// Asks every module again for its tree items, e.g. in a newly chosen language. The agenda
        /// shown stays; rebuilding the tree activates no module.
        /// </summary>
        public void RecreateTreeItems()
        {
            rebuildingTree = true;
            try
            {
                treeItems.Items.Clear();
                createTreeGroups();
                askModules(modules, delegate(ModuleInfo info) { return !isNavigator(info); },
                    delegate(IDesignerModule module) { module.CreateTreeItems(treeItems); });
                createNavigatorTreeItems(modules);
            }
            finally
            {
                rebuildingTree = false;
            }
        }

        /// <summary>
        /// Creates and shows the modules of a layout that have no tree item of their own (the
        /// status bar) in the given area.
        /// </summary>
        public void ShowModules(DesignerModuleLayoutType layoutType, ScrollableControl area)
        {
            foreach (ModuleInfo info in modules)
                if (info.Module.LayoutType == layoutType)
                    showModule(info, area);
        }

        /// <summary>
        /// Shows the navigator in the given area (the main window's left part); agendas are chosen
        /// through it.
        /// </summary>
        public void ShowNavigator(ScrollableControl area)
        {
            ModuleInfo info = getModuleInfo(NAVIGATOR_MODULE);
            if (info != null)
                showModule(info, area);
        }

        private void showModule(ModuleInfo info, ScrollableControl area)
        {
            try
            {
                if (info.Module.CreatingInstance())
                    info.Module.Show(area);
            }
            catch (Exception exc)
            {
                writeError(info.Module.ModuleName, exc);
            }
        }

        public ModuleInfo GetModuleInfo(Guid moduleID)
        {
            return modules.Find(delegate(ModuleInfo m) { return m.Module.ModuleUniqueID == moduleID; });
        }

        public List<IIntegratedModule> GetIntegratedModules()
        {
            List<IIntegratedModule> result = new List<IIntegratedModule>();
            foreach (ModuleInfo info in modules)
                if (info.Module is IIntegratedModule)
                    result.Add((IIntegratedModule)info.Module);
            return result;
        }

        private ModuleInfo getModuleInfo(string moduleName)
        {
            return modules.Find(delegate(ModuleInfo m) { return String.Equals(m.Module.ModuleName, moduleName, StringComparison.OrdinalIgnoreCase); });
        }

        public object InvokeModuleMethod(Guid moduleID, bool createInstance, string methodName, params object[] parameters)
        {
            return invoke(GetModuleInfo(moduleID), createInstance, methodName, parameters);
        }

        public object InvokeModuleMethod(string moduleName, bool createInstance, string methodName, params object[] parameters)
        {
            if (moduleName == CORE_MODULE)
                return coreInvoker.InvokeMethod(methodName, parameters);
            if (moduleName == BROADCAST_MODULE)
            {
                Broadcast(methodName, parameters);
                return null;
            }
            return invoke(getModuleInfo(moduleName), createInstance, methodName, parameters);
        }

        /// <summary>
        /// A module that is not installed is not called and gives null.
        /// </summary>
        private object invoke(ModuleInfo info, bool createInstance, string methodName, object[] parameters)
        {
            if (info == null)
                return null;
            if (info.Module.ClientInstance == null)
            {
                if (!createInstance)
                    return null;
                info.Module.CreatingInstance();
            }
            return info.Module.InvokeMethod(methodName, parameters);
        }

        /// <summary>
        /// Calls the method on every module that has an instance, or is static (needs none), and
        /// offers it.
        /// </summary>
        public void Broadcast(string methodName, params object[] parameters)
        {
            foreach (ModuleInfo info in modules.ToArray())
            {
                if (info.Module.ClientInstance == null && info.Module.InstanceType != DesignerModuleInstanceType.Static)
                    continue;
                try
                {
                    info.Module.InvokeMethod(methodName, parameters);
                }
                catch (MissingMethodException)
                {
                }
            }
        }

        /// <summary>
        /// Asks every module again for its menu items, e.g. in a newly chosen language: the items given
        /// before leave their menus and the new ones are handed on as added, sorted by rank.
        /// </summary>
        public void RecreateMenuItems()
        {
            foreach (MenuItemInfo item in menuItems.Items)
                if (item.MenuItem != null && item.MenuItem.Owner != null)
                    item.MenuItem.Owner.Items.Remove(item.MenuItem);
            MenuItems created = new MenuItems();
            askModules(modules, delegate(ModuleInfo info) { return true; }, delegate(IDesignerModule module) { module.CreateMenuItems(created); });
            created.Items.Sort(delegate(MenuItemInfo a, MenuItemInfo b) { return a.Rank.CompareTo(b.Rank); });
            menuItems.Items.Clear();
            foreach (MenuItemInfo item in created.Items)
                AddMenuItem(item);
            setClientContentMenuItems(activeModule != null && activeModule.Module.ClientInstance != null);
        }

        public void AddMenuItem(MenuItemInfo menuItem)
        {
            menuItems.Items.Add(menuItem);
            if (MenuItemAdded != null)
                MenuItemAdded(menuItem);
        }

        public void SetToolBarItemState(int itemID, bool enabled)
        {
            ToolStripItem item;
            if (toolBars.Items.TryGetValue(itemID, out item))
                item.Enabled = enabled;
        }

        /// <summary>
        /// Shows the module of a chosen tree item in the client area, releasing the module shown
        /// before, and hands it the tree item.
        /// </summary>
        private void activateModule(Guid moduleID, TreeItemInfo treeItem)
        {
            ModuleInfo info = GetModuleInfo(moduleID);
            if (info == null || rebuildingTree)
                return;
            if (activeModule != null && activeModule != info)
            {
                UserControl previous = activeModule.Module.ClientInstance;
                setClientContentMenuItems(false);
                if (previous != null)
                    clientArea.Controls.Remove(previous);
                if (activeModule.Module.CanDispose)
                    activeModule.Module.DisposingInstance();
            }
            activeModule = info;
            UserControl before = info.Module.ClientInstance;
            if (!info.Module.CreatingInstance())
                return;
            UserControl control = info.Module.ClientInstance;
            // A module that makes a new control on each activation replaces the one shown before.
            if (before != null && before != control)
                clientArea.Controls.Remove(before);
            if (control != null && control.Parent != clientArea)
                clientArea.Controls.Add(control);
            info.Module.Show(clientArea);
            if (treeItem != null)
            {
                try
                {
                    info.Module.InvokeMethod("ContentTreeNodeSelected", treeItem);
                }
                catch (MissingMethodException)
                {
                }
                // The module has sent the user elsewhere (e.g. followed a link), whose activation
                // has taken its place.
                if (treeItem.ModuleHidden)
                {
                    treeItem.ModuleHidden = false;
                    return;
                }
            }
            if (control != null)
                control.BringToFront();
            setClientContentMenuItems(true);
        }

        /// <summary>
        /// Menu items with ClientContent visibility (of any module) are shown while agenda content
        /// is shown in the client area.
        /// </summary>
        private void setClientContentMenuItems(bool visible)
        {
            foreach (MenuItemInfo item in menuItems.Items)
                if (item.Visibility == MenuItemVisibility.ClientContent && item.MenuItem != null)
                    item.MenuItem.Visible = visible;
        }

        /// <summary>
        /// The methods modules call on "core".
        /// </summary>
        private class CoreMethodInvoker : ModuleMethodInvoker
        {
            private ModuleManager manager;

            public CoreMethodInvoker(ModuleManager manager)
            {
                this.manager = manager;
            }

            /// <summary>
            /// An agenda that fails to open shows its error; the window stays.
            /// </summary>
            public void ActivateModule(Guid moduleID, TreeItemInfo treeItem)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    manager.activateModule(moduleID, treeItem);
                }
                catch (Exception exc)
                {
                    ShowError(manager.infrastructure, treeItem != null ? treeItem.Text : moduleID.ToString(), exc);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// The focus moving (e.g. from the navigator) leaves the agenda content shown, and with
            /// it its menu items.
            /// </summary>
            public void LostFocus(Guid moduleID, object focusedItem)
            {
                manager.setClientContentMenuItems(manager.activeModule != null && manager.activeModule.Module.ClientInstance != null);
            }
        }
    }
}
