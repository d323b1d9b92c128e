using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A category of the product shown in the product detail: its name, its parent chain, whether
    /// the name was found in the selected language (State) and whether it is the product's main
    /// category.
    /// </summary>
    public class ProductCategory
    {
        private const string Separator = " / ";

        public string Name;
        public bool State;
        public bool IsMain;
        public ProductCategory Parent;

        public string FullPath
        {
            get { return Parent == null ? Name : Parent.FullPath + Separator + Name; }
        }

        /// <summary>
        /// The path to draw in the given width: the whole path, or without includeSelf the path of
        /// the parents ending with the separator (the name is drawn after it). The topmost parents
        /// give way to "..." until the text fits.
        /// </summary>
        public string GetPath(Graphics graphics, Font font, int width, bool includeSelf)
        {
            List<string> names = new List<string>();
            for (ProductCategory c = includeSelf ? this : Parent; c != null; c = c.Parent)
                names.Insert(0, c.Name);
            if (names.Count == 0)
                return string.Empty;
            string suffix = includeSelf ? string.Empty : Separator;
            string path = string.Join(Separator, names.ToArray()) + suffix;
            while (names.Count > 1 && graphics.MeasureString(path, font).Width > width)
            {
                names.RemoveAt(0);
                path = "..." + Separator + string.Join(Separator, names.ToArray()) + suffix;
            }
            return path;
        }

        public override string ToString()
        {
            return FullPath;
        }
    }
}
