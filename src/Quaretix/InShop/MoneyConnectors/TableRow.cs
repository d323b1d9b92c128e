using System;
using Quaretix.InShop.DataConnectors;
using System.Collections.Generic;
using System.Collections;

namespace Quaretix.InShop.MoneyConnectors
{
    /// <summary>
    /// Walks the fields in the fixed order Section, Variable, Value, Type.
    /// </summary>
    class TableRow : MoneyDatRow, IEnumerator
    {
        public string Section { get; set; }
        public string Variable { get; set; }
        public string Value { get; set; }
        public object Type { get; set; }

        /// <summary>
        /// Starts at -1, so the first MoveNext lands on Section; Current still returns Section before MoveNext is called.
        /// </summary>
        int _fieldIndex = -1;
        object getField(int index)
        {
            switch (index)
            {
                case -1:
                case 0: return Section;
                case 1: return Variable;
                case 2: return Value;
                case 3: return Type;
                default: return Value;
            }
        }
        public object Current
        {
            get
            {
                return getField(_fieldIndex);
            }
        }
        public bool MoveNext()
        {
            // Stops at Type (index 3), so MoveNext returns true four times until Reset.
            if (_fieldIndex < 3)
            {
                _fieldIndex++;
                return true;
            }
            else
                return false;
        }
        public void Reset()
        {
            _fieldIndex = -1;
        }
    }
}
