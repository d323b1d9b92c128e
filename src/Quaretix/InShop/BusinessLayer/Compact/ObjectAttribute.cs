/*
 * Pairs an attribute name with a value of any type. The compact object serializers use Name as the
 * XML element name or JSON key and choose how to write Value from its runtime type. A null Value
 * gives an empty XML element and a JSON null.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.Compact
{
    [Serializable]
    public class ObjectAttribute
    {
        private string _Name = null;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private object _Value = null;
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private string _Type = null;
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private string _sourceType = null;
        public string SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }

        private int _IDISObjectType;
        public int IDISObjectType
        {
            get { return _IDISObjectType; }
            set { _IDISObjectType = value; }
        }
    }
}
