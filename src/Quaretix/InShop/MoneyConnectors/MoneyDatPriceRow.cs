/*
 * Holds two string fields and exposes them through the non-generic IEnumerator, so a caller can
 * step through Zkratka and then Nazev using _fieldIndex as the shared cursor.
 */
using System;
using mon2kdbe;
using Quaretix.InShop.DataConnectors.Log;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyDatPriceRow : MoneyDatRow, System.Collections.IEnumerator
    {
        #region Public atributy
        public string Zkratka { get; set; }
        public string Nazev { get; set; }
        #endregion

        /// <summary>
        /// -1 means the cursor sits before the first field.
        /// </summary>
        private int _fieldIndex = -1;

        #region Privátni funkce

        #region GetField
        /// <summary>
        /// Index 0 gives Zkratka and 1 gives Nazev. Any other index, including -1 before the first
        /// MoveNext, falls back to Zkratka.
        /// </summary>
        private Object getField(int index)
        {
            switch (index)
            {
                case 0:
                    return Zkratka;
                case 1:
                    return Nazev;
                default:
                    return Zkratka;
            }
        }
        #endregion

        #endregion

        #region IEnumerator

        #region Current
        public Object Current
        {
            get
            {
                return getField(_fieldIndex);
            }
        }
        #endregion

        #region MoveNext
        /// <summary>
        /// The index advances from -1 to 0 and then to 1. After that MoveNext returns false until
        /// Reset.
        /// </summary>
        public bool MoveNext()
        {
            if (_fieldIndex < 1)
            {
                _fieldIndex++;
                return true;
            }
            else
                return false;
        }
        #endregion

        #region Reset
        public void Reset()
        {
            // After this reset, the next MoveNext lands on Zkratka again.
            _fieldIndex = -1;
        }
        #endregion

        #endregion
    }
}
