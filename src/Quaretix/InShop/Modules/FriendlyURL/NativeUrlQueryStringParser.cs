/*
 * Reads a query-string dictionary once, at construction. It matches the action parameter
 * case-insensitively against InShopActionEnum names. For the change-level and product-detail
 * actions, it also reads the object ID parameter and records the object type. Every parameter that
 * is found is added to a list, and OtherParams hides those listed parameters. The static
 * constructor caches the enum names and values once for all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Misc.General;
using System.Collections;

namespace Quaretix.InShop.Modules.FriendlyURL {
  internal class NativeUrlQueryStringParser {

    #region Private fields

    /// <summary>
    /// Enum.GetNames and Enum.GetValues return entries in the same order, so ActionNames[i] and
    /// ActionValues[i] describe the same member.
    /// </summary>
    static NativeUrlQueryStringParser() {
      ActionNames = Enum.GetNames(typeof(InShopActionEnum));
      InShopActionEnum[] ActionValuesEnums = 
        ((InShopActionEnum[])(Enum.GetValues(typeof(InShopActionEnum))));
      int i = 0;
      ActionValues = new int[ActionValuesEnums.Length];
      foreach (InShopActionEnum ActionEnumValue in ActionValuesEnums) {
          ActionValues[i++] = (int)ActionEnumValue;
      }
    }

    static string[] ActionNames;
    static int[] ActionValues;

    #endregion Private fields

    #region Private fields accessed by properties

    Dictionary<string, string> QueryString;

    #endregion Private fields accessed by properties

    #region Public fields

    /// <summary>Value of the action query parameter. Null if parameter not found.</summary>
    public InShopActionEnum? Action;
    public string ActionString = string.Empty;
    public string ObjectIdString;
    public int? ObjectId;
    public string ObjectType;
    List<string> _ForbiddenQueryStringParams = new List<string>();

    #endregion Public fields

    #region Construction

    public NativeUrlQueryStringParser(Dictionary<string, string> QueryString) {
      this.QueryString = QueryString;
      Parse();
    }

    #endregion Construction

    #region Public properties

    /// <summary>
    /// Builds a new filtered view on each call, reflecting the parameters read so far.
    /// </summary>
    public IDictionary<string, string> OtherParams {
      get {
        return new FilteredDictionary(QueryString, _ForbiddenQueryStringParams);
      }
    }

    #endregion Public properties

    #region Private methods

    /// <summary>
    /// Each parameter found is recorded so OtherParams leaves it out. A missing parameter returns
    /// null. Key matching follows the comparer of the dictionary passed in.
    /// </summary>
    private string ReadParam(string ParamName, bool MarkAsForbiddenParam) {
      string ParamValue;
      if (QueryString.TryGetValue(ParamName, out ParamValue)) {
        _ForbiddenQueryStringParams.Add(ParamName);
        return ParamValue;
      }
      else return null;
    }

    private void Parse() {
      ActionString = ReadParam("action", true);
      // Action stays null when the parameter is missing or empty, so the switch below matches no
      // case and ObjectId stays null.
      if (!string.IsNullOrEmpty(ActionString)) Action = ParseAction(ActionString);
      switch (Action) {
        case InShopActionEnum.DoChangeLevel:
          ObjectIdString = ReadParam("Level", true);
          ObjectId = StringUtils.ToNullableInt(ObjectIdString);
          ObjectType = "level";
          break;
        case InShopActionEnum.DoViewProductDetail:
          ObjectIdString = ReadParam("ProductID", true);
          ObjectId = StringUtils.ToNullableInt(ObjectIdString);
          ObjectType = "product";
          break;
      }
    }

    /// <summary>
    /// The first enum name is skipped. A name with no match yields InShopActionEnum.Unknown, so
    /// "doviewproductdetail" maps to DoViewProductDetail but "viewproduct" maps to Unknown.
    /// </summary>
    private InShopActionEnum ParseAction(string Action) {
      //Iterate from 1 not to match null
      for (int i = 1; i < ActionNames.Length; i++) {
        if (string.Compare(Action, ActionNames[i], true) == 0) return (InShopActionEnum)ActionValues[i];
      }
      return InShopActionEnum.Unknown;
    }

    #endregion Private methods

  }
}
