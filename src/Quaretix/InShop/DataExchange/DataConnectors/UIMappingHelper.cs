/*
 * Moves mapping data between saved mapping strings and a WinForms DataGridView. In that grid,
 * column 0 holds the local item, column 1 holds the chosen external value or values, and any
 * further columns hold parameters. BuildDataGridViewRow parses the saved strings through
 * DataConnectorManager.ParseMapping, keys them by InShopCode and fills one row per item.
 * GetMappingValues reads the rows back into strings shaped itemID@externalCode@params. The
 * context-menu helpers add menu items whose Tag is a DatabaseRow. Clicking one writes that row
 * into column 1 of the current row, or appends it to a DataGridViewContextMenuItemList when
 * several values are allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
  public class UIMappingHelper
  {
    /// <summary>
    /// Supplies the display text for an item; BuildDataGridViewRow stores it in the ItemObject
    /// shown in column 0.
    /// </summary>
    public delegate string GetString(ISObjectBase o);

    /// <summary>
    /// Joins several external codes inside one mapping and is also used to split them again. The
    /// field is static and not readonly, so assigning it changes both how codes are written and how
    /// they are read.
    /// </summary>
    public static string MULTIPLE_MAPPING_SEPARATOR = "||";
    /// <summary>
    /// Placed between an item code and a suffix by CreateDBRSuffixCollection.
    /// </summary>
    public static string SUFFIX_MAPPING_SEPARATOR = "$";

    /// <summary>
    /// Returns a new list in which each external code ends with suffSeparator plus suffCode, unless
    /// it already contains suffSeparator. With "$" and "y", the code "A||B$x" becomes "A$y||B$x".
    /// Every entry is parsed and rebuilt, so entries with an empty external code are still
    /// re-serialized unchanged. A null list gives an empty result.
    /// </summary>
    public static List<string> TryAddSuffixToExternalCode(List<string> mapping, string suffSeparator, string suffCode)
    {
      List<string> result = new List<string>();
      if (mapping != null)
      {
        foreach (string map in mapping)
        {
          Mapping mp = DataConnectorManager.ParseMapping(map);
          if (!String.IsNullOrEmpty(mp.ExternalCode))
          {
            // Each part of a multi-code value is suffixed on its own, rather than only the end of
            // the whole string.
            if (mp.ExternalCode.IndexOf(MULTIPLE_MAPPING_SEPARATOR) != -1)
            {
              string[] mappings = mp.ExternalCode.Split(new string[] { MULTIPLE_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
              // The code is rebuilt from empty, and the separator goes in only before the second
              // and later parts.
              mp.ExternalCode = string.Empty;
              foreach (string s in mappings)
              {
                if (!string.IsNullOrEmpty(mp.ExternalCode))
                {
                  mp.ExternalCode += MULTIPLE_MAPPING_SEPARATOR;
                }
                if (!string.IsNullOrEmpty(s))
                {
                  if (s.IndexOf(suffSeparator) == -1)
                  {
                    mp.ExternalCode = mp.ExternalCode + s + suffSeparator + suffCode;
                  }
                  else {
                    mp.ExternalCode += s;
                  }
                }
              }
            }
            else
            {
              if (mp.ExternalCode.IndexOf(suffSeparator) == -1)
              {
                mp.ExternalCode = mp.ExternalCode + suffSeparator + suffCode;
              }
            }
          }
          // The overload taking a Mapping turns the edited mapping back into its string form.
          result.Add(DataConnectorManager.ParseMapping(mp));
        }
      }
      return result;
    }

    /// <summary>
    /// Treats the item in column 0 as an ISObjectBase, so its UniqueID becomes the key.
    /// </summary>
    public static List<string> GetMappingValues(DataGridView dataGrid)
    {
      return GetMappingValues(dataGrid, typeof(ISObjectBase));
    }

    /// <summary>
    /// Builds one string per grid row: the item ID, then "@", the external code, "@", then
    /// parameters as name:value joined by "#". A row for item "P1" whose column 1 lists rows with
    /// IDs "A" and "B", plus one column tagged "qty" showing "5", gives "P1@A||B@qty:5". Cell 0
    /// must hold an ItemObject, or the casts throw.
    /// </summary>
    public static List<string> GetMappingValues(DataGridView dataGrid, Type ItemType)
    {
      List<string> result = new List<string>();
      // Declared outside the loop, but every row assigns it before it is used.
      string externalCode = null;
      foreach (DataGridViewRow row in dataGrid.Rows)
      {
        StringBuilder builder = new StringBuilder();
        string itemID;
        if (ItemType == typeof(DatabaseRow))
        {
          itemID = ((DatabaseRow)((ItemObject)row.Cells[0].Value).Item).ID;
        }
        else
        {
          itemID = ((ISObjectBase)((ItemObject)row.Cells[0].Value).Item).UniqueID;
        }
        DataGridViewCell cell = row.Cells[1];
        if (cell.Value is DataGridViewContextMenuItemList<Object>)
        {
          externalCode = String.Empty;
          // Null entries become empty strings and are skipped, so no doubled separator appears.
          foreach (Object obj in cell.Value as DataGridViewContextMenuItemList<Object>)
          {
            string value = null;
            if (obj is DatabaseRow) value = ((DatabaseRow)obj).ID;
            else value = obj != null ? obj.ToString() : string.Empty;
            if (!String.IsNullOrEmpty(value))
            {
              if (!String.IsNullOrEmpty(externalCode))
              {
                externalCode += MULTIPLE_MAPPING_SEPARATOR;
              }
              externalCode += value;
            }
          }
        }
        else
        {
          // A null cell gives an empty code, so the row still yields "id@@" followed by any
          // parameters.
          if (cell.Value is DatabaseRow) externalCode = ((DatabaseRow)cell.Value).ID;
          else externalCode = cell.Value != null ? cell.Value.ToString() : string.Empty;
        }
        builder.AppendFormat("{0}@{1}@", itemID, externalCode);

        //params
        if (row.Cells.Count > 2)
        {
          bool first = true;
          for (int i = 2; i < row.Cells.Count; i++)
          {
            DataGridViewCell paramCell = row.Cells[i];
            // The column Tag supplies the parameter name; a column without a Tag aborts the whole
            // read with an exception.
            if (paramCell.OwningColumn.Tag == null) throw new Exception("Neni nastavena vlastnost TAG, nelze tedy ziskat nazev parametru mapovani.");
            string paramName = paramCell.OwningColumn.Tag.ToString();
            // FormattedValue is read, so the text the cell displays is saved rather than its raw
            // value.
            string paramValue = paramCell.FormattedValue != null ? paramCell.FormattedValue.ToString() : string.Empty;
            builder.AppendFormat("{0}{1}:{2}", first ? "" : "#", paramName, paramValue);
            first = false;
          }
        }
        result.Add(builder.ToString());
      }
      return result;
    }

    /// <summary>
    /// Fills the grid. If anything throws, it shows a warning only when both the text and the
    /// caption are non-empty. It then rebuilds the grid with no saved values, so the items still
    /// appear with their default matches. An exception from that second build propagates.
    /// </summary>
    public static void TryBuildDataGridViewRow(DataGridView dataGridView, BasicCollection basicCollection, List<string> saveValues, List<DatabaseRow> validValues, GetString func, string ErrMessageText, string ErrMessageCaption)
    {
      try
      {
        BuildDataGridViewRow(dataGridView, basicCollection, saveValues, validValues, func);
      }
      catch (Exception ex)
      {
        if (!String.IsNullOrEmpty(ErrMessageText) && !String.IsNullOrEmpty(ErrMessageCaption))
        {
          MessageBox.Show(ErrMessageText + "\n\nError: " + ex.Message, ErrMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        BuildDataGridViewRow(dataGridView, basicCollection, new List<string>(), validValues, func);
      }
    }

    /// <summary>
    /// Same as the full overload with bracket-insensitive matching turned off.
    /// </summary>
    public static void BuildDataGridViewRow(DataGridView dataGridView, BasicCollection basicCollection, List<string> saveValues, List<DatabaseRow> validValues, GetString func)
    {
      BuildDataGridViewRow(dataGridView, basicCollection, saveValues, validValues, false, func);
    }

    /// <summary>
    /// Adds one row per item of basicCollection, in the order produced by SortedCollection. When
    /// the item has a saved mapping, its external code is looked up by ID in validValues. When it
    /// has none, a valid value whose Code equals the item's UniqueID is preselected. A duplicate
    /// InShopCode in saveValues makes Dictionary.Add throw, which TryBuildDataGridViewRow catches.
    /// </summary>
    public static void BuildDataGridViewRow(DataGridView dataGridView, BasicCollection basicCollection, List<string> saveValues, List<DatabaseRow> validValues, bool IgnoreBracketsInValidValues, GetString func)
    {
      // Columns size to their content while rows are added; switching to None afterwards stops the
      // automatic sizing.
      dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      dataGridView.Rows.Clear();
      if (saveValues == null) saveValues = new List<string>();
      Dictionary<string, Mapping> mappings = new Dictionary<string, Mapping>();
      foreach (var s in saveValues)
      {
        Mapping m = DataConnectorManager.ParseMapping(s);
        mappings.Add(m.InShopCode, m);
      }
      foreach (ISObjectBase item in new SortedCollection(basicCollection).BasicCollection)
      {
        ItemObject itemObject = new ItemObject(item, func(item));
        DatabaseRow selCell = null;
        DataGridViewContextMenuItemList<object> multiSelCell = null;
        if (mappings.ContainsKey(item.UniqueID))
        {
          if (validValues != null && validValues.Count > 0)
          {
            // The whole external code is matched first, so a single code is found without
            // splitting.
            selCell = validValues.Find(r => r.ID == mappings[item.UniqueID].ExternalCode);
            if (selCell == null)
            {
              if (mappings[item.UniqueID].ExternalCode.IndexOf(MULTIPLE_MAPPING_SEPARATOR) != -1)
              {
                string[] externalCodes = mappings[item.UniqueID].ExternalCode.Split(new string[] { MULTIPLE_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                multiSelCell = new DataGridViewContextMenuItemList<object>();
                foreach (string externalCode in externalCodes)
                {
                  DatabaseRow dbr = validValues.Find(r => r.ID == externalCode);
                  if (dbr != null) multiSelCell.Add(dbr);
                }
                // Codes missing from validValues are dropped. One survivor is shown as a plain
                // row; with none left, the cell stays null and shows nothing.
                if (multiSelCell.Count == 1) selCell = (DatabaseRow)multiSelCell[0];
                if (multiSelCell.Count <= 1) multiSelCell = null;
              }
            }
          }
          else selCell = new DatabaseRow(mappings[item.UniqueID].ExternalCode ?? string.Empty);
        }
        else
        {
          if (validValues != null)
          {
            selCell = validValues.Find(r => r.Code == item.UniqueID);
            // When no exact Code match exists, the first "(" through the first ")" is removed and
            // trailing spaces are trimmed before comparing. For example, Code "P1 (old)" becomes
            // "P1" and matches UniqueID "P1". Codes without both brackets are compared as they
            // are.
            if (selCell == null && IgnoreBracketsInValidValues) selCell = validValues.Find(r =>
            {
              int startIdx = r.Code.IndexOf("(");
              int endIdx = r.Code.IndexOf(")");
              if (startIdx != -1 && endIdx != -1)
              {
                string rCode = r.Code.Remove(startIdx, endIdx - startIdx + 1).TrimEnd();
                return rCode == item.UniqueID;
              }
              else return r.Code == item.UniqueID;
            });
          }
          else selCell = new DatabaseRow(string.Empty, string.Empty);
        }
        List<object> saveRow = new List<object>();
        saveRow.Add(itemObject);
        if (multiSelCell != null) saveRow.Add(multiSelCell);
        else saveRow.Add(selCell);
        // Parameter values follow the order of Parameters, so the grid's columns from index 2 on
        // must be in that same order; GetMappingValues reads the names back from the column Tags.
        if (mappings.ContainsKey(item.UniqueID))
        {
          foreach (var p in mappings[item.UniqueID].Parameters)
          {
            saveRow.Add(p.Value);
          }
        }
        dataGridView.Rows.Add(saveRow.ToArray());
      }
      dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
    }

    /// <summary>
    /// Variant for DatabaseRow items, keyed by ID and displayed by Code. It does no multi-code
    /// splitting, no sorting and no column auto-sizing, so a "||" value matches only if some valid
    /// row has exactly that ID.
    /// </summary>
    public static void BuildDataGridViewRow(DataGridView dataGridView, List<DatabaseRow> collection, List<string> saveValues, List<DatabaseRow> validValues)
    {
      dataGridView.Rows.Clear();
      if (saveValues == null) saveValues = new List<string>();
      Dictionary<string, Mapping> mappings = new Dictionary<string, Mapping>();
      foreach (var s in saveValues)
      {
        Mapping m = DataConnectorManager.ParseMapping(s);
        mappings.Add(m.InShopCode, m);
      }
      foreach (DatabaseRow item in collection)
      {
        ItemObject itemObject = new ItemObject(item, item.Code);
        DatabaseRow selCell = null;
        if (mappings.ContainsKey(item.ID))
        {
          if (validValues != null && validValues.Count > 0)
          {
            selCell = validValues.Find(r => r.ID == mappings[item.ID].ExternalCode);
          }
          else selCell = new DatabaseRow(mappings[item.ID].ExternalCode ?? string.Empty);
        }
        else
        {
          if (validValues != null)
          {
            selCell = validValues.Find(r => r.Code == item.ID);
          }
          else selCell = new DatabaseRow(string.Empty, string.Empty);
        }
        List<object> saveRow = new List<object>();
        saveRow.Add(itemObject);
        saveRow.Add(selCell);
        if (mappings.ContainsKey(item.ID))
        {
          foreach (var p in mappings[item.ID].Parameters)
          {
            saveRow.Add(p.Value);
          }
        }
        dataGridView.Rows.Add(saveRow.ToArray());
      }
    }

    /// <summary>
    /// Makes one row per suffix with ID and Code both equal to name$suffix; for example, "EAN" with
    /// ["A","B"] gives "EAN$A" and "EAN$B".
    /// </summary>
    public static List<DatabaseRow> CreateDBRSuffixCollection(string dbrItemName, List<string> suffixes)
    {
      List<DatabaseRow> dbr = new List<DatabaseRow>();
      foreach (string suff in suffixes)
      {
        string mapVal = dbrItemName + SUFFIX_MAPPING_SEPARATOR + suff;
        DatabaseRow item = new DatabaseRow(mapVal, mapVal);
        dbr.Add(item);
      }
      return dbr;
    }

    public static void AddItemsToContextMenu(DataGridView source, ContextMenuStrip contextMenuStrip, List<DatabaseRow> collection)
    {
      AddItemsToContextMenu(source, contextMenuStrip, collection, false);
    }

    public static void AddItemsToContextMenu(DataGridView source, ContextMenuStrip contextMenuStrip, List<DatabaseRow> collection, bool AddItemOnClick)
    {
      AddItemsToContextMenu(source, contextMenuStrip, collection, AddItemOnClick, null);
    }

    /// <summary>
    /// Adds one item per DatabaseRow, labelled with its Code, and stores the row in the item's Tag.
    /// Without suffixes the item is clickable. With suffixes it becomes a submenu of Code$suffix
    /// entries and gets no click handler itself. The recursive call passes no suffixes, so the
    /// nesting is one level deep.
    /// </summary>
    public static void AddItemsToContextMenu(DataGridView source, ContextMenuStrip contextMenuStrip, List<DatabaseRow> collection, bool AddItemOnClick, List<string> suffixes)
    {
      foreach (DatabaseRow item in collection)
      {
        ToolStripMenuItem contextMenuItem = new ToolStripMenuItem(item.Code);
        if (suffixes == null || (suffixes != null && suffixes.Count == 0)) contextMenuItem.Click += (sender, e) => DataGridViewContextMenuOnClick(sender, e, source, AddItemOnClick);
        else
        {
          // A click on one of these sub-items puts a row whose ID is "Code$suffix" into the cell.
          AddItemsToContextMenu(source, contextMenuItem, CreateDBRSuffixCollection(item.Code, suffixes), AddItemOnClick);
        }
        contextMenuItem.Tag = item;
        contextMenuStrip.Items.Add(contextMenuItem);
      }
    }

    public static void AddItemsToContextMenu(DataGridView source, ToolStripMenuItem contextSubMenuStrip, List<DatabaseRow> collection)
    {
      AddItemsToContextMenu(source, contextSubMenuStrip, collection, false);
    }

    public static void AddItemsToContextMenu(DataGridView source, ToolStripMenuItem contextSubMenuStrip, List<DatabaseRow> collection, bool AddItemOnClick)
    {
      AddItemsToContextMenu(source, contextSubMenuStrip, collection, AddItemOnClick, null);
    }

    /// <summary>
    /// Same as the ContextMenuStrip overload, but adds the items to a submenu's DropDownItems.
    /// </summary>
    public static void AddItemsToContextMenu(DataGridView source, ToolStripMenuItem contextSubMenuStrip, List<DatabaseRow> collection, bool AddItemOnClick, List<string> suffixes)
    {
      foreach (DatabaseRow item in collection)
      {
        ToolStripMenuItem contextMenuItem = new ToolStripMenuItem(item.Code);
        if (suffixes == null || (suffixes != null && suffixes.Count == 0)) contextMenuItem.Click += (sender, e) => DataGridViewContextMenuOnClick(sender, e, source, AddItemOnClick);
        else
        {
          AddItemsToContextMenu(source, contextMenuItem, CreateDBRSuffixCollection(item.Code, suffixes), AddItemOnClick);
        }
        contextMenuItem.Tag = item;
        contextSubMenuStrip.DropDownItems.Add(contextMenuItem);
      }
    }

    /// <summary>
    /// Writes the clicked item's Tag row into column 1 of the grid's current row. With
    /// AddItemOnClick, an empty cell receives the row, an existing list has the row appended, and a
    /// single value becomes a two-element list. Otherwise the value is replaced. Duplicates are not
    /// checked.
    /// </summary>
    private static void DataGridViewContextMenuOnClick(Object sender, EventArgs e, DataGridView source, bool AddItemOnClick)
    {
      if (AddItemOnClick)
      {
        if (source.CurrentRow.Cells[1].Value == null)
        {
          source.CurrentRow.Cells[1].Value = (DatabaseRow)((ToolStripMenuItem)sender).Tag;
        }
        else
        {
          if (source.CurrentRow.Cells[1].Value is DataGridViewContextMenuItemList<Object>)
          {
            DataGridViewContextMenuItemList<Object> obj = source.CurrentRow.Cells[1].Value as DataGridViewContextMenuItemList<Object>;
            obj.Add((DatabaseRow)((ToolStripMenuItem)sender).Tag);
            //force DataGridViewCell RefreshEdit
            source.CurrentRow.Cells[1].Value = null;
            source.CurrentRow.Cells[1].Value = obj;
          }
          else
          {
            DataGridViewContextMenuItemList<Object> newOpj = new DataGridViewContextMenuItemList<object>();
            // The existing value becomes the first element whatever its type; GetMappingValues
            // later reads a DatabaseRow by ID and anything else by ToString.
            newOpj.Add(source.CurrentRow.Cells[1].Value);
            newOpj.Add((DatabaseRow)((ToolStripMenuItem)sender).Tag);
            source.CurrentRow.Cells[1].Value = newOpj;
          }
        }
      }
      else
      {
        source.CurrentRow.Cells[1].Value = (DatabaseRow)((ToolStripMenuItem)sender).Tag;
      }
    }

    public static void CreateContextMenu(DataGridView source, List<DatabaseRow> collection)
    {
      CreateContextMenu(source, collection, null, false, null);
    }

    public static void CreateContextMenu(DataGridView source, List<DatabaseRow> collection, bool AddItemOnClick)
    {
      CreateContextMenu(source, collection, null, AddItemOnClick, null);
    }

    public static void CreateContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName)
    {
      CreateContextMenu(source, collection, menuName, false);
    }

    public static void CreateContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName, bool AddItemOnClick)
    {
      CreateContextMenu(source, collection, menuName, AddItemOnClick, null);
    }

    /// <summary>
    /// A null or empty collection removes the grid's menu. With a menuName, all items sit under one
    /// top-level entry of that name. Any menu already on the grid is replaced.
    /// </summary>
    public static void CreateContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName, bool AddItemOnClick, List<string> suffixes)
    {
      if (collection == null || collection.Count == 0)
      {
        source.ContextMenuStrip = null;
        return;
      }
      ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
      if (String.IsNullOrEmpty(menuName))
      {
        AddItemsToContextMenu(source, contextMenuStrip, collection, AddItemOnClick, suffixes);
      }
      else
      {
        ToolStripMenuItem contextMenuItem = new ToolStripMenuItem(menuName);
        AddItemsToContextMenu(source, contextMenuItem, collection, AddItemOnClick, suffixes);
        contextMenuStrip.Items.Add(contextMenuItem);
      }
      source.ContextMenuStrip = contextMenuStrip;
    }

    public static void AddToContextMenu(DataGridView source, List<DatabaseRow> collection)
    {
      AddToContextMenu(source, collection, null, false);
    }

    public static void AddToContextMenu(DataGridView source, List<DatabaseRow> collection, bool AddItemOnClick)
    {
      AddToContextMenu(source, collection, null, AddItemOnClick);
    }

    public static void AddToContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName)
    {
      AddToContextMenu(source, collection, menuName, false);
    }

    public static void AddToContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName, bool AddItemOnClick)
    {
      AddToContextMenu(source, collection, menuName, AddItemOnClick, null);
    }

    /// <summary>
    /// Extends the existing menu, or creates one if the grid has none. Unlike CreateContextMenu, an
    /// empty collection leaves the current menu in place.
    /// </summary>
    public static void AddToContextMenu(DataGridView source, List<DatabaseRow> collection, string menuName, bool AddItemOnClick, List<string> suffixes)
    {
      if (collection == null || collection.Count == 0) return;
      if (source.ContextMenuStrip == null)
      {
        CreateContextMenu(source, collection, menuName, AddItemOnClick, suffixes);
        return;
      }
      if (String.IsNullOrEmpty(menuName))
      {
        AddItemsToContextMenu(source, source.ContextMenuStrip, collection, AddItemOnClick, suffixes);
      }
      else
      {
        ToolStripMenuItem contextMenuItem = new ToolStripMenuItem(menuName);
        AddItemsToContextMenu(source, contextMenuItem, collection, AddItemOnClick, suffixes);
        source.ContextMenuStrip.Items.Add(contextMenuItem);
      }
    }

    /// <summary>
    /// Holds several cell values; ToString joins them with " || ", spaces included, for display
    /// only. GetMappingValues builds the saved form without the spaces.
    /// </summary>
    public class DataGridViewContextMenuItemList<T> : List<T>
    {
      public override string ToString()
      {
        string result = String.Empty;
        foreach (T item in this)
        {
          if (!String.IsNullOrEmpty(result))
          {
            result += " " + MULTIPLE_MAPPING_SEPARATOR + " ";
          }
          result += item.ToString();
        }
        return result;
      }
    }

    /// <summary>
    /// Pairs an item with its display text; the grid shows the text through ToString.
    /// </summary>
    public class ItemObject
    {
      public ItemObject()
        : this(null)
      {
      }

      public ItemObject(Object item)
        : this(item, null)
      {
      }

      public ItemObject(Object item, string text)
      {
        this.Item = item;
        this.Text = text;
      }

      private Object item = null;
      public Object Item
      {
        get
        {
          return item;
        }
        set
        {
          item = value;
        }
      }

      private string text = null;
      public string Text
      {
        get
        {
          return this.text;
        }
        set
        {
          this.text = value;
        }
      }

      /// <summary>
      /// Equality compares only Item, ignoring Text.
      /// </summary>
      public override bool Equals(Object obj)
      {
        ItemObject newParams = obj as ItemObject;
        if (newParams == null) return false;
        return (this.Item.Equals(newParams.Item));
      }

      public override string ToString()
      {
        return this.text;
      }
    }
  }
}
