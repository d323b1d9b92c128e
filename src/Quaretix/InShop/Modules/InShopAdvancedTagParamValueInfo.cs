/*
 * Pairs a default value for a tag parameter with a profile number. The DefaultValue setter accepts
 * only strings, Booleans, DateTime and a few integer and floating-point types.
 */
using System;
using System.Web;


namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Definuje vlastnosti parametru InShop tagu (jeho definici).
    /// </summary>
    public class InShopAdvancedTagParamValueInfo : IInShopAdvancedTagParamValueInfo {
        private int profileID;
        private object defaultValue;

        public InShopAdvancedTagParamValueInfo() {
        }

        public InShopAdvancedTagParamValueInfo(object defaultValue, int profileID) {
            this.defaultValue = defaultValue;
            this.profileID = profileID;
        }

        public object DefaultValue {
            get { return defaultValue; }
            set { 
                    // The type must match exactly, so an enum, a decimal or a byte is rejected
                    // with EInShopAdvancedTagWrongParamTypeException, and null throws
                    // NullReferenceException from GetType. The constructor writes the field
                    // directly and skips this check, so a decimal passed there is stored.
                    if (value.GetType() == Type.GetType("System.String") ||
                        value.GetType() == Type.GetType("System.Int16") ||
                        value.GetType() == Type.GetType("System.Int32") ||
                        value.GetType() == Type.GetType("System.Int64") ||
                        value.GetType() == Type.GetType("System.Boolean") ||
                        value.GetType() == Type.GetType("System.Single") ||
                        value.GetType() == Type.GetType("System.Double") ||
                        value.GetType() == Type.GetType("System.DateTime"))
                        defaultValue = value; 
                    else throw new EInShopAdvancedTagWrongParamTypeException();
                }
        }

        public int ProfileID {
            get { return profileID; }
            set { profileID = value; }
        }
    
    }
}
