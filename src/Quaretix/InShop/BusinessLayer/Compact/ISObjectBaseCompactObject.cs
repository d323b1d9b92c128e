/*
 * Extends the compact object with UniqueID and Version, which are written before the ordinary
 * attributes. In XML they become attributes on the element, and in JSON they become the leading
 * _uniqueid and _version keys.
 */
using System;
using System.Text;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.Compact
{
    [Serializable]
    public class ISObjectBaseCompactObject : BaseCompactObject
    {
        public ISObjectBaseCompactObject()
            : base()
        {
        }

        private string _UniqueID = null;
        public string UniqueID
        {
            get { return _UniqueID; }
            set { _UniqueID = value; }
        }

        private int _Version;
        public int Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public override void ToXML(XmlElement mainElement)
        {
            mainElement.SetAttribute("UniqueID", UniqueID);
            // A Version of 0 or less counts as absent and is left out of both XML and JSON.
            if (Version > 0) mainElement.SetAttribute("Version", Version.ToString());
            
            base.ToXML(mainElement);
        }

        protected override void writeAttributesToJSON(StringBuilder builder, int indentLevel)
        {

            // UniqueID must not be null here, because escaping null throws. For example, UniqueID
            // A1, Version 3 and one attribute n=5 give { "_uniqueid": "A1", "_version": "3", "n":
            // 5}. Note that the version is written quoted, as a string.
            builder.Append(" \"_uniqueid\": \"" + escapeJSONString(UniqueID) + "\"");
            if (Version > 0)
            {
                builder.Append(", \"_version\": \"" + Version.ToString() + "\"");
            }
            if (Attributes.Count > 0) builder.Append(", ");

          base.writeAttributesToJSON(builder, indentLevel);
        }
      
    }
}
