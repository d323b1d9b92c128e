using System.Reflection;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A tag giving the list of properties taken as its parameters.
    /// </summary>
    public interface IPropertyListProvider
    {
        PropertyInfo[] getProperties();
    }

    /// <summary>
    /// A control showing a user text; the layout module tells it the text's identifier.
    /// </summary>
    public interface IUserTextContainer
    {
        string UserTextID { get; set; }
    }

    /// <summary>
    /// A template called with parameters.
    /// </summary>
    public interface ICalledTemplate
    {
    }

    /// <summary>
    /// A control holding an included template.
    /// </summary>
    public interface IIncludedTemplate
    {
        string TemplatePath { get; set; }
    }

    /// <summary>
    /// Tri-state flag of tag properties; None leaves the value to the defaults.
    /// </summary>
    public enum InShopBoolean
    {
        _Undefined = 0,
        None = _Undefined,
        False = 1,
        True = 2
    }

    public enum MethodEnum
    {
        get,
        post
    }

    public enum EnumControlType
    {
        DEFAULT
    }

    /// <summary>
    /// Which filters of the shop manager a tag looks at.
    /// </summary>
    public enum FilterType
    {
        APPLIED,
        FULLTIME,
        SEARCH
    }
}
