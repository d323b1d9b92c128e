/*
 * Edits a free-text tag value in a single text box. The stored property is used only to supply
 * DefaultValue in SetDefault. IsDefault turns true after SetDefault and is cleared by any later
 * text change that is not muted.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  public partial class TagValueEditControlString : UserControl, ITagValueEditControl
  {
    public TagValueEditControlString()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Řídící prvek pro editaci dané hodnoty
    /// </summary>
    public object TagValue
    {
      get
      {
        return tbValue.Text;
      }
      set
      {
        // A non-string value throws InvalidCastException; null leaves the box empty.
        tbValue.Text = (string)value;
      }
    }

    /// <summary>
    /// Objekt ovlivňující práva pro editaci konrérního Tagu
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
      }
    }

    private void tbValue_Leave(object sender, EventArgs e)
    {
      // If trimming changes the text, TextChanged fires and clears IsDefault.
      tbValue.Text = tbValue.Text.Trim();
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
      // Events are muted so that setting the default text does not immediately clear the flag.
      eventDisabled = true;
      TagValue = tagProperty.DefaultValue;
      eventDisabled = false;
    }

    private void tbValue_TextChanged(object sender, EventArgs e)
    {
      if (!eventDisabled)
        _IsDefault = false;
    }
  }

}
