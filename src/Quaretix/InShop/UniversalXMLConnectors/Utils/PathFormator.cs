/*
 * Expands placeholders in a path template from one binding. Metadata markers "{::name::}" are
 * replaced first, then parameter markers "{:id:}". This order is required because "{::" begins
 * with "{:", so the parameter pass would split metadata markers wrongly. Unknown names throw
 * ArgumentException, and a null or empty source returns null.
 */
using System;
using System.Text;
using System.Linq;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.UniversalXMLConnectors.Utils {
    public class PathFormator {

        public static String SpecParameter_empty = "empty";
        public static String SpecMetadata_output_file = "output_file";

        public static String ParametrStartSeparator = "{:";
        public static String ParametrEndSeparator = ":}";
        public static String MetadataStartSeparator = "{::";
        public static String MetadataEndSeparator = "::}";

        public static string Format(string source, UniversalBinding ub)  {
            string sData = null;
            if (!String.IsNullOrEmpty(source)) {
                sData = FormatInternal(source, new string[] { MetadataStartSeparator }, new string[] { MetadataEndSeparator }, ub, false);
                sData = FormatInternal(sData,  new string[] {ParametrStartSeparator },  new string[] {ParametrEndSeparator }, ub, true);
            }
            return sData;
        }
        /// <summary>
        /// Splits on the start marker, then each piece on the end marker. For "out_{:lang:}.xml"
        /// with lang = "cz" the pieces are "out_" and "lang:}.xml", the second splits into "lang"
        /// and ".xml", and the result is "out_cz.xml".
        /// </summary>
        private static string FormatInternal(string source, string[] separatorStart, string[] separatorEnd, UniversalBinding ub, bool bParameters) {
            StringBuilder FileName = new StringBuilder();
            string[] items = source.Split(separatorStart, StringSplitOptions.None);
            string[] subitems;

            Parameter param;
            Metadata metadata;

            foreach (string item in items) {
                subitems = item.Split(separatorEnd, StringSplitOptions.None);
                // More than one end marker in a piece means a missing start marker, e.g. "a:}b:}",
                // so the whole input is rejected.
                if (subitems.Length > 2) {
                    throw new ArgumentException(String.Format("Input \"{0}\" has invalid format!", source));
                }
                if (subitems.Length == 1) {
                    // A piece without an end marker is copied as plain text, so an unclosed start
                    // marker is silently dropped.
                    FileName.Append(subitems[0]);
                } else {
                    // An empty name such as "{::}" inserts nothing and only the text after the
                    // marker is kept.
                    if (!String.IsNullOrEmpty(subitems[0])) {
                        if (bParameters) {
                            param = ub.GetParameterByIdentifier(subitems[0]);
                            if (param == null) {
                                throw new ArgumentException(String.Format("Parameter identifier \"{0}\" not exist!", subitems[0]));
                            }
                            FileName.Append(param.Value);
                        } else {
                            metadata = ub.GetMetadataByName(subitems[0]);
                            if (metadata == null) {
                                throw new ArgumentException(String.Format("Metadata name \"{0}\" not exist!", subitems[0]));
                            }
                            FileName.Append(metadata.Value);
                        }
                    }

                    FileName.Append(subitems[1]);
                }
            }

            return FileName.ToString();
        }
    }
}
