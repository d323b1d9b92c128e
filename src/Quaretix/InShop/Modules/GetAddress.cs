/*
 * A tag provider that adds one bindable Data-category string, Type, which has no default and is
 * stored as given.
 */
using System;

namespace Quaretix.InShop.Modules
{
    [System.Web.UI.ToolboxData("<{0}:GetAddress runat=server />")]
    public class GetAddress : InShopBaseTagProvider
    {
        private string _type;
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Data")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }


}
