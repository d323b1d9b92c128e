/*
 * Describes one accounting unit by its name, IC, year and data file name. XmlSerializer maps each
 * of these to an XML attribute, and ToString gives a short label for display.
 */
namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
    /// <summary>
    /// Jednotka účtování
    /// </summary>
    public  class PohodaAccountingUnit
    {
        private string _name;
        private string _ic;
        /// <summary>
        /// Because this is an int, XmlSerializer always writes it as an attribute and writes 0 when
        /// it has not been set.
        /// </summary>
        private int _year;
        private string _dataFile;
        /// <summary>
        /// Název účetní jednotky
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// IČ účetní jednotky
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string IC
        {  get { return _ic; }
           set { _ic = value; }
        }
        /// <summary>
        /// Rok
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        /// <summary>
        /// Název souboru s daty účetní jednotky
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string DataFile
        {
            get { return _dataFile; }
            set { _dataFile = value; }
        }

        /// <summary>
        /// Uses IC when Name is null or empty. A unit with no name, IC "A1" and Year 7 reads "A1 -
        /// 7"; when both Name and IC are empty, the label starts with " - ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", string.IsNullOrEmpty(Name) ? IC : Name, Year);
        }
    }
}
