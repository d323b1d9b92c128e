/*
 * Holds a property base row keyed by IDPropertyBase, with range, step, charge and default fields.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
    /// <summary>
    /// Attributes of a property base; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PropertyBaseAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDPropertyBase;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDPropertyBase = Value;
        }

        public Int32 IDPropertyBase = Int32.MinValue;
        public Int16 Type = 0;
        public Double IntervalStep = 0;
        public Double IntervalStepExtraCharge = 0;
        public Double InitialCharge = 0;
        /// <summary>
        /// Dates start at DateTime.MinValue here, not at DBEngine.DATETIME_NULL_VALUE as in
        /// PropertyAttributes.
        /// </summary>
        public DateTime DateFrom = DateTime.MinValue;
        public DateTime DateTo = DateTime.MinValue;
        public Double DateStep = 0;
        public Double NumberFrom = 0;
        public Double NumberTo = 0;
        public Double NumberStep = 0;
        public DateTime DefaultDate = DateTime.MinValue;
        public Double DefaultNumber = 0;
        public Boolean DefaultBool = false;
        /// <summary>
        /// Only this field and the key start at int.MinValue; the Int16 and Double fields start at
        /// 0.
        /// </summary>
        public Int32 IDDefaultPropertyTextValue = Int32.MinValue;
    }
}
