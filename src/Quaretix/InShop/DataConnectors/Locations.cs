/*
 * Holds string settings for files, folders, templates and schemas, which XmlSerializer reads and
 * writes as one child element per property. The class does nothing with the values itself: no
 * property validates, combines or normalizes its string.
 */
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Serialized with the default root element name Locations, and usable by XmlSerializer through
    /// the implicit public parameterless constructor.
    /// </summary>
    public class Locations
    {
        /// <summary>
        /// No constructor assigns these fields, so each starts as null and stays null after
        /// deserialization when its element is missing from the XML.
        /// </summary>
        private string _stylesheetLocation;
        private string _templateLocation;
        private string _requestLocation;
        private string _sourceDataLocation;
        private string _sourceFileLocation;
        private string _sourceDataLocationCopy;
        private string _targetDataLocation;
        private string _targetFileLocation;
        private string _sourceFileLocationImgCategory;
        private string _sourceFileLocationImgProduct;
        private string _sourceFileLocationFromDB;
        private string _sourceFileCustomerData;
        private string _sourceFileOrderData;
        private string _sourceFileProductData;
        private string _esConnectorTemplatePath;
        private string _catalogueSchemaFileName;
        private string _ordersSchemaFileName;
        private string _customerSchemaFileName;

        /// <summary>
        /// An XmlElement attribute without a name makes the element name equal to the property
        /// name, so renaming any of these properties changes the XML this class expects, and older
        /// files would no longer fill it.
        /// </summary>
        [XmlElement]
        public string StylesheetLocation
        {
            // Getters return the stored value as is, including null or an empty string, so a
            // caller has to check for both before building a path from it.
            get { return _stylesheetLocation; }
            set {  _stylesheetLocation = value;}
        }
        [XmlElement]
        public string RequestLocation
        {
            get { return _requestLocation; }
            set { _requestLocation = value; }
        }
        [XmlElement]
        public string TemplateLocation
        {
            get { return _templateLocation; }
            set { _templateLocation = value; }
        }
        [XmlElement]
        public string SourceDataLocation
        {
            get { return _sourceDataLocation; }
            set { _sourceDataLocation = value; }
        }
        [XmlElement]
        public string SourceFileLocation
        {
            get { return _sourceFileLocation; }
            set { _sourceFileLocation = value; }
        }
        /// <summary>
        /// SourceDataLocationCopy is its own value, separate from SourceDataLocation; setting one
        /// never updates the other.
        /// </summary>
        [XmlElement]
        public string SourceDataLocationCopy
        {
            get { return _sourceDataLocationCopy; }
            set { _sourceDataLocationCopy = value; }
        }
        [XmlElement]
        public string TargetDataLocation
        {
            get { return _targetDataLocation; }
            set { _targetDataLocation = value; }
        }
        [XmlElement]
        public string TargetFileLocation
        {
            get { return _targetFileLocation; }
            set { _targetFileLocation = value; }
        }
        [XmlElement]
        public string SourceFileLocationImgCategory
        {
            get { return _sourceFileLocationImgCategory; }
            set { _sourceFileLocationImgCategory = value; }
        }
        [XmlElement]
        public string SourceFileLocationImgProduct
        {
            get { return _sourceFileLocationImgProduct; }
            set { _sourceFileLocationImgProduct = value; }
        }
        [XmlElement]
        public string SourceFileLocationFromDB
        {
            get { return _sourceFileLocationFromDB; }
            set { _sourceFileLocationFromDB = value; }
        }
        [XmlElement]
        public string SourceFileCustomerData
        {
            get { return _sourceFileCustomerData; }
            set { _sourceFileCustomerData = value; }
        }
        [XmlElement]
        public string SourceFileOrderData
        {
            get { return _sourceFileOrderData; }
            set { _sourceFileOrderData = value; }
        }
        [XmlElement]
        public string SourceFileProductData
        {
            get { return _sourceFileProductData; }
            set { _sourceFileProductData = value; }
        }
        /// <summary>
        /// The element name keeps the property's exact casing, ESConnectorTemplatePath, because XML
        /// element names are case-sensitive.
        /// </summary>
        [XmlElement]
        public string ESConnectorTemplatePath
        {
            get { return _esConnectorTemplatePath; }
            set { _esConnectorTemplatePath = value; }
        }
        /// <summary>
        /// The three schema properties hold names exactly as written in the XML; joining them with
        /// a folder from one of the location values is left to the caller.
        /// </summary>
        [XmlElement]
        public string CatalogueSchemaFileName
        {
            get { return _catalogueSchemaFileName; }
            set { _catalogueSchemaFileName = value; }
        }
        [XmlElement]
        public string OrdersSchemaFileName
        {
            get { return _ordersSchemaFileName; }
            set { _ordersSchemaFileName = value; }
        }
        [XmlElement]
        public string CustomerSchemaFileName
        {
            get { return _customerSchemaFileName; }
            set { _customerSchemaFileName = value; }
        }
    }
}
