/*
 * Wraps an immutable numbered entry, deriving a parameter key and a bracketed section header from
 * its number.
 */
namespace Quaretix.InShop.MoneyConnectors {

    public class MoneyIShop {

        public MoneyIShop(int id, string name) {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }
        public string Name { get; private set; }
        public bool IsDefault { get { return ID == 0; } }
        /// <summary>
        /// Pads to at least two digits: 5 gives "i05", 123 gives "i123".
        /// </summary>
        public string IdAsIParam { get { return "i" + ID.ToString("D2"); } }
        public string SectionName { get {
            if( IsDefault ) {
                return "[imoney]";
            } else {
                // Unpadded, so ID 3 gives "[imoney_3]".
                return "[imoney_" + ID + "]";
            }
        } }
        public override string ToString() {
            return string.Format("{0}:{1}", ID, Name);
        }
    }

}
