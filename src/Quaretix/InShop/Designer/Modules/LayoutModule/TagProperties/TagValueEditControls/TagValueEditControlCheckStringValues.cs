/*
 * Edits a tag property whose value is a set of strings picked in a checked list. Setting
 * TagProperty computes the default value text for the current template set and fills the list from
 * PossibleValues, which prefers the template-specific list over the property's own. A bracketed
 * entry is not shown; it defines the value returned when nothing is checked. TagValue reads and
 * writes the checked items, and the Format handler replaces values with texts from PossibleTexts
 * at the same position. Set CurrentTemplateSet before TagProperty, because the TagProperty setter
 * reads it for both the default and the value list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;


namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
  /// <summary>
  /// Control pro editaci TAGu s danými hodnotami a zvláštním způsoben, ktery je dán ve tříde tagProperty
  /// </summary>
  public partial class TagValueEditControlCheckStringValues : UserControl, ITagValueEditControlEx
  {
    public TagValueEditControlCheckStringValues()
    {
      InitializeComponent();
      // Localized strings replace the field initializers; _emptyValue can be replaced again by a
      // bracketed entry in UpdateGUIData.
      _defItemCaption = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.DefaultByTemplates");
      _emptyValue = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.EmptyValue");
    }

    #region ITagValueEditControl Members
    /// <summary>
    /// When true, blank list entries show the template-default caption and SetDefault moves the
    /// selection to index 0.
    /// </summary>
    private bool _isDefaultItem = false;
    private string _defItemCaption = "default by templates";
    /// <summary>
    /// Text of the template default, or _emptyValueCaption when the property has no default; used
    /// only inside the default caption.
    /// </summary>
    private string _defValue = string.Empty;
    private string _emptyValue = "";
    private bool _isEmptyValue = false;
    private string _emptyValueCaption = "empty";



    /// <summary>
    /// Hodnota zobrazená v komponentě
    /// </summary>
    public object TagValue
    {
      get
      {
        // Always returns a string array built from the checked items' ToString.
        return getCheckedValues();
      }
      set
      {
        // A string array checks every matching item. Any other value is cast to string; a
        // non-string value becomes null, which only unchecks all.
        if (value is string[])
          setCheckedValues(value as string[]);
        else
          setCheckedValue(value as string);
      }

    }

    private string[] getCheckedValues()
    {
      List<string> checkedValues = new List<string>();
      for (int i = 0; i < cbValues.Items.Count; i++)
      {
        if (cbValues.GetItemChecked(i))
          checkedValues.Add(cbValues.Items[i].ToString());
      }
      // Example: values ["A","B","[none]"] with nothing checked return ["none"]; without a
      // bracketed entry the result is an empty array.
      if (checkedValues.Count == 0 && _isEmptyValue)
        checkedValues.Add(_emptyValue);
      return checkedValues.ToArray();
    }

    private void setCheckedValues(string[] values)
    {
      uncheckAll();
      for (int i = 0; i < values.Length; i++)
      {
        string value = values[i];
        // Values that are not in the list are skipped silently.
        int index = cbValues.Items.IndexOf(value);
        if (index != -1)
        {
          cbValues.SetItemChecked(index, true);
        }
      }
    }

    private void uncheckAll()
    {
      for (int i = 0; i < cbValues.Items.Count; i++)
      {
        cbValues.SetItemChecked(i, false);
      }
    }
    private void setCheckedValue(string value)
    {
      uncheckAll();
      // A null value leaves every item unchecked.
      int index = value != null ? cbValues.Items.IndexOf(value) : -1;
      if (index != -1)
      {
        cbValues.SetItemChecked(index, true);
      }
    }

    /// <summary>
    /// Uses the template's list only when a template set is given, it has an entry for this
    /// property, and that list is non-empty. Every read calls GetDefaultForTemplate again.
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
      set
      {
        tagProperty = value;

        if (tagProperty != null)
        {
          TemplateSet templateSet = this.CurrentTemplateSet;
          object oDefValue = tagProperty.GetDefaultValue(templateSet);
          if (oDefValue != null)
            _defValue = oDefValue.ToString();
          else
            _defValue = _emptyValueCaption;
        }
        // A null property just empties the list.
        if (tagProperty != null)
          UpdateGUIData();
        else
          cbValues.Items.Clear();
      }
    }

    private void UpdateGUIData()
    {
      cbValues.BeginUpdate();
      try
      {
        cbValues.Items.Clear();

        for (int i = 0; i <= PossibleValues.Count - 1; i++)
        {
          string s = PossibleValues[i].ToString();
          // Example: "[none]" sets _emptyValue to "none" and is not added as a checkbox; "[]"
          // gives an empty string.
          if (s.StartsWith("[") && s.EndsWith("]"))
          {
            // v této podobě je rerezentována 'empty' hodnota
            _isEmptyValue = true;
            _emptyValue = s.Substring(1);
            _emptyValue = _emptyValue.Substring(0, _emptyValue.Length - 1);
          }
          else
          {
            // Other entries appear only if the property allows their string form.
            if (tagProperty.IsAllowedValue(Convert.ToString(PossibleValues[i])))
            {
              cbValues.Items.Add(PossibleValues[i]);
            }
          }
        }
      }
      finally
      {
        // Repainting resumes even if filling the list throws.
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

    /// <summary>
    /// The flag is set first, and events are muted while the template default is applied, so
    /// handlers cannot reset it.
    /// </summary>
    public void SetDefault()
    {
      _IsDefault = true;
      eventDisabled = true;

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

    private void cbValues_SelectedIndexChanged(object sender, EventArgs e)
    {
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

    private void cbValues_Format(object sender, ListControlConvertEventArgs e)
    {
      if (PossibleTexts != null)
      {
        if (e.Value != null && !e.Value.Equals(string.Empty))
        {
          // Example: values ["L","R"] and texts ["Left","Right"] show "R" as "Right". An unknown
          // value, or a shorter text list, keeps the raw value.
          int index = PossibleValues.IndexOf(e.Value);
          if (index != -1 && PossibleTexts.Count > index)
            e.Value = PossibleTexts[index];
        }
        else
          if (_isDefaultItem)
          {
            // The blank entry shows the localized caption, used as a format string, with the
            // default's display text filled in.
            e.Value = string.Format(_defItemCaption, GetValueText(_defValue));
          }
      }
    }

    /// <summary>
    /// Maps to a display text only when both lists are non-empty and of equal length. The lookup
    /// uses value.ToString(), so only entries equal to that string match; otherwise the value's own
    /// text is returned.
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

    private void cbValues_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (!eventDisabled)
      {

      }

    }

  }
}
