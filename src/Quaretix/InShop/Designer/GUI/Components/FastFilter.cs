using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A filter offered in the filter toolbar's fast filter menu under its caption; the text typed
    /// in the search box becomes the value of its conditions.
    /// </summary>
    public class FastFilter
    {
        public string caption;
        private Filter filter;

        public FastFilter(Filter filter, string caption)
        {
            this.filter = filter;
            this.caption = caption;
        }

        public Filter Filter { get { return filter; } }

        public string Name
        {
            get { return caption; }
            set { caption = value; }
        }

        public string ToolTip { get { return filter.ToolTip; } }

        public bool BuiltIn { get { return filter.BuiltIn; } }

        /// <summary>
        /// A copy of the filter with the value set in its conditions; a value the conditions cannot
        /// take throws FormatException.
        /// </summary>
        public Filter getFilterForValue(string value)
        {
            Filter result = new Filter();
            filter.CopyTo(result);
            result.SetValueInConditions(value, false);
            return result;
        }
    }
}
