/*
 * Checks that the agenda tree items and module menu items built by ModuleManager get texts from
 * both language packs. It also checks that the shared data exchange strip and the service status
 * panel take their captions from the selected pack and change them when the language switches.
 * Both tests build a DesignerInfrastructure in which only the language manager, paths, utilities
 * and help provider are set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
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
            // The packs come from the same per-test folder helper as the language manager tests.
            LanguageManager languageManager = LanguageManagerTests.LoadFromLanguagesFolder();
            languageManager.SelectLanguage("cs-CZ");
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, null, null, languageManager,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            // Loading the modules fills the manager's tree and menu item lists.
            manager.LoadModules();

            // As the main window does on a language switch: the tree and the menus are asked for again.
            List<string> menuTexts = new List<string>();
            // menuTexts collects texts across both languages, so the checks after the loop can
            // find one text from each pack.
            foreach (string language in new[] { "cs-CZ", "en-US" })
            {
                // SelectLanguage returns false for an unknown code, so a missing pack stops the
                // test here.
                Assert.True(languageManager.SelectLanguage(language));
                // Both lists are rebuilt after the selection, so their texts come from the newly
                // selected pack.
                manager.RecreateTreeItems();
                manager.RecreateMenuItems();
                // The list is rebuilt for each language, so a failure lists only the gaps of the
                // pack being checked, each named by language, kind, module and item.
                List<string> empty = new List<string>();
                // A tree item needs both a text and a tooltip; a menu item needs only its text.
                foreach (TreeItemInfo item in manager.TreeItems.Items)
                    if (string.IsNullOrEmpty(item.Text) || string.IsNullOrEmpty(item.Tooltip))
                        empty.Add(language + " tree " + item.ModuleID + " " + item.ItemID);
                foreach (MenuItemInfo item in manager.MenuItems.Items)
                    if (string.IsNullOrEmpty(item.MenuItem.Text))
                        empty.Add(language + " menu " + item.ModuleID + " " + item.ItemID);
                    else
                        menuTexts.Add(item.MenuItem.Text);
                // The counts keep an empty or nearly empty list from passing the emptiness check
                // with nothing to check.
                Assert.True(manager.TreeItems.Items.Count > 30 && manager.MenuItems.Items.Count > 0);
                Assert.Empty(empty);
            }
            // Found only because the texts of the Czech pass were kept.
            Assert.Contains("Automatické seskupování...", menuTexts);
            Assert.Contains("Automatic grouping...", menuTexts);
            // The loop ended on en-US, so this key-only lookup answers from the English pack.
            Assert.Equal("Products", languageManager.GetString("ProductsModule.AgendTreeItem1.Text"));
        }

        // The agendas' data exchange strip and service status panel read the pack, again after a switch.
        [Fact]
        public void SharedAgendaComponentsReadThePackAndFollowASwitch()
        {
            LanguageManager languageManager = LanguageManagerTests.LoadFromLanguagesFolder();
            languageManager.SelectLanguage("cs-CZ");
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, null, null, languageManager,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());
            // The panel is given an address, a service name and the infrastructure; both
            // components are disposed at the end of the using blocks.
            using (DataExchangeStrip strip = new DataExchangeStrip())
            using (MSServiceStatusPanel panel = new MSServiceStatusPanel("127.0.0.1", "SMSSender", infrastructure))
            {
                // The infrastructure is assigned before LoadStrips is called.
                strip.Infrastructure = infrastructure;
                DataExchangeStrip.SyncStructure structure = new DataExchangeStrip.SyncStructure();
                // Two options are set, so two drop-down items are expected, with upload first and
                // download second.
                structure.UploadChanges = structure.DownloadAll = true;
                strip.LoadStrips(structure);
                Assert.Equal("Synchronizace dat", strip.Text);
                // Controls[1] is the panel's second child, so this check depends on the order in
                // which the panel adds its controls.
                Assert.Equal("Zjistit stav", panel.Controls[1].Text);

                // No relabel call follows the switch, so the strip and the panel must update
                // themselves when the language manager changes its selection.
                languageManager.SelectLanguage("en-US");
                Assert.Equal("Data synchronization", strip.Text);
                // Both items are compared at once, in their order in the drop-down.
                Assert.Equal(new[] { "Send changes to the server", "Download all from the server" },
                    new[] { strip.DropDownItems[0].Text, strip.DropDownItems[1].Text });
                Assert.Equal("Check status", panel.Controls[1].Text);
            }
        }
    }
}
