/*
 * Renders a breadcrumb of category levels and turns clicks on it into events. EnsureData loads the
 * path from the root down to the selected level once per instance, and Render walks that path
 * writing links, an optional "[..]" up link and drop-downs filled by getItemsForParent. The
 * postback handler decodes the link argument or the posted drop-down fields into CategoryChanged,
 * DepartmentChanged or CategorizationChanged. The "type$id" argument format and the select field
 * names are shared by Render and the handler, so changing one side changes what the other can
 * decode. Department and categorization changes are compared against values cached under
 * "stats-globalstate" in the page's ShopManager.
 */
using System;
using System.Web.UI;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// One row of the path or of a child list: the level id, its name in the chosen language and
    /// its level type.
    /// </summary>
    internal class CategoryItem
    {

        public int IDLevel;
        public string Name;
        public EnumLevelType LevelType;

        public CategoryItem(int id, string name, EnumLevelType leveltype)
        {
            IDLevel = id;
            Name = name;
            LevelType = leveltype;
        }
    }

    /// <summary>
    /// Carries the level id decoded from the postback argument or the posted drop-down value.
    /// </summary>
    public class CategoryEventArgs : EventArgs
    {
        public int CategoryID;
    }

	/// <summary>
	/// Breadcrumb of category levels from the root to IDLevel; chosen levels are drawn as
	/// drop-downs whose choices post back as category, department or categorization events.
	/// </summary>
	public class CategoryPath : System.Web.UI.UserControl, IPostBackEventHandler
	{

        public string CssClass{
            get { return _cssClass; }
            set { _cssClass=value; }
        }

        /// <summary>
        /// The level whose path is drawn; Render shows it as plain text, not a link, because it is
        /// the current position.
        /// </summary>
        private int _selIDLevel = 0;
        /// <summary>
        /// No property sets this, so every query reads names in language 1.
        /// </summary>
        private int _selIDLanguage = 1;

        private System.Collections.ArrayList _Path;
        private System.Collections.ArrayList _LastLevels;
        private DBEngine _dbEngine;

        /// <summary>
        /// Guards EnsureData so the queries run once; setting IDLevel after the first load does not
        /// reload the path in this instance.
        /// </summary>
        private bool _dataRetrieved = false;

        private string _cssClass = string.Empty;
        /// <summary>
        /// Zero-based path index from which items become links; items before it are plain text, and
        /// "[..]" needs the last index to be greater than it.
        /// </summary>
        private int _linkEnabledFrom=0; 

        private bool _lastLevelAsCombo = false;
        /// <summary>
        /// Holds path positions, not level ids: {1} turns the second breadcrumb item into a
        /// drop-down listing the root's children.
        /// </summary>
        private int[] _levelsAsCombo = null;

        /// <summary>
        /// Default tooltip of the "[..]" link.
        /// </summary>
        private string _titleLevelUp = "Přejít o úroveň výše";

        public CategoryPath()
        {
            _Path = new ArrayList();
            _LastLevels = new ArrayList();
        }

        /// <summary>
        /// Must be set before the first Render, because EnsureData reads it only once.
        /// </summary>
        public int IDLevel
		{
			get { return _selIDLevel; }
			set	{_selIDLevel=value; }
		}


        public int linkEnabledFrom
        {
            get { return _linkEnabledFrom; }
            set { _linkEnabledFrom = value; }
        }

        public DBEngine DBEngine
        {
            get { return _dbEngine; }
            set { _dbEngine = value; }
        }

        public bool LastLevelAsCombo
        {
            get { return _lastLevelAsCombo; }
            set { _lastLevelAsCombo = value; }
        }

        public int[] LevelsAsCombo
        {
            get { return _levelsAsCombo; }
            set { _levelsAsCombo = value; }
        }

        public string TitleLevelUp
        {
            get { return _titleLevelUp; }
            set { _titleLevelUp = value; }
        }

        // Declare the event:
        public event CategoryEventHandler CategoryChanged;
        /// <summary>
        /// CategoryChanged comes from "level$id" arguments; DepartmentChanged and
        /// CategorizationChanged come only from the posted drop-down fields.
        /// </summary>
        public event CategoryEventHandler DepartmentChanged;
        public event CategoryEventHandler CategorizationChanged;


        /// <summary>
        /// Does nothing when the table is null; otherwise uses the same "name=value;" parsing as
        /// StatisticsBasicPage.
        /// </summary>
        protected void fillGlobalState(System.Collections.Hashtable _globalState, string value)
        {
            if (value == null) return;
            if (_globalState == null)
            { }
            else
            {
                _globalState.Clear();
                // Example: "a=1;b;;c=2" gives a="1" and b="", skips the empty segment, and gives
                // c="2"; a repeated name makes Hashtable.Add throw, and text after a second '=' is
                // dropped.
                string[] atrs = value.Split(';');
                string name, val;
                string[] atrAndVal;
                foreach (string atr in atrs)
                {
                    atrAndVal = atr.Split('=');
                    name = atrAndVal[0];
                    if (atrAndVal.Length > 1)
                    {
                        val = atrAndVal[1];
                    }
                    else
                    {
                        val = "";
                    }
                    if (name != "")
                    {
                        _globalState.Add(name, val);
                    }
                }
            }
        }



        #region IPostBackEventHandler Members

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // Zero means "unknown"; a zero stored state suppresses the department and
            // categorization events below.
            int stateDepartment = 0;
            int stateCategorization = 0;
            int newDepartment = 0;
            int newCategorization = 0;

            Quaretix.InShop.ShopManager.IInShopBasePage myParent = null;
            System.Collections.Hashtable _globalState = null;
            // Only pages implementing IInShopBasePage supply the cached state; on other pages both
            // state values stay 0.
            if (this.Page is Quaretix.InShop.ShopManager.IInShopBasePage)
            {
                myParent = (Quaretix.InShop.ShopManager.IInShopBasePage)this.Page;
                _globalState = (System.Collections.Hashtable)myParent.ShopManager.PageCache["stats-globalstate"];
            }

            if (_globalState != null)
            {
                stateDepartment = Func.asInteger(_globalState["department"]);
                stateCategorization = Func.asInteger(_globalState["categorization"]);
            }

            // An empty argument comes from a drop-down's onchange, so the selected values are read
            // from the posted form fields instead.
            if (eventArgument == "")
            {
                eventArgument = Request.Form[this.UniqueID + "$select"];
                string newDep = Request.Form[this.UniqueID + "$department"];
                string newCat = Request.Form[this.UniqueID + "$categorization"];
                if (newDep != null && newDep != "")
                {
                    if (newDep.Contains("$")) 
                    {
                        // Drops an 11-character prefix before the id when the value has a '$'; 11
                        // is the length of "department$".
                        newDep = newDep.Substring(11, newDep.Length - 11);
                    }
                    newDepartment = Func.asInteger(newDep);
                }
                if (newCat != null && newCat != "")
                {
                    if (newCat.Contains("$"))
                    {
                        // The same for "categorization$", which is 15 characters long.
                        newCat = newCat.Substring(15, newCat.Length - 15);
                    }
                    newCategorization = Func.asInteger(newCat);
                }

            }
            // Prefix test is case-insensitive. Example: "level$12" gives "12", so CategoryChanged
            // receives 12. Drop-down options of CATEGORY levels post this form too.
            if (eventArgument != null && eventArgument.ToLower().StartsWith("level$"))
            {
                CategoryEventArgs e = new CategoryEventArgs();
                string lev = eventArgument.Substring(6, eventArgument.Length - 6);
                e.CategoryID = Func.asInteger(lev);
                OnCategoryChanged(e);

            }
                // newDepartment and newCategorization can be nonzero only after the empty-argument
                // branch has read the form fields.
                if (newDepartment != 0)
                {
                    CategoryEventArgs e = new CategoryEventArgs();
                    e.CategoryID = newDepartment;
                    // Raised only when a previous department is known and differs, so the first
                    // selection raises no event.
                    if (e.CategoryID != stateDepartment && stateDepartment!=0)
                    {
                        OnDepartmentChanged(e);
                    }
                }

                if (newCategorization != 0)
                {
                    CategoryEventArgs e = new CategoryEventArgs();
                    e.CategoryID = newCategorization;
                    if (e.CategoryID != stateCategorization && stateCategorization != 0)
                    {
                        OnCategorizationChanged(e);
                    }
                }

        }

        private void OnCategoryChanged(CategoryEventArgs e)
        {
            if (CategoryChanged != null)
            {
                CategoryChanged(this, e);
            }
        }

        private void OnDepartmentChanged(CategoryEventArgs e)
        {
            if (DepartmentChanged != null)
            {
                DepartmentChanged(this, e);
            }
        }
        private void OnCategorizationChanged(CategoryEventArgs e)
        {
            if (CategorizationChanged != null)
            {
                CategorizationChanged(this, e);
            }
        }

        #endregion
 

        /// <summary>
        /// Loads the path once per control instance. Rows come root first ("order by Nest Desc");
        /// lastParent is the id of the second-to-last row, the parent used for the last-level combo.
        /// </summary>
        private void EnsureData()
        {
            if (!_dataRetrieved)
            {
                _Path.Clear();
                _LastLevels.Clear();
                
                // Example: rows for ids 1, 5, 9 (root first) give lastID 1, then lastParent 1 and
                // lastID 5, then lastParent 5 and lastID 9. lastParent ends at 5, whose children
                // are the selected level's siblings.
                int lastID=0, lastParent=0;
                int count = 0;

                SqlParameter[] parms = new SqlParameter[]{
                    new SqlParameter ("@IDLevel",_selIDLevel),
                    new SqlParameter ("@IDLanguage",_selIDLanguage)};

                // Recursive CTE that walks intIDParentLevel up from @IDLevel. Levels with no name
                // in @IDLanguage are dropped from the path.
                string cmd = "with LevelPath( intIDLevel, intIDParentLevel, intType, nest) "+ 
	            "\tas " +
	            "(Select Level.intIDLevel, intIDParentLevel, intType, 1 from Level where Level.intIDLevel=@IDLevel  "+  
		        "UNION ALL  " +
		        "Select Level.intIDLevel, Level.intIDParentLevel, Level.intTYpe, nest+1 from LevelPath "+ 
			    "INNER JOIN Level ON Level.intIDLevel = LevelPath.intIDParentLevel  " +  
		        ")" +
                "Select LevelPath.intIDLevel, LevelPath.intType, LevelPath.Nest, LevelLangAttrs.strName from LevelPath " +
                "INNER JOIN LevelLangAttrs ON LevelLangAttrs.intIDLevel = LevelPath.intIDLevel and LevelLangAttrs.intIDLanguage=@IDLanguage " +
                " order by Nest Desc ";

                SqlDataReader reader = _dbEngine.ExecuteReader(CommandType.Text, cmd, parms);

                while (reader.Read())
                {
                    int id = Func.asInteger(reader["intIDLevel"]);
                    string name = Func.asString(reader["strName"]);
                    EnumLevelType leveltype = (EnumLevelType)Func.asInteger(reader["intType"]);

                    if (lastID > 0)
                    {
                        lastParent = lastID;
                    }
                    lastID = id;
                    _Path.Add(new CategoryItem(id, name, leveltype));
                    count++;
                }
                reader.Close();

                // With a one-row path lastParent stays 0, so the combo lists levels whose parent
                // id is 0.
                if (_lastLevelAsCombo)
                {
                    _LastLevels = getItemsForParent(lastParent);
                }

                _dataRetrieved = true;
            }
        }

        /// <summary>
        /// Child levels of one parent in the chosen language, ordered by intOrdering and then by
        /// id.
        /// </summary>
        protected ArrayList getItemsForParent(int parent)
        {
            // An empty ArrayList is returned when the parent has no children named in the
            // language.
            ArrayList items = new ArrayList();

            SqlParameter[] parms = new SqlParameter[]{
                    new SqlParameter ("@IDParentLevel",parent),
                    new SqlParameter ("@IDLanguage",_selIDLanguage)};



            string cmd = "Select Level.intIDLevel, Level.intType, LevelLangAttrs.strName from Level " +
                "INNER JOIN LevelLangAttrs ON LevelLangAttrs.intIDLevel = Level.intIDLevel and LevelLangAttrs.intIDLanguage=@IDLanguage " +
                "where Level.intIDParentLevel=@IDParentLevel " +
                " order by Level.intOrdering, Level.intIDLevel";

           SqlDataReader reader = _dbEngine.ExecuteReader(CommandType.Text, cmd, parms);
            int count = 0;
            while (reader.Read())
            {
                int id = Func.asInteger(reader["intIDLevel"]);
                string name = Func.asString(reader["strName"]);
                EnumLevelType leveltype = (EnumLevelType)Func.asInteger(reader["intType"]);

                items.Add(new CategoryItem(id, name, leveltype));
                count++;
            }
            reader.Close();

            return items;
        }


        protected string getLevelTypeAsString(EnumLevelType value)
        {
            // Other types, CATEGORY included, map to "level", the prefix the postback handler
            // turns into CategoryChanged.
            string x = "level";
            switch (value)
            {
                case EnumLevelType.CATEGORIZATION:
                    x = "categorization";
                    break;
                case EnumLevelType.DEPARTMENT:
                    x = "department";
                    break;
            }
            return x;
        }



        /// <summary>
        /// Writes links for levels from linkEnabledFrom on, except the selected level; levels
        /// chosen as combos become selects listing the children of the previous path item.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // The visibility check comes after base.Render, so nothing of this control's own
            // markup is written when hidden.
            if (!Visible) return;

            EnsureData();

            writer.BeginRender();

            if (CssClass != "") writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            writer.RenderBeginTag("div");

            // num is the item's path index; lastid is the previous item's id, 0 for the root, and
            // is used as the parent for combos and the "[..]" target.
            int num = 0;
            int lastid = 0;
            int x = 0;
            foreach (CategoryItem item in _Path)
            {
                bool isLast = num == _Path.Count - 1;
                bool isCombo = false;
                // An item becomes a drop-down either as the last item with LastLevelAsCombo set or
                // when its index is listed in LevelsAsCombo.
                if (isLast && _lastLevelAsCombo) 
                {
                    isCombo = true;
                }
                if (_levelsAsCombo != null)
                {
                    if (Array.IndexOf<int>(_levelsAsCombo, num) >= 0)
                    {
                        isCombo = true;
                    }
                }

                string type = getLevelTypeAsString(item.LevelType);

                // The "[..]" link posts back the id of the previous path item, moving one level
                // up.
                if (isLast && num > _linkEnabledFrom)
                {
                    string id = lastid.ToString();

                    string href = "javascript:" + Page.ClientScript.GetPostBackEventReference(this, "level$" + id);
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, _titleLevelUp);
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.Write("[..]");
                    writer.RenderEndTag();
                    writer.Write(" ");
                }

                // The root (lastid 0) is never drawn as a combo, because it has no parent to list.
                if (!isCombo || lastid==0)
                {
                    // The selected level and items before linkEnabledFrom are written as encoded
                    // text without a link.
                    if (item.IDLevel != _selIDLevel && num >= _linkEnabledFrom)
                    {
                        string id = item.IDLevel.ToString();
                        string href = "javascript:" + Page.ClientScript.GetPostBackEventReference(this, type + "$" + id);
                        writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
                        writer.RenderBeginTag(HtmlTextWriterTag.A);

                        writer.WriteEncodedText(item.Name);
                        writer.RenderEndTag();
                    }
                    else
                    {
                        writer.WriteEncodedText(item.Name);
                    }
                }
                else
                {
                    x++;
                    string h_type = "select";
                    // The field suffix follows the path item's type; a level of another type posts
                    // as $select and so reaches the handler's "level$" test.
                    if (item.LevelType == EnumLevelType.DEPARTMENT) h_type = "department";
                    if (item.LevelType == EnumLevelType.CATEGORIZATION) h_type = "categorization";

                    // The field name is UniqueID$select, $department or $categorization, which
                    // RaisePostBackEventHandler reads back. Item names are written HTML encoded.
                    string h_href = "<select onchange=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, "") + "\" name=\"" + UniqueID + "$" + h_type + "\" id=\"" + ClientID + "_select\">\n";
                    writer.Write(h_href);

                    ArrayList items;
                    // Reuses the list EnsureData loaded for the last level; other combos, or an
                    // empty preloaded list, query the previous item's children here.
                    if (isLast && _LastLevels.Count>0)
                    {
                        items = _LastLevels;
                    }
                    else
                    {
                        items = getItemsForParent(lastid);
                    }
                    foreach (CategoryItem citem in items)
                    {
                        string id = citem.IDLevel.ToString();
                        string sel = "";
                        string otype = getLevelTypeAsString(citem.LevelType);
                        // Marks the option for the level on the path, so the drop-down opens on
                        // the current choice.
                        if (citem.IDLevel == item.IDLevel)
                        {
                            sel = " selected=\"selected\"";
                        }
                        string iid = otype + "$" + id;
                        // Department and categorization options carry a plain id; other levels
                        // carry "type$id", which posts back as a level event.
                        if (citem.LevelType != EnumLevelType.CATEGORY)
                        {
                            iid = id;
                        }
                        // Two non-breaking spaces pad each option's text.
                        string citemstr = "<option value=\"" + iid + "\"" + sel + ">" + System.Web.HttpUtility.HtmlEncode(citem.Name) + "&nbsp;&nbsp;</option>\n";
                        writer.Write(citemstr);
                    }
                    writer.Write("</select>");
                }

                // Writes " / " between items and not after the last one; items are distinct
                // objects, so the index found equals num.
                if (_Path.IndexOf(item) + 1 < _Path.Count)
                {
                    writer.Write(" / ");
                }

                num++;
                // Recorded after drawing so the next item sees this one as its parent.
                lastid = item.IDLevel;
            }

            writer.RenderEndTag();
        }
	}
}
