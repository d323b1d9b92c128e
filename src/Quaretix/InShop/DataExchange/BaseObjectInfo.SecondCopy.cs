using System;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Represents base object information for data exchange purposes
    /// </summary>
    public class BaseObjectInfo
    {
        private XmlNode _xmlNode;

        /// <summary>
        /// External ID of data object
        /// </summary>
        private string _externalID;
        public virtual string ExternalID { get => _externalID; set => _externalID = value; }

        /// <summary>
        /// External ID in all characters are lower character
        /// </summary>
        public string lExternalID
        {
            get
            {
                // A missing identifier stays null rather than becoming an empty string.
                if (ExternalID == null) return null;
                return ExternalID.ToLower();
            }
        }

        /// <summary>
        /// Version of the data exchange object
        /// </summary>
        public int Version;

        /// <summary>
        /// Xml form object representation
        /// </summary>
        public virtual XmlNode Node
        {
            get
            {
                return this._xmlNode;
            }
            set
            {
                this._xmlNode = value;
            }
        }      

        /// <summary>
        /// Adds copies of the child nodes of the given Xml node into the object
        /// </summary>
        public virtual void AddNode(XmlNode node, int index)
        {
            XmlNode TmpNode;
            foreach (XmlNode ChildNode in node.ChildNodes)
            {
                // Deep copy, so the source children stay in place and keep their own subtrees. The
                // owning document of the copy is the same as the source's, so AppendChild only
                // succeeds when Node belongs to that same document, and Node must already be set.
                TmpNode = ChildNode.CloneNode(true);
                this._xmlNode.AppendChild(TmpNode);
            }                        
        }

        /// <summary>
        /// Detaches the Xml node from its parent and releases it
        /// </summary>
        internal virtual void releaseNode()
        {
            // Calling this again after release does nothing.
            if (this.Node != null)
            {
                // Detach while the reference is still held, because once Node is cleared the
                // parent can no longer be reached. A node without a parent is only dropped.
                if (this.Node.ParentNode != null)
                {
                    Node.ParentNode.RemoveChild(Node);
                }

                this.Node = null;
            }
        }
    }
}
