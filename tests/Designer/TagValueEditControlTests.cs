using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls;
using Quaretix.InShop.LayoutModule;
using Xunit;

namespace Tests.Designer
{
    public class TagValueEditControlTests
    {
        // Tag properties built in memory (no BusinessCore: nothing is loaded or saved). Their value
        // rows (TagProperties.TagValue) and so the TagValueEdit dialog itself need a logged-in core.
        private static TagProperties Property(string type, object defaultValue, string possibleValues)
        {
            TagProperties property = new TagProperties(null);
            property.Name = "Columns";
            property.strType = type;
            property.strPossibleValues = possibleValues;
            property.DefaultValue = defaultValue;
            return property;
        }

        // As TagValueEdit does for a property without a value: the editor gets the property, shows
        // its default and marks it; a choice of the user comes back in the property's type, clears
        // the mark, and is what the module stores in the tag's value row.
        [Fact]
        public void EditorsShowTheDefaultAndHandBackTheChosenValue()
        {
            using (Form form = new Form())
            {
                TagProperties columns = Property("System.Int32", 2, "1=One;2=Two;3=Three");
                TagValueEditControlIntegerValues list = new TagValueEditControlIntegerValues();
                TagProperties title = Property("System.String", "Offers", "");
                TagValueEditControlString text = new TagValueEditControlString();
                form.Controls.Add(list);
                form.Controls.Add(text);
                form.Show();

                list.TagProperty = columns;
                list.SetDefault();
                ComboBox choices = list.Controls.OfType<ComboBox>().Single();
                Assert.Equal(new object[] { 1, 2, 3 }, choices.Items.Cast<object>().ToArray());
                Assert.Equal(2, list.TagValue);
                Assert.True(list.IsDefault);
                choices.SelectedIndex = 2;
                Assert.Equal(3, list.TagValue);
                Assert.False(list.IsDefault);

                text.TagProperty = title;
                text.SetDefault();
                TextBox box = text.Controls.OfType<TextBox>().Single();
                Assert.Equal("Offers", box.Text);
                Assert.True(text.IsDefault);
                box.Text = "New offers";
                Assert.Equal("New offers", text.TagValue);
                Assert.False(text.IsDefault);

                // The module writes the value into the tag's value row, which keeps it as invariant
                // text; opened again, the editor shows the stored value.
                TagPropertiesValues stored = new TagPropertiesValues(null);
                stored.Value = list.TagValue;
                Assert.Equal("3", stored.strValue);
                list.TagValue = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToSystemType(stored.Value, columns.Type);
                Assert.Equal(2, choices.SelectedIndex);
            }
        }
    }
}
