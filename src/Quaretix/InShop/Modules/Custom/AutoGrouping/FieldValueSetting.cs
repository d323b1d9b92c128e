/*
 * Describes a product field, or a part of one, whose value is used for grouping, and turns that
 * description into T-SQL. getSqlValueField resolves the whole column through
 * GroupingRule.getSqlValueField. When Partial is set, it wraps that column in Substring,
 * CHARINDEX, reverse and LEN calls, driven by the start and end positions inherited from
 * ValueExtractionSetting. getSqlValueFieldCondition calls getSqlValueField and
 * getSqlFullValueField, then joins guards through appendAndCondition so that only rows where the
 * extraction gives a usable value pass. Settings come in from XML or a settings subsection and go
 * out through Save. GroupingValueSetting differs only in the XML node name it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
/// <summary>
/// Partial, ByLength, ByRegEx, Length and the two positions come from ValueExtractionSetting; this
/// class adds the field name and the SQL that cuts the part out of it.
/// </summary>
public class FieldValueSetting : ValueExtractionSetting
{
    /// <summary>
    /// The field name is passed unchanged to GroupingRule.getSqlValueField. ToString returns it as
    /// the whole description when Partial is false.
    /// </summary>
    public string ValueField { get { return this._ValueField; } set { this._ValueField = value; } }
    /// <summary>
    /// Starts as an empty string rather than null, so the ToLower and ToUpper calls made on it do
    /// not throw on a fresh instance.
    /// </summary>
    protected string _ValueField = "";
    /// <summary>
    /// Passed as-is to Functions.getNodeValue when an XML node has child elements.
    /// GroupingValueSetting replaces it, and CopyTo and Equals copy and compare it.
    /// </summary>
    protected string _fieldNodeName = "ValueField|FieldName|Field";



    /// <summary>
    /// Leaves ValueField empty and Partial at its inherited default.
    /// </summary>
    public FieldValueSetting() { }
    /// <summary>
    /// A null fieldName throws at ToLower. The match is case-insensitive, so both "CatalogueNumber"
    /// and "CATALOGUENUMBER" switch Partial on.
    /// </summary>
    public FieldValueSetting(string fieldName)
    {
        this._ValueField = fieldName;
        if (this._ValueField.ToLower() == "cataloguenumber")
            this.Partial = true;
    }

#region Description


    /// <summary>
    /// Produces a readable label rather than SQL. Any combination without a matching case below
    /// leaves just "Part of " plus the field name. Example: a Fixed start at 3, ByLength with
    /// Length 4 on field X gives "Part of X(4 chars starting at 3)".
    /// </summary>
    public override string ToString()
    {
        if (!this.Partial)
            return _ValueField;
        else
        {
            string result = "Part of " + this._ValueField;
            // Inside this branch a fixedPosition of 0 is described as "first", and positive values
            // are quoted as they are.
            if (this.StartingPosition.positionType == PositionTypeEnum.Fixed)
            {
                if (this.ByLength)
                {
                    // Negative fixed positions match neither test, so nothing is appended for
                    // them.
                    if (this.StartingPosition.fixedPosition == 0)
                        result += string.Format("(first {0} chars)", this.Length);
                    if (this.StartingPosition.fixedPosition > 0)
                        result += string.Format("({0} chars starting at {1})", this.Length, this.StartingPosition.fixedPosition);
                }
                else
                {
                    // Here the fixed ending position serves as the count of leading characters.
                    // Start 0 with end 5 reads "(first 5 chars)".
                    if (this.StartingPosition.fixedPosition == 0 && this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                        result += string.Format("(first {0} chars)", this.EndingPosition.fixedPosition);
                    if (this.StartingPosition.fixedPosition > 0 && this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                        result += string.Format("(chars {0}-{1})", this.StartingPosition.fixedPosition, this.EndingPosition.fixedPosition); 
                    if (this.StartingPosition.fixedPosition == 0 && this.EndingPosition.positionType == PositionTypeEnum.FirstChar )
                        result += string.Format("(from start to first '{0}')", this.EndingPosition.specificChar);
                    if (this.StartingPosition.fixedPosition == 0 && this.EndingPosition.positionType == PositionTypeEnum.LastChar)
                        result += string.Format("(from start to last '{0}')", this.EndingPosition.specificChar);
                }
            }
            else
                if (this.StartingPosition.positionType == PositionTypeEnum.FirstChar)
                {
                    // A character-based start with a fixed length is described by the length and
                    // the delimiter only, and the shift is not mentioned.
                    if (this.ByLength)
                    {
                        result += string.Format("({0} chars from first '{1}')", this.Length, this.StartingPosition.specificChar);

                    }
                    else
                    {
                        // An ending type without a case here, such as SecondChar, leaves the label
                        // without a suffix.
                        switch (EndingPosition.positionType)
                        {
                            case PositionTypeEnum.End:
                                result += string.Format("(from first '{0}' to end)", this.StartingPosition.specificChar);
                                break;
                            case PositionTypeEnum.FirstChar:
                                result += string.Format("(from first '{0}' to next '{1}')", this.StartingPosition.specificChar, this.EndingPosition.specificChar);
                                break;
                            case PositionTypeEnum.LastChar:
                                result += string.Format("(from first '{0}' to last '{1}')", this.StartingPosition.specificChar, this.EndingPosition.specificChar);
                                break;
                            case PositionTypeEnum.Fixed:
                                result += string.Format("(from first '{0}' to {1}. char')", this.StartingPosition.specificChar, this.EndingPosition.fixedPosition);
                                break;

                        }
                    }
                }
                else
                    if (this.StartingPosition.positionType == PositionTypeEnum.LastChar)
                    {
                        if (this.ByLength)
                        {
                            result += string.Format("({0} chars from last '{1}')", this.Length, this.StartingPosition.specificChar);

                        }
                        else
                        {
                            // This mirrors the FirstChar switch above, with "last" in the wording.
                            switch (this.EndingPosition.positionType)
                            {
                                case PositionTypeEnum.End:

                                    result += string.Format("(from last '{0}' to end)", this.StartingPosition.specificChar);
                                    break;
                                case PositionTypeEnum.FirstChar:
                                    result += string.Format("(from last '{0}' to next '{1}')", this.StartingPosition.specificChar, this.EndingPosition.specificChar);
                                    break;
                                case PositionTypeEnum.LastChar:
                                    result += string.Format("(from last '{0}' to last '{1}')", this.StartingPosition.specificChar, this.EndingPosition.specificChar);
                                    break;
                                case PositionTypeEnum.Fixed:
                                    result += string.Format("(from last '{0}' to {1}. char')", this.StartingPosition.specificChar, this.EndingPosition.fixedPosition);
                                    break;

                            }
                        }
                    }
            // Only the partial path reaches this point; plain fields returned earlier.
            return result;
        }
    }

#endregion
#region XML load/save

    /// <summary>
    /// A node without child elements is treated as a bare field name, for example an element whose
    /// only content is the name. That path forces Partial off and leaves all other extraction
    /// settings as they were.
    /// </summary>
    internal override void LoadFromXml(XmlNode node)
    {
        XmlNodeList childs = node.SelectNodes("*");
        if (childs.Count == 0)
        {
            this._ValueField = node.InnerText.Trim();
            this.Partial = false;
        }
        else
        {
            // The base class reads the extraction settings first; after that the field name is
            // taken from the child named by _fieldNodeName.
            base.LoadFromXml(node);
            this._ValueField = Functions.getNodeValue(node, this._fieldNodeName);
        }
    }
    /// <summary>
    /// Key ident + ".Name" falls back to the current name. A stored value that is not a string
    /// becomes null through the as cast, and IsCatalogueNumber would then throw.
    /// </summary>
    internal override void Load(GlobalSettSubSection subSection, string ident)
    {
        this._ValueField = subSection.GetSettValue(ident + ".Name", this._ValueField) as string;
        // The base settings are read under the same ident after the name, which is the same order
        // Save writes them.
        base.Load(subSection, ident);
    }
    internal override void Save(GlobalSettSubSection subSection, string ident)
    {
        // The key matches the one Load reads, so both must change together.
        subSection.SettGlobalValue(ident + ".Name", this._ValueField, true);

        base.Save(subSection, ident);
    }
#endregion
#region SQL code and conditions

    /// <summary>
    /// Convenience overload; it never wraps the result in trimming.
    /// </summary>
    internal string getSqlValueField(ProductTables productTables, bool useDefLanguage, out Type valueType)
    {
        return this.getSqlValueField(productTables, useDefLanguage, false, out valueType);
    }
    /// <summary>
    /// Returns a T-SQL expression for the value. A non-partial setting returns the resolved column
    /// unchanged. Otherwise the start type picks the branch (Fixed, FirstChar or SecondChar,
    /// LastChar), and ByLength or the end type picks the length expression. SQL Substring and
    /// CHARINDEX are 1-based. Start types outside those four throw NotImplementedException. The
    /// trim flag adds RTrim, LTrim or both, depending on which side a delimiter can leave spaces.
    /// </summary>
    internal string getSqlValueField(ProductTables productTables, bool useDefLanguage, bool trim, out Type valueType)
    {
        // The row-filter flag from GroupingRule is received but not used here.
        bool hasRowFilter;
        string position = string.Empty;
        if (!this.Partial)
            return GroupingRule.getSqlValueField(this.ValueField, productTables, useDefLanguage, out hasRowFilter, out valueType);

        string fullField = GroupingRule.getSqlValueField(this.ValueField, productTables, useDefLanguage, out hasRowFilter, out valueType);

        string part;

        string condition;
        int result2;
        string chars, chars2, chars3, chars4, chars5;
        // The regex branch runs before any position logic, so no trimming applies to it. Single
        // quotes are doubled for the SQL literal, and the group number is passed minus one:
        // RegExGroup 1 becomes 0.
        if (this.ByRegEx)
        {
            part = "_Common.dbo.RegexExtract(" + fullField + ", '" + this.RegEx.Replace("'", "''") + "', " + (this.RegExGroup - 1).ToString() + ")";

            return part;
        }
        // A Fixed start uses fixedPosition directly as the 1-based SQL start index.
        if (this.StartingPosition.positionType == PositionTypeEnum.Fixed)
        {
            if (this.ByLength)
            {
                // For example, start 3 with Length 4 takes characters 3 to 6.
                part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", " + this.Length.ToString() + ")";
                return part;
            }
            else
                if (this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                {
                    // Both ends are inclusive, hence the +1. Start 2 and end 5 give Substring(f,
                    // 2, 4), which covers characters 2 to 5.
                    part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", " + (this.EndingPosition.fixedPosition - this.StartingPosition.fixedPosition + 1).ToString() + ")";
                    return part;
                }
                else
                    if (this.EndingPosition.positionType == PositionTypeEnum.FirstChar)
                    {
                        // The length is the delimiter's index minus the start, so the delimiter
                        // itself is excluded. The offset is the sum of both fixed positions, added
                        // only when positive. For "AB-CD", start 1, end position 0 and '-':
                        // CHARINDEX('-', f, 1) = 3, so the length is 3 - 1 = 2, giving "AB".
                        condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                        result2 = this.StartingPosition.fixedPosition + this.EndingPosition.fixedPosition;
                        if (result2 > 0)
                            condition += ", " + result2.ToString();
                        condition += ")";
                        if (this.EndingPosition.shift != 0)
                            condition += "-" + this.EndingPosition.shift.ToString();
                        part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", " + condition + " - " + this.StartingPosition.fixedPosition.ToString() + ")";
                        // Only the right side is trimmed, because the left edge is a fixed index.
                        if (trim)
                            part = "RTrim(" + part + ")";
                        return part;
                    }
                    else
                        if (this.EndingPosition.positionType == PositionTypeEnum.SecondChar)
                        {
                            // The inner CHARINDEX plus the delimiter length moves the search past
                            // the first occurrence, so the second one is found. For "A-B-C" and
                            // '-': the first is at 2, the search starts at 3 and finds 4, so
                            // Substring(f, 1, 3) = "A-B".
                            condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                            condition = condition + ", CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField + ")+" + this.EndingPosition.specificChar.Length.ToString();
                            condition += ")";
                            if (this.EndingPosition.shift != 0)
                                condition += "-" + this.EndingPosition.shift.ToString();
                            part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", " + condition + " - " + this.StartingPosition.fixedPosition.ToString() + ")";
                            if (trim)
                                part = "RTrim(" + part + ")";
                            return part;
                        }
                        else
                            if (this.EndingPosition.positionType == PositionTypeEnum.LastChar)
                            {
                                // LEN minus CHARINDEX in the reversed string gives the index just
                                // before the last delimiter. For "A-B-C": 5 - 2 = 3. Subtracting
                                // start - 1 turns that into a length, so start 1 gives "A-B".
                                chars = "LEN(" + fullField + ")-CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', reverse(" + fullField + "))";
                                if (this.EndingPosition.shift != 0)
                                    chars += "-" + this.EndingPosition.shift.ToString();
                                part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", " + chars + " - " + (this.StartingPosition.fixedPosition - 1).ToString() + ")";
                                if (trim)
                                    part = "RTrim(" + part + ")";
                                return part;
                            }
                            else
                            {
                                // Runs for the remaining end types, such as End, and takes
                                // everything up to the end of the field. Start 3 on a 7-character
                                // value gives the length len - 2, which covers characters 3 to 7.
                                // A start of 1 or less subtracts nothing.
                                if (this.StartingPosition.fixedPosition > 1)
                                    position = "-" + (this.StartingPosition.fixedPosition - 1).ToString();
                                if (this.EndingPosition.shift != 0)
                                    position += "-" + this.EndingPosition.shift.ToString();
                                part = "Substring(" + fullField + ", " + this.StartingPosition.fixedPosition + ", len(" + fullField + ")" + position + ")";
                                return part;
                            }
        }
        else
            if (this.StartingPosition.positionType == PositionTypeEnum.FirstChar || this.StartingPosition.positionType == PositionTypeEnum.SecondChar)
            {
                // chars2 is the index just after the first occurrence of the start delimiter, plus
                // any shift, and it is parenthesised because it is reused inside subtractions. For
                // "AB:CD" and ':': 3 + 1 = 4, which points at 'C'.
                chars2 = "(CHARINDEX('" + this.StartingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                // For SecondChar the search begins after the first occurrence, so chars2 ends up
                // just after the second one.
                if (this.StartingPosition.positionType == PositionTypeEnum.SecondChar)
                    chars2 += ",CHARINDEX('" + this.StartingPosition.specificChar.Replace("'", "''") + "', " + fullField + ")+" + this.StartingPosition.specificChar.Length;
                chars2 += ") +" + this.StartingPosition.specificChar.Length;
                if (this.StartingPosition.shift != 0)
                    chars2 += "+" + this.StartingPosition.shift.ToString();
                chars2 += ")";
                // The start follows a delimiter, so only leading spaces are trimmed.
                if (this.ByLength)
                {
                    part = "Substring(" + fullField + ", " + chars2 + ", " + this.Length.ToString() + ")";
                    if (trim)
                        part = "LTrim(" + part + ")";
                    return part;
                }
                else
                    if (this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                    {
                        // The fixed end position is inclusive, so the length is end - chars2 + 1.
                        part = "Substring(" + fullField + ", " + chars2 + ", " + this.EndingPosition.fixedPosition + " - " + chars2 + "+1)";
                        if (trim)
                            part = "LTrim(" + part + ")";
                        return part;
                    }
                    else
                        if (this.EndingPosition.positionType == PositionTypeEnum.FirstChar)
                        {
                            // When the summed fixed positions are not positive, the search starts
                            // at chars2, so only an ending delimiter after the start one counts.
                            // For "AB:CD-EF" with ':' and '-': chars2 = 4, CHARINDEX('-', f, 4) =
                            // 6, the length is 2, giving "CD".
                            condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                            result2 = this.StartingPosition.fixedPosition + this.EndingPosition.fixedPosition;
                            if (result2 > 0)
                                condition += ", " + result2.ToString();
                            else
                                condition += ", " + chars2;
                            condition += ")";
                            if (this.EndingPosition.shift != 0)
                                condition += "-" + this.EndingPosition.shift.ToString();
                            part = "Substring(" + fullField + ", " + chars2 + ", " + condition + " - " + chars2 + ")";
                            if (trim)
                                part = "RTrim(LTrim(" + part + "))";
                            return part;
                        }
                        else
                            if (this.EndingPosition.positionType == PositionTypeEnum.SecondChar)
                            {
                                // This is the same double search as in the Fixed-start SecondChar
                                // case, but the length is measured from chars2.
                                condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                                condition = condition + ", CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField + ")+" + this.EndingPosition.specificChar.Length.ToString();
                                condition += ")";
                                if (this.EndingPosition.shift != 0)
                                    condition += "-" + this.EndingPosition.shift.ToString();
                                part = "Substring(" + fullField + ", " + chars2 + ", " + condition + " - " + chars2 + ")";
                                if (trim)
                                    part = "RTrim(LTrim(" + part + "))";
                                return part;
                            }
                            else
                                if (this.EndingPosition.positionType == PositionTypeEnum.LastChar)
                                {
                                    // The end literal is reversed when it is longer than one
                                    // character because it is searched for inside reverse(f). Here
                                    // +1 gives the index of the last delimiter itself. For
                                    // "A:B-C-D": chars2 = 3, the end index is 7 - 2 + 1 = 6, and
                                    // the length 3 gives "B-C".
                                    chars3 = "'" + this.EndingPosition.specificChar.Replace("'", "''") + "'";
                                    if (this.EndingPosition.specificChar.Length > 1)
                                        chars3 = "reverse(" + chars3 + ")";
                                    chars = "(LEN(" + fullField + ")-CHARINDEX(" + chars3 + ", reverse(" + fullField + "))+1";
                                    if (this.EndingPosition.shift != 0)
                                        chars += "-" + this.EndingPosition.shift.ToString();
                                    chars += ")";
                                    part = "Substring(" + fullField + ", " + chars2 + ", " + chars + " - " + chars2 + ")";
                                    if (trim)
                                        part = "RTrim(LTrim(" + part + "))";
                                    return part;
                                }
                                else
                                {
                                    // position is still empty at this point, so only the shift is
                                    // subtracted. For "AB:CD": chars2 = 4, and 5 + 1 - 4 = 2,
                                    // giving "CD".
                                    if (this.EndingPosition.shift != 0)
                                        position = position + "-" + this.EndingPosition.shift.ToString();
                                    part = "Substring(" + fullField + ", " + chars2 + ", Len(" + fullField + ")+1 - " + chars2 + position + ")";
                                    if (trim)
                                        part = "LTrim(" + part + ")";
                                    return part;
                                }
            }
            else
                if (this.StartingPosition.positionType == PositionTypeEnum.LastChar)
                {
                    // chars4 is the index of the last start delimiter, plus the delimiter length
                    // and the shift. For "A/B/CD": 6 - 3 + 1 = 4 is the last '/', so chars4 = 5
                    // and points at 'C'. The literal is reversed for multi-character delimiters
                    // because it is searched for in the reversed value.
                    chars3 = "'" + this.StartingPosition.specificChar.Replace("'", "''") + "'";
                    if (this.StartingPosition.specificChar.Length > 1)
                        chars3 = "reverse(" + chars3 + ")";
                    chars4 = "Len(" + fullField + ") - CHARINDEX( " + chars3 + ", reverse(" + fullField + "))+1+" + this.StartingPosition.specificChar.Length;
                    if (this.StartingPosition.shift != 0)
                        chars4 += "+" + this.StartingPosition.shift.ToString();
                    if (this.ByLength)
                    {
                        // The start follows a delimiter, but only RTrim is applied in this branch.
                        part = "Substring(" + fullField + ", " + chars4 + ", " + this.Length.ToString() + ")";
                        if (trim)
                            part = "RTrim(" + part + ")";
                        return part;
                    }
                    else
                        if (this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                        {
                            // The fixed end is inclusive, and chars4 is bracketed so that the
                            // whole sum is subtracted.
                            part = "Substring(" + fullField + ", " + chars4 + ", " + this.EndingPosition.fixedPosition + " - (" + chars4 + ")+1)";
                            if (trim)
                                part = "LTrim(" + part + ")";
                            return part;
                        }
                        else
                            if (this.EndingPosition.positionType == PositionTypeEnum.FirstChar)
                            {
                                // Without a positive offset, CHARINDEX searches from the first
                                // character of the field rather than from chars4.
                                condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                                result2 = this.StartingPosition.fixedPosition + this.EndingPosition.fixedPosition;
                                if (result2 > 0)
                                    condition += ", " + result2.ToString();
                                condition += ")";
                                if (this.EndingPosition.shift != 0)
                                    condition += "-" + this.EndingPosition.shift.ToString();
                                // The parentheses around chars4 are needed because chars4 is an
                                // unparenthesised sum. Without them, only its first term would be
                                // subtracted.
                                part = "Substring(" + fullField + ", " + chars4 + ", " + condition + " - (" + chars4 + "))";
                                if (trim)
                                    part = "LTrim(RTrim(" + part + "))";
                                return part;
                            }
                            else
                                if (this.EndingPosition.positionType == PositionTypeEnum.SecondChar)
                                {
                                    // The second ending delimiter is located the same way as in
                                    // the other SecondChar branches.
                                    condition = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField;
                                    condition = condition + ", CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullField + ")+" + this.EndingPosition.specificChar.Length.ToString();
                                    condition += ")";
                                    if (this.EndingPosition.shift != 0)
                                        condition += "-" + this.EndingPosition.shift.ToString();
                                    part = "Substring(" + fullField + ", " + chars4 + ", " + condition + " - (" + chars4 + "))";
                                    if (trim)
                                        part = "LTrim(RTrim(" + part + "))";
                                    return part;
                                }
                                else
                                    if (this.EndingPosition.positionType == PositionTypeEnum.LastChar)
                                    {
                                        // chars5 is the index just before the last ending
                                        // delimiter, and +1 makes the range inclusive of that
                                        // index. For "A/B-C-D" with '/' and '-': chars4 = 3,
                                        // chars5 = 7 - 2 = 5, and the length is 3, giving "B-C".
                                        chars3 = "'" + this.EndingPosition.specificChar.Replace("'", "''") + "'";
                                        if (this.EndingPosition.specificChar.Length > 1)
                                            chars3 = "reverse(" + chars3 + ")";
                                        chars5 = "(LEN(" + fullField + ")-CHARINDEX( " + chars3 + ", reverse(" + fullField + "))";
                                        if (this.EndingPosition.shift != 0)
                                            chars5 += "-" + this.EndingPosition.shift.ToString();
                                        chars5 += ")";
                                        part = "Substring(" + fullField + ", " + chars4 + ", " + chars5 + " - (" + chars4 + ")+1)";
                                        if (trim)
                                            part = "LTrim(RTrim(" + part + "))";
                                        return part;
                                    }
                                    else
                                    {
                                        // For "A/B/CD": chars4 = 5, so the length is 6 - 5 + 1 =
                                        // 2, giving "CD", minus any end shift.
                                        if (this.EndingPosition.shift != 0)
                                            position = position + "-" + this.EndingPosition.shift.ToString();
                                        part = "Substring(" + fullField + ", " + chars4 + ", Len(" + fullField + ") - (" + chars4 + ")+1 " + position + ")";
                                        if (trim)
                                            part = "LTrim(" + part + ")";
                                        return part;
                                    }
                }
                else
                    throw new NotImplementedException("Support for such partial fields not implemented");

    }

    /// <summary>
    /// Always returns the whole column, ignoring Partial. getSqlValueFieldCondition uses it to test
    /// the source value before extraction.
    /// </summary>
    internal string getSqlFullValueField(ProductTables productTables, bool useDefLanguage, out Type valueType)
    {
        bool hasRowFilter;

        return GroupingRule.getSqlValueField(this.ValueField, productTables, useDefLanguage, out hasRowFilter, out valueType);
    }
    /// <summary>
    /// The base settings are copied first. The node name is copied too, so copying into a
    /// GroupingValueSetting gives it the source's node name.
    /// </summary>
    public void CopyTo(FieldValueSetting target)
    {
        base.CopyTo(target);
        target._ValueField = this._ValueField;
        target._fieldNodeName = this._fieldNodeName;
    }
    /// <summary>
    /// Two nulls are equal and one null is not. The field names are compared case-sensitively with
    /// ==, and the base class comparison runs only if the names and node names match.
    /// </summary>
    public static bool Equals(FieldValueSetting setting1, FieldValueSetting setting2)
    {
        if (setting1 == null && setting2 == null)
            return true;
        if (setting1 == null || setting2 == null)
            return false;
        bool result = setting1.ValueField == setting2.ValueField;
        result = result && setting1._fieldNodeName == setting2._fieldNodeName;
        result = result && ValueExtractionSetting.Equals(setting1, setting2);
        return result;
    }
    /// <summary>
    /// Appends "(condition)" with an optional SQL line comment, joined by AND when something
    /// precedes it. An empty condition leaves the expression unchanged. The trailing newline ends
    /// the "--" comment, so the next AND is not swallowed. Example: "a", then "b" with a remark r,
    /// gives "(a) \n\t\t AND (b)   -- r \n".
    /// </summary>
    private static string appendAndCondition(string fullExpression, string condition, string remark)
    {
        string result = fullExpression;
        if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(condition))
            result += "\t\t AND ";
        if (!string.IsNullOrEmpty(condition))
        {

            result = result + "(" + condition + ")";
            if (!string.IsNullOrEmpty(remark))
                result = result + "   -- " + remark;
            result += " \n";
        }
        return result;
    }


    /// <summary>
    /// Builds AND-joined WHERE conditions without a leading AND, so that only rows whose source
    /// value can yield a part are kept. The value type from getSqlValueField picks the branch.
    /// String fields get length and delimiter guards, doubles exclude NULL and int.MinValue, and
    /// other types exclude NULL.
    /// </summary>
    internal string getSqlValueFieldCondition(ProductTables productTables, bool useDefLanguage)
    {
        Type valueType;
        string itemField = getSqlValueField(productTables, useDefLanguage, out valueType);
        string fullExpression = string.Empty;
        if (valueType == typeof(string))
        {
            // Wrapping in IsNull turns NULL into '', so the Len and CHARINDEX comparisons below
            // yield false instead of NULL-dependent results.
            itemField = "IsNull(" + itemField + ", '')";
            string fullItemField = getSqlFullValueField(productTables, useDefLanguage, out valueType);
            fullItemField = "IsNull(" + fullItemField + ", '')";
            if (this.Partial)
            {
                if (this.StartingPosition.positionType == PositionTypeEnum.Fixed)
                {
                    // A start of 3 requires Len(f) > 3.
                    if (this.StartingPosition.fixedPosition > 1)
                    {
                        string subse = "Len(" + fullItemField + ") > " + this.StartingPosition.fixedPosition;
                        fullExpression = appendAndCondition(fullExpression, subse, "pole je delsi nez je pocatecni pozice");
                    }
                    if (this.ByLength)
                    {
                        // The required length is Length + start - 1. Start 3 with Length 4
                        // requires Len(f) >= 6, the last character taken.
                        int length = this.Length;
                        length += this.StartingPosition.fixedPosition - 1;
                        string subsx = "Len(" + fullItemField + ") >= " + length;
                        fullExpression = appendAndCondition(fullExpression, subsx, "pole je alespon tak dlouhe, jako je pozadovana delka + pocatecni pozice");
                    }
                    else
                        if (this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                        {
                            string subsk = "Len(" + fullItemField + ") >= " + this.EndingPosition.fixedPosition;
                            fullExpression = appendAndCondition(fullExpression, subsk, "pole je alespon tak dlouhe, jako je koncova pozice");
                        }
                        else
                            if (this.EndingPosition.positionType == PositionTypeEnum.End)
                            {
                                //vzdy OK
                            }
                            else
                            {
                                // The ending delimiter must occur somewhere. If the start is
                                // beyond 1, it must also occur at or after that start index.
                                string subsd = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ") > 0";
                                fullExpression = appendAndCondition(fullExpression, subsd, "obsahuje koncovy znak");
                                if (this.StartingPosition.fixedPosition > 1)
                                {
                                    string subsd2 = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ", " + this.StartingPosition.fixedPosition + ") > 0";
                                    fullExpression = appendAndCondition(fullExpression, subsd2, "koncovy znak je za pocatecni pozici");
                                }
                            }

                }
                else
                    if ((this.StartingPosition.positionType == PositionTypeEnum.FirstChar) || (this.StartingPosition.positionType == PositionTypeEnum.LastChar))
                    {
                        // Only FirstChar and LastChar starts get guards here. startingWhereClause
                        // is the index of the first occurrence, or of the last occurrence computed
                        // through reverse.
                        string subsg = "CHARINDEX('" + this.StartingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ") > 0 ";
                        fullExpression = appendAndCondition(fullExpression, subsg, "obsahuje pocatecni znak");
                        string startingWhereClause = "CHARINDEX('" + this.StartingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ")";
                        if (this.StartingPosition.positionType == PositionTypeEnum.LastChar)
                            startingWhereClause = "LEN(" + fullItemField + ") - CHARINDEX('" + this.StartingPosition.specificChar.Replace("'", "''") + "', reverse(" + fullItemField + "))+1";
                        if (this.ByLength)
                        {
                            int length = this.Length;
                            string subsy = "Len(" + fullItemField + ") >= " + length;
                            fullExpression = appendAndCondition(fullExpression, subsy, "delka pole je alespon takova, jako je pozadovana delka");
                            // The start delimiter's index must be below Len - Length. With Len 10
                            // and Length 4 it must sit before index 6.
                            string subsh = "(" + startingWhereClause + ") < Len(" + fullItemField + ") - " + length;
                            fullExpression = appendAndCondition(fullExpression, subsh, "pocatecni znak se nachazi pred koncem pole o pozadovanou delku");
                        }
                        else
                        {
                            if (this.EndingPosition.positionType == PositionTypeEnum.End)
                            {
                                //vzdy OK
                            }
                            else
                                if (this.EndingPosition.positionType == PositionTypeEnum.Fixed)
                                {
                                    string subsb = "Len(" + fullItemField + ") >= " + this.EndingPosition.fixedPosition;
                                    fullExpression = appendAndCondition(fullExpression, subsb, "delka pole je alespon takova, jako je koncova pozice");
                                    // The start delimiter must come before the fixed end index,
                                    // and the value must reach that index.
                                    string subsm = "(" + startingWhereClause + ") < " + this.EndingPosition.fixedPosition;
                                    fullExpression = appendAndCondition(fullExpression, subsm, "pocatecni znark se nachazi pred koncovou pozici");
                                }
                                else
                                    if ((this.EndingPosition.positionType == PositionTypeEnum.FirstChar) || (this.EndingPosition.positionType == PositionTypeEnum.LastChar))
                                    {//ending position je FirstChar nebo LastChar
                                        string subsc = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ") > 0";
                                        fullExpression = appendAndCondition(fullExpression, subsc, "obsahuje koncovy znak");
                                        // The ending delimiter must be found by a search from the
                                        // start delimiter's index, at an index beyond it.
                                        string subsc2 = "CHARINDEX('" + this.EndingPosition.specificChar.Replace("'", "''") + "', " + fullItemField + ", " + startingWhereClause + ") > " + startingWhereClause;
                                        fullExpression = appendAndCondition(fullExpression, subsc2, "koncovy znak je za pocatecnim znakem");
                                    }

                        }
                    }

            }
            // This applies to every string field, partial or not. Comparing with > '' drops values
            // that come out empty.
            fullExpression = appendAndCondition(fullExpression, itemField + " > ''", "grupovana hodnota nesmi byt prazdna");

        }
        else
            if (valueType == typeof(double))
            {
                string subsl = fullExpression;

                // int.MinValue is rendered into the SQL as its decimal text, and matching rows are
                // excluded together with NULLs.
                fullExpression = appendAndCondition(subsl, itemField + " is not null and " + itemField + " <> " + int.MinValue, "grouping value cannot be empty");
            }
            else
                fullExpression = appendAndCondition(fullExpression, itemField + " is not null ", "grouping value cannot be empty");

        // The result can be an empty string only if every appended condition was empty, which the
        // shown branches never produce.
        return fullExpression;
    }
#endregion
#region Properties
    /// <summary>
    /// This is a case-insensitive check against two spellings. A null ValueField throws here.
    /// </summary>
    public bool IsCatalogueNumber { get { return this.ValueField.ToUpper() == "CATALOGUENUMBER" || this.ValueField.ToUpper() == "STRCATALOGUENUMBER"; } }

#endregion
}
/// <summary>
/// Behaves exactly like FieldValueSetting except for the single XML child name used when loading.
/// </summary>
public class GroupingValueSetting : FieldValueSetting
{
    /// <summary>
    /// Replaces the inherited node name list, so LoadFromXml reads the field name from a
    /// GroupingValueField child.
    /// </summary>
    public GroupingValueSetting() { this._fieldNodeName = "GroupingValueField"; }
    /// <summary>
    /// Read-only alias of ValueField; it is set through the inherited property or loading.
    /// </summary>
    public string GroupingValueField { get { return this.ValueField; } }
}
}
