/*
 * Defines the configuration schema read by DataCheckAction. The section has an isEnable switch and
 * a "checkers" collection whose entries are managed with add, clear and remove. Each entry names a
 * checker type that must be given, and may give an enable flag and a display name. Both enable
 * flags default to true.
 */
using System;
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
    public class DataCheckActionSection:ConfigurationSection
    {

        [ConfigurationProperty("checkers", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(DataCheckerCollection),
            AddItemName = "add",
            ClearItemsName = "clear",
            RemoveItemName = "remove")]
        public DataCheckerCollection DataCheckers
        {
            get
            {
                return (DataCheckerCollection)base["checkers"];
            }
        }

        [ConfigurationProperty("isEnable", IsRequired = false, DefaultValue = true)]
        public bool IsEnable
        {
            get {return (bool)base["isEnable"];}
            set {base["isEnable"] = value;}
        }
    }

    public class DataCheckerCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new DataCheckerElement();
        }

        protected override Object GetElementKey(ConfigurationElement element)
        {
            // The collection key is the element's own hash code rather than any of its attributes.
            return element.GetHashCode();
        }
    }
    public class DataCheckerElement : ConfigurationElement
    {
        /// <summary>
        /// Holds a type name that DataCheckAction resolves with Type.GetType, so it needs to be
        /// resolvable from the running process.
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public String Type
        {
            get { return (String)base["type"]; }
            set { base["type"] = value; }
        }

        [ConfigurationProperty("isEnable", IsRequired = false, DefaultValue = true)]
        public bool IsEnable
        {
            get { return (bool)base["isEnable"]; }
            set { base["isEnable"] = value; }
        }

        [ConfigurationProperty("name", IsRequired = false)]
        public String Name
        {
            get { return (String)base["name"]; }
            set { base["name"] = value; }
        }
    }
}
