using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Xunit;

namespace Tests.Designer
{
    public class ModuleManagerTests
    {
        [Fact]
        public void LoadsEveryModuleOfTheBuildAndOrdersTheirTreeItems()
        {
            LanguageManager languageManager = LanguageManagerTests.LoadFromLanguagesFolder();
            languageManager.SelectLanguage("cs-CZ");
            // No database: the main window builds the modules the same way when its login fails.
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, null, null, languageManager,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());

            Panel clientArea = new Panel();
            ModuleManager manager = new ModuleManager(infrastructure, clientArea);
            manager.LoadModules();

            // Every module class of the product library is found, started and gives its tree items
            // (the manager only logs a module that throws there, and its agenda is missing from the tree).
            List<string> missing = new List<string>();
            foreach (Type type in typeof(IDesignerModule).Assembly.GetExportedTypes())
            {
                if (!type.IsClass || type.IsAbstract || !typeof(IDesignerModule).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                IDesignerModule module = (IDesignerModule)Activator.CreateInstance(type);
                ModuleInfo info = manager.GetModuleInfo(module.ModuleUniqueID);
                if (info == null)
                {
                    missing.Add(type.FullName);
                    continue;
                }
                try
                {
                    info.Module.CreateTreeItems(new TreeItems());
                }
                catch (Exception exc)
                {
                    missing.Add(type.FullName + ": " + exc.Message);
                }
            }
            Assert.Empty(missing);
            Assert.NotNull(manager.GetModuleInfo(new Guid("{2691A3A4-0AF7-462b-9BC8-71919F7EB9AF}")));   // Categories

            TreeItems treeItems = manager.TreeItems;
            treeItems.SortItemsByRank();
            Assert.Contains(treeItems.Items, t => t.ModuleID == new Guid("{2691A3A4-0AF7-462b-9BC8-71919F7EB9AF}"));
            Assert.Contains(treeItems.Items, t => t.ModuleID == new Guid("{9A3C5E71-2B4D-4F60-8E1A-7C2D4B6F8E05}"));   // DashBoard
            // Items under the same parent come in rank order.
            Dictionary<int, int> position = new Dictionary<int, int>();
            Dictionary<int, int> lastRank = new Dictionary<int, int>();
            for (int i = 0; i < treeItems.Items.Count; i++)
            {
                TreeItemInfo item = treeItems.Items[i];
                int previous;
                if (lastRank.TryGetValue(item.ParentItemID, out previous))
                    Assert.True(previous <= item.Rank, item.ItemID + " comes after a sibling of higher rank");
                lastRank[item.ParentItemID] = item.Rank;
                position[item.ItemID] = i;
            }
            // A parent item is placed before its children, so the tree can hang them under it.
            foreach (TreeItemInfo item in treeItems.Items)
                if (item.ParentItemID != -1 && position.ContainsKey(item.ParentItemID))
                    Assert.True(position[item.ParentItemID] < position[item.ItemID], item.ItemID + " precedes its parent");

            // Choosing an agenda shows its module's control; the codebook container makes a new one each
            // time it is chosen, and that one takes the place of the one shown before.
            Guid codebooks = new Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}");
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("core", "ActivateModule", new object[] { codebooks, null });
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("core", "ActivateModule", new object[] { codebooks, null });
            Assert.Single(clientArea.Controls);
            Assert.Same(manager.GetModuleInfo(codebooks).Module.ClientInstance, clientArea.Controls[0]);
        }
    }
}
