/*
 * Plugs a status strip into the designer as a module and exposes text-update operations that other
 * modules call by name. InitInfrastructure stores the infrastructure, invoker and module in the
 * shared InstanceInfo state. CreatingInstance then builds the StatusBarControl, whose constructor
 * reads that infrastructure, and Show adds the control's strip to the host area. InvokeMethod
 * forwards named calls to StatusBarMethodInvoker, whose methods act on InstanceInfo.Instance.
 * Messages are kept as a current item plus a stack of earlier items, so temporary texts can be
 * pushed over a main text and later restored or expired by the control's timer.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.StatusBar
{
  public class StatusBar : IDesignerModule
  {
	  #region implementace IDesignerModule
    public Guid ModuleUniqueID
    {
      get
      {
        return new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}");
      }
    }
    public string ModuleName
    {
      get
      {
        return "StatusBar";
      }
    }
    public DesignerModuleInstanceType InstanceType
    {
      get
      {
        return DesignerModuleInstanceType.Normal;
      }
    }

    public DesignerModuleLayoutType LayoutType
    {
      get
      {
        return DesignerModuleLayoutType.Status;
      }
    }
    /// <summary>
    /// Returns the shared control, or null before CreatingInstance and after DisposingInstance.
    /// </summary>
    public UserControl ClientInstance
    {
      get
      {
        if (InstanceInfo.Instance == null)
          return null;
        else
          return InstanceInfo.Instance;
      }
    }
    public bool CanDispose
    {
      get
      {
        return true;
      }
    }
    public void CreateMenuItems(MenuItems menuItems)
    {
    }
    public void CreateTreeItems(TreeItems treeItems)
    {
    }
    public void CreateToolBars(ToolBars toolBars)
    {
    }
    /// <summary>
    /// Must run before CreatingInstance, because the StatusBarControl constructor reads
    /// InstanceInfo.Infrastructure for its language, profile and currency labels.
    /// </summary>
    public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
    {
      InstanceInfo.Infrastructure = infrastructure;
      InstanceInfo.Invoker = invoker;
      InstanceInfo.ModuleInstance = moduleInstance;
    }
    public bool CreatingInstance()
    {
      InstanceInfo.Instance = new StatusBarControl();
      return true;
    }
    /// <summary>
    /// Adds only the control's StatusStrip to the client area, not the wrapping control;
    /// CreatingInstance must have run first or InstanceInfo.Instance is null here.
    /// </summary>
    public bool Show(ScrollableControl clientArea)
    {
      clientArea.Controls.Add(InstanceInfo.Instance.StatusStrip);
      return true;
    }
    /// <summary>
    /// Disposes the strip explicitly because Show placed it among the host area's controls, then
    /// the control itself, and clears the shared reference so later null checks see no instance.
    /// </summary>
    public bool DisposingInstance()
    {
      if (InstanceInfo.Instance != null)
      {
        lock (InstanceInfo.Instance)
        {
          InstanceInfo.Instance.StatusStrip.Dispose();
          InstanceInfo.Instance.Dispose();
          InstanceInfo.Instance = null;
        }
      }
      return true;
    }
    /// <summary>
    /// Each call creates a new StatusBarMethodInvoker; the invoker has no fields of its own, so all
    /// state lives in InstanceInfo.
    /// </summary>
    public object InvokeMethod(string methodName, params object[] parameters)
    {
      return new StatusBarMethodInvoker().InvokeMethod(methodName, parameters);
    }
    #endregion

    public class StatusBarMethodInvoker : ModuleMethodInvoker
    {
      /// <summary>
      /// Chooses the message form by count: 0 or less gives the zero text, 1 the singular, 2 to 4
      /// the few form and 5 or more the many form. The number is formatted with the #,##0. pattern,
      /// so value 3 gives RecordCountMsgFew with "3".
      /// </summary>
      public void ShowRecordsCount(int value, int selectedCount)
      {
        if (selectedCount <= 1)
        {
          string msg = string.Empty;
          if (value <= 0) msg = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgZero);
          else if (value == 1) msg = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgOne);
          else if (value > 1 && value < 5) msg = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgFew), value.ToString("#,##0."));
          else msg = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgMany), value.ToString("#,##0."));
          SetMainStatusInfo(msg);
        }
        else
        {
          string msg;
          if (value <= 0) msg = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgZero);
          else if (value == 1) msg = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgOne);
          else if (value > 1 && value < 5) msg = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgFew), value.ToString("#,##0."));
          else msg = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgMany), value.ToString("#,##0."));
          // With more than one selected record, the selected-count text is appended after a space;
          // value 12 with selectedCount 4 gives the many form for 12 followed by
          // RecordCountMsgSelected with 4.
          SetMainStatusInfo(msg + " " + String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgSelected), selectedCount.ToString("#,##0.")));

        }
      }

      /// <summary>
      /// Variant for a filtered view: the text comes from getShownMessage, and a selection above
      /// one adds the selected-count text.
      /// </summary>
      public void ShowRecordsCount(int visibleCount, int fullCount, int selectedCount)
      {
        if (selectedCount <= 1)
        {
          string message = getShownMessage(visibleCount, fullCount);

          SetMainStatusInfo(message);
        }
        else
        {
          string message = getShownMessage(visibleCount, fullCount);

          SetMainStatusInfo(message + " " + String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgSelected), selectedCount.ToString("#,##0.")));
        }
      }

      /// <summary>
      /// fullCount 0 or less, or exactly 1, decides alone and ignores visibleCount. When all
      /// records are visible, 2 to 4 uses the few form and larger counts the many form with both
      /// numbers. Otherwise visibleCount picks a shown-of-total form: 1 uses Shown_1_2 with only
      /// fullCount, 2 to 4 Shown_F_X, anything else including 0 Shown_M_X. Visible 3 of 10 gives
      /// Shown_F_X with "3" and "10".
      /// </summary>
      private string getShownMessage(int visibleCount, int fullCount)
      {
        string message = string.Empty;
        if (fullCount <= 0) message = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgZero);
        else if (fullCount == 1) message = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgOne);
        else
        {
          if (visibleCount == fullCount)
          {
            if (visibleCount > 1 && visibleCount < 5) message = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgFew), visibleCount.ToString("#,##0."));
            else message = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgMany), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
          }
          else
          {
            if (visibleCount == 1) message = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgShown_1_2), fullCount.ToString("#,##0."));
            else if (visibleCount > 1 && visibleCount < 5) message = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgShown_F_X), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
            else message = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.RecordCountMsgShown_M_X), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
          }
        }
        return message;
      }
 
      /// <summary>
      /// Pops saved items until one has not expired, discarding expired ones; a null item stops the
      /// search. The chosen text goes through UpdateStatusLabelInfo, which builds a fresh
      /// StatusItem, so its timeout counts again from now. With nothing left, DefaultStatus is
      /// shown without timeout.
      /// </summary>
      public void RestoreStatus()
      {
        if (InstanceInfo.Instance.History.Count > 0)
        {
          StatusItem item;
          while (InstanceInfo.Instance.History.Count > 0)
          {
            item = InstanceInfo.Instance.History.Pop();
            if (item == null) break;
            if (item.Timeouted()) continue;
            else
            {
              InstanceInfo.Instance.CurrentItem = item;
              UpdateStatusLabelInfo(item.Text, item.Timeout);
              return;
            }
          }
        }
        UpdateStatusLabelInfo(InstanceInfo.Instance.DefaultStatus, -1);
      }

      /// <summary>
      /// Přechodný zápis do status lištby zatímco probíhá delší operace. 
      /// Při zavolání RestoreStatus je zobrazen předchozí stav. Přechodný stav 
      /// se dá přepsat novým voláním dalšího ShowTempStatus a případně změne zprávy 
      /// v průběhu trvání dané operace.
      /// </summary>
      /// <param name="tempText">Zpráva, která se zobrazí ve status liště</param>
      public void ShowTempStatus(string tempText)
      {
        ShowTempStatus(tempText, -1);
      }

      /// <summary>
      /// Přechodný zápis do status lištby zatímco probíhá delší operace. 
      /// Při zavolání RestoreStatus je zobrazen předchozí stav. Přechodný stav 
      /// se dá přepsat novým voláním dalšího ShowTempStatus a případně změne zprávy 
      /// v průběhu trvání dané operace.
      /// </summary>
      /// <param name="tempText">Zpráva, která se zobrazí ve status liště</param>
      /// <param name="timeout">Timeout pro platnost zprávy v statusbaru</param>
      public void ShowTempStatus(string tempText, int timeout)
      {
        // Only a non-null current item is saved, so after a timeout has cleared CurrentItem the
        // next RestoreStatus can only return to DefaultStatus.
        if (InstanceInfo.Instance.CurrentItem != null)
          InstanceInfo.Instance.History.Push(InstanceInfo.Instance.CurrentItem);
        UpdateStatusLabelInfo(tempText, timeout);
      }

      /// <summary>
      /// Permanent message: clears the saved stack and stops the timer first, so a later
      /// RestoreStatus falls through to DefaultStatus.
      /// </summary>
      public void UpdateStatusLabelInfo(string itemValue)
      {
        InstanceInfo.Instance.ResetHistory();
        UpdateStatusLabelInfo(itemValue, -1);
      }

      /// <summary>
      /// Nastaví statusbar s přáním zanechat předchozí stav na stránce s tím,
      /// že se bude používat RestoreStatus.
      /// </summary>
      public void SetMainStatusInfo(string text)
      {
        // With no temporary status active the text is shown at once. Otherwise the temporary text
        // stays visible, and the new text is written into the most recently saved item, which
        // RestoreStatus or a timeout later brings back.
        if (InstanceInfo.Instance.History.Count == 0)
          UpdateStatusLabelInfo(text, -1);
        else
        {
          InstanceInfo.Instance.SetMainStatusItem(text);
        }
      }

      /// <param name="itemValue">Zpráva, která se zobrazí ve status liště</param>
      /// <param name="timeout">Timeout pro platnost zprávy v statusbaru</param>
      private void UpdateStatusLabelInfo(string itemValue, int timeout)
      {
        // Every display replaces CurrentItem, so the timer and RestoreStatus see the text now on
        // screen.
        InstanceInfo.Instance.StatusLabelInfo.Text = itemValue;
        InstanceInfo.Instance.CurrentItem = new StatusItem(itemValue, timeout);
        // Width is the measured text width plus 5 pixels, never below 200: a 150-pixel text gets
        // 200, and a 312.4-pixel text gets 317 after truncation.
        int w;
        using (var g = InstanceInfo.Instance.CreateGraphics())
          w = (int)g.MeasureString(itemValue, InstanceInfo.Instance.StatusLabelInfo.Font).Width + 5;
        InstanceInfo.Instance.StatusLabelInfo.Width = w <= 200 ? 200 : InstanceInfo.Instance.StatusLabelInfo.Width = w;
        InstanceInfo.Instance.StatusLabelInfo.Invalidate();
        InstanceInfo.Instance.Invalidate();

        // Only a positive timeout starts the control's 500 ms timer, which expires the item and
        // stops itself once nothing is left to watch.
        if (timeout > 0)
          InstanceInfo.Instance.RunTimer();
      }
      public void UpdateStatusLabelUserName(string itemValue)
      {
        InstanceInfo.Instance.StatusLabelUserName.Text = itemValue;
        InstanceInfo.Instance.StatusLabelUserName.Invalidate();
        InstanceInfo.Instance.Invalidate();
      }
      public void UpdateStatusLabelWarehouse(string itemValue)
      {
        InstanceInfo.Instance.StatusLabelWarehouse.Text = itemValue;
        InstanceInfo.Instance.StatusLabelWarehouse.Invalidate();
      }
      public void UpdateStatusLabelShopName(string itemValue)
      {
        InstanceInfo.Instance.StatusLabelShopName.Text = itemValue;
        InstanceInfo.Instance.StatusLabelShopName.Invalidate();
      }

      /// <summary>
      /// Rebuilds the language menu from the active profile and re-checks the entry for the active
      /// language, the same as RefreshLanguages. Nothing happens while no control exists.
      /// </summary>
      public void ActiveLanguageChanged(Language language)
      {
        if (InstanceInfo.Instance != null)
        {
          InstanceInfo.Instance.ShowLanguages();
          InstanceInfo.Instance.UpdateSelectedLanguages();
        }
      }
      public void RefreshLanguages()
      {
        if (InstanceInfo.Instance != null)
        {
          InstanceInfo.Instance.ShowLanguages();
          InstanceInfo.Instance.UpdateSelectedLanguages();
        }
      }
      /// <summary>
      /// Re-reads the default currency label; ignored while no control exists.
      /// </summary>
      public void DefaultCurrencyChanged()
      {
        if (InstanceInfo.Instance != null)
          InstanceInfo.Instance.ShowDefaultCurrency();
      }
    }
  }
}
