using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    /// <summary>
    /// Marks a SchemaSetuperItem property read from the schema XML attribute AttributeName
    /// (the property name when empty); list values are split by CollectionSpliter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SchemaSetuperItemAttribute : Attribute
    {
        private string _AttributeName;
        public string AttributeName
        {
            get { return _AttributeName; }
            set { _AttributeName = value; }
        }

        private char _CollectionSpliter = ',';
        public char CollectionSpliter
        {
            get { return _CollectionSpliter; }
            set { _CollectionSpliter = value; }
        }
    }

    /// <summary>
    /// Property type SchemaSetuper cannot fill from an XML attribute.
    /// </summary>
    public class UnsupportedPropertyTypeException : Exception
    {
    }
}
