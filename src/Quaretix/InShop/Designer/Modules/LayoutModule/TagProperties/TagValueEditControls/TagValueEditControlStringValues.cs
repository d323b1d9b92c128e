using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;


namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  /// <summary>
  /// Control pro editaci TAGu s danými hodnotami a zvláštním způsoben, ktery je dán ve tříde tagProperty
  /// </summary>
  public partial class TagValueEditControlStringValues : UserControl, ITagValueEditControlEx
  {
    public TagValueEditControlStringValues()
    {
      InitializeComponent();
      _defItemCaption = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.DefaultByTemplates");
      _emptyValue = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.EmptyValue");
    }

    #region ITagValueEditControl Members
    private bool _isDefaultItem = false;
    private string _defItemCaption = "default by templates";
    private string _defValue = string.Empty;
    private string _emptyValue = "empty";

    /// <summary>
    /// Hodnota zobrazená v komponentě
    /// </summary>
    public object TagValue
    {
      // With the template default item present, list position 0 is the blank entry, so positions
      // are shifted by one. The selected item itself is returned. Index 0
      // returns null, meaning the template default applies.
      get
      {
        if (_isDefaultItem)
        {
          //pokud je to POLOŽKA DEFAULT U SABLON , pokud je nasteaven index 0, pak se pouzije DEFAULTNI hodnota
          if (cbValues.SelectedIndex > 0)
            return cbValues.SelectedItem;
          else
            return null;
        }
        else
          return cbValues.SelectedItem;
      }
      // When the tag has no value of its own and the default item exists, the blank entry is
      // selected whatever value is given.
      set
      {
        if (tagProperty.TagValue != null || !_isDefaultItem)
          cbValues.SelectedItem = value;
        else
          cbValues.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// The template's list wins only when it is non-empty. It is re-evaluated on every access, so
    /// it follows CurrentTemplateSet.
    /// </summary>
    internal List<object> PossibleValues
    {
      get
      {
        if (this._templateSet != null)
        {
          TagPropertiesDefValueForTemplate tagProperyTemplate = tagProperty.GetDefaultForTemplate(_templateSet);
          if (tagProperyTemplate != null)
          {
            if (tagProperyTemplate.PossibleValues != null && tagProperyTemplate.PossibleValues.Count > 0)
              return tagProperyTemplate.PossibleValues;
          }
        }
        return TagProperty.PossibleValues;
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
      // CurrentTemplateSet must be set before this property, because the default text and the list
      // are computed here from it.
      set
      {
        tagProperty = value;

        if (tagProperty != null)
        {
          TemplateSet templateSet = this.CurrentTemplateSet;
          object oDefValue = tagProperty.GetDefaultValue(templateSet);
          // A null default is shown with the localized empty-value text.
          if (oDefValue != null)
            _defValue = oDefValue.ToString();
          else
            _defValue = _emptyValue;
        }
        if (tagProperty != null)
          UpdateGUIData();
        else
          cbValues.Items.Clear();
      }
    }

    /// <summary>
    /// Sets _isDefaultItem, which the TagValue getter, the setter and Format depend on. It must run
    /// before TagValue is used.
    /// </summary>
    private void UpdateGUIData()
    {
      cbValues.BeginUpdate();
      try
      {
        cbValues.Items.Clear();

        //tato polozka reprezentuje prvek, kde pouziji hodnotu nastavenou v sablone
        if (tagProperty.DefaultValuesForTemplates.Count > 0)
        {
          //oznacim, ze jde o polozku typuDEFAULT, takovou polozku je navic potreba zvlast osetroit
          //v getteru a setteru hodnoty
          _isDefaultItem = true;
          // An empty string marks the template default entry. SelectedIndexChanged and Format
          // recognise it by that value.
          cbValues.Items.Add(string.Empty);
        }
        else
          _isDefaultItem = false;


        for (int i = 0; i <= PossibleValues.Count - 1; i++)
        {
          //pokud jsme v nastaven8 sablone, zobrazuji se POUZE prvky, ktere na dane urovni povolujeme
          if (tagProperty.IsAllowedValue(Convert.ToString(PossibleValues[i])))
            cbValues.Items.Add(PossibleValues[i]);
        }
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
      eventDisabled = true;

      // The default value is assigned first. Where the blank entry exists, it is then selected
      // instead, so the default is shown as "default by templates".
      TagValue = tagProperty.GetDefaultValue(this._templateSet);
      if (this._isDefaultItem)
        this.cbValues.SelectedIndex = 0;

      eventDisabled = false;
    }

    #endregion
    #region ITagValueEditControlEx Members

    private TemplateSet _templateSet;
    public TemplateSet CurrentTemplateSet
    {
      get { return _templateSet; }
      set
      {
        _templateSet = value;
      }
    }
    #endregion

    /// <summary>
    /// Choosing the blank entry, or nothing, marks the value as default. Any other choice clears
    /// the mark.
    /// </summary>
    private void cbValues_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!eventDisabled)
      {
        //znamena, že uživatel klikl na DEFAULT BY TEMPLATE a ukazu ho tam. Je potreba
        //v GUI najit hodnotu, ktera je prislusna
        if (_isDefaultItem && (cbValues.SelectedItem == null || ((cbValues.SelectedItem is string) && ((string)cbValues.SelectedItem == string.Empty))))
          _IsDefault = true;
        else
          _IsDefault = false;
      }
    }

    internal List<string> PossibleTexts
    {
      get
      {
        if (this._templateSet != null)
        {
          TagPropertiesDefValueForTemplate tagProperyTemplate = tagProperty.GetDefaultForTemplate(_templateSet);
          if (tagProperyTemplate != null)
          {
            if (tagProperyTemplate.PossibleTexts != null && tagProperyTemplate.PossibleTexts.Count > 0)
              return tagProperyTemplate.PossibleTexts;
          }
        }
        return TagProperty.PossibleTexts;
      }
    }

    /// <summary>
    /// Items are shown by their text at the same position in PossibleTexts. The blank entry shows
    /// the localized caption, used as a format string with the default value's text as {0}.
    /// </summary>
    private void cbValues_Format(object sender, ListControlConvertEventArgs e)
    {
      if (PossibleTexts != null)
      {
        if (e.Value != null && !e.Value.Equals(string.Empty))
        {
          int index = PossibleValues.IndexOf(e.Value);
          if (PossibleTexts.Count > index)
            e.Value = PossibleTexts[index];
        }
        else
          if (_isDefaultItem)
          {
            e.Value = string.Format(_defItemCaption, GetValueText(_defValue));
          }
      }
    }

    /// <summary>
    /// Translates only when PossibleValues and PossibleTexts have equal lengths. The match is on
    /// ToString, so only string items can match. Otherwise the raw text is returned.
    /// </summary>
    private string GetValueText(object value)
    {
      if (value != null)
      {
        if (this.PossibleValues != null && this.PossibleTexts != null)
        {
          if (this.PossibleTexts.Count > 0)
          {
            if (this.PossibleValues.Count == this.PossibleTexts.Count)
            {
              int index = this.PossibleValues.IndexOf(value.ToString());
              if (index != -1)
                return this.PossibleTexts[index];
            }
          }
        }
        return value.ToString();
      }
      else
        return string.Empty;
    }
  }
}
