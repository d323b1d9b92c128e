/*
 * Supplies the codebook of properties. It reads the property list from the business core, narrows
 * it to the types in OnlyTypes when that is set, and creates a fresh property for new entries.
 * "Properties" is the fallback caption.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class PropertiesCodebook : SimpleCodebook
    {
        private EnumPropertyType[] onlyTypes;

        /// <summary>
        /// When set, only properties of these types are listed (the property selector sets it).
        /// </summary>
        public EnumPropertyType[] OnlyTypes
        {
            get { return onlyTypes; }
            set { onlyTypes = value; }
        }

        protected override BasicCollection GetCollection()
        {
            PropertyCollection properties = Infrastructure.BusinessCore.GetProperties(true);
            // A null or empty OnlyTypes applies no filter, so every property is listed.
            if (onlyTypes != null && onlyTypes.Length > 0)
            {
                // Dropped from the list only; nothing is deleted.
                for (int i = properties.Count - 1; i >= 0; i--)
                {
                    // The loop runs from the end so that RemoveItem never shifts an item not yet
                    // visited. With three items, removing index 2 leaves indexes 0 and 1 where
                    // they were.
                    Property property = (Property)properties[i];
                    // IndexOf gives -1 for a type not in onlyTypes, and that item is removed.
                    if (Array.IndexOf(onlyTypes, (EnumPropertyType)property.Type) < 0)
                        properties.RemoveItem(i);
                }
            }
            return properties;
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateProperty();
        }

        protected override string DefaultCaption
        {
            get { return "Properties"; }
        }
    }
}
