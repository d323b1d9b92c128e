using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce volitelných položek objednávky.
    /// </summary>
    public class OrderOptionalFieldCollection : BasicCollection
    {
        /// <summary>
        /// Typový konstruktor.
        /// </summary>
        /// <param name="inpBussinessCore">Business-layer objekt.</param>
        /// <param name="inpName">Název objektu.</param>
        /// <param name="Owner">Odkaz na vlastnící objekt.</param>
        public OrderOptionalFieldCollection(
            BusinessCore inpBussinessCore, string inpName,
            BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Kopírovací konstruktor.
        /// </summary>
        /// <param name="inParentCollection">Vzorová instance.</param>
        public OrderOptionalFieldCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        /// <summary>
        /// Case-insensitive match on Name, done by lower-casing both sides; the first matching
        /// field is returned, or null when there is none.
        /// </summary>
        public OrderOptionalField FindField(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // A null name throws here, before any item is compared.
                if (name.ToLower().CompareTo(this[i].Name.ToLower()) == 0) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Přetížený indexer.
        /// </summary>
        public OrderOptionalField this[int index]
        {
            get
            {
                return (OrderOptionalField)this.GetObject(index);
            }
        }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Vyhledá hodnotu optional fieldu podle klíče do optional fieldu
        /// </summary>
        /// <param name="key">Klíč</param>
        /// <returns>Pokud optional field obsahuje klíč  vrací jeho hodnotu. Jinak prázdný string.</returns>
        public string FindOptionalFieldValue(string key)
        {
            // Only the stored name is lower-cased, so key must already be in lower case to match.
            for (int i = 0; i < this.Count; i++)
            {
                // The first field whose name matches wins when several fields share a name.
                if (this[i].Name.ToLower() == key)
                    return this[i].Value;
            }

            // An empty string is returned both when no field matches and when the matching field's
            // value is empty.
            return string.Empty;
        }

        /// <summary>
        /// Vraci index v kolekci optional fieldu podle klice do optional fieldu
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Pokud optional field obsahuje klíč  vrací jeho index v kolekci. Jinak -1.</returns>
        public int IndexOfOptionalFieldValue(string key)
        {
            // Uses the same matching rule as FindOptionalFieldValue, so key must be lower case;
            // the result is the first matching index, or -1 when there is none.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name.ToLower() == key)
                    return i;
            }

            return -1;
        }
    }
}
