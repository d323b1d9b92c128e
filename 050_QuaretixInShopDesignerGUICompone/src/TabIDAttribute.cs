using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tree item (tab) ID under which a settings page is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TabIDAttribute : Attribute
    {
        public TabIDAttribute(int tabID)
        {
            TabID = tabID;
        }

        public int TabID { get; private set; }
    }
}
