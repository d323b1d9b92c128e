/*
 * Wizard page that decides which records an export takes: all of them, those matching a saved user
 * filter of the module, or the records the caller marked. LoadConfig restores the choice from
 * ExportData and, unless the export's XML schema is bound, loads the module's filters through a
 * FilterManager it keeps in the infrastructure's shared object table. The selection, edit and add
 * handlers fetch that same manager back from the table. ValidateForm requires a filter when
 * filtering is chosen, and FillData then writes the chosen filter, a copy filled with the typed
 * value, or a filter of marked ids into ExportData.ExportFilter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.UserFilters;
using System.Xml;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public partial class UserExportFilters : UserControl,IWizzardItem
  {
    /// <summary>
    /// Set by LoadConfig; FillData and the button handlers read it, so they depend on LoadConfig
    /// having run.
    /// </summary>
    private ExportData _data = null;

    public UserExportFilters()
    {
      InitializeComponent();
    }

    #region IWizzardItem Members

    bool IWizzardItem.ValidateForm()
    {
      bool result = true;
      if (rbWithFilters.Checked)
      {
        // With filtering chosen a filter must be picked; the other two options always pass.
        result = cbfilters.SelectedIndex > -1;
      }
      if (result)
        ((IWizzardItem)this).FillData();
      return result;
    }

    void IWizzardItem.LoadConfig(IExchangeData ExchangeData)
    {
      _data = (ExportData)ExchangeData;
      UpdateTexts();

      // For a bound schema the filter option is disabled, all records are forced and the filter
      // list is not loaded.
      bool isbind = IsBind();

      if (!isbind)
      {
        rbWithFilters.Enabled = true;
        // A stored filter that carries SelectedIDs is a marked-records filter, so it falls back to
        // all records here; the rbExportSelected check below may then switch it to the marked
        // option.
        rbWithFilters.Checked = _data.ExportFilter != null;
        // A stored filter that carries SelectedIDs is a "marked records" filter rather than a user
        // filter, so it falls back to "all records" here. The rbExportSelected check below may
        // then switch it to the marked option.
        rbWithoutFilters.Checked = (_data.ExportFilter == null || (_data.ExportFilter.SelectedIDs != null));
        // The marked option is offered only when the caller passed marked ids.
        rbExportSelected.Visible = !(_data.SelectedIDs == null);
        LoadFilters();
      }
      else
      {
        rbWithFilters.Enabled = false;
        rbWithoutFilters.Checked = true;
      }

      if (rbExportSelected.Visible)
      {
        rbExportSelected.Text = InstanceInfo.Infrastructure.LanguageManager.FormatCountString
          (InstanceInfo.Infrastructure.LanguageManager.GetString(this, "rbExportSelectedWithCount"),
          _data.SelectedIDs.Count);
        // Checked only for a stored marked-ids filter; checking it clears the all-records option
        // set above, as radio buttons in one container exclude each other.
        rbExportSelected.Checked = (_data.ExportFilter != null && _data.ExportFilter.SelectedIDs != null);
      }
    }

    private bool IsBind()
    {
      // Reads the first child of the document's root element and passes its name with the schema
      // to ExchConfig to get the Bind flag; a schema without such a node counts as not bound.
      XmlNode n = _data.ExportXmlSchema.SelectSingleNode("/*/*");
      if (n != null)
      {
        ExchConfig x = new ExchConfig(_data.ExportXmlSchema, n.Name);
        return x.Bind;
      }
      return false;
    }

    private void LoadFilters()
    {
      cbfilters.BeginUpdate();
      try
      {
        cbfilters.Items.Clear();
        FilterManager fm = new FilterManager(InstanceInfo.Infrastructure);
        // Stores this manager in the shared object table, where getSelectedFilter and the button
        // handlers find it; each reload replaces it.
        InstanceInfo.Infrastructure.SetObjectToHashtable(DesignerInfrastructure.ObjectIdentifier.ExchFilterManagerObject, fm);
        eFilterValue.Text = string.Empty;

        // Only filters of the export's module are listed; ModuleGuid must be a valid GUID string
        // or the Guid constructor throws.
        List<Filter> fs = fm.GetAllFilters(new Guid(_data.ModuleGuid));
        cbfilters.Items.AddRange(fs.ToArray());
        cbfilters.SelectedIndex = -1;
        if (_data.ExportFilter != null)
        {
          // Reselects the stored filter by ID rather than by reference, as the list holds freshly
          // loaded objects; with no match nothing is selected.
          for (int i = 0; i < cbfilters.Items.Count; i++)
          {
            if ((cbfilters.Items[i] as Filter).ID == _data.ExportFilter.ID)
            {
              cbfilters.SelectedIndex = i;
              break;
            }
          }

          Filter fi = getSelectedFilter();
          if (fi != null && fi.NeedValue)
          {
            // The stored value is shown again only for filters that take a value and only when one
            // was stored.
            if (_data.ExportFilter.ExternalValue != null)
            {
              eFilterValue.Text = _data.ExportFilter.ExternalValue.ToString();
            }
          }
        }
      }
      finally
      {
        cbfilters.EndUpdate();
      }
    }

    /// <summary>
    /// Returns the manager's filter for the selected item's ID, or null when nothing is selected.
    /// </summary>
    private Filter getSelectedFilter()
    {
      
      if (cbfilters.SelectedIndex == -1)
        return null;

      FilterManager fm = (FilterManager)InstanceInfo.Infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.ExchFilterManagerObject);
      return fm.GetFilter((cbfilters.SelectedItem as Filter).ID);
    }

    void IWizzardItem.FillData()
    {
      if (rbWithFilters.Checked && cbfilters.SelectedItem != null)
      {
        Filter fi = getSelectedFilter();

        // A filter that needs a value is copied and the typed text set into the copy's conditions,
        // so the manager's filter stays unchanged; the text is used as typed, even when empty.
        if (fi.NeedValue)
        {
          Filter fi2 = new Filter();
          fi.CopyTo(fi2);
          fi2.SetValueInConditions(eFilterValue.Text, true);
          _data.ExportFilter = fi2;
        }
        else
          _data.ExportFilter = fi;
      }
      else
        _data.ExportFilter = null;

      // Runs after the filter branch, so the marked option replaces any filter chosen above with
      // one that carries only the marked ids.
      if (rbExportSelected.Checked && (rbExportSelected.Visible) && (_data.SelectedIDs != null))
      {
        Filter fi3 = new Filter();
        fi3.SelectedIDs = _data.SelectedIDs.ToArray();
        _data.ExportFilter = fi3;
      }
    }

    bool IWizzardItem.CancelAction()
    {
      return true;
    }

    #endregion

    private void btnEditFilter_Click(object sender, EventArgs e)
    {
      Filter f = cbfilters.SelectedItem as Filter;
      FilterManager fm = (FilterManager)InstanceInfo.Infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.ExchFilterManagerObject);
      f = fm.GetFilter(f.ID);
      // Only when the editor confirms is the filter saved and the list reloaded.
      if (FilterEditHelper.EditFilter(InstanceInfo.Infrastructure, new Guid(_data.ModuleGuid), f))
      {
        Cursor.Current = Cursors.WaitCursor;
        try
        {
          fm.SaveFilter(f);
        }        
        finally
        {
          Cursor.Current = Cursors.Default;
        }

        LoadFilters();

        // LoadFilters rebuilds the items from fresh objects and reselects the stored export
        // filter, so the edited filter is found again by ID and selected instead.
        foreach (Filter ac in cbfilters.Items)
        {
          if (ac.ID == f.ID)
          {
            cbfilters.SelectedItem = ac;
            break;
          }
        }
      }
    }

    private void rbWithFilters_CheckedChanged(object sender, EventArgs e)
    {
      gbFilter.Enabled = rbWithFilters.Checked;
      // The value controls sit inside gbFilter, so they are also disabled whenever the group is.
      Filter fi = getSelectedFilter();
      bool v = false;
      if (fi != null)
      {
        v = fi.NeedValue;
      }
      lblFilterValue.Enabled = v;
      eFilterValue.Enabled = v;
    }

    private void UpdateTexts()
    {
      gbFilter.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2673);
      rbWithFilters.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2672);
      rbWithoutFilters.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2671);
      rbExportSelected.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, "rbExportSelected");
      toolTip1.SetToolTip(btnAddFilter, InstanceInfo.Infrastructure.LanguageManager.GetString(2675));
      toolTip1.SetToolTip(btnEditFilter, InstanceInfo.Infrastructure.LanguageManager.GetString(2674));
      toolTip1.SetToolTip(rbExportSelected, InstanceInfo.Infrastructure.LanguageManager.GetString(this, "rbExportSelected.ToolTip"));
      lblFilterValue.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, "lblFilterValue");
    }

    private void cbfilters_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Editing needs a selected filter.
      btnEditFilter.Enabled = cbfilters.SelectedIndex > -1;

      bool v = false;
      Filter fi = getSelectedFilter();
      if (fi != null)
      {
        // The value box shows the filter's hint as its tooltip only for filters that take a value.
        v = fi.NeedValue;
        if (v)
          toolTip1.SetToolTip(eFilterValue, fi.ToolTip);
      }
      lblFilterValue.Enabled = v;
      eFilterValue.Enabled = v;
    }

    private void btnAddFilter_Click(object sender, EventArgs e)
    {
      // Reloads first so the index of the new filter is computed from the current filters of the
      // module.
      LoadFilters();
      
      List<Filter> filters = new List<Filter>();

      foreach (object value in cbfilters.Items)
      {
        Filter f = (Filter)value;
        filters.Add(f);
      }

      int i = FilterManager.GetIndexOfNewFilter(filters, InstanceInfo.Infrastructure);

      Filter ac = FilterEditHelper.CreateFilter(InstanceInfo.Infrastructure, new Guid(_data.ModuleGuid), i);
      // When CreateFilter returns null, the list stays as just reloaded.
      if (ac != null)
      {
        FilterManager fm = (FilterManager)InstanceInfo.Infrastructure.GetObjectFromHashtable
          (DesignerInfrastructure.ObjectIdentifier.ExchFilterManagerObject);
        Cursor.Current = Cursors.WaitCursor;

        // The reload picks up the created filter, which is then selected by its ID.
        LoadFilters();

        foreach (object value in cbfilters.Items)
        {
          Filter f = (Filter)value;
          if (f.ID == ac.ID)
          {
            cbfilters.SelectedItem = f;
            break;
          }
        }
      }
    }

    private void cbfilters_Format(object sender, ListControlConvertEventArgs e)
    {
      // Filters are shown by Name.
      e.Value = (e.ListItem as Filter).Name;
    }
  }
}
