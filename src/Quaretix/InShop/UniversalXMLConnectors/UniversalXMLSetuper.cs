/*
 * Copies binding settings from caller-supplied lists onto the bindings held in the loaded
 * connector configuration, and turns binding lists into XML strings and back. The constructor
 * caches the preference wrapper from the base class's Configuration. SetParentBindings works on
 * the import channel's binding list and then gives the export channel that same list. The
 * codebook, import and export setters each look up one exchange entity by name, walk its enabled,
 * GUI-configurable parameters and copy settings from the supplied bindings that match each
 * parameter's binding by name and parameter value. A failed lookup leaves the configuration
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.UniversalXMLConnectors {
    public class UniversalXMLSetuper : BaseSetuper {
        /// <summary>
        /// Root element name used when serializing and when deserializing, so strings written by
        /// BindingsToString can be read back by GetBindingsFromString.
        /// </summary>
        private const string _XMLRootBindingName = "UniversalBindings";

        private UniversalXMLPreferenceWraper _preferenceWraper;

        public UniversalXMLSetuper(string configurationPath) : base(configurationPath) {
            // Read once here and returned as is by PreferenceWraper.
            _preferenceWraper = Configuration.GetPreferenceWraper<UniversalXMLPreferenceWraper>();
        }

        #region Properties
        public UniversalXMLPreferenceWraper PreferenceWraper {
            get { return _preferenceWraper; }
        }
        #endregion
        #region Public methods

        public override ValidResult Valid() {
            ValidResult lInvalidMessages = base.Valid();

            return lInvalidMessages;
        }

        /// <summary>
        /// Calls base.Valid directly rather than the override, so connected means the base
        /// validation produced no messages.
        /// </summary>
        public override bool IsConnected() {
            ValidResult lInvalidMessages = base.Valid();

            return lInvalidMessages.Count == 0;
        }

        #endregion
        #region Protected and internal methods

        protected override void PrepareToSave() {
        }

        /// <summary>
        /// Bindings are matched by name only (null parameter value); import bindings with no match
        /// in the parent list keep their current settings.
        /// </summary>
        public void SetParentBindings(List<UniversalBinding> lParentBindings) {
            List<UniversalBinding> intersection = Configuration.Channels.Import.UniversalBindings;
            UniversalBinding sourceItem, findItem;
            foreach (UniversalBinding item in intersection) {
                sourceItem = item;
                findItem = UniversalBinding.GetUniversalBinding(lParentBindings, sourceItem.Name, null);
                if (findItem != null) {
                    sourceItem.ApplySettings(findItem);
                }
            }
            // Assigned after the loop, so the export channel gets the already updated import list.
            Configuration.Channels.Export.UniversalBindings = Configuration.Channels.Import.UniversalBindings;
       }

       public void SetCodebookBindings(eTabMappingType MapType, List<UniversalBinding> Bindings) {
           ExchangeEntity exEntity = null;
           // import only
           try { exEntity = Configuration.Channels.Import.GetExchangeEntity("ImportCodebooks"); }
           catch { }

           if (( exEntity != null) && (exEntity.Exchange != null)) {
               UniversalBinding sourceItem, findItem;
               eTabMappingType mapType;
               foreach (QueryParameter param in exEntity.Exchange.Parameters) {
                   // Only enabled, GUI-configurable parameters whose guiID starts with "Codebook"
                   // are codebook mappings.
                   if ((!param.IsEnable) || (!param.guiConfigure) || (!param.guiID.StartsWith("Codebook"))) continue;

                   // Substring(8) drops the eight-character "Codebook" prefix, e.g.
                   // "CodebookCurrency" gives "Currency" for parsing.
                   mapType = UniversalXMLTabMapping.StringToTabMappingType(param.guiID.Substring(8));
                   // Unknown is never processed, even when the caller asks for Unknown.
                   if ((MapType != mapType) || (mapType == eTabMappingType.Unknown)) continue;
                   foreach (UniversalBinding item in param.UniversalBindings) {
                       sourceItem = item;
                       // Matching also uses the parameter's Value, so one binding name can receive
                       // different settings for different parameters.
                       findItem = UniversalBinding.GetUniversalBinding(Bindings, sourceItem.Name, param.Value);
                       if (findItem != null) {
                           sourceItem.ApplySettings(findItem);
                       }
                   }
               }
           };
       }


        public void SetImportBindings(eImportExportObjectNames IEType, List<UniversalBinding> Bindings) {
            ExchangeEntity exEntity = null;
            try {
                exEntity = Configuration.Channels.Import.GetExchangeEntity(IEType.ToString());
            } catch {
            }
            // A failed lookup passes null, which SetEntitytBindings ignores.
            SetEntitytBindings(exEntity, Bindings);
         }

        public void SetExportBindings(eImportExportObjectNames IEType, List<UniversalBinding> Bindings) {
            ExchangeEntity exEntity = null;
            try {
                exEntity = Configuration.Channels.Export.GetExchangeEntity(IEType.ToString());
            } catch {
            }
            SetEntitytBindings(exEntity, Bindings);
        }

        /// <summary>
        /// Unlike the codebook setter, this applies to every enabled, GUI-configurable parameter
        /// whatever its guiID.
        /// </summary>
        private void SetEntitytBindings(ExchangeEntity ExEntity, List<UniversalBinding> Bindings) {
            if (( ExEntity != null) && (ExEntity.Exchange != null)) {
                UniversalBinding sourceItem, findItem;
                eTabMappingType mapType;
                foreach (QueryParameter param in ExEntity.Exchange.Parameters) {
                    if ((!param.IsEnable) || (!param.guiConfigure)) continue;

                    mapType = UniversalXMLTabMapping.StringToTabMappingType(param.guiID);
                    foreach (UniversalBinding item in param.UniversalBindings) {
                        sourceItem = item;
                        findItem = UniversalBinding.GetUniversalBinding(Bindings, sourceItem.Name, param.Value);
                        if (findItem != null) {
                            sourceItem.ApplySettings(findItem);
                        }
                    }
                }
            };
        }

        public static List<UniversalBinding> GetBindingsFromString(string s) {
            List<UniversalBinding> lBindings;
            // Null or empty input gives null, whereas malformed XML gives an empty list, so
            // callers must handle both results.
            if (string.IsNullOrEmpty(s)) return null;

            UniversalBinding[] array = null;
            try {
                array = (UniversalBinding[])XmlSerializerCache.XMLDeserialize(s, typeof (UniversalBinding[]), _XMLRootBindingName);
            }
            catch (Exception) {
            }
            if (array != null) {
                lBindings = new List<UniversalBinding>(array);
            } else {
                lBindings = new List<UniversalBinding>();
            }
            return lBindings;
        }
        /// <summary>
        /// A null list or a serialization failure yields an empty string, which
        /// GetBindingsFromString turns back into null.
        /// </summary>
        public static string BindingsToString(List<UniversalBinding> lBindings) {
            string s = string.Empty;
            if (lBindings != null) {
                try {
                    s = XmlSerializerCache.XMLSerialize(lBindings.ToArray(), _XMLRootBindingName);
                }
                catch (Exception) {
                }
            }
            return s;
        }
        #endregion
    }
}
