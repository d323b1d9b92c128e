using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Hidden input posted under the Name given, not under a naming-container-prefixed name.
    /// </summary>
    public class Hidden : HtmlInputHidden
    {
        private string _name;

        public new string Name
        {
            get { return _name ?? base.Name; }
            set { _name = value; }
        }

        public override string UniqueID
        {
            get { return _name ?? base.UniqueID; }
        }
    }

    /// <summary>
    /// Select element filled from an InshopSelectTable and posted under Name. With
    /// PostedDataDisabled the posted value does not change the selection.
    /// </summary>
    public class InshopSelectProvider : HtmlSelect
    {
        private string _name;
        private InshopSelectTable _table;

        public new string Name
        {
            get { return _name ?? base.Name; }
            set { _name = value; }
        }

        public override string UniqueID
        {
            get { return _name ?? base.UniqueID; }
        }

        public bool PostedDataDisabled { get; set; }

        /// <summary>
        /// Setting the table replaces the options; selected rows are selected.
        /// </summary>
        public InshopSelectTable Table
        {
            get { return _table; }
            set
            {
                _table = value;
                Items.Clear();
                if (_table == null)
                    return;
                for (int i = 0; i < _table.Count; i++)
                {
                    InshopSelectTableItem row = _table[i];
                    ListItem item = new ListItem(Convert.ToString(row.Name), Convert.ToString(row.Value));
                    item.Selected = row.IsSelected;
                    Items.Add(item);
                }
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (PostedDataDisabled)
                return false;
            return base.LoadPostData(postDataKey, postCollection);
        }
    }

    /// <summary>
    /// Text of an included template shown as it is.
    /// </summary>
    public class LiteralContainer : Literal, IIncludedTemplate
    {
        public string TemplatePath { get; set; }
    }
}
