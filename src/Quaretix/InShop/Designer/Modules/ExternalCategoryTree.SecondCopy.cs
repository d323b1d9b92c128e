/*
 * Builds an in-memory category tree from an external source. ExternalCategory holds one entry's
 * ID, name, path and parent ID, can be parsed from an "id, separator, path" line, and splits paths
 * at the last '>' or '|', or else at the last '/'. ExternalCategoryTree is a list that also
 * indexes children by parent ID, filing null or empty parent IDs under a root key. FillParents
 * sets missing parent IDs by matching parent paths and can create missing ancestors as
 * non-assignable entries. It does not update the index, so FillChildren must run afterwards,
 * before RootItems or Children are read.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;
using System.IO;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// ExternalCategory class
    /// Implements single category as defined in external source file
    /// </summary>
    public class ExternalCategory
    {
        /// <summary>
        /// Used only by CreateFromString, which sets the properties itself.
        /// </summary>
        private ExternalCategory()
        {
        }

        /// <summary>
        /// ParentID starts null, IDIsNumber false and IsAssignable true. FillParents uses this
        /// constructor for the ancestors it creates, passing the path as both ID and path.
        /// </summary>
        public ExternalCategory(string id, string name, string path)
        {
            ID = id;
            Name = name;
            Path = path;
        }


        private bool _idIsNumber;
        /// <summary>
        /// Set only by CreateFromString: true when the trimmed ID parses as an int.
        /// </summary>
        public bool IDIsNumber
        {
            get
            {
                return _idIsNumber;
            }

            private set
            {
                _idIsNumber = value;
            }
        }

        /// <summary>
        /// ID of categories (assigned from external source)
        /// </summary>
        private string _id;
        public string ID
        {
            get
            {
                return _id;
            }

            private set
            {
                _id = value;
            }
        }

        /// <summary>
        /// ID of parent category (assigned from external source)
        /// </summary>
        private string _parentId;
        /// <summary>
        /// Changing this after the category is in a tree does not move it in the tree's child index
        /// until FillChildren runs.
        /// </summary>
        public string ParentID
        {
            get
            {
                return _parentId;
            }

            set
            {
                _parentId = value;
            }
        }

        /// <summary>
        /// Full path of category including last category name
        /// </summary>
        private string _path;
        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                _path = value;
            }
        }

        /// <summary>
        /// Name of category (last path part without path separator)
        /// </summary>
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
            }
        }
        

        /// <summary>
        /// reference to tree, which contains this category
        /// </summary>
        private ExternalCategoryTree _tree;
        /// <summary>
        /// Set by ExternalCategoryTree.Add; Children needs it.
        /// </summary>
        public ExternalCategoryTree Tree
        {
            get
            {
                return _tree;
            }

            set
            {
                _tree = value;
            }
        }

        /// <summary>
        /// Splits at the first idSep: the text before it is the ID and the text after it the path,
        /// both trimmed. For example, "12; A &gt; B &gt; C" with ';' gives ID "12", path "A &gt; B
        /// &gt; C", name "C" and IDIsNumber true. A numeric ID requires a path, while a non-numeric
        /// ID accepts an empty path, giving an empty name.
        /// </summary>
        public static ExternalCategory CreateFromString(string line, char idSep)
        {
            if (!string.IsNullOrEmpty(line))
            {
                int pos = line.IndexOf(idSep);
                // pos must be above 0, so a line without the separator, or starting with it, fails
                // as a missing ID. A line like "  ;x" passes here but fails the emptiness check
                // after trimming.
                if (pos > 0)
                {
                    var tmp = new ExternalCategory();
                    var i = line.Substring(0, pos);
                    var p = line.Substring(pos + 1);
                    i = i.Trim();
                    p = p.Trim();
                    if (string.IsNullOrEmpty(i))
                        throw new Exception("id of category missing");
                    int id;
                    if (int.TryParse(i, out id))
                    {
                        tmp.ID = i;
                        if (string.IsNullOrEmpty(p))
                            throw new Exception("category path missing");
                        tmp.Path = p;
                        tmp.IDIsNumber = true;
                    }
                    else
                    {
                        tmp.ID = i;
                        tmp.Path = p;
                        tmp.IDIsNumber = false;
                    }
                    tmp.Name = getLastCategoryName(tmp.Path);
                    return tmp;
                }
                else throw new Exception("id of category missing");
            }
            else throw new Exception("id and category path missing");
        }


        /// <summary>
        /// '&gt;' and '|' take precedence, and '/' is looked at only when neither occurs: "A &gt;
        /// B/C" yields "B/C", while "A/B/C" yields "C". A path without separators is returned
        /// unchanged and untrimmed.
        /// </summary>
        public static string getLastCategoryName(string path)
        {
            var path1 = path;
            int p = path1.LastIndexOfAny(new char[] {'>', '|'});
            if (p < 0)
                p = path.LastIndexOf('/');
            if (p >= 0)
            {
                string name = path.Substring(p+1).Trim();
                return name;
            }
            else return path;
        }

        /// <summary>
        /// Uses the same separator choice as getLastCategoryName and trims the result: "A &gt; B
        /// &gt; C" gives "A &gt; B", and no separator gives an empty string. FillParents looks this
        /// string up among full Path values, so it matches only when the parent's Path is written
        /// the same way, spacing included.
        /// </summary>
        public string getParentCategoryPath()
        {
            var path1 = Path;
            int p = path1.LastIndexOfAny(new char[] { '>', '|' });
            if (p < 0)
                p = Path.LastIndexOf('/');
            if (p >= 0)
            {
                string parentPath = Path.Substring(0, p).Trim();
                return parentPath;
            }
            else return string.Empty;
        }


        /// <summary>
        /// Reads the tree's child index by this category's ID, so when parent IDs change after Add
        /// the result is current only after FillChildren. Without a tree it throws
        /// ArgumentNullException.
        /// </summary>
        public List<ExternalCategory> Children
        {
            get
            {
                if (Tree != null)
                {
                    return Tree.getChildItems(this);
                }
                else
                    throw new ArgumentNullException("Category is not associated with tree");
            }
        }

        
		/// <summary>
		/// FillParents clears this for every category it links as a parent while walking up missing
		/// ancestors, whether it created that parent or found it.
		/// </summary>
		private bool _isAssignable = true;

        public bool IsAssignable
        {
            get { return _isAssignable; }
            set { _isAssignable = value; }
        }

    }

    /// <summary>
    /// ExternalCategoryTree container class for categories as defined in external source file
    /// </summary>
    public class ExternalCategoryTree : List<ExternalCategory>
    {
        /// <summary>
        /// Child-index key for categories whose ParentID is null or empty.
        /// </summary>
        private const string rootID = "<ROOT>";



        /// <summary>
        /// adds new ExternalCategory
        /// </summary>
        /// <param name="item"></param>
        public new void Add(ExternalCategory item)
        {
            // Besides the base add, this links the item to the tree and files it in the child
            // index under its current ParentID. The method hides the base rather than overriding
            // it, so adding through a List<ExternalCategory> reference, AddRange or Insert skips
            // both steps; FillChildren restores only the index.
            base.Add(item);
            item.Tree = this;

            string parentID = item.ParentID;
            if (string.IsNullOrEmpty(parentID))
                parentID = rootID;

            List<ExternalCategory> lItm = null;
            if (_children.ContainsKey(parentID))
            {
                lItm = _children[parentID];
            }
            else
            {
                lItm = new List<ExternalCategory>();
                _children.Add(parentID, lItm);
            }
            lItm.Add(item);
        }


        /// <summary>
        /// items that are on top level of tree
        /// </summary>
        public List<ExternalCategory> RootItems
        {
            get
            {
                    return getRootItems();
            }
        }

        /// <summary>
        /// Returns the index's own list rather than a copy, or a new empty list when nothing is
        /// filed under the root key.
        /// </summary>
        private List<ExternalCategory> getRootItems()
        {
            List<ExternalCategory> lItms = null;
            if (_children.ContainsKey(rootID))
                lItms = _children[rootID];
            else lItms = new List<ExternalCategory>();

            return lItms;
        }

        /// <summary>
        /// A category with a null or empty ID gets the root items. Like getRootItems, this returns
        /// the stored list itself, so changes to the result change the index.
        /// </summary>
        public List<ExternalCategory> getChildItems(ExternalCategory category)
        {
            List<ExternalCategory> lItms = null;
            string catID = category.ID;
            if (string.IsNullOrEmpty(catID))
                catID = rootID;
            if (_children.ContainsKey(catID))
                lItms = _children[catID];
            else lItms = new List<ExternalCategory>();

            return lItms;
        }


        /// <summary>
        /// Links categories to parents found by path. Paths must be non-null; when paths repeat,
        /// the first category is indexed. A null ParentID means unlinked; an empty string counts as
        /// linked at the root.
        /// </summary>
        internal void FillParents(bool onlyExisting)
        {
            Dictionary<string, ExternalCategory> allCategories = new Dictionary<string, ExternalCategory>();

            foreach (ExternalCategory category in this)
            {
                if (!allCategories.ContainsKey(category.Path))
                    allCategories.Add(category.Path, category);
            }

            // firstly fill only parent of categories that has parent defined in category path
            foreach (ExternalCategory category in this)
            {
                // The first pass only links to parents already in the list. Top-level categories,
                // and those whose parent path is unknown, keep a null ParentID for the second
                // pass.
                if (category.ParentID == null)
                {
                    string parentPath = category.getParentCategoryPath();
                    ExternalCategory parentCategory = null;
                    if (!string.IsNullOrEmpty(parentPath) && allCategories.ContainsKey(parentPath))
                    {
                        parentCategory = allCategories[parentPath];
                        category.ParentID = parentCategory.ID;
                        if (string.IsNullOrEmpty(category.Path))
                            category.Path = parentCategory.Path + " | " + category.Name; 
                    }
                }
            }

            if (onlyExisting == false)
            {
                // we have to process all categories that do not have parent path defined
                foreach (ExternalCategory category in GetItemsWithEmptyParent())
                {
                    // if there is no parent specified, and ParentID is already set, 
                    // let it the way it is
                    if (category.ParentID == null)
                    {
                        // GetItemsWithEmptyParent returns a snapshot, so this loop can call Add on
                        // the tree without breaking its enumeration. A lookup can now succeed
                        // where the first pass failed, because ancestors created for earlier
                        // categories have been added to allCategories.
                        string parentPath = category.getParentCategoryPath();
                        string parentName = ExternalCategory.getLastCategoryName(parentPath);
                        // try to find parent in tree - maybe it exists
                        ExternalCategory parentCategory = null;
                        if (!string.IsNullOrEmpty(parentPath) && allCategories.ContainsKey(parentPath))
                        {
                            parentCategory = allCategories[parentPath];
                            category.ParentID = parentCategory.ID;
                            if (string.IsNullOrEmpty(category.Path))
                                category.Path = parentCategory.Path + " | " + category.Name;
                        }
                        else
                        {
                            // parent does not exists - add it to tree
                            ExternalCategory tmp = category;

                            // Walks upwards, creating each missing ancestor with its path as both
                            // ID and path. For "A > B > C" with neither "A > B" nor "A" present,
                            // it creates "A > B" (name B) and "A" (name A). It sets C's parent to
                            // "A > B", the parent of "A > B" to "A" and A's ParentID to empty, and
                            // marks both new entries non-assignable. A top-level category has an
                            // empty parent path, so the loop is skipped and its ParentID stays
                            // null.
                            while (!string.IsNullOrEmpty(parentPath))
                            {
                                if (!allCategories.ContainsKey(parentPath))
                                {
                                    parentCategory = new ExternalCategory(parentPath, parentName, parentPath);
                                    this.Add(parentCategory);
                                    allCategories.Add(parentPath, parentCategory);
                                }
                                else
                                    parentCategory = allCategories[parentPath];

                                // The walk stops at the first ancestor that already has a
                                // non-empty ParentID; an ancestor whose ParentID is null or empty
                                // is walked through as well.
                                tmp.ParentID = parentCategory.ID;
                                parentCategory.IsAssignable = false;

                                // do this only if in external file are psences of categories, that do not have parent and aren't assignable
                                if (!string.IsNullOrEmpty(parentCategory.ParentID))
                                    break;

                                // onto next parent
                                tmp = parentCategory;
                                // When the new parent path is empty, the current ancestor is
                                // top-level, so its ParentID becomes empty and the loop ends.
                                // Otherwise parentName becomes the last part of that path for the
                                // next ancestor that may be created.
                                parentPath = tmp.getParentCategoryPath();

                                if (!string.IsNullOrEmpty(parentPath))
                                    parentName = ExternalCategory.getLastCategoryName(parentPath);
                                else
                                    tmp.ParentID = string.Empty;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Collects the categories whose ParentID is null at call time into a new list; categories
        /// added or linked later are not reflected in it.
        /// </summary>
        private IEnumerable<ExternalCategory> GetItemsWithEmptyParent()
        {
            List<ExternalCategory> tmpList = new List<ExternalCategory>();
            foreach (ExternalCategory category in this)
            {
                if (category.ParentID == null)
                    tmpList.Add(category);
            }
            return tmpList;
        }

        /// <summary>
        /// Rebuilds the child index from scratch using each category's current ParentID, with the
        /// same root-key rule as Add and list order kept within each group. Call it after
        /// FillParents or after changing any ParentID.
        /// </summary>
        internal void FillChildren()
        {
            _children.Clear();
            foreach (ExternalCategory category in this)
            {
                string parentID = category.ParentID;
                if (string.IsNullOrEmpty(parentID))
                    parentID = rootID;

                List<ExternalCategory> lItm = null;
                if (_children.ContainsKey(parentID))
                {
                    lItm = _children[parentID];
                }
                else
                {
                    lItm = new List<ExternalCategory>();
                    _children.Add(parentID, lItm);
                }
                lItm.Add(category);
            }
        }



        /// <summary>
        /// Maps a parent ID, or the root key, to the categories filed under it. Add keeps it in
        /// step, and FillChildren rebuilds it.
        /// </summary>
        private Dictionary<string, List<ExternalCategory>> _children = new Dictionary<string, List<ExternalCategory>>();
    }

    /// <summary>
    /// Exception that carries only a message.
    /// </summary>
    public class EmptyException: Exception
    {
        public EmptyException(string msg): base (msg)
        {
        }
    }
}
