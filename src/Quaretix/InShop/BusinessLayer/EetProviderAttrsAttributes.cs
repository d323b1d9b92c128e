/*
 * Holds the stored fields of one EET provider attribute row: a Name/Value pair tied to an
 * IDEETProvider, with IDRow serving as the primary key.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    internal class EetProviderAttrsAttributes : BaseAttributes
    {
        public override Int32 GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(Int32 Value) { IDRow = Value; }
        public Int32 IDRow = Int32.MinValue;
        public String Name = String.Empty;
        public String Value = String.Empty;
        public Int32 IDEETProvider = Int32.MinValue;
    }
}
