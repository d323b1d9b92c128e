/*
 * Holds a property group's attributes in a serializable ISObjectBaseAttributes subclass whose
 * primary key is IDPropertyGroup, so base-class code that gets or sets the key reads or writes
 * that field.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.DatabaseLayer;
using System.Xml.Xsl;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
    /// <summary>
    /// Contains PropertyGroup Attributes  
    /// </summary>

    [Serializable]
    public class PropertyGroupAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Primary key
        /// </summary>
        /// <returns></returns>
        public override int GetPrimaryKey()
        {
            return this.IDPropertyGroup;
        }

        /// <summary>
        /// Sets primary key
        /// </summary>
        /// <param name="Value"></param>
        public override void SetPrimaryKey(int Value)
        {
            this.IDPropertyGroup = Value;
        }

        #region properties
        /// <summary>
        /// All three IDs start at int.MinValue, so an instance that was never filled holds that
        /// value rather than zero.
        /// </summary>
        public int IDPropertyGroup = int.MinValue;
        public int IDLanguageDependant = int.MinValue;
        public int IDISObject = int.MinValue;
        #endregion
    }
}
