using System;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses
{
    /// <summary>
    /// Represent Action name in system
    /// </summary>
    public class ActName
    {
        string _name;

        /// <summary>
        /// Create a new object with a name.
        /// </summary>
        public ActName(string name)
        {
            // The name is stored as given; null is accepted, and Name then returns null.
            _name = name;
        }

        /// <summary>
        /// Create a new object as a clone from the source.
        /// </summary>
        public ActName(ActName source)
        {
            // Reads the source's private field directly, so a null source throws
            // NullReferenceException.
            _name = source._name;

        }

        /// <summary>
        /// Name of the action.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

    }

    /// <summary>
    /// Extended action name - extension contains a static method to get value for generic key.
    /// </summary>
    public class ActNameEx : ActName {

        /// <summary>
        /// Create a new object with a name.
        /// </summary>
        public ActNameEx(string name) : base(name) { }

        /// <summary>
        /// Create a new object as a clone from the source.
        /// </summary>
        public ActNameEx(ActNameEx source) : this(source.Name) { }

        /// <summary>
        /// Returns generic key for all actions.
        /// </summary>
        public static string GetUniversalKey() { return "{*}"; }
    }
}
