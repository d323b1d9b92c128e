/*
 * Declares a multi-select control with one added integer Type property, default 2, marked not
 * parseable and bindable under the Data category.
 */
using System;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:AccountGroupSelect runat=server />")]
    public class AccountGroupSelect : Quaretix.InShop.Modules.MultiSelect
    {
        private int _Type = 2;

        [NotParseable(true)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Data")]
        public int Type { get { return _Type; } set { _Type = value; } }
    }
}
