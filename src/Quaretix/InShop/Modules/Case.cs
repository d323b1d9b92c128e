/*
 * An ASP.NET control that carries a Value, a Default flag and a template parsed from its inner
 * markup, and decides whether a given object matches its Value. The match is case-insensitive for
 * text, and for other types it converts Value to the input's type before comparing.
 */
using System;

using System.Web;

using System.Web.UI;

using System.ComponentModel;

namespace Quaretix.InShop.Modules {




/// <summary>
/// Inner markup is parsed into the Template property, not into child controls.
/// </summary>
[DefaultProperty("Template")]
[ParseChildren(true, "Template")]
public class Case: Control, INamingContainer
{
    private string _Value;

    private bool _Default;

    private ITemplate _Template;

    [PersistenceMode(PersistenceMode.Attribute)]
    public string Value
    {
        get { return this._Value; }
        set { this._Value = value; }
    }

    [PersistenceMode(PersistenceMode.Attribute)]
    public bool Default
    {
        get { return this._Default; }
        set { this._Default = value; }
    }

    [PersistenceMode(PersistenceMode.InnerDefaultProperty), DefaultValue((string)null)]
    public ITemplate Template
    {
        get { return this._Template; }
        set { this._Template = value; }
    }

    internal bool equalsValue(object aValue)
    {
        // A null or empty-string input matches only when Value is also null or empty.
        if (aValue == null || (aValue is string && (string)aValue == string.Empty))
        {
            if (string.IsNullOrEmpty(this.Value)) return true;
            else return false;
        }
        else
        {
            Type type = aValue.GetType();
            string sValue;

            if (type == typeof(string))
            {
                sValue = (string)aValue;
                if (string.Compare(sValue, Value, true) == 0) return true;
                else return false;
            }
            else
            {
                try
                {
                    // For example, Value "5" becomes int 5 and matches an int input of 5.
                    object oValue = Convert.ChangeType(Value, type);
                    if (oValue.Equals(aValue))
                        return true;
                else return false;
                }
                catch (Exception)
                {
                    // If the conversion throws, as "x" to int does, the input's text is compared
                    // case-insensitively instead.
                    sValue = aValue.ToString();
                    if (string.Compare(sValue, Value, true) == 0)
                        return true;
                    else return false;
                }
            }
        }
    }

    protected override void AddParsedSubObject(object obj)
    {
        base.AddParsedSubObject(obj);
    }
}


}
