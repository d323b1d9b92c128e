/*
 * Holds the stored fields of one external category assigned to a level, with IDRow acting as the
 * primary key through the base key overrides.
 */
using System;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    internal class ExternalCategoryForLevelAttributes : BaseAttributes
    {
        public int IDRow = int.MinValue;

        public int IDLevel = int.MinValue;

        public short ExternalService = 0; //smallint

        public string ExternalCategory = String.Empty; //nvarchar

        //--------------------
        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }
    }
}
