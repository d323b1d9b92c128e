/*
 * Represents one category from an external catalogue. It is built either directly or by parsing an
 * "id, separator, path" text line, and the last segment of the path becomes the name. Path
 * segments are split on '>' or '|', and on '/' only when neither of those appears. The same rule
 * gives both the name and the parent path. A category reaches its children only through an
 * attached ExternalCategoryTree, so Tree must be set before Children is read.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    public class ExternalCategory
    {
        #region Fields
        /// <summary>
        /// Set only by CreateFromString; the public constructor leaves it false.
        /// </summary>
        private bool _idIsNumber;
        private string _id;
        private string _parentId;
        private string _path;
        private string _name;
        private ExternalCategoryTree _tree; 
        #endregion

        #region Properties
        public bool IDIsNumber
        {
            get => _idIsNumber; private set => _idIsNumber = value;
        }
        public string ID
        {
            get => _id; private set => _id = value;
        }
        public string ParentID
        {
            get => _parentId; set => _parentId = value;
        }
        public string Path
        {
            get => _path; set => _path = value;
        }
        public string Name
        {
            get => _name; private set => _name = value;
        }
        #endregion

        /// <summary>
        /// Defaults to true; nothing in this class changes it apart from the public setter.
        /// </summary>
        private bool _isAssignable = true;

        /// <summary>
        /// Used by CreateFromString, which then fills the private setters itself.
        /// </summary>
        private ExternalCategory()
        {
        }
        public ExternalCategory(string id, string name, string path)
        {
            ID = id;
            Name = name;
            Path = path;
        }

        #region Props & methods
        public ExternalCategoryTree Tree
        {
            get => _tree; set => _tree = value;
        }
        /// <summary>
        /// Splits at the first idSep and throws if it is missing or at index 0. Example: "12; A
        /// &gt; B" with ';' gives ID "12", Path "A &gt; B", Name "B", IDIsNumber true. Only a
        /// numeric ID requires a non-empty path; a non-numeric ID with an empty path yields an
        /// empty Name.
        /// </summary>
        public static ExternalCategory CreateFromString(string line, char idSep)
        {
            if (!string.IsNullOrEmpty(line))
            {
                int seppi = line.IndexOf(idSep);
                if (seppi > 0)
                {
                    ExternalCategory cat = new ExternalCategory();
                    string categoryCode = line.Substring(0, seppi);
                    string categoryName = line.Substring(seppi + 1);

                    categoryCode = categoryCode.Trim();
                    categoryName = categoryName.Trim();
                    if (string.IsNullOrEmpty(categoryCode))
                        throw new System.Exception("id of category missing");

                    int result;
                    if (int.TryParse(categoryCode, out result))
                    {
                        cat.ID = categoryCode;
                        if (string.IsNullOrEmpty(categoryName))
                            throw new System.Exception("category path missing");
                        cat.Path = categoryName;
                        cat.IDIsNumber = true;
                    }
                    else
                    {
                        cat.ID = categoryCode;
                        cat.Path = categoryName;
                        cat.IDIsNumber = false;
                    }
                    cat.Name = getLastCategoryName(cat.Path);
                    return cat;
                }
                else
                {
                    throw new System.Exception("id of category missing");
                }
            }
            else
            {
                throw new System.Exception("id and category path missing");
            }
        }
        /// <summary>
        /// Examples: "A/B &gt; C" gives "C" because '&gt;' wins over '/'; "A/B" gives "B"; "A" is
        /// returned as is, without trimming.
        /// </summary>
        public static string getLastCategoryName(string path)
        {
            string p = path;

            int idx = p.LastIndexOfAny(new char[] { '>', '|' });
            if (idx < 0)
                idx = path.LastIndexOf('/');
            if (idx >= 0)
            {
                string nm = path.Substring(idx + 1).Trim();
                return nm;
            }
            else
                return path;
        }
        /// <summary>
        /// Uses the same separator rule as getLastCategoryName, so "A &gt; B &gt; C" gives "A &gt;
        /// B"; a path with no separator gives an empty string, as for a top-level category.
        /// </summary>
        public string getParentCategoryPath()
        {
            string p = this.Path;

            int idx = p.LastIndexOfAny(new char[] { '>', '|' });
            if (idx < 0)
                idx = this.Path.LastIndexOf('/');
            if (idx >= 0)
            {                
                string nm = this.Path.Substring(0, idx).Trim();
                return nm;
            }
            else
                return string.Empty;
        }
        public List<ExternalCategory> Children
        {
            get
            {
                // The list is asked of the tree on every read rather than stored here.
                if (this.Tree != null)
                {
                    return this.Tree.getChildItems(this);
                }
                else
                    throw new System.ArgumentNullException("Category is not associated with tree");
            }
        } 
        #endregion

        public bool IsAssignable
        {           
            get
            {
                return _isAssignable;
            }
            set
            {
                _isAssignable = value;
            }
        }

    }
}
