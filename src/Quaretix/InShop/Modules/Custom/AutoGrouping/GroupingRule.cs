/*
 * Holds the settings of one automatic product-grouping rule. LoadFromXml reads them from an XML
 * node and Load reads them from a global settings subsection; Save writes them back, and CopyTo
 * and Equals work member by member. The internal getSql methods turn the settings into T-SQL text:
 * the static getSqlValueField builds column expressions from the table aliases in ProductTables,
 * and appendAndCondition joins WHERE fragments. The nested GroupingValueSetting, MainSetting and
 * GroupingConditions objects are created in the constructor, and loading and copying write into
 * those instances.
 */
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using static Quaretix.InShop.BusinessLayer.CoupledProduct;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
  public class GroupingRule
  {
    GroupingValueSetting _groupingValueSetting;
    MainSetting _mainSetting;
    GroupingConditions _groupingConditions;
    /// <summary>
    /// Rules start active; both loaders pass the current value as the fallback when they read the
    /// active setting.
    /// </summary>
    bool _active = true;
    bool _createMainProductEnabled = false;
    private string _setFlagToCoupled;
    /// <summary>
    /// Kept as an enum, but Save writes it as the enum name and both loaders parse it back with
    /// asEnum, falling back to the current value.
    /// </summary>
    EnumCoupledSignficance _coupledSignificance = EnumCoupledSignficance.csExact;

    /// <summary>
    /// Priznak, ze ma byt zdruzeny produkt nastaven flag.
    /// </summary>
    public string SetFlagToCoupled
    {
      get { return _setFlagToCoupled; }
      set { _setFlagToCoupled = value; }
    }

    public bool Active
    {
      get { return _active; }
      set { _active = value; }
    }

    public bool CreateMainProductEnabled
    {
      get { return _createMainProductEnabled; }
      set { _createMainProductEnabled = value; }
    }

    public GroupingConditions GroupingConditions
    {
      get { return _groupingConditions; }
      set { _groupingConditions = value; }
    }

    public string LanguageCode { get; set; }

    public bool UseDefLanguage { get; set; }

    public GroupingValueSetting GroupingValue
    {
      get { return _groupingValueSetting; }
    }

    public MainSetting MainSetting
    {
      get { return _mainSetting; }
    }

    /// <summary>
    /// These defaults are the fallbacks that LoadFromXml and Load pass along, so a setting missing
    /// from the source keeps the value set here.
    /// </summary>
    public GroupingRule()
    {
      _groupingValueSetting = new GroupingValueSetting();
      _mainSetting = new MainSetting();
      UseDefLanguage = true;
      LanguageCode = "CS";
      CopyLangAttrsFromMainToCoupled = false;
      HideCoupled = true;
      IDGroupingRule = 0;
      _groupingConditions = new GroupingConditions();
    }

    /// <summary>
    /// this() runs first so that the nested settings objects exist before CopyTo writes into them.
    /// </summary>
    public GroupingRule(GroupingRule source)
      : this()
    {
      source.CopyTo(this);
    }

    /// <summary>
    /// Copies settings into an already constructed target, because the nested settings are copied
    /// into the target's own instances. Name, IDGroupingRule and HideCoupled are not part of the
    /// copy, so the target keeps its own values for them.
    /// </summary>
    public void CopyTo(GroupingRule target)
    {
      target._setFlagToCoupled = this._setFlagToCoupled;
      target.UseDefLanguage = this.UseDefLanguage;
      target.LanguageCode = this.LanguageCode;
      this._groupingValueSetting.CopyTo(target._groupingValueSetting);
      target.CreateMainProductEnabled = this.CreateMainProductEnabled;
      target.Active = this.Active;
      target._coupledSignificance = this._coupledSignificance;
      target.CopyLangAttrsFromMainToCoupled = this.CopyLangAttrsFromMainToCoupled;
      // The target always gets a new list, which is empty when the source list is null, so the two
      // rules never hold the same list instance.
      target.LangAttrsToCopy = new List<string>();
      if (this.LangAttrsToCopy != null)
      {
        target.LangAttrsToCopy.AddRange(this.LangAttrsToCopy);
      }
      _mainSetting.CopyTo(target._mainSetting);
      _groupingConditions.CopyTo(target._groupingConditions);

      // Each binding is copied into a new PropertyValueBinding, so later edits to the target's
      // bindings do not reach the source; a null list stays null.
      if (this.PropertyBindings == null) target.PropertyBindings = null;
      else
      {
        target.PropertyBindings = new List<PropertyValueBinding>();
        for (int i = 0; i < PropertyBindings.Count; i++)
        {
          PropertyValueBinding tmp = new PropertyValueBinding();
          this.PropertyBindings[i].CopyTo(tmp);
          target.PropertyBindings.Add(tmp);
        }
      }      
    }

    /// <summary>
    /// The clauses are chained with &amp;&amp;, so the first difference stops all further
    /// comparisons. Nested settings go through object.Equals, which first checks for the same
    /// reference and for null and then calls the nested type's Equals. Name, IDGroupingRule and
    /// HideCoupled are not compared.
    /// </summary>
    public bool Equals(GroupingRule target)
    {
      bool res = target.UseDefLanguage == this.UseDefLanguage;
      res = res && target._setFlagToCoupled == this._setFlagToCoupled;
      res = res && target._coupledSignificance == this._coupledSignificance;
      res = res && target.LanguageCode == this.LanguageCode;      
      res = res && object.Equals(_groupingValueSetting, target._groupingValueSetting);
      res = res && target.CreateMainProductEnabled == this.CreateMainProductEnabled;
      res = res && target.Active == this.Active;
      res = res && target.CopyLangAttrsFromMainToCoupled == this.CopyLangAttrsFromMainToCoupled;
      res = res && this.EqualsLangAttrs(this.LangAttrsToCopy, target.LangAttrsToCopy);
      res = res && object.Equals(_mainSetting, target._mainSetting);
      res = res && object.Equals(_groupingConditions, target._groupingConditions);
      res = res && EqualsPropertyBindings(this.PropertyBindings, target.PropertyBindings);

      return res;
    }

    /// <summary>
    /// A null list and an empty list count as equal; otherwise the lists must have the same length
    /// and the same strings in the same order. For example, null against an empty list gives true,
    /// while ["a","b"] against ["b","a"] gives false.
    /// </summary>
    private bool EqualsLangAttrs(List<string> list1, List<string> list2)
    {
      if ((list1 == null) && (list2 == null)) return true;
      if (list1 != null)
        if (list1.Count == 0)
          if (list2 == null) return true;
      if (list2 != null)
        if (list2.Count == 0)
          if (list1 == null) return true;
      if (list1 == null || list2 == null) return false;
      if (list1.Count != list2.Count) return false;
      for (int i = 0; i < list1.Count; i++)
      {
        if (list1[i] != list2[i]) return false;
      }
      return true;
    }

    /// <summary>
    /// Follows the same null and empty rule as EqualsLangAttrs, then compares the items pairwise by
    /// position with PropertyValueBinding.Equals.
    /// </summary>
    private bool EqualsPropertyBindings(List<PropertyValueBinding> list1,
      List<PropertyValueBinding> list2)
    {
      if ((list1 == null) && (list2 == null)) return true;
      if (list1 != null)
        if (list1.Count == 0)
          if (list2 == null) return true;
      if (list2 != null)
        if (list2.Count == 0)
          if (list1 == null) return true;
      if (list1 == null || list2 == null) return false;
      if (list1.Count != list2.Count) return false;
      for (int i = 0; i < list1.Count; i++)
      {
        PropertyValueBinding item = list1[i];
        PropertyValueBinding target = list2[i];
        if (!item.Equals(target)) return false;
      }
      return true;
    }

    /// <summary>
    /// Each scalar setting passes its current value as the fallback, so values from the constructor
    /// or from an earlier load survive when the node lacks that element. This method returns true
    /// on every path.
    /// </summary>
    public bool LoadFromXml(XmlNode node)
    {
      _active = Functions.asBool(Functions.getNodeValue(node, "@active"), this._active);
      _createMainProductEnabled = Functions.asBool(Functions.getNodeValue(node, "CreateMainProductEnabled"), this._createMainProductEnabled);
      _coupledSignificance = Functions.asEnum<EnumCoupledSignficance>(Functions.getNodeValue(node, "CoupledSignificance"), _coupledSignificance);
      LanguageCode = Functions.getNodeValue(node, "LanguageCode", LanguageCode);
      UseDefLanguage = Functions.asBoolXmlNode(node, "UseDefLanguage", UseDefLanguage);

      XmlNode groupingValueNode = node.SelectSingleNode("GroupingValue");
      if (groupingValueNode != null) _groupingValueSetting.LoadFromXml(groupingValueNode);

      XmlNode mainSettingNode = node.SelectSingleNode("MainSetting");
      if (mainSettingNode != null) _mainSetting.LoadFromXml(mainSettingNode);
      // This check has to come after MainSetting is loaded, because only then is it known whether
      // a grouping field for the main product was supplied.
      if (_createMainProductEnabled)
      {
        if (this.MainSetting.GroupingValueField == null || string.IsNullOrEmpty(this.MainSetting.GroupingValueField.ValueField))
        {
          //nevalidni nastaveni hodnoty pro grupovani u hlavniho produktu, musim doplnit defaultni, kvuli nastaveni hlavniho produktu
          this.MainSetting.GroupingValueField = new FieldValueSetting("CatalogueNumber");
        }
      }
      CopyLangAttrsFromMainToCoupled = Functions.asBoolXmlNode(node, "CopyLangAttrsFromMainToCoupled", CopyLangAttrsFromMainToCoupled);
      if (CopyLangAttrsFromMainToCoupled)
      {
        // The value is a semicolon list; for example, "Name;Text1" becomes ["Name","Text1"]. An
        // absent or empty value leaves LangAttrsToCopy as it was.
        string langAttrsToCopy = Functions.getNodeValue(node, "LangAttrsToCopy", string.Empty);
        if (!string.IsNullOrEmpty(langAttrsToCopy)) LangAttrsToCopy = langAttrsToCopy.Split(';').ToList();
      }
      HideCoupled = Functions.asBoolXmlNode(node, "HideCoupled", HideCoupled);

      _setFlagToCoupled = Functions.getNodeValue(node, "SetFlagToCoupled", _setFlagToCoupled);

      XmlNode condNode = node.SelectSingleNode("Conditions");
      if (condNode != null)
      {
        _groupingConditions.LoadFromXml(condNode);
      }

      // A new list on each load keeps bindings from an earlier load from piling up. The XPath
      // union accepts both PropertyBinding and Binding elements, and a binding is kept only when
      // its own LoadFromXml returns true.
      this.PropertyBindings = new List<PropertyValueBinding>();
      var bindingsNodes = node.SelectNodes("PropertyBindings/PropertyBinding|PropertyBindings/Binding");
      foreach (XmlNode bindingNode in bindingsNodes)
      {
        var binding = new PropertyValueBinding();
        if (binding.LoadFromXml(bindingNode)) PropertyBindings.Add(binding);
      }

      return true;
    }

    internal string getSqlGroupingValueField(ProductTables productTables)
    {
      System.Type valueType;
      return getSqlGroupingValueField(productTables, out valueType);
    }

    internal string getSqlGroupingValueField(ProductTables productTables, out System.Type valueType)
    {
      return GroupingValue.getSqlValueField(productTables, UseDefLanguage, out valueType);
    }

    public int IDGroupingRule
    { get; set; }

    /// <summary>
    /// Builds a WHERE fragment that requires the grouping value to be present. For a Partial string
    /// value, it also requires the raw field to be long enough, or to contain the delimiter
    /// characters, so that the substring can exist. The value type chooses the branch: string,
    /// double, or any other type, which needs only a not-null test.
    /// </summary>
    internal string getSqlGroupingValueFieldCondition(ProductTables productTables)
    {
      System.Type valueType;
      string groupingValue = getSqlGroupingValueField(productTables, out valueType);

      string cond = string.Empty;
      if (valueType == typeof(string))
      {
        // groupingValue is the expression the setting yields, possibly a substring, while
        // groupingValueField is the raw field. Both are wrapped in IsNull so that NULL behaves as
        // an empty string in the Len and CHARINDEX tests.
        groupingValue = "IsNull(" + groupingValue + ", '')";
        string groupingValueField = getSqlValueField(_groupingValueSetting.GroupingValueField, productTables, UseDefLanguage);
        groupingValueField = "IsNull(" + groupingValueField + ", '')";
        if (_groupingValueSetting.Partial)
        {
          if (_groupingValueSetting.StartingPosition.positionType == PositionTypeEnum.Fixed)
          {
            if (_groupingValueSetting.StartingPosition.fixedPosition > 1)
            {
              // For example, fixedPosition 3 gives "Len(f) > 3"; a start position of 1 needs no
              // length test.
              string cond1 = "Len(" + groupingValueField + ") > " + _groupingValueSetting.StartingPosition.fixedPosition;
              cond = appendAndCondition(cond, cond1, @"pole je delsi nez je pocatecni pozice");
            }
            if (_groupingValueSetting.ByLength)
            {
              // For example, Length 4 from fixedPosition 3 gives 4 + 3 - 1 = 6, so the condition
              // is "Len(f) >= 6" and positions 3 through 6 exist.
              int EndingPosition = _groupingValueSetting.Length;
              EndingPosition += _groupingValueSetting.StartingPosition.fixedPosition - 1;
              string cond2 = "Len(" + groupingValueField + ") >= " + EndingPosition;
              cond = appendAndCondition(cond, cond2, @"pole je alespon tak dlouhe, jako je pozadovana delka + pocatecni pozice");
            }
            else if (_groupingValueSetting.EndingPosition.positionType == PositionTypeEnum.Fixed)
            {
              string cond2 = "Len(" + groupingValueField + ") >= " +
                 _groupingValueSetting.EndingPosition.fixedPosition;
              cond = appendAndCondition(cond, cond2, @"pole je alespon tak dlouhe, jako je koncova pozice");
            }
            else if (_groupingValueSetting.EndingPosition.positionType != PositionTypeEnum.End)
            {
              // Single quotes in the delimiter are doubled so that it stays inside the T-SQL
              // string literal; this test requires the end delimiter to occur anywhere in the
              // field.
              string cond2 = "CHARINDEX('" + _groupingValueSetting.EndingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField + ") > 0";
              cond = appendAndCondition(cond, cond2, @"obsahuje koncovy znak");
              if (_groupingValueSetting.StartingPosition.fixedPosition > 1)
              {
                // The third CHARINDEX argument starts the search at the fixed start position, so
                // the delimiter must occur at or after it.
                string cond3 = "CHARINDEX('" + _groupingValueSetting.EndingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField +
                  ", " + _groupingValueSetting.StartingPosition.fixedPosition + ") > 0";
                cond = appendAndCondition(cond, cond3, @"koncovy znak je za pocatecni pozici");
              }
            }
          }
          else if ((_groupingValueSetting.StartingPosition.positionType == PositionTypeEnum.FirstChar) ||
            (_groupingValueSetting.StartingPosition.positionType == PositionTypeEnum.LastChar))
          {
            string cond2 = @"CHARINDEX('" + _groupingValueSetting.StartingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField + ") > 0 ";
            cond = appendAndCondition(cond, cond2, @"obsahuje pocatecni znak");
            // startPosition is SQL text, not a number, and is pasted into the later conditions.
            string startPosition = "CHARINDEX('" + _groupingValueSetting.StartingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField + ")";
            if (_groupingValueSetting.StartingPosition.positionType == PositionTypeEnum.LastChar)
            {
              // This finds the last occurrence of the character. For example, with f = 'AB-CD-E'
              // and '-', LEN is 7, the reversed string 'E-DC-BA' gives CHARINDEX 2, and 7 - 2 + 1
              // = 6 is the position of the last '-'.
              startPosition = "LEN(" + groupingValueField + ") - CHARINDEX('" + _groupingValueSetting.StartingPosition.specificChar.Replace("'", "''") + "', reverse(" +
                groupingValueField + "))+1";
            }

            if (_groupingValueSetting.ByLength)
            {
              int EndingPosition = _groupingValueSetting.Length;
              string cond3 = "Len(" + groupingValueField + ") >= " + EndingPosition;
              cond = appendAndCondition(cond, cond3, @"delka pole je alespon takova, jako je pozadovana delka");
              string cond4 = "(" + startPosition + ") < Len(" 
                + groupingValueField + ") - " + EndingPosition;
              cond = appendAndCondition(cond, cond4, @"pocatecni znak se nachazi pred koncem pole o pozadovanou delku");
            }
            else if (_groupingValueSetting.EndingPosition.positionType == PositionTypeEnum.Fixed)
            {
              string cond3 = "Len(" + groupingValueField + ") >= " + _groupingValueSetting.EndingPosition.fixedPosition;
              cond = appendAndCondition(cond, cond3, @"delka pole je alespon takova, jako je koncova pozice");
              string cond4 = "(" + startPosition + ") < " +
                _groupingValueSetting.EndingPosition.fixedPosition;
              cond = appendAndCondition(cond, cond4, @"pocatecni znak se nachazi pred koncovou pozici");
            }
            else if ((_groupingValueSetting.EndingPosition.positionType == PositionTypeEnum.FirstChar) ||
              (_groupingValueSetting.EndingPosition.positionType == PositionTypeEnum.LastChar))
            {
              string cond3 = @"CHARINDEX('" + _groupingValueSetting.EndingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField + ") > 0";
              cond = appendAndCondition(cond, cond3, @"obsahuje koncovy znak");
              // The search for the end delimiter starts at the start-character position and must
              // find it beyond that position.
              string cond4 = @"CHARINDEX('" + _groupingValueSetting.EndingPosition.specificChar.Replace("'", "''") + "', " + groupingValueField + ", " +
                startPosition + ") > " + startPosition + "";
              cond = appendAndCondition(cond, cond4, @"koncovy znak je za pocatecnim znakem");
            }
          }
        }
        // Applies to every string value, partial or not; because of the IsNull wrapping, a NULL
        // value also fails this test.
        cond = appendAndCondition(cond, groupingValue + " > ''", @"grupovana hodnota nesmi byt prazdna");
      }
      else if (valueType == typeof(double))
      {
        // Per the remark, a value equal to int.MinValue counts as an empty numeric grouping value,
        // as does NULL.
        cond = appendAndCondition(cond, groupingValue + " is not null and " + groupingValue + " <> " + int.MinValue, @"grouping value cannot be empty");
      }
      else
      {
        cond = appendAndCondition(cond, groupingValue + " is not null ", @"grouping value cannot be empty");
      }

      return cond;
    }

    /// <summary>
    /// Metoda pro vypsani sql pro pole. Muze se jednat o jedno pole vypsane plne kvalifikovanym zpusobem,
    /// muze se jednat o jedno z jmen rezervovanych pro nactena data z predloh. A nebo muze jit o jmeno rezervovaneho
    /// pole, pro ktere bylo definovan koncovy znak nebo pozice a je tak definovano substring - tato pole se identifikuji default SELECT klauzuli    
    /// nebo muze se jednat o vyrazovy sql, ktery uz na danem sql celku pracuje a musi byt tedy vyhodnocen/uzpusoben pomoci uzaveren do zavorek  
    /// </summary>
    internal static string getSqlValueField(string fieldName, ProductTables productTables, bool useDefLanguage)
    {
      bool dmy;
      System.Type valType;
      return getSqlValueField(fieldName, productTables, useDefLanguage, out dmy, out valType);
    }

    /// <summary>
    /// Metoda pro vypsani sql pro pole. Muze se jednat o jedno pole vypsane plne kvalifikovanym zpusobem,
    /// muze se jednat o jedno z jmen rezervovanych pro nactena data z predloh. A nebo muze jit o jmeno rezervovaneho
    /// pole, pro ktere bylo definovan koncovy znak nebo pozice a je tak definovano substring - tato pole se identifikuji default SELECT klauzuli    
    /// nebo muze se jednat o vyrazovy sql, ktery uz na danem sql celku pracuje a musi byt tedy vyhodnocen/uzpusoben pomoci uzaveren do zavorek  
    /// </summary>
    internal static string getSqlValueField(string fieldName, ProductTables productTables, bool useDefLanguage,
      out bool isLangAttr, out System.Type valueType)
    {
      // A name containing '+' is split, each part is resolved recursively, and the parts are
      // joined with CONCAT. For example, with useDefLanguage true, "CatalogueNumber+Name" gives
      // "CONCAT(pb.strCatalogueNumber, IsNull(la.strName, dl.strName))", where pb, la and dl are
      // the configured aliases. The isLangAttr and valueType outputs are those of the last part.
      if (fieldName.Contains('+'))
      {
        string sql = string.Empty;
        var values = fieldName.Split('+');
        isLangAttr = true;
        valueType = typeof(string);
        foreach (var value in values)
        {
          string subValueSql = getSqlValueField(value, productTables, useDefLanguage,
            out isLangAttr, out valueType);
          if (!string.IsNullOrEmpty(sql)) sql += ", ";
          sql += subValueSql;
        }
        if (!string.IsNullOrEmpty(sql)) sql = @"CONCAT(" + sql + ")";
        return sql;
      }
      else
      {
        string tablePrefix = string.Empty;
        string defLangTablePrefix = productTables.DefLangAttrs;
        // Reserved names are matched case-insensitively through ToUpper. A name that matches no
        // branch is returned unchanged and without a table prefix, so a plain column or SQL
        // expression reaches the query exactly as written.
        string fn = fieldName.ToUpper();
        isLangAttr = false;
        valueType = typeof(string);

        if (fn == "CATALOGUENUMBER")
        {
          tablePrefix = productTables.ProductBase;
          fieldName = "strCatalogueNumber";
          valueType = typeof(string);
        }
        else if (fn == "TEXTID")
        {
          tablePrefix = productTables.ISObject;
          fieldName = "strTextID";
          valueType = typeof(string);
        }
        else if ((fn == "UNIQUEID") || (fn == "EXTERNALID"))
        {
          tablePrefix = productTables.ISObject;
          fieldName = "strExternalID";
          valueType = typeof(string);
        }
        else if (fn == "NAME")
        {
          tablePrefix = productTables.LangAttrs;
          fieldName = "strName";
          isLangAttr = true;
          valueType = typeof(string);
        }
        else if (fn.StartsWith("TEXT"))
        {
          tablePrefix = productTables.LangAttrs;
          // Text fields map to a str column on the language table built from the upper-cased name;
          // for example, Text1 becomes strTEXT1.
          fieldName = "str" + fn.Replace("+", "+" + tablePrefix + ".str");
          if (fieldName.Contains('+')) fieldName = fieldName.Replace("+", "+" + tablePrefix + ".str");
          isLangAttr = true;
          valueType = typeof(string);
        }
        else if (fn.StartsWith("NUMBER"))
        {
          tablePrefix = productTables.ProductBase;
          // For example, Number2 becomes numNUMBER2 on the base table. Its type is double, so the
          // grouping condition uses the NULL and int.MinValue test.
          fieldName = "num" + fn;
          valueType = typeof(double);
        }
        else if ((fn.StartsWith("SIGN")) ||
          fn == "TIP" ||
          fn == "ACTION" ||
          fn == "SALE" ||
          fn == "NEWBIE" ||
          fn == "PREPARING" ||
          fn == "AGHIDDEN")
        {
          tablePrefix = productTables.Product;
          // Flag names map to bit columns on the product table; for example, Tip becomes bitTIP.
          fieldName = "bit" + fn;
          valueType = typeof(bool);
        }
        else if (fn == "EAN" ||
          fn == "PRODUCTNO")
        {
          tablePrefix = productTables.Product;
          fieldName = "str" + fn;
          isLangAttr = true;
          valueType = typeof(string);
        }

        // Aliases work with or without a trailing dot, because a missing dot is added here.
        if (!string.IsNullOrEmpty(tablePrefix))
        {
          if (!tablePrefix.EndsWith(".")) tablePrefix = tablePrefix + ".";
        }

        if (isLangAttr && !string.IsNullOrEmpty(defLangTablePrefix))
        {
          if (!defLangTablePrefix.EndsWith(".")) defLangTablePrefix = defLangTablePrefix + ".";
        }

        // Only language attributes with useDefLanguage set get the default-language fallback. For
        // example, Name gives "IsNull(la.strName, dl.strName)", or just "la.strName" when
        // useDefLanguage is false.
        if (!isLangAttr || (!useDefLanguage))
          return tablePrefix + fieldName;
        else
          return "IsNull(" + tablePrefix + fieldName + ", " + defLangTablePrefix + fieldName + ")";
      }
    }

    /// <summary>
    /// Appends a parenthesized condition and skips empty ones, so callers can pass fragments that
    /// may be empty. For example, "" plus A gives "(A)   -- r \n"; adding B then gives "(A)   -- r
    /// \n\t\t AND (B)   -- r2 \n".
    /// </summary>
    static string appendAndCondition(string fullExpression, string condition, string remark)
    {
      string ret = fullExpression;
      if (!string.IsNullOrEmpty(ret) && !string.IsNullOrEmpty(condition)) ret += "\t\t AND ";
      if (!string.IsNullOrEmpty(condition))
      {
        ret += @"(" + condition + @")";
        if (!string.IsNullOrEmpty(remark)) ret += "   -- " + remark;
        // The newline ends the "--" remark; without it, the AND that follows would become part of
        // the SQL comment.
        ret += " \n";
      }
      return ret;
    }

    /// <summary>
    /// WHERE fragment for the products being grouped: the value-presence condition comes first,
    /// then the optional Type filter, then the user conditions.
    /// </summary>
    internal string getSqlGroupingWhereCondition(ProductTables productTables)
    {
      string condition = string.Empty;
      string cond = getSqlGroupingValueFieldCondition(productTables);
      condition = cond;
      // When the rule both marks main products and creates them, rows of Type 4, which
      // getSqlMainWhereCondition selects as autocreated main products, are left out of the grouped
      // set.
      if ((this.MainSetting.IsMainProduct) && CreateMainProductEnabled)
      {
        condition = appendAndCondition(condition, @"IsNull(" + productTables.ProductBase + ".Type,0) <> 4", @"not autocreated main products");
      }

      if (_groupingConditions != null)
      {
        // An empty user condition adds nothing, because appendAndCondition skips empty text.
        string usrCond = _groupingConditions.getSqlCondition(productTables, UseDefLanguage);
        condition = appendAndCondition(condition, usrCond, @"user defined grouping conditions");
      }

      return condition;
    }

    /// <summary>
    /// WHERE fragment for choosing main products: optional user conditions, the Type 4 filter when
    /// autocreated main products are enabled, then the grouping-field condition from MainSetting
    /// when it is not empty.
    /// </summary>
    internal string getSqlMainWhereCondition(ProductTables productTables)
    {
      string condition = string.Empty;
      string cond;
      if (this.MainSetting.UseConditions && this.MainSetting.Conditions != null)
      {
        cond = this.MainSetting.Conditions.getSqlCondition(productTables, UseDefLanguage);
        condition = appendAndCondition(condition, cond, @"user defined main product conditions");
      }
      if ((this.MainSetting.NewMainSetting != null) && (CreateMainProductEnabled))
      {
        cond = productTables.ProductBase + ".Type = 4";
        condition = appendAndCondition(condition, cond, @"autocreated main product");
      }
      string groupingValueFieldCondition = _mainSetting.GroupingValueField.getSqlValueFieldCondition(productTables, UseDefLanguage);
      if (!string.IsNullOrEmpty(groupingValueFieldCondition)) condition = appendAndCondition(condition, groupingValueFieldCondition, @"condition on grouping value field");
      return condition;
    }

    /// <summary>
    /// When addCatNumPrefix is set and the main grouping field is the catalogue number, a
    /// configured prefix is added by T-SQL string concatenation. For example, the prefix M'X gives
    /// "'M''X'+pb.strCatalogueNumber".
    /// </summary>
    internal string getSqlMainGroupingField(ProductTables productTables, bool addCatNumPrefix)
    {
      System.Type valType;
      string sqlGroupingField = _mainSetting.GroupingValueField.getSqlValueField(productTables, UseDefLanguage, out valType);
      if (addCatNumPrefix)
      {
        if ((_mainSetting.GroupingValueField.IsCatalogueNumber) && (_mainSetting.NewMainSetting.UseCatalogueNumberPrefix) && (!string.IsNullOrEmpty(_mainSetting.NewMainSetting.CatalogueNumberPrefix)))
          sqlGroupingField = "'" + _mainSetting.NewMainSetting.CatalogueNumberPrefix.Replace("'", "''") + "'+" + sqlGroupingField;
      }
      return sqlGroupingField;
    }

    public string Name { get; set; }

    /// <summary>
    /// Reads the same settings as LoadFromXml from subsection keys, with nested settings under the
    /// "GValue", "Main" and "Conds" prefixes, again passing current values as fallbacks.
    /// </summary>
    internal void Load(GlobalSettSubSection subSection)
    {
      this.Name = subSection.GetSettValue("Name") as string;
      _active = Functions.asBool(subSection.GetSettValue("active"), this._active);
      _createMainProductEnabled = Functions.asBool(subSection.GetSettValue("CreateMainProductEnabled"), this._createMainProductEnabled);
      _coupledSignificance = Functions.asEnum<EnumCoupledSignficance>(subSection.GetSettValue("CoupledSignificance") as string, _coupledSignificance);
      LanguageCode = subSection.GetSettValue("LanguageCode", LanguageCode) as string;
      UseDefLanguage = Functions.asBool(subSection.GetSettValue("UseDefLanguage"), UseDefLanguage);
      if (_groupingValueSetting == null) _groupingValueSetting = new GroupingValueSetting();
      _groupingValueSetting.Load(subSection, "GValue");
      _mainSetting.Load(subSection, "Main");
      if (_createMainProductEnabled)
      {
        if (this.MainSetting.GroupingValueField == null || string.IsNullOrEmpty(this.MainSetting.GroupingValueField.ValueField))
        {
          //nevalidni nastaveni hodnoty pro grupovani u hlavniho produktu, musim doplnit defaultni, kvuli nastaveni hlavniho produktu
          this.MainSetting.GroupingValueField = new FieldValueSetting("CatalogueNumber");
          // With Partial false, the default field takes no substring rules.
          this.MainSetting.GroupingValueField.Partial = false;
        }
      }
      CopyLangAttrsFromMainToCoupled = Functions.asBool(subSection.GetSettValue("CopyLangAttrsFromMainToCoupled"), CopyLangAttrsFromMainToCoupled);
      if (CopyLangAttrsFromMainToCoupled)
      {
        string langAttrsToCopy = subSection.GetSettValue("LangAttrsToCopy", string.Empty) as string;
        if (!string.IsNullOrEmpty(langAttrsToCopy)) LangAttrsToCopy = langAttrsToCopy.Split(';').ToList();
      }
      HideCoupled = Functions.asBool(subSection.GetSettValue("HideCoupled"), HideCoupled);
      object objSetFlagToCoupled = subSection.GetSettValue("SetFlagToCoupled");
      // Only a string value replaces the flag setting; any other value leaves the current one in
      // place.
      if (objSetFlagToCoupled != null && objSetFlagToCoupled is string) _setFlagToCoupled = objSetFlagToCoupled.ToString();
      _groupingConditions.Load(subSection, "Conds");

      // Bindings live in sibling subsections named SubSectionCode + "_PropertyBinding." + 1, 2 and
      // so on. Reading stops at the first missing number, so any subsection after a gap is never
      // read. A binding whose Load returns false is skipped, but the numbering continues.
      this.PropertyBindings = new List<PropertyValueBinding>();
      int i = 0;
      while (true)
      {
        i++;
        var s = subSection.GlobalSettSection.FindSubSection(subSection.SubSectionCode + "_PropertyBinding." + i);
        if (s == null) break;
        var binding = new PropertyValueBinding();
        if (binding.Load(s)) PropertyBindings.Add(binding);
      }
    }

    /// <summary>
    /// Writes every setting that Load reads back, using the same keys and prefixes; the enum is
    /// saved by name to match asEnum in Load.
    /// </summary>
    internal void Save(GlobalSettSubSection subSection)
    {
      subSection.SettGlobalValue("Name", Name, true);
      subSection.SettGlobalValue("active", _active, true);
      subSection.SettGlobalValue("CreateMainProductEnabled", _createMainProductEnabled, true);
      subSection.SettGlobalValue("LanguageCode", LanguageCode, true);
      subSection.SettGlobalValue("UseDefLanguage", UseDefLanguage, true);
      subSection.SettGlobalValue("SetFlagToCoupled", SetFlagToCoupled, true);
      subSection.SettGlobalValue("CoupledSignificance", _coupledSignificance.ToString(), true);
      _groupingValueSetting.Save(subSection, "GValue");
      _mainSetting.Save(subSection, "Main");
      subSection.SettGlobalValue("CopyLangAttrsFromMainToCoupled", CopyLangAttrsFromMainToCoupled, true);
      if (CopyLangAttrsFromMainToCoupled)
      {
        // Joined with ';' to match the Split in the loaders; a null list is saved as an empty
        // string.
        string langAttrsToCopy = string.Join(";", this.LangAttrsToCopy ?? new List<string>());
        subSection.SettGlobalValue("LangAttrsToCopy", langAttrsToCopy, true);
      }
      subSection.SettGlobalValue("HideCoupled", HideCoupled, true);
      _groupingConditions.Save(subSection, "Conds");

      if (this.PropertyBindings != null)
      {
        for (int i = 0; i < this.PropertyBindings.Count; i++)
        {
          // Numbering starts at 1 to match Load's loop. An existing subsection with that code is
          // overwritten, and otherwise a new one is added to the section.
          int j = i + 1;
          string code = subSection.SubSectionCode + "_PropertyBinding." + j;
          var ss = subSection.GlobalSettSection.FindSubSection(code);
          if (ss == null)
          {
            ss = subSection.GlobalSettSection.AddNewSubSection();
            ss.SubSectionCode = code;
          }
          var b = this.PropertyBindings[i];
          b.Save(ss);
        }
        // Subsections numbered past the bindings belong to removed bindings and are removed, so
        // Load does not bring them back.
        GlobalSettSubSection stale;
        for (int j = this.PropertyBindings.Count + 1; (stale = subSection.GlobalSettSection.FindSubSection(subSection.SubSectionCode + "_PropertyBinding." + j)) != null; j++)
          subSection.GlobalSettSection.GlobalSettSubSectionCollection.Remove(stale);
      }
    }

    /// <summary>
    /// Passes UseDefLanguage through to GroupingValueSetting.getSqlFullValueField.
    /// </summary>
    internal string getSqlFullGroupingValueField(ProductTables productTables, out System.Type valueType)
    {
      return GroupingValue.getSqlFullValueField(productTables, UseDefLanguage, out valueType);
    }

    public List<PropertyValueBinding> PropertyBindings { get; set; }

    /// <summary>
    /// Metoda, ktera vyhleda IDProperty pro jednotlive vazby a vrati je jako int[]
    /// </summary>
    internal int[] GetGroupingParameters(BusinessCore businessCore)
    {
      if (this.PropertyBindings != null)
      {
        List<int> ret = new List<int>();
        foreach (var binding in this.PropertyBindings)
        {
          Quaretix.InShop.BusinessLayer.PropertyCollection pc = null;
          Property item = null;
          if (binding.PropertyDefinition != null)
          {
            switch (binding.PropertyDefinition.IdentType)
            {
              case PropertyIdentTypeEnum.UniqueID:
                item = businessCore.GetProperty(binding.PropertyDefinition.PropertyIdent);
                if (item != null) ret.Add(item.IDProperty);
                break;
              case PropertyIdentTypeEnum.Name:
                // The first property whose Name equals the ident, compared case-sensitively, is
                // taken and the search stops.
                pc = businessCore.GetProperties(true);
                for (int i = 0; i < pc.Count; i++)
                {
                  item = pc[i] as Property;
                  if (item.Name == binding.PropertyDefinition.PropertyIdent)
                  {
                    ret.Add(item.IDProperty);
                    break;
                  }
                }
                break;
              case PropertyIdentTypeEnum.TextID:
                // The same first-match search, on TextID, over the list that GetProperties(false)
                // returns.
                pc = businessCore.GetProperties(false);
                for (int i = 0; i < pc.Count; i++)
                {
                  item = pc[i] as Property;
                  if (item.TextID == binding.PropertyDefinition.PropertyIdent)
                  {
                    ret.Add(item.IDProperty);
                    break;
                  }
                }
                break;
            }
          }
        }
        return ret.ToArray();
      }
      return null;
    }

    /// <summary>
    /// Metoda, ktera vraci prefix pro katalogove cislo hlavniho produktu, pokud je pouzito a nastaveno, v opacnem pripade String.Empty
    /// </summary>
    internal string getSqlMainGroupingFieldPrefix()
    {
      if ((this.MainSetting.NewMainSetting != null) && (this.MainSetting.GroupingValueField.IsCatalogueNumber)
        && (this.MainSetting.NewMainSetting.UseCatalogueNumberPrefix) && (!string.IsNullOrEmpty(this.MainSetting.NewMainSetting.CatalogueNumberPrefix)))
      {
        return "'" + this.MainSetting.NewMainSetting.CatalogueNumberPrefix.Replace("'", "''") + "'+";
      }
      else return string.Empty;
    }

    public EnumCoupledSignficance CoupledSignificance
    {
      get { return _coupledSignificance; }
      set { _coupledSignificance = value; }
    }

    public bool CopyLangAttrsFromMainToCoupled { get; set; }

    public List<string> LangAttrsToCopy { get; set; }
    public bool HideCoupled { get; set; }
  }
}
