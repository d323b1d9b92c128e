using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Xunit;

namespace Tests.Designer
{
    public class LanguagePackTextsTests
    {
        // The agenda tree and the module menus read their texts from the selected pack, by number and by key.
        [Fact]
        public void EveryTreeItemAndMenuItemOfTheModulesHasItsTextInBothPacks()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Languages");
            Directory.CreateDirectory(folder);
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(folder, pack));
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = folder;
            languageManager.LoadLanguages();
            languageManager.SelectLanguage("cs-CZ");
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, null, null, languageManager,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            manager.LoadModules();

            List<IDesignerModule> modules = new List<IDesignerModule>();
            foreach (Type type in typeof(IDesignerModule).Assembly.GetExportedTypes())
                if (type.IsClass && !type.IsAbstract && typeof(IDesignerModule).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    ModuleInfo info = manager.GetModuleInfo(((IDesignerModule)Activator.CreateInstance(type)).ModuleUniqueID);
                    if (info != null)
                        modules.Add(info.Module);
                }

            foreach (string language in new[] { "cs-CZ", "en-US" })
            {
                Assert.True(languageManager.SelectLanguage(language));
                List<string> empty = new List<string>();
                int treeCount = 0, menuCount = 0;
                foreach (IDesignerModule module in modules)
                {
                    TreeItems treeItems = new TreeItems();
                    module.CreateTreeItems(treeItems);
                    foreach (TreeItemInfo item in treeItems.Items)
                    {
                        treeCount++;
                        if (string.IsNullOrEmpty(item.Text) || string.IsNullOrEmpty(item.Tooltip))
                            empty.Add(language + " tree " + module.ModuleName + " " + item.ItemID);
                    }
                    MenuItems menuItems = new MenuItems();
                    module.CreateMenuItems(menuItems);
                    foreach (MenuItemInfo item in menuItems.Items)
                    {
                        menuCount++;
                        if (string.IsNullOrEmpty(item.MenuItem.Text))
                            empty.Add(language + " menu " + module.ModuleName + " " + item.ItemID);
                    }
                }
                Assert.True(treeCount > 30 && menuCount > 0);
                Assert.Empty(empty);
            }
            Assert.Equal("Products", languageManager.GetString("ProductsModule.AgendTreeItem1.Text"));
        }
    }
}
