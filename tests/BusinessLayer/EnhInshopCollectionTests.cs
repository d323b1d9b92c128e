using Quaretix.InShop.Modules;
using Xunit;

namespace Tests.BusinessLayer
{
    /// <summary>
    /// Tags read the selection of a typed collection (for example SelectedProductPart's
    /// GoogleCustomLabels) through IIsSelectedInColl while walking its records.
    /// </summary>
    public class EnhInshopCollectionTests
    {
        [Fact]
        public void SelectionOfATypedCollectionIsSeenThroughTheSelectionInterface()
        {
            EnhInshopCollection<string> labels = new EnhInshopCollection<string>(new[] { "red", "blue", "green" });
            IIsSelectedInColl selection = labels;

            // By value: the selected item is a wrapper of its own, equal only in its inner value.
            labels.SelectedGValue = new BasicInshopItem<string>("blue");
            labels.RecNo = 0;
            Assert.False(selection.CurrentRecIsSelected);
            labels.RecNo = 1;
            Assert.True(selection.CurrentRecIsSelected);

            // By index, set on the typed variable.
            labels.SelectedGValue = null;
            labels.SelectedIndex = 2;
            Assert.Equal(2, selection.SelectedIndex);
            labels.RecNo = 2;
            Assert.True(selection.CurrentRecIsSelected);
        }
    }
}
