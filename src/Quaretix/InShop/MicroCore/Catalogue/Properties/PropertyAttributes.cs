/*
 * Holds one product property's mapped columns on top of ISObjectBaseAttributes, keyed by
 * IDProperty. These include range bounds, steps and defaults for date, number, bool and text
 * values.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
    /// <summary>
    /// Attributes of a product property; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PropertyAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDProperty;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDProperty = Value;
        }

        public int IDProperty = int.MinValue;
        public string Unit = string.Empty;
        public bool ParamSearchDisabled = false;
        public short ParamSearchControlType = 0;
        public bool MustChoose = false;
        public bool AllowOwnTextValue = false;
        public bool WriteToOrder = false;
        public int Priority = 0;
        public short Kind = 0;
        public int IDLanguageDependant = int.MinValue;
        public short Type = 0;
        /// <summary>
        /// Dates start at DBEngine.DATETIME_NULL_VALUE, while PropertyBaseAttributes starts its
        /// matching dates at DateTime.MinValue, so copying between the two needs the right initial
        /// marker for each.
        /// </summary>
        public DateTime DateFrom = DBEngine.DATETIME_NULL_VALUE;
        public DateTime DateTo = DBEngine.DATETIME_NULL_VALUE;
        public double DateStep = 0;
        /// <summary>
        /// Ranges and steps start at 0, so an unfilled range reads as 0 to 0 with step 0.
        /// </summary>
        public double NumberFrom = 0;
        public double NumberTo = 0;
        public double NumberStep = 0;
        public DateTime DefaultDate = DBEngine.DATETIME_NULL_VALUE;
        public double DefaultNumber = 0;
        public bool DefaultBool = false;
        public int IDDefaultPropertyTextValue = int.MinValue;
    }
}
