/*
 * A drop-down for a tag property holding an enum-like value. It lists either the property's
 * explicit PossibleValues or, when these are missing, every member of the enum in
 * tagProperty.Type. Display text comes from InstanceInfo.Instance.GetTagValueEnum. IsDefault turns
 * true after SetDefault and stays true until the user picks another entry.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  /// <summary>
  /// Control pro editaci TAGu s danými hodnotami a zvláštním způsoben, ktery je dán ve tříde tagProperty
  /// </summary>
  public partial class TagValueEditControlEnumValues : UserControl, ITagValueEditControl
  {
    public TagValueEditControlEnumValues()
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
        // Assigning a property rebuilds the list at once, so the value must not be null.
        UpdateGUIData();
      }
    }

    private void UpdateGUIData()
    {
      cbValues.BeginUpdate();
      try
      {
        cbValues.Items.Clear();
        // With no explicit values, tagProperty.Type must be an enum type, or Enum.GetValues
        // throws.
        if (tagProperty.PossibleValues == null || tagProperty.PossibleValues.Count == 0)
        {
          foreach (object enumItem in Enum.GetValues(tagProperty.Type))
            cbValues.Items.Add(enumItem);
        }
        else
        {
          for (int i = 0; i <= tagProperty.PossibleValues.Count - 1; i++)
            cbValues.Items.Add(tagProperty.PossibleValues[i]);
        }
      }
      finally
      {
        cbValues.EndUpdate();
      }
    }

    private void cbValues_Format(object sender, ListControlConvertEventArgs e)
    {
      // Every item's display text is delegated to the designer instance.
      e.Value = InstanceInfo.Instance.GetTagValueEnum(e.ListItem);
    }

    private bool _IsDefault = false;
    private bool eventDisabled = false;

    private void cbValues_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!eventDisabled)
        _IsDefault = false;
    }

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
      // Events are muted while the default is selected, so the change handler does not immediately
      // clear IsDefault.
      eventDisabled = true;
      TagValue = tagProperty.DefaultValue;
      eventDisabled = false;
    }
    #endregion
  }
}
