/*
 * A drop-down for a tag property with a fixed list of values, filled from
 * tagProperty.PossibleValues in their given order. TagValue is the selected item, shown without
 * any custom formatting. IsDefault turns true after SetDefault and stays true until the user picks
 * another entry.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  /// <summary>
  /// Control pro editaci TAGu s danými hodnotami a zvláštním způsoben, ktery je dán ve tříde tagProperty
  /// </summary>
  public partial class TagValueEditControlIntegerValues : UserControl, ITagValueEditControl
  {
    public TagValueEditControlIntegerValues()
    {
      InitializeComponent();
    }

    #region ITagValueEditControl Members

    /// <summary>
    /// Hodnota zobrazená v komponentě
    /// </summary>
    public object TagValue
    {
      get
      {
        return cbValues.SelectedItem;
      }
      set
      {
        cbValues.SelectedItem = value;
      }
    }

    /// <summary>
    /// Popis TAGu, obsahuje všechny konstanty pro možné hodnoty
    /// </summary>
    private Quaretix.InShop.LayoutModule.TagProperties tagProperty;
    public Quaretix.InShop.LayoutModule.TagProperties TagProperty
    {
      get
      {
        return tagProperty;
      }
      set
      {
        tagProperty = value;
        UpdateGUIData();
      }
    }

    private void UpdateGUIData()
    {
      cbValues.BeginUpdate();
      try
      {
        cbValues.Items.Clear();
        // PossibleValues must be non-null; an empty list gives an empty drop-down.
        for (int i = 0; i <= tagProperty.PossibleValues.Count - 1; i++)
          cbValues.Items.Add(tagProperty.PossibleValues[i]);
      }
      finally
      {
        cbValues.EndUpdate();
      }
    }

    private bool _IsDefault = false;
    private bool eventDisabled = false;

    public bool IsDefault
    {
      get
      {
        return _IsDefault;
      }
    }

    public void SetDefault()
    {
      _IsDefault = true;
      // Muting events keeps the selection change caused by SetDefault from clearing the flag.
      eventDisabled = true;
      TagValue = tagProperty.DefaultValue;
      eventDisabled = false;
    }
    #endregion

    private void cbValues_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Only a user-driven change clears the default flag.
      if (!eventDisabled)
        _IsDefault = false;
    }
  }
}
