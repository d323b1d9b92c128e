using System;
using System.Reflection;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  /// <summary>
  /// Helpers around the HTML dialogs shown while a menu is open.
  /// </summary>
  public static class HTMLDialog
  {
    /// <summary>
    /// Lets a modal dialog opened from a menu take the keyboard and mouse: the tool strips' menu
    /// mode (the framework's ToolStripManager.ModalMenuFilter) is suspended until ResumeMenuMode.
    /// Where the framework has no menu mode filter nothing is done.
    /// </summary>
    public static void SuspendMenuMode()
    {
      invokeMenuFilter("SuspendMenuMode");
    }

    public static void ResumeMenuMode()
    {
      invokeMenuFilter("ResumeMenuMode");
    }

    private static void invokeMenuFilter(string methodName)
    {
      Type filter = typeof(ToolStripManager).GetNestedType("ModalMenuFilter", BindingFlags.NonPublic);
      if (filter == null)
        return;
      MethodInfo method = filter.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static);
      if (method != null)
        method.Invoke(null, null);
    }
  }
}
