/*
 * Tests the designer's language manager against the Czech and English pack assemblies copied from
 * the test output folder. The tests cover finding both packs, selecting one by culture code,
 * looking texts up by table and key or by number, exporting a pack's tables, and relabelling a
 * window and its menu item when the language changes. Every test starts from
 * LoadFromLanguagesFolder, which gives each test its own copy of the packs, so no test sees
 * another test's selection.
 */
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Xunit;

namespace Tests.Designer
{
    public class LanguageManagerTests
    {
        // The language packs are built beside the tests; the manager finds them in a Languages folder.
        internal static LanguageManager LoadFromLanguagesFolder()
        {
            // A random folder name under the temp path keeps each call's copies apart, so two
            // tests never share a Languages folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Languages");
            Directory.CreateDirectory(folder);
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(folder, pack));
            LanguageManager manager = new LanguageManager();
            // The directory is set before LoadLanguages is called, so the load reads this folder
            // with exactly the two copied packs.
            manager.LanguageDirectory = folder;
            manager.LoadLanguages();
            return manager;
        }

        [Fact]
        public void FindsThePacksAndSelectsOneByItsCode()
        {
            LanguageManager manager = LoadFromLanguagesFolder();
            // Both copied packs must be found, no more and no fewer.
            Assert.Equal(2, manager.AvailableLanguages.Count);
            // The code is written in mixed case here, so the test requires selection to match
            // codes regardless of case; an unknown code further down returns false instead of
            // throwing.
            Assert.True(manager.SelectLanguage("CS-cz"));
            Assert.Equal("Czech", manager.SelectedLanguage.Instance.ENLanguageName);
            Assert.NotNull(manager.SelectedLanguage.LanguageFlag);
            Assert.False(manager.SelectLanguage("de-DE"));
        }

        [Fact]
        public void SelectedPackAnswersFromItsTextTables()
        {
            LanguageManager manager = LoadFromLanguagesFolder();
            manager.SelectLanguage("cs-CZ");
            // The lookup goes by table name and key.
            Assert.Equal("Vytvořit novou prodejnu", manager.GetString("wizards", "FirstRunWizard.BasicInformation.btnCreateNewInShop"));
            // A number with no text gives an empty string rather than an exception.
            Assert.Equal(string.Empty, manager.GetString(-1));
        }

        [Fact]
        public void ExportRunsAfterALookupOfAnUnknownTable()
        {
            LanguageManager manager = LoadFromLanguagesFolder();
            manager.SelectLanguage("cs-CZ");
            IInShopLanguage pack = manager.SelectedLanguage.Instance;
            // The failing lookup comes first on purpose, so the export below must still work after
            // it.
            Assert.ThrowsAny<System.Exception>(() => pack.GetString("NoSuchTable", "key"));
            string file = Path.GetTempFileName();
            pack.ExportAllTables(manager.SelectedLanguage.Assembly, file, "Czech", null, "English");
            // The exported file must contain at least the wizards table.
            Assert.Contains("tableName=\"wizards\"", File.ReadAllText(file));
        }

        // Read under the main window's keys, as a window named otherwise in the code would be.
        [Localisation(ControlName = "MainForm")]
        private class SampleWindow : Form
        {
            /// <summary>
            /// The item is not added to any strip or to the window's Controls. The test still
            /// expects it to be relabelled, so LocalizeControl has to reach it through this field.
            /// </summary>
            public ToolStripMenuItem miFile = new ToolStripMenuItem("miFile");
        }

        [Fact]
        public void LocalizesAControlFromThePackAndRelabelsItOnSwitch()
        {
            LanguageManager manager = LoadFromLanguagesFolder();
            using (SampleWindow window = new SampleWindow())
            {
                // The title is cleared first, so the title asserted below can only come from the
                // pack.
                window.Text = string.Empty;
                manager.SelectLanguage("cs-CZ");
                manager.LocalizeControl(window);
                Assert.Equal("Quaretix inShop Manager", window.Text);
                Assert.Equal("Soubor", window.miFile.Text);

                // LocalizeControl is called again after the switch, and the same menu item must
                // take the English text.
                manager.SelectLanguage("en-US");
                manager.LocalizeControl(window);
                Assert.Equal("File", window.miFile.Text);
            }
        }
    }
}
