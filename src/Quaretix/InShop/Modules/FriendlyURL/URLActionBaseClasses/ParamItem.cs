using System;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses
{
    /// <summary>
    /// Single semantic named parameter wit value
    /// </summary>
    public class ParamItem
    {
        string _paramName;
        string _paramValue;

        /// <summary>
        /// Create a new object with  name a value
        /// </summary>
        public ParamItem(string ParamName, string ParamValue)
        {
            // Name and value are both lowercased with the current culture, so lookups by ParamName
            // must use lowercase keys. A null argument throws.
            _paramName = ParamName.ToLower ();
            _paramValue = ParamValue.ToLower();
        }

        /// <summary>
        /// Create a new object as the clone of the source.
        /// </summary>
        public ParamItem(ParamItem source)
        {
            // Copies the already lowercased fields, so no second conversion happens.
            _paramName = source._paramName;
            _paramValue = source._paramValue;
        }

        /// <summary>
        /// Param name
        /// </summary>
        public string ParamName
        {
            get { return _paramName; }
        }

        /// <summary>
        /// Param value
        /// </summary>
        public string ParamValue
        {
            get { return _paramValue; }
        }

        /// <summary>
        /// Return name=value format of the param
        /// </summary>
        public override string ToString()
        {
            return ParamName + "=" + ParamValue;
        }

        /// <summary>
        /// Return name of the value in format {Name}[parameter in URL]{ParamName} or {ParamName}=????
        /// </summary>
        public string ToStringAsValueEx()
        {
            return ParamName;
        }


    }

    /// <summary>
    /// Enhanced param value type, define string format for value. Otherwise is a perfect clone of the ParamItem.
    /// </summary>
    public class ParamItemValueEx : ParamItem {
        /// <summary>
        /// Lowercasing comes from the base constructor.
        /// </summary>
        public ParamItemValueEx(string ParamName, string ParamValue) : base(ParamName,ParamValue) {}

        /// <summary>
        /// Return name=value format of the param
        /// </summary>
        public override string ToString()
        {
            return ParamName + "=" + ParamValue;
        }

        /// <summary>
        /// Return name of the value in format {Name}[parameter in URL]{ParamName} or {ParamName}=????
        /// </summary>
        public string ToStringAsValueEx()
        {
            // This hides the base method rather than overriding it, so a call through a ParamItem
            // reference runs the base version.
            return ParamName;
        }

    }
}
